/*
 * Declares the two-step contract: NewClient yields a template for an endpoint and site, and the
 * template configures the authorization handler, chaining, before CreateClient.
 */
using Microsoft.Extensions.Logging;
using System;
using Brarelio.App.Shopfloor.Api.Client;

namespace Brarelio.App.Shopfloor.Api.Client.Factory
{
    public interface IBrarelioAppShopfloorApiClientFactory
    {
        /// <summary>
        /// The logger factory is optional and may be omitted.
        /// </summary>
        IBrarelioAppShopfloorApiClientTemplate NewClient(string apiEndpoint, string siteId, ILoggerFactory loggerFactory = null);
    }

    public interface IBrarelioAppShopfloorApiClientTemplate
    {
        IBrarelioAppShopfloorApiClientTemplate ConfigureAuthorizationHandler(Action<BrarelioAppShopfloorApiAuthorizationHandler> authorizationHandlerAction);

        Brarelio.App.Shopfloor.Api.Interface.IBrarelioAppShopfloorApiClient CreateClient();
    }
}
