/*
 * Single hook that prepares an HttpClient's authorization before requests are sent.
 */
using System.Net.Http;

namespace Brarelio.Common.Api.Interface.Authorization {
    public interface IAuthorizationHandler {
        void EnsureAuthorization (HttpClient client, HttpClientHandler clientHandler = null);
    }
}
