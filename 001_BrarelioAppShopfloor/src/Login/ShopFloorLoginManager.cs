/*
 * Manages the shop-floor app's sign-in session around an OAuth2 handler, a secure token store and
 * an endpoint manager. A typed or scanned URL is validated and split at "/sites/" into a server
 * endpoint and a site id, and the resulting auth URL is passed to the OAuth2 handler; later auth
 * URL changes reach the handler through an event subscription. Login and
 * LoginWithCurrentAccessTokenData either authenticate or resume from stored token data, then raise
 * LoginComplete. While subscribed, each token refresh is written back to secure storage. LogoutApp
 * removes the stored token, stops persisting refreshes and raises Logout.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Brarelio.App.Shopfloor.Common.Connectivity;
using Brarelio.Common.App.Login.Common;
using Xamarin.Forms;
using Brarelio.Common.App.Login.Settings;
using Brarelio.Common.Api.Interface.Authorization;
using Brarelio.Common.App.Login.SecureStorage;


namespace Brarelio.App.Shopfloor.Login
{
    public class ShopFloorLoginManager: ILoginManager
    {

        /// <summary>
        /// Injected once; the constructor subscribes to events of two of these services, so those
        /// must be non-null.
        /// </summary>
        private readonly IConnectivityService _ConnectivityService;
        private readonly IEndPointManager _EndPointManager;
        private readonly IOAuth2AuthorizationHandler _OAuth2AuthorizationHandler;
        private readonly IAccessTokenSecureStorageHandler _AccessTokenSecureStorageHandler;



        /// <summary>
        /// Raised by LogoutApp whether or not removing the stored token succeeded.
        /// </summary>
        public event EventHandler Logout;
        /// <summary>
        /// Raised after an interactive login or after a successful resume from stored tokens.
        /// </summary>
        public event EventHandler LoginComplete;


        public ShopFloorLoginManager(IConnectivityService connectivityService, IEndPointManager endPointManager, IOAuth2AuthorizationHandler oAuth2AuthorizationHandler, IAccessTokenSecureStorageHandler accessTokenSecureStorageHandler)
        {
            _ConnectivityService = connectivityService;
            _EndPointManager = endPointManager;
            _OAuth2AuthorizationHandler = oAuth2AuthorizationHandler;
            _AccessTokenSecureStorageHandler = accessTokenSecureStorageHandler;
            // Both subscriptions are made here; LogoutApp later removes the refresh handler and
            // Login adds it back.
            _EndPointManager.AuthUrlChanged += _EndPointManager_AuthUrlChanged;
            _OAuth2AuthorizationHandler.AccessTokenRefreshed += OAuth2AuthorizationHandler_AccessTokenRefreshed;
        }

        /// <summary>
        /// Authenticates through the handler, then stores the resulting token data before
        /// announcing completion; if the handler's Login throws, nothing is stored and
        /// LoginComplete is not raised.
        /// </summary>
        public void Login(string username, string password)
        {
          _OAuth2AuthorizationHandler.Login(username, password);
          // LogoutApp unsubscribes, so the refreshed tokens of this session are stored again.
          _OAuth2AuthorizationHandler.AccessTokenRefreshed -= OAuth2AuthorizationHandler_AccessTokenRefreshed;
          _OAuth2AuthorizationHandler.AccessTokenRefreshed += OAuth2AuthorizationHandler_AccessTokenRefreshed;
          var accessTokenData = _OAuth2AuthorizationHandler.AccessTokenData;
          SaveAccessToken(accessTokenData);
          LoginComplete?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called on login and from the refresh handler, so storage receives the latest token data
        /// passed in.
        /// </summary>
        public void SaveAccessToken(AccessTokenData accessTokenData)
        {
            _AccessTokenSecureStorageHandler.WriteAsync(accessTokenData);
        }

        /// <summary>
        /// Sets the Url, saves it in the <see cref="IEndPointManager"/> and checks for connectivity
        /// </summary>
        /// <param name="url">Url to test and save.</param>
        /// <returns>Indicates whether the connectivity and url is valid</returns>
        public async Task<UrlCheck> SetAndVerifyUrlAsync(string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                // Only absolute http or https URLs pass; a relative path or any other scheme fails
                // here.
                if (Uri.TryCreate(url, UriKind.Absolute, out var uriResult)
                    && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps))
                {
                    if (_ConnectivityService.IsInternet())
                    {
                        string[] urlSplit = Regex.Split(url, "/sites/");

                        try
                        {
                            // The site id is read first, so a URL without one changes nothing. The
                            // endpoint is set before the site id, and the auth URL is read
                            // afterwards, since it may depend on both.
                            string siteId = urlSplit[1];
                            _EndPointManager.ServerEndpoint = urlSplit[0];
                            _EndPointManager.SiteId = siteId;
                            _OAuth2AuthorizationHandler.SetAuthUrl(_EndPointManager.AuthUrl);
                            return UrlCheck.Ok;
                        }
                        catch (Exception e)
                        {
                            // Any exception in the block maps to this result, including a missing
                            // site id or a throwing setter.
                            return UrlCheck.NotSaveCredentials;
                        }
                    }
                    else
                    {
                        return UrlCheck.NoInternet;
                    }
                }
                else
                {
                    return UrlCheck.NotWellFormed;
                }
            }
            else
            {
                return UrlCheck.QrEmptyOrNull;
            }
        }

        /// <summary>
        /// Logout is raised even when removing the token throws.
        /// </summary>
        public void LogoutApp()
        {
            try
            {
                _AccessTokenSecureStorageHandler.Remove();
                _OAuth2AuthorizationHandler.AccessTokenRefreshed -= OAuth2AuthorizationHandler_AccessTokenRefreshed;
            }
            catch (Exception e)
            {
                //Do nothing, if secure storage is not available, application is unloaded anyways.
            }

            Logout?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Resumes only when stored data exists and its refresh token expires after the current UTC
        /// time; an expiry equal to now counts as expired. Otherwise it returns false and raises no
        /// event.
        /// </summary>
        public bool LoginWithCurrentAccessTokenData()
        {
            AccessTokenData accessTokenData = _AccessTokenSecureStorageHandler.Read();
            if (accessTokenData == null || !(accessTokenData.RefreshTokenExpirationTime > DateTime.UtcNow))
            {
                return false;
            }
            _OAuth2AuthorizationHandler.ResumeOAuthSession(accessTokenData);
            LoginComplete?.Invoke(this, EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// Keeps secure storage in step with the tokens the handler refreshes during a session.
        /// </summary>
        private void OAuth2AuthorizationHandler_AccessTokenRefreshed(object sender,
            AccessTokenEventArgs e)
        {
            SaveAccessToken(e.AccessTokenData);
        }

        /// <summary>
        /// Re-applies the endpoint manager's current auth URL, so the handler follows server or
        /// site changes made after construction.
        /// </summary>
        private void _EndPointManager_AuthUrlChanged(object sender, EventArgs e)
        {
            _OAuth2AuthorizationHandler.SetAuthUrl(_EndPointManager.AuthUrl);
        }
    }
}
