/*
 * Registers a device for one site with an authorization service and adds the returned access token
 * to outgoing HTTP clients. Login posts the hardware key and license, stores the token on the base
 * class, and returns this handler for chaining. EnsureAuthorization sets the header only once a
 * token exists, so Login must run first.
 */
using Microsoft.Extensions.Logging;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using Brarelio.App.Shopfloor.Api.Interface.Model;
using Brarelio.Common.Api.Client;
using Brarelio.Common.Api.Client.Authorization;
using Brarelio.Common.Api.Interface;
using Brarelio.Common.Api.Interface.Authorization;
using static Brarelio.Common.Api.Interface.ExceptionIndex;
using Brarelio.Common.Crypto;

namespace Brarelio.App.Shopfloor.Api.Client
{
    public class BrarelioAppShopfloorApiAuthorizationHandler : AccessTokenAuthorizationHandler, IAuthorizationHandler
    {
        /// <summary>
        /// Forms the registration path; siteId "A1" and hardwareKey "K" give "sites/A1/register/K".
        /// </summary>
        private readonly string _siteId;

        public BrarelioAppShopfloorApiAuthorizationHandler(string authBaseUrl, string siteId, ILogger logger = null)
            : base(authBaseUrl, logger)
        {
            _siteId = siteId;
        }

        public BrarelioAppShopfloorApiAuthorizationHandler Login(
            string hardwareKey,
            License license)
        {
            using (ApiClient authClient = new ApiClient(AuthUrl))
            {
                using (HttpResponse<AccessTokenResponse> response = authClient.TryPost<AccessTokenResponse, License>(
                    $"sites/{_siteId}/register/{hardwareKey}",
                    license
                ))
                {
                    if (response.IsSuccessful)
                    {
                        AccessTokenData = new AccessTokenData(response.Data);
                        return this;
                    }

                    // 4xx statuses raise FailedAuthorizationException; any other failure, such as
                    // 500 or 503, raises the retryable variant.
                    if ((int)response.StatusCode >= 400 && (int)response.StatusCode < 500)
                        throw new FailedAuthorizationException($"Server returned with status code \"{response.StatusCode}\"");

                    throw new RetryableFailedAuthorizationException($"Server returned with status code \"{response.StatusCode}\"");
                }
            }
        }

        public override void EnsureAuthorization(HttpClient client, HttpClientHandler clientHandler = null)
        {
            // With no token the client is left unchanged, and no login is attempted here.
            if (AccessTokenData != null)
            {
                SetAuthorizationHeader(client);
            }
        }
    }
}
