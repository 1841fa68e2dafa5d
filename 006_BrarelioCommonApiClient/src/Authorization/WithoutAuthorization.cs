using System.Net.Http;
using Brarelio.Common.Api.Interface.Authorization;

namespace Brarelio.Common.Api.Client.Authorization {
	/// <summary>
	/// Sends requests as they are, without any authorization.
	/// </summary>
	public class WithoutAuthorization : IAuthorizationHandler {
		public void EnsureAuthorization(HttpClient client, HttpClientHandler clientHandler = null) {
		}
	}
}
