/*
 * Builds shopfloor API client templates for one endpoint and site. NewClient uses the API client
 * factory registered in the service provider, or creates one when none is registered. It then
 * attaches a new authorization handler for that endpoint and site, and wraps the resulting client
 * in a template. Callers can adjust that handler before creating the typed client.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System;
using Microsoft.Extensions.DependencyInjection;
using Brarelio.App.Shopfloor.Api.Client;
using Brarelio.Common.Api.Client.Factory;

namespace Brarelio.App.Shopfloor.Api.Client.Factory
{

    public class BrarelioAppShopfloorApiClientFactory : IBrarelioAppShopfloorApiClientFactory
    {
        private readonly IServiceProvider _serviceProvider;
        private readonly ILoggerFactory _loggerFactory;

        public BrarelioAppShopfloorApiClientFactory(
            IServiceProvider serviceProvider,
            ILoggerFactory loggerFactory)
        {
            _serviceProvider = serviceProvider;
            // A null logger factory falls back to a no-op instance, so the handler logger below
            // can always be created.
            _loggerFactory = loggerFactory ?? NullLoggerFactory.Instance;
        }

        public IBrarelioAppShopfloorApiClientTemplate NewClient(
            string apiEndpoint, string siteId, ILoggerFactory loggerFactory = null)
        {
            var apiClientFactory = _serviceProvider.GetService<IApiClientFactory>();
            if (apiClientFactory == null)
            {
                // This fallback factory receives the per-call logger factory, which may be null,
                // rather than the stored one.
                apiClientFactory = new ApiClientFactory(_serviceProvider, loggerFactory);
            }

            var apiClient = apiClientFactory
                .NewApiClient<BrarelioAppShopfloorApiAuthorizationHandler>(apiEndpoint)
                .UseAuthorizationHandler(
                    new BrarelioAppShopfloorApiAuthorizationHandler(apiEndpoint,
                                                   siteId,
                                                   (loggerFactory ?? _loggerFactory).CreateLogger(nameof(BrarelioAppShopfloorApiAuthorizationHandler))))
                .CreateClient();

            return new BrarelioAppShopfloorApiClientTemplate(apiClient);
        }
    }
}
