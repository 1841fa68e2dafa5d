/*
 * Turns an HttpResponse into one structured log entry. Named placeholders are filled with the
 * request line, request body, status code and text, response body and, when present, the error
 * message. Log and LimitedLog differ only in whether responses with an error message bypass the
 * limited logger.
 */
using System.Net;
using Microsoft.Extensions.Logging;
using Brarelio.Common.Api.Interface;
using Brarelio.Common.Core.Logging;

namespace Brarelio.Common.Api.Client {
	public static class HttpResponseLoggerExtensions {
		/// <summary>
		/// Placeholders are bound by position to the arguments in the calls below, so their order
		/// must match.
		/// </summary>
		public const string MESSAGE_TEMPLATE_WITH_ERROR = "{HttpRequest}\n{HttpRequestBody}\n{HttpStatusCode}: {HttpStatusMessage}\n{HttpResponseBody}\nError: {HttpRequestError}";
		public const string MESSAGE_TEMPLATE_WITHOUT_ERROR = "{HttpRequest}\n{HttpRequestBody}\n{HttpStatusCode}: {HttpStatusMessage}\n{HttpResponseBody}";

		/// <summary>
		/// Responses that carry an error message go through the unrestricted logger, so they are
		/// always written; all others, failed status codes included, use LimitedLog.
		/// </summary>
		public static void Log(this ILogger logger, HttpResponse httpResponse, LogLevel logLevel = LogLevel.Information) {
			if (httpResponse.ErrorMessage is not null) {
				logger.Log(logLevel, MESSAGE_TEMPLATE_WITH_ERROR, httpResponse.RequestString, httpResponse.RequestBody, StatusCodeToString(httpResponse.StatusCode), httpResponse.StatusMessage, httpResponse.RawBody, httpResponse.ErrorMessage);
			} else {
				logger.LimitedLog(logLevel, MESSAGE_TEMPLATE_WITHOUT_ERROR, httpResponse.RequestString, httpResponse.RequestBody, StatusCodeToString(httpResponse.StatusCode), httpResponse.StatusMessage, httpResponse.RawBody);
			}
		}

		/// <summary>
		/// Unlike Log, routes every response, errors included, through LimitedLog.
		/// </summary>
		public static void LimitedLog(this ILogger logger, HttpResponse httpResponse, LogLevel logLevel = LogLevel.Information) {
			if (httpResponse.ErrorMessage is not null) {
				logger.LimitedLog(logLevel, MESSAGE_TEMPLATE_WITH_ERROR, httpResponse.RequestString, httpResponse.RequestBody, StatusCodeToString(httpResponse.StatusCode), httpResponse.StatusMessage, httpResponse.RawBody, httpResponse.ErrorMessage);
			} else {
				logger.LimitedLog(logLevel, MESSAGE_TEMPLATE_WITHOUT_ERROR, httpResponse.RequestString, httpResponse.RequestBody, StatusCodeToString(httpResponse.StatusCode), httpResponse.StatusMessage, httpResponse.RawBody);
			}
		}

		/// <summary>
		/// Shows the number and the enum name together, e.g. HttpStatusCode.NotFound becomes "404
		/// NotFound".
		/// </summary>
		private static string StatusCodeToString(HttpStatusCode statusCode) => $"{(int)statusCode} {statusCode}";
	}
}
