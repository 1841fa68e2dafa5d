#nullable disable

using System;

namespace Brarelio.Common.App.Login.Settings
{
    /// <summary>
    /// Reads and writes authentication endpoint preferences.
    /// </summary>
    public interface IEndPointManager
    {
        /// <summary>
        /// Occurs when auth url changed.
        /// </summary>
        event EventHandler AuthUrlChanged;

        /// <summary>
        /// Gets or sets the ip or dns name for the BRARELIO-Api webservice.
        /// </summary>
		string ServerEndpoint { get; set; }

        /// <summary>
        /// Gets or sets the name of the installation which is used by the Service Factory.
        /// </summary>
        string SiteId { get; set; }

        /// <summary>
        /// Gets or sets the username which is used by the Service Factory.
        /// </summary>
        string Username { get; set; }

        /// <summary>
        /// Gets the authentication url.
        /// </summary>
        string AuthUrl { get; }

        /// <summary>
        /// Clears the saved endpoint preferences.
        /// </summary>
        void Clear();
    }
}
