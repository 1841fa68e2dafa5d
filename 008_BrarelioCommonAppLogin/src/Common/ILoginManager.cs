#nullable disable
using System;
using System.Threading.Tasks;

namespace Brarelio.Common.App.Login.Common
{
	/// <summary>
	/// Result of SetAndVerifyUrlAsync; Ok is 0, so a default UrlCheck reads as success.
	/// </summary>
	public enum UrlCheck
	{
		Ok = 0,
		QrEmptyOrNull = 1,
		NotWellFormed = 2,
		NoInternet = 3,
		NotSaveCredentials = 4,
		/// <summary>
		/// ScanFailed has no explicit value and gets 5, following NotSaveCredentials = 4.
		/// </summary>
		ScanFailed
	}

	/// <summary>
	/// Interface for LoginManager
	/// </summary>
	public interface ILoginManager
	{
        /// <summary>
        /// Occurs when logout.
        /// </summary>
        event EventHandler Logout;

        /// <summary>
        /// Occurs when login complete.
        /// </summary>
        event EventHandler LoginComplete;

        /// <summary>
        /// Sets the URL and verify with a web service
        /// </summary>
        /// <returns>the result of the URL check</returns>
        Task<UrlCheck> SetAndVerifyUrlAsync(string url);

		/// <summary>
		/// Perform constant controllers for username and password. Save credentials and login.
		/// </summary>
		/// <param name="username">username</param>
		/// <param name="password">password</param>
		void Login(string username, string password);

		/// <summary>
		/// cleans the session
		/// </summary>
		void LogoutApp();

		/// <summary>
		/// tests if a user is already logged in from previous sessions
		/// </summary>
		/// <returns><c>true</c> if a user is already logged in form previous sessions, <c>false</c> otherwise</returns>
		bool LoginWithCurrentAccessTokenData();
	}
}
