/*
 * Abstracts keeping access token data: read it, write it asynchronously with a success flag, or
 * remove it.
 */
#nullable disable
using System.Threading.Tasks;
using Brarelio.Common.Api.Interface.Authorization;

namespace Brarelio.Common.App.Login.SecureStorage
{
    public interface IAccessTokenSecureStorageHandler
    {
        AccessTokenData Read();
        Task<bool> WriteAsync(AccessTokenData accessTokenData);
        bool Remove();
    }
}
