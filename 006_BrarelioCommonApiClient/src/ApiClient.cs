/*
 * Wraps one HttpClient bound to a base URL and offers synchronous Try methods for GET, PATCH,
 * POST, PUT and DELETE that catch exceptions and return them inside an HttpResponse. Every request
 * method follows the same path. The authorization handler is given the shared client and handler,
 * then the request is sent and blocked on with .Result. The response is logged at Information or
 * Error depending on success, and any exception is caught and wrapped. Server certificates are
 * checked by a callback on the handler, which can delegate to a supplied validator and store chain
 * issues in a field the catch blocks read. UpdateBaseUrl rebuilds the client, so Client and
 * ClientHandler must be read again after it returns true.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Brarelio.Common.Api.Client.Authorization;
using Brarelio.Common.Api.Interface;
using Brarelio.Common.Api.Interface.Authorization;
using Brarelio.Common.Crypto;
using static Brarelio.Common.Serialization.Serialize;

namespace Brarelio.Common.Api.Client {
	/// <summary>
	/// Adds a strongly typed view of the authorization handler; all request behaviour comes from
	/// the base class.
	/// </summary>
	public class ApiClient<TAuthorizationHandler> : ApiClient, IApiClient<TAuthorizationHandler>
		where TAuthorizationHandler : IAuthorizationHandler {
		/// <summary>
		/// This property has a different type, so it shadows rather than overrides the base
		/// property, and base methods keep using the base one. Both hold the same handler unless
		/// null is passed, in which case only the base property falls back to WithoutAuthorization.
		/// </summary>
		public TAuthorizationHandler AuthorizationHandler { get; }

		public ApiClient(
			string baseUrl,
			TAuthorizationHandler authorizationHandler,
			ICertificateValidator? serverCertificateValidator = null,
			ILogger? logger = null
		) : base(baseUrl, authorizationHandler, serverCertificateValidator, logger) {
			AuthorizationHandler = authorizationHandler;
		}
	}


	public class ApiClient: IApiClient {
		private readonly ILogger _logger;
		private readonly ICertificateValidator? _serverCertificateValidator;
		/// <summary>
		/// Written only by the certificate callback when the validator is extended, and read by
		/// catch blocks so that an error response can carry the chain issues. It keeps the value
		/// from the latest such validation across requests.
		/// </summary>
		private List<X509ChainStatus>? _chainIssues;

		public virtual IAuthorizationHandler? AuthorizationHandler { get; }
		public string BaseUrl { get; private set; }
		public HttpClient Client { get; private set; }
		public HttpClientHandler ClientHandler { get; private set; }

		public ApiClient(
			string baseUrl,
			IAuthorizationHandler? authorizationHandler = null,
			ICertificateValidator? serverCertificateValidator = null,
			ILogger? logger = null
		) {
			_serverCertificateValidator = serverCertificateValidator;
			// With this default, the base property is never null for an instance built by this
			// constructor.
			AuthorizationHandler = authorizationHandler ?? new WithoutAuthorization();
			_logger = logger ?? NullLogger.Instance;
			// BaseUrl is still null here, so this first call always passes the equality check and
			// creates Client and ClientHandler; a null baseUrl throws before that.
			UpdateBaseUrl(baseUrl ?? throw new ArgumentNullException(nameof(baseUrl)));
		}

		/// <summary>
		/// Creates a fresh handler and client pair; the handler's callback sends every TLS server
		/// certificate check through ServerCertificateCustomValidationCallback below.
		/// </summary>
		private void CreateClient(Uri baseAddress) {
			ClientHandler = new HttpClientHandler {
				PreAuthenticate = true,
				ServerCertificateCustomValidationCallback = ServerCertificateCustomValidationCallback
			};
			Client = new HttpClient(ClientHandler) {
				BaseAddress = baseAddress
			};
		}

		/// <summary>
		/// The payload is sent as UTF-8 text with content type application/json, serialized by the
		/// shared Json helper.
		/// </summary>
		private static StringContent AsJson<TSend>(TSend data) => new(AsJsonString(data), Encoding.UTF8, "application/json");
		private static string AsJsonString<TSend>(TSend data) => Json.FromObject(data, false);

		private bool ServerCertificateCustomValidationCallback(
			HttpRequestMessage httpRequestMessage,
			X509Certificate2? serverCertificate,
			X509Chain? certificateChain,
			System.Net.Security.SslPolicyErrors sslPolicyErrors
		) {
			// Collects every chain element except the leaf server certificate, matched by
			// thumbprint, as the intermediate list handed to the validator; a root certificate in
			// the chain is included too.
			var intermediateCertificates = new List<X509Certificate2>();
			if (certificateChain?.ChainElements is not null) {
				foreach (var chainElement in certificateChain.ChainElements) {
					if (chainElement.Certificate.Thumbprint != serverCertificate!.Thumbprint) {
						intermediateCertificates.Add(chainElement.Certificate);
					}
				}
			}

			// Starts from the platform's verdict. When a validator is configured, its result
			// replaces this completely, so policy errors found by the platform no longer decide
			// the outcome.
			var validated = sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
			// The extended interface is tested first because it also reports chain issues, which
			// are stored for the catch blocks to attach to the error response.
			if (_serverCertificateValidator is IExtendedCertificateValidator extendedCertificateValidator) {
				validated = extendedCertificateValidator.Validate(serverCertificate!, out var chainIssues, intermediateCertificates.ToArray());
				_chainIssues = chainIssues;
			} else if (_serverCertificateValidator is not null) {
				validated = _serverCertificateValidator.Validate(serverCertificate!, intermediateCertificates.ToArray());
			}

			return validated;
		}

		protected virtual void Dispose(bool disposing) {
			Client?.Dispose();
		}

		public bool UpdateBaseUrl(string baseUrl) {
			if (!baseUrl.EndsWith("/")) {
				baseUrl += "/";
			}

			if (BaseUrl == baseUrl) {
				return false;
			}

			BaseUrl = baseUrl;
			// Replaces Client and ClientHandler with new instances; code holding the old ones
			// keeps the previous base address.
			CreateClient(new Uri(BaseUrl));
			return true;
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}


		/// <summary>
		/// Sends a GET and blocks on .Result, handing the reply to HttpResponse&lt;TReturn&gt; for
		/// typed reading. A rejected certificate or network failure surfaces as an exception from
		/// .Result and is returned as an error response.
		/// </summary>
		public HttpResponse<TReturn> TryGet<TReturn>(string requestUri) {
			try {
				// Runs before every send and receives the shared client and handler, so whatever
				// it sets on them is in place for this request.
				AuthorizationHandler?.EnsureAuthorization(Client, ClientHandler);
				var httpResponse = new HttpResponse<TReturn>(Client.GetAsync(requestUri).Result);
				// Successful responses log at Information and others at Error; the Log extension
				// then decides between plain and limited logging.
				_logger.Log(httpResponse, httpResponse.IsSuccessful ? LogLevel.Information : LogLevel.Error);
				return httpResponse;
			} catch (Exception ex) {
				return new HttpResponse<TReturn>(ex, _chainIssues);
			}
		}

		/// <summary>
		/// Same flow as TryGet but yields an untyped HttpResponse for calls whose body is not read
		/// as TReturn.
		/// </summary>
		public HttpResponse TryGetEmpty(string requestUri) {
			try {
				AuthorizationHandler?.EnsureAuthorization(Client, ClientHandler);
				var httpResponse = new HttpResponse(Client.GetAsync(requestUri).Result);
				_logger.Log(httpResponse, httpResponse.IsSuccessful ? LogLevel.Information : LogLevel.Error);
				return httpResponse;
			} catch (Exception ex) {
				return new HttpResponse(ex, _chainIssues);
			}
		}

		/// <summary>
		/// PATCH goes through SendAsync with a hand-built request message; Content = null sends no
		/// body.
		/// </summary>
		public HttpResponse<TReturn> TryPatch<TReturn>(string requestUri) {
			try {
				var requestMessage = new HttpRequestMessage(new HttpMethod("PATCH"), requestUri) {
					Content = null
				};

				AuthorizationHandler?.EnsureAuthorization(Client, ClientHandler);
				var httpResponse = new HttpResponse<TReturn>(Client.SendAsync(requestMessage).Result);
				_logger.Log(httpResponse, httpResponse.IsSuccessful ? LogLevel.Information : LogLevel.Error);
				return httpResponse;
			} catch (Exception ex) {
				return new HttpResponse<TReturn>(ex, _chainIssues);
			}
		}

		public HttpResponse<TReturn> TryPatch<TReturn, TSend>(string requestUri, TSend data) {
			try {
				var requestMessage = new HttpRequestMessage(new HttpMethod("PATCH"), requestUri) {
					Content = AsJson(data)
				};

				AuthorizationHandler?.EnsureAuthorization(Client, ClientHandler);
				// The delegate serializes data again so the response can expose the request body
				// text, for example in the log message.
				var httpResponse = new HttpResponse<TReturn>(Client.SendAsync(requestMessage).Result, () => AsJsonString(data));
				_logger.Log(httpResponse, httpResponse.IsSuccessful ? LogLevel.Information : LogLevel.Error);
				return httpResponse;
			} catch (Exception ex) {
				return new HttpResponse<TReturn>(ex, _chainIssues);
			}
		}

		public HttpResponse TryPatchEmpty(string requestUri) {
			try {
				var requestMessage = new HttpRequestMessage(new HttpMethod("PATCH"), requestUri) {
					Content = null
				};

				AuthorizationHandler?.EnsureAuthorization(Client, ClientHandler);
				var httpResponse = new HttpResponse(Client.SendAsync(requestMessage).Result);
				_logger.Log(httpResponse, httpResponse.IsSuccessful ? LogLevel.Information : LogLevel.Error);
				return httpResponse;
			} catch (Exception ex) {
				return new HttpResponse(ex, _chainIssues);
			}
		}

		public HttpResponse TryPatchEmpty<TSend>(string requestUri, TSend data) {
			try {
				var requestMessage = new HttpRequestMessage(new HttpMethod("PATCH"), requestUri) {
					Content = AsJson(data)
				};

				AuthorizationHandler?.EnsureAuthorization(Client, ClientHandler);
				var httpResponse = new HttpResponse(Client.SendAsync(requestMessage).Result, () => AsJsonString(data));
				_logger.Log(httpResponse, httpResponse.IsSuccessful ? LogLevel.Information : LogLevel.Error);
				return httpResponse;
			} catch (Exception ex) {
				return new HttpResponse(ex, _chainIssues);
			}
		}

		/// <summary>
		/// Sends caller-supplied JSON text unchanged; a null json becomes an empty body while the
		/// delegate still reports null.
		/// </summary>
		public HttpResponse TryPatchEmptyEncoded(string requestUri, string json) {
			try {
				var requestMessage = new HttpRequestMessage(new HttpMethod("PATCH"), requestUri) {
					Content = new StringContent(json ?? "", Encoding.UTF8, "application/json")
				};

				AuthorizationHandler?.EnsureAuthorization(Client, ClientHandler);
				var httpResponse = new HttpResponse(Client.SendAsync(requestMessage).Result, () => json);
				_logger.Log(httpResponse, httpResponse.IsSuccessful ? LogLevel.Information : LogLevel.Error);
				return httpResponse;
			} catch (Exception ex) {
				return new HttpResponse(ex, _chainIssues);
			}
		}

		/// <summary>
		/// Passing null content sends a POST with no body, and no request-body delegate is given.
		/// </summary>
		public HttpResponse<TReturn> TryPost<TReturn>(string requestUri) {
			try {
				AuthorizationHandler?.EnsureAuthorization(Client, ClientHandler);
				var httpResponse = new HttpResponse<TReturn>(Client.PostAsync(requestUri, null).Result);
				_logger.Log(httpResponse, httpResponse.IsSuccessful ? LogLevel.Information : LogLevel.Error);
				return httpResponse;
			} catch (Exception ex) {
				return new HttpResponse<TReturn>(ex, null);
			}
		}

		/// <summary>
		/// Data is serialized once for the body via AsJson and again through the delegate for the
		/// response's request text.
		/// </summary>
		public HttpResponse<TReturn> TryPost<TReturn, TSend>(string requestUri, TSend data) {
			try {
				AuthorizationHandler?.EnsureAuthorization(Client, ClientHandler);
				var httpResponse = new HttpResponse<TReturn>(Client.PostAsync(requestUri, AsJson(data)).Result, () => AsJsonString(data));
				_logger.Log(httpResponse, httpResponse.IsSuccessful ? LogLevel.Information : LogLevel.Error);
				return httpResponse;
			} catch (Exception ex) {
				return new HttpResponse<TReturn>(ex, null);
			}
		}

		public HttpResponse TryPostEmpty(string requestUri) {
			try {
				AuthorizationHandler?.EnsureAuthorization(Client, ClientHandler);
				var httpResponse = new HttpResponse(Client.PostAsync(requestUri, null).Result);
				_logger.Log(httpResponse, httpResponse.IsSuccessful ? LogLevel.Information : LogLevel.Error);
				return httpResponse;
			} catch (Exception ex) {
				return new HttpResponse(ex, _chainIssues);
			}
		}

		public HttpResponse TryPostEmpty<TSend>(string requestUri, TSend data) {
			try {
				AuthorizationHandler?.EnsureAuthorization(Client, ClientHandler);
				var httpResponse = new HttpResponse(Client.PostAsync(requestUri, AsJson(data)).Result, () => AsJsonString(data));
				_logger.Log(httpResponse, httpResponse.IsSuccessful ? LogLevel.Information : LogLevel.Error);
				return httpResponse;
			} catch (Exception ex) {
				return new HttpResponse(ex, _chainIssues);
			}
		}

		/// <summary>
		/// Like TryPatchEmptyEncoded but as a POST; null json is sent as an empty body.
		/// </summary>
		public HttpResponse TryPostEmptyEncoded(string requestUri, string json) {
			try {
				AuthorizationHandler?.EnsureAuthorization(Client, ClientHandler);
				var httpResponse = new HttpResponse(Client.PostAsync(requestUri, new StringContent(json ?? "", Encoding.UTF8, "application/json")).Result, () => json);
				_logger.Log(httpResponse, httpResponse.IsSuccessful ? LogLevel.Information : LogLevel.Error);
				return httpResponse;
			} catch (Exception ex) {
				return new HttpResponse(ex, _chainIssues);
			}
		}

		/// <summary>
		/// PUT with no body; otherwise identical to TryPost&lt;TReturn&gt;.
		/// </summary>
		public HttpResponse<TReturn> TryPut<TReturn>(string requestUri) {
			try {
				AuthorizationHandler?.EnsureAuthorization(Client, ClientHandler);
				var httpResponse = new HttpResponse<TReturn>(Client.PutAsync(requestUri, null).Result);
				_logger.Log(httpResponse, httpResponse.IsSuccessful ? LogLevel.Information : LogLevel.Error);
				return httpResponse;
			} catch (Exception ex) {
				return new HttpResponse<TReturn>(ex, null);
			}
		}

		public HttpResponse<TReturn> TryPut<TReturn, TSend>(string requestUri, TSend data) {
			try {
				AuthorizationHandler?.EnsureAuthorization(Client, ClientHandler);
				var httpResponse = new HttpResponse<TReturn>(Client.PutAsync(requestUri, AsJson(data)).Result, () => AsJsonString(data));
				_logger.Log(httpResponse, httpResponse.IsSuccessful ? LogLevel.Information : LogLevel.Error);
				return httpResponse;
			} catch (Exception ex) {
				return new HttpResponse<TReturn>(ex, null);
			}
		}

		public HttpResponse TryPutEmpty(string requestUri) {
			try {
				AuthorizationHandler?.EnsureAuthorization(Client, ClientHandler);
				var httpResponse = new HttpResponse(Client.PutAsync(requestUri, null).Result);
				_logger.Log(httpResponse, httpResponse.IsSuccessful ? LogLevel.Information : LogLevel.Error);
				return httpResponse;
			} catch (Exception ex) {
				return new HttpResponse(ex, _chainIssues);
			}
		}

		public HttpResponse TryPutEmpty<TSend>(string requestUri, TSend data) {
			try {
				AuthorizationHandler?.EnsureAuthorization(Client, ClientHandler);
				var httpResponse = new HttpResponse(Client.PutAsync(requestUri, AsJson(data)).Result, () => AsJsonString(data));
				_logger.Log(httpResponse, httpResponse.IsSuccessful ? LogLevel.Information : LogLevel.Error);
				return httpResponse;
			} catch (Exception ex) {
				return new HttpResponse(ex, _chainIssues);
			}
		}

		/// <summary>
		/// Raw JSON PUT; the body falls back to an empty string when json is null.
		/// </summary>
		public HttpResponse TryPutEmptyEncoded(string requestUri, string json) {
			try {
				AuthorizationHandler?.EnsureAuthorization(Client, ClientHandler);
				var httpResponse = new HttpResponse(Client.PutAsync(requestUri, new StringContent(json ?? "", Encoding.UTF8, "application/json")).Result, () => json);
				_logger.Log(httpResponse, httpResponse.IsSuccessful ? LogLevel.Information : LogLevel.Error);
				return httpResponse;
			} catch (Exception ex) {
				return new HttpResponse(ex, _chainIssues);
			}
		}

		/// <summary>
		/// DELETE carries no body, so no request-body delegate is passed.
		/// </summary>
		public HttpResponse<TReturn> TryDelete<TReturn>(string requestUri) {
			try {
				AuthorizationHandler?.EnsureAuthorization(Client, ClientHandler);
				var httpResponse = new HttpResponse<TReturn>(Client.DeleteAsync(requestUri).Result);
				_logger.Log(httpResponse, httpResponse.IsSuccessful ? LogLevel.Information : LogLevel.Error);
				return httpResponse;
			} catch (Exception ex) {
				return new HttpResponse<TReturn>(ex, null);
			}
		}

		/// <summary>
		/// Untyped DELETE, following the same authorize, send, log and catch sequence.
		/// </summary>
		public HttpResponse TryDeleteEmpty(string requestUri) {
			try {
				AuthorizationHandler?.EnsureAuthorization(Client, ClientHandler);
				var httpResponse = new HttpResponse(Client.DeleteAsync(requestUri).Result);
				_logger.Log(httpResponse, httpResponse.IsSuccessful ? LogLevel.Information : LogLevel.Error);
				return httpResponse;
			} catch (Exception ex) {
				return new HttpResponse(ex, _chainIssues);
			}
		}
	}
}
