/*
 * Wraps a prepared API client so callers can adjust its authorization handler and then produce the
 * typed shopfloor client. Both steps use the same stored client.
 */
using Brarelio.App.Shopfloor.Api.Interface;
using Brarelio.Common.Api.Interface;
using Brarelio.App.Shopfloor.Api.Client;

namespace Brarelio.App.Shopfloor.Api.Client.Factory
{
    internal class BrarelioAppShopfloorApiClientTemplate : IBrarelioAppShopfloorApiClientTemplate
    {
        private readonly IApiClient<BrarelioAppShopfloorApiAuthorizationHandler> _apiClient;

        public BrarelioAppShopfloorApiClientTemplate(
            IApiClient<BrarelioAppShopfloorApiAuthorizationHandler> apiClient)
        {
            _apiClient = apiClient;
        }

        public IBrarelioAppShopfloorApiClientTemplate ConfigureAuthorizationHandler(System.Action<BrarelioAppShopfloorApiAuthorizationHandler> authorizationHandlerAction)
        {
            // A null action is ignored, and the template is still returned for chaining.
            authorizationHandlerAction?.Invoke(_apiClient.AuthorizationHandler);
            return this;
        }

        public IBrarelioAppShopfloorApiClient CreateClient()
        {
            // Each call builds a new client over the same stored API client and handler.
            return new BrarelioAppShopfloorApiClient<BrarelioAppShopfloorApiAuthorizationHandler>(_apiClient, null, null);
        }
    }
}
