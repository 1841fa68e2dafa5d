using System;
using System.Collections.Generic;
using System.Net.Http;
using Microsoft.Extensions.Logging;
using Brarelio.Common.Api.Interface.Authorization;
using static Brarelio.Common.Api.Interface.ExceptionIndex;
using static Brarelio.Common.Serialization.Serialize;

namespace Brarelio.Common.Api.Client.Authorization.OAuth2 {
	/// <summary>
	/// Logs in with the OAuth2 password grant at the auth URL and renews the access token with the
	/// refresh_token grant once it has run out.
	/// </summary>
	public class OAuth2AuthorizationHandler : AccessTokenAuthorizationHandler, IOAuth2AuthorizationHandler {
		private readonly object _sync = new object();

		public event EventHandler<AccessTokenEventArgs> AccessTokenRefreshed;

		/// <summary>
		/// The URL is only used when a token is requested, so it may still be incomplete here.
		/// </summary>
		public OAuth2AuthorizationHandler(string authUrl, ILogger logger = null) : base(authUrl, logger) {
		}

		public void Login(string username, string password, string scope = null) {
			var fields = new Dictionary<string, string> {
				["grant_type"] = "password",
				["username"] = username,
				["password"] = password
			};
			if (scope != null) {
				fields["scope"] = scope;
			}
			AccessTokenData = RequestToken(fields);
		}

		public void ResumeOAuthSession(AccessTokenData accessTokenData) {
			AccessTokenData = accessTokenData;
		}

		/// <summary>
		/// Throws FailedAuthorizationException when no token is held or the refresh is refused.
		/// </summary>
		public override void EnsureAuthorization(HttpClient client, HttpClientHandler clientHandler = null) {
			lock (_sync) {
				if (AccessTokenData == null) {
					throw new FailedAuthorizationException("No access token is held.");
				}
				if (AccessTokenData.AccessTokenExpirationTime <= DateTime.UtcNow) {
					AccessTokenData = RequestToken(new Dictionary<string, string> {
						["grant_type"] = "refresh_token",
						["refresh_token"] = AccessTokenData.RefreshToken
					});
					AccessTokenRefreshed?.Invoke(this, new AccessTokenEventArgs(AccessTokenData));
				}
				SetAuthorizationHeader(client);
			}
		}

		/// <summary>
		/// Posts the grant as a form. A 5xx answer is worth retrying; any other failure, including
		/// a server that cannot be reached, is final.
		/// </summary>
		private AccessTokenData RequestToken(Dictionary<string, string> fields) {
			int statusCode;
			string body;
			try {
				using (var client = new HttpClient())
				using (HttpResponseMessage response = client.PostAsync(AuthUrl, new FormUrlEncodedContent(fields)).Result) {
					statusCode = (int)response.StatusCode;
					body = response.Content.ReadAsStringAsync().Result;
				}
			} catch (Exception exception) {
				Logger.LogWarning(exception, "Token request to {AuthUrl} failed.", AuthUrl);
				throw new FailedAuthorizationException($"Token request to \"{AuthUrl}\" failed.", exception);
			}

			if (statusCode >= 200 && statusCode < 300 && Json.ToObject(body, out AccessTokenResponse tokenResponse) && tokenResponse != null) {
				return new AccessTokenData(tokenResponse);
			}
			if (statusCode >= 500) {
				throw new RetryableFailedAuthorizationException($"Server returned with status code \"{statusCode}\"") { StatusCode = statusCode };
			}
			throw new FailedAuthorizationException($"Server returned with status code \"{statusCode}\"") { StatusCode = statusCode };
		}
	}
}
