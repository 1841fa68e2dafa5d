/*
 * Starts a local shopfloor server host on a data file and gives tests what they need against it,
 * each piece built on the one before: the URL, a logged-in OAuth2 handler, the API client and the
 * business logic. Each instance must be disposed so that its host stops.
 */
using System;
using System.IO;
using System.Linq;
using Brarelio.App.Shopfloor.Api.Client;
using Brarelio.App.Shopfloor.BusinessLogic;
using Brarelio.Common.Api.Client;
using Brarelio.Common.Api.Client.Authorization.OAuth2;
using Microsoft.AspNetCore.Builder;

namespace Shopfloor.Tests
{
    /// <summary>
    /// The server stand-in in this process on a free port of 127.0.0.1, with a fresh copy of the
    /// sample site, and the client chain the app builds after a login (App.ConfigureBusinessService).
    /// </summary>
    public sealed class Server : IDisposable
    {
        public const string SITE = "site1";
        public static readonly string SAMPLE = Path.Combine(AppContext.BaseDirectory, "sample-site.json");
        private readonly WebApplication _App;

        public Server(string dataFile = null)
        {
            // A null dataFile falls back to the sample site file in the test output directory.
            _App = ShopfloorServer.ShopfloorServerHost.Start(dataFile ?? SAMPLE);
            // Url is the first address the started host listens on, and AuthUrl and every client
            // are derived from it.
            Url = _App.Urls.First();
        }

        public string Url { get; }

        public string AuthUrl => $"{Url}/sites/{SITE}/register";

        public OAuth2AuthorizationHandler LoggedInHandler(string user = "admin", string password = "admin")
        {
            var handler = new OAuth2AuthorizationHandler(AuthUrl);
            handler.Login(user, password);
            return handler;
        }

        public BrarelioAppShopfloorApiClient<OAuth2AuthorizationHandler> Client(OAuth2AuthorizationHandler handler = null)
        {
            // Without a handler, each call logs in again as admin/admin, so every call gets its
            // own session.
            return new BrarelioAppShopfloorApiClient<OAuth2AuthorizationHandler>(new ApiClient<OAuth2AuthorizationHandler>(Url, handler ?? LoggedInHandler()));
        }

        public Logic Logic(OAuth2AuthorizationHandler handler = null)
        {
            return new Logic(SITE, Client(handler), new BrarelioShopFloorResponseHandler());
        }

        public void Dispose()
        {
            _App.StopAsync().Wait();
        }
    }
}
