/*
 * Adds exposure of the current token data and a settable authorization URL.
 */
using System.Net.Http;

namespace Brarelio.Common.Api.Interface.Authorization {
    public interface IAccessTokenAuthorizationHandler : IAuthorizationHandler {
        AccessTokenData AccessTokenData { get; }
        void SetAuthUrl(string authUrl);
    }
}
