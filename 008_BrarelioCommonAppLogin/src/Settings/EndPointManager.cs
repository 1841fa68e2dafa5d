/*
 * Keeps the server endpoint, site id and username in memory. They are loaded once from
 * ISettingsService at construction, and each change is written straight back. AuthUrlChanged is
 * raised when either part of the authentication URL changes, and AuthUrl is rebuilt from the
 * current values on every read.
 */
using System;

namespace Brarelio.Common.App.Login.Settings
{
    /// <summary>
    /// implementation of endpoint manager
    /// </summary>
    public class EndPointManager : IEndPointManager
    {
        private const string KEY_ENDPOINT = nameof(KEY_ENDPOINT);
        private const string KEY_SITE_ID = nameof(KEY_SITE_ID);
        private const string KEY_USERNAME = nameof(KEY_USERNAME);

        /// <summary>
        /// Only the ServerEndpoint and SiteId setters raise this event; changing Username does not
        /// affect AuthUrl and raises nothing.
        /// </summary>
        public event EventHandler AuthUrlChanged;

        private string _ServerEndpoint;
        private string _SiteId;
        private string _Username;
        private readonly ISettingsService _SettingsService;

        /// <summary>
        /// Endpoint manager
        /// </summary>
        /// <param name="settingsService"></param>
        public EndPointManager(ISettingsService settingsService)
        {
            _SettingsService = settingsService;

            // A key that was never saved falls back to an empty string.
            _ServerEndpoint = _SettingsService.GetPreference(KEY_ENDPOINT, string.Empty).ToString();
            _SiteId = _SettingsService.GetPreference(KEY_SITE_ID, string.Empty).ToString();
            _Username = _SettingsService.GetPreference(KEY_USERNAME, string.Empty).ToString();
        }

        /// <summary>
        /// Get/set the server endpoint
        /// </summary>
        public string ServerEndpoint
        {
            get { return _ServerEndpoint; }
            set
            {
                // The assignment inside the argument runs first, so the field already holds the
                // new value when it is saved and when listeners read AuthUrl.
                _SettingsService.SavePreference(KEY_ENDPOINT, _ServerEndpoint = value);
                AuthUrlChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Get/set the site id
        /// </summary>
        public string SiteId
        {
            // SiteId is the middle segment of AuthUrl; for example endpoint "srv" and site id "s1"
            // give "srv/sites/s1/register".
            get { return _SiteId; }
            set
            {
                _SettingsService.SavePreference(KEY_SITE_ID, _SiteId = value);
                AuthUrlChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Get/set the username
        /// </summary>
        public string Username
        {
            get { return _Username; }
            set
            {
                _SettingsService.SavePreference(KEY_USERNAME, _Username = value);
            }
        }

        /// <summary>
        /// Get the authentication URL
        /// </summary>
        public string AuthUrl => $"{ServerEndpoint}/sites/{SiteId}/register";

        /// <summary>
        /// Clears the manager settings to default
        /// </summary>
        public void Clear()
        {
            // Clear goes through the setters, so each empty value is saved and AuthUrlChanged is
            // raised twice, once for the endpoint and once for the site id.
            ServerEndpoint = string.Empty;
            SiteId = string.Empty;
            Username = string.Empty;
        }
    }
}
