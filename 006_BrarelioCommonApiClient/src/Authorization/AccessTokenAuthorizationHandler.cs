using System.Net.Http;
using System.Net.Http.Headers;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Brarelio.Common.Api.Interface.Authorization;

namespace Brarelio.Common.Api.Client.Authorization {
	/// <summary>
	/// Base of the handlers that fetch an access token from an auth URL and send it with every
	/// request as "Authorization: {token type} {access token}".
	/// </summary>
	public abstract class AccessTokenAuthorizationHandler : IAccessTokenAuthorizationHandler {
		protected readonly ILogger Logger;

		public string AuthUrl { get; private set; }
		public AccessTokenData AccessTokenData { get; protected set; }

		protected AccessTokenAuthorizationHandler(string authUrl, ILogger logger = null) {
			AuthUrl = authUrl;
			Logger = logger ?? NullLogger.Instance;
		}

		public void SetAuthUrl(string authUrl) {
			AuthUrl = authUrl;
		}

		public abstract void EnsureAuthorization(HttpClient client, HttpClientHandler clientHandler = null);

		protected void SetAuthorizationHeader(HttpClient client) {
			client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AccessTokenData.TokenType, AccessTokenData.AccessToken);
		}
	}
}
