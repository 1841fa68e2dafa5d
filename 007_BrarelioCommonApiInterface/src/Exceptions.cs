/*
 * Shared error and response types for API callers. Authorization exceptions carry fixed
 * API-prefixed codes. RequestException subclasses pair an HTTP status with an error code and
 * title, and can become a ProblemJson body that gets an incident id and is logged. HttpResponse
 * turns a received message, a status code with a raw body, or a thrown exception into one uniform
 * result. HttpResponse<T> also deserializes a successful body, and marks the result failed when
 * the JSON cannot be read.
 */
using System;
using System.Linq;
using System.Security.Permissions;
using Brarelio.Common.Api.Interface.Exceptions;
using System.Runtime.Serialization;
using Brarelio.Common.Core.Exceptions;
using Brarelio.Common.Core.Extensions;
using System.Text;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;

namespace Brarelio.Common.Api.Interface {
    /// <summary>
    /// Codes are ERROR_CODE_PREFIX followed by a number. The public FailedAuthorizationException
    /// constructor yields API1400, and the retryable subclass yields API1500.
    /// </summary>
    public static class ExceptionIndex {
        public const string ERROR_CODE_PREFIX = "API";

        [Serializable]
        public class FailedAuthorizationException : IndexedException {
            /// <summary>
            /// No constructor here sets this, so it stays null unless assigned after construction.
            /// </summary>
            public int? StatusCode { get; set; }

            public FailedAuthorizationException (string message, Exception innerException = null)
                :   this(ERROR_CODE_PREFIX + 1400.ToString(), message, innerException)
            { }

            /// <summary>
            /// Internal so that the retryable subclass can pass its own code instead of API1400.
            /// </summary>
            internal FailedAuthorizationException (string errorCode, string message, Exception innerException = null)
                : base(errorCode, message, innerException)
            { }

            /// <summary>
            /// Required so that a [Serializable] exception can be rebuilt from serialized state.
            /// </summary>
            protected FailedAuthorizationException (SerializationInfo info, StreamingContext context)
                : base(info, context)
            { }
        }

        [Serializable]
        public class RetryableFailedAuthorizationException : FailedAuthorizationException {
            public RetryableFailedAuthorizationException (string message, Exception innerException = null)
                : base(ERROR_CODE_PREFIX + 1500.ToString(), message, innerException)
            { }

            protected RetryableFailedAuthorizationException (SerializationInfo info, StreamingContext context)
                :   base(info, context)
            { }
        }
    }
}

namespace Brarelio.Common.Api.Interface.Exceptions {
    [Serializable]
    public abstract class RequestException : IndexedException {
        public int StatusCode { get; }
        public string Title { get; set; }
        
        protected RequestException (int statusCode, string errorCode, string title, string message) : base(errorCode, message) {
            Title = title;
            StatusCode = statusCode;
        }

        protected RequestException (int statusCode, string errorCode, string title, string message, Exception innerException) : base(errorCode, message, innerException) {
            Title = title;
            StatusCode = statusCode;
        }

        /// <summary>
        /// Reads the keys written by GetObjectData, so the names on both sides must stay identical.
        /// </summary>
        protected RequestException (SerializationInfo info, StreamingContext context) : base(info, context) {
            Title = info.GetString("Title");
            StatusCode = info.GetInt32("StatusCode");
        }

        /// <summary>
        /// Adds this class's fields before the base data, so Title and StatusCode survive
        /// serialization together with the error code and message.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData (SerializationInfo info, StreamingContext context) {
            info.AddValue("Title", Title);
            info.AddValue("StatusCode", StatusCode);
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// The exception message becomes Detail, and the error code becomes Type through the format
        /// string. For example, NotFoundException("Order missing") gives status 404, title
        /// "Resource not found", and a Type built from API/NOT_FOUND.
        /// </summary>
        public ProblemJson ToProblemJson () {
            return new ProblemJson(StatusCode, ErrorCode, Title, Message);
        }
    }

    [Serializable]
    public class ClientRequestException : RequestException {
        private const string DEFAULT_TITLE = "Bad request";

        /// <summary>
        /// With two string arguments, C# picks this overload over the errorCode one, because it
        /// needs no default. So ("X", "Y") means message X and title Y. To set a custom code
        /// without a title, pass three arguments.
        /// </summary>
        public ClientRequestException (string message, string title = null) : base(400, "API/BAD_REQUEST", title ?? DEFAULT_TITLE, message) {
        }

        public ClientRequestException (string message, Exception innerException, string title = null) : base(400, "API/BAD_REQUEST", title ?? DEFAULT_TITLE, message, innerException) {
        }

        public ClientRequestException (string errorCode, string message, string title = null) : base(400, errorCode, title ?? DEFAULT_TITLE, message) {
        }

        public ClientRequestException (string errorCode, string message, Exception innerException, string title = null) : base(400, errorCode, title ?? DEFAULT_TITLE, message, innerException) {
        }

        /// <summary>
        /// Lets subclasses such as NotFoundException and UnauthorizedException keep the
        /// client-error type while using another status code.
        /// </summary>
        protected ClientRequestException (int statusCode, string errorCode, string title, string message) : base(statusCode, errorCode, title, message) {
        }

        protected ClientRequestException (int statusCode, string errorCode, string title, string message, Exception innerException) : base(statusCode, errorCode, title, message, innerException) {
        }

        protected ClientRequestException (SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    }

    [Serializable]
    public class NotFoundException : ClientRequestException {
        private const string DEFAULT_TITLE = "Resource not found";

        public NotFoundException (string message, string title = null) : base(404, "API/NOT_FOUND", title ?? DEFAULT_TITLE, message) {
        }

        public NotFoundException (string message, Exception innerException, string title = null) : base(404, "API/NOT_FOUND", title ?? DEFAULT_TITLE, message, innerException) {
        }

        public NotFoundException (string errorCode, string message, string title = null) : base(404, errorCode, title ?? DEFAULT_TITLE, message) {
        }

        public NotFoundException (string errorCode, string message, Exception innerException, string title = null) : base(404, errorCode, title ?? DEFAULT_TITLE, message, innerException) {
        }

        protected NotFoundException (SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    }

    [Serializable]
    public class ServerRequestException : RequestException {
        private const string DEFAULT_TITLE = "Internal server error";

        public ServerRequestException (string message, string title = null) : base(500, "API/SERVER_ERROR", title ?? DEFAULT_TITLE, message) {
        }

        public ServerRequestException (string message, Exception innerException, string title = null) : base(500, "API/SERVER_ERROR", title ?? DEFAULT_TITLE, message, innerException) {
        }

        public ServerRequestException (string errorCode, string message, string title = null) : base(500, errorCode, title ?? DEFAULT_TITLE, message) {
        }

        public ServerRequestException (string errorCode, string message, Exception innerException, string title = null) : base(500, errorCode, title ?? DEFAULT_TITLE, message, innerException) {
        }

        protected ServerRequestException (int statusCode, string errorCode, string title, string message) : base(statusCode, errorCode, title, message) {
        }

        protected ServerRequestException (int statusCode, string errorCode, string title, string message, Exception innerException) : base(statusCode, errorCode, title, message, innerException) {
        }

        protected ServerRequestException (SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    }

    [Serializable]
    public class UnauthorizedException : ClientRequestException {
        private const string DEFAULT_TITLE = "Unauthorized";

        public UnauthorizedException (string message, string title = null) : base(401, "API/UNAUTHORIZED", title ?? DEFAULT_TITLE, message) {
        }

        public UnauthorizedException (string message, Exception innerException, string title = null) : base(401, "API/UNAUTHORIZED", title ?? DEFAULT_TITLE, message, innerException) {
        }

        public UnauthorizedException (string errorCode, string message, string title = null) : base(401, errorCode, title ?? DEFAULT_TITLE, message) {
        }

        public UnauthorizedException (string errorCode, string message, Exception innerException, string title = null) : base(401, errorCode, title ?? DEFAULT_TITLE, message, innerException) {
        }

        protected UnauthorizedException (SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    }
}

namespace Brarelio.Common.Api.Interface {
    /// <summary>
    /// Uniform result of a request attempt. It can be built from raw status and body, a received
    /// HttpResponseMessage, or an exception; IsSuccessful and GetFailureString let callers test it
    /// without inspecting exceptions.
    /// </summary>
    public class HttpResponse : IDisposable {
        public string RawBody { get; }
        public bool IsSuccessful { get; protected set; }
        public System.Net.HttpStatusCode StatusCode { get; protected set; }
        public string StatusMessage { get; protected set; }
        public string RequestString { get; }
        public string RequestBody { get; }
        public string ResponseString { get; }
        public string ErrorMessage { get; protected set; }

        public HttpResponse (System.Net.HttpStatusCode statusCode, string rawBody, string requestString = null, string requestBody = null) {
            RawBody = rawBody;
            // Success means 2xx: 204 counts as successful, while 304 and 400 do not. StatusMessage
            // is the enum name, not a server reason phrase.
            IsSuccessful = (int)statusCode >= 200 && (int)statusCode < 300;
            StatusCode = statusCode;
            StatusMessage = statusCode.ToString();
            RequestString = requestString;
            if (requestBody != null)
                RequestBody = requestBody;
            // For example, 404 with body "x" gives "404: NotFound" followed by a newline and "x".
            ResponseString = ((int)statusCode).ToString() + ": " + statusCode.ToString();
            if (!string.IsNullOrEmpty(RawBody))
                ResponseString += "\n" + RawBody;
        }

        public HttpResponse (System.Net.Http.HttpResponseMessage httpResponseMessage, Func<string> requestBodyCallback = null) {
            // Blocks until the whole body has been read as a string.
            RawBody = httpResponseMessage.Content.ReadAsStringAsync().Result;
            IsSuccessful = httpResponseMessage.IsSuccessStatusCode;
            StatusCode = httpResponseMessage.StatusCode;
            StatusMessage = httpResponseMessage.ReasonPhrase;
            // Method and URI separated by a space. A null RequestUri leaves only the method and
            // the space.
            RequestString = httpResponseMessage.RequestMessage.Method.Method + " " + httpResponseMessage.RequestMessage.RequestUri?.ToString();

            // The callback is invoked here, once, to capture the request body text.
            if (requestBodyCallback != null)
                RequestBody = requestBodyCallback.Invoke();

            ResponseString = ((int)httpResponseMessage.StatusCode).ToString() + ": " + httpResponseMessage.ReasonPhrase;
            if (!string.IsNullOrEmpty(RawBody))
                ResponseString += "\n" + RawBody;
        }

        public HttpResponse (Exception exception, System.Collections.Generic.List<System.Security.Cryptography.X509Certificates.X509ChainStatus> chainIssues = null) {
            // A TLS or certificate failure surfaces as an AggregateException wrapping an
            // HttpRequestException, whose inner exception is an AuthenticationException or
            // Win32Exception. That case is reported as 401.
            if (exception is AggregateException aggregateException && aggregateException.InnerException is System.Net.Http.HttpRequestException httpRequestException && (httpRequestException.InnerException is System.Security.Authentication.AuthenticationException || httpRequestException.InnerException is System.ComponentModel.Win32Exception)) {
                StatusCode = System.Net.HttpStatusCode.Unauthorized;
                ErrorMessage = "Certificate error";
            } else if (exception is ExceptionIndex.RetryableFailedAuthorizationException) {
                StatusCode = System.Net.HttpStatusCode.InternalServerError;
                ErrorMessage = "Internal server error";
            } else if (exception is ExceptionIndex.FailedAuthorizationException) {
                StatusCode = System.Net.HttpStatusCode.Unauthorized;
                ErrorMessage = "Authorization error";
            } else {
                // Any other exception becomes 400 and leaves ErrorMessage null.
                StatusCode = System.Net.HttpStatusCode.BadRequest;
            }

            // Each chain status is appended on its own line after a dash.
            if (chainIssues?.Count > 0)
                ErrorMessage += ":\n- " + string.Join("\n- ", chainIssues);

            // The full exception text serves as the body, and its Message serves as the status
            // message used by GetFailureString.
            RawBody = exception.ToString();
            IsSuccessful = false;
            StatusMessage = exception.Message;
        }

        /// <summary>
        /// Returns an empty string on success. Otherwise it returns the prefix plus the numeric
        /// code and the status message, falling back to the enum name. For example, a 502 with
        /// reason "Bad Gateway" gives "502: Bad Gateway".
        /// </summary>
        public string GetFailureString (string prefix = null) {
            if (IsSuccessful)
                return string.Empty;

            if (!string.IsNullOrEmpty(StatusMessage))
                return (prefix ?? string.Empty) + $"{(int)StatusCode}: {StatusMessage}";

            return (prefix ?? string.Empty) + $"{(int)StatusCode}: {StatusCode}";
        }

        /// <summary>
        /// Joins request line, request body, response line and error message with newlines,
        /// skipping any that are null.
        /// </summary>
        public override string ToString () {
            string repr = RequestString ?? "";
            if (RequestBody != null)
                repr += "\n" + RequestBody;
            if (ResponseString != null)
                repr += "\n" + ResponseString;
            if (ErrorMessage != null)
                repr += "\n" + ErrorMessage;

            return repr;
        }

        /// <summary>
        /// Empty hook for subclasses that hold resources. The public Dispose calls it and
        /// suppresses finalization.
        /// </summary>
        protected virtual void Dispose (bool disposing) {
        }

        public void Dispose () {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Data is set only when the status is 2xx and the body deserializes. Otherwise it keeps
    /// default(T).
    /// </summary>
    public class HttpResponse<T> : HttpResponse {
        public T Data { get; }

        public HttpResponse (System.Net.HttpStatusCode statusCode, string rawBody, string requestString = null, string requestBody = null, Brarelio.Common.Serialization.Json.IJsonSerializer serializer = null) : base(statusCode, rawBody, requestString, requestBody) {
            if (IsSuccessful) {
                var serializeHelper = serializer ?? Brarelio.Common.Serialization.Serialize.Json;
                if (serializeHelper.ToObject<T>(RawBody, out T deserializedJson)) {
                    Data = deserializedJson;
                } else {
                    // A 200 response with an unreadable body becomes unsuccessful but keeps its
                    // status code, so GetFailureString gives "200: INVALID JSON".
                    IsSuccessful = false;
                    StatusMessage = "INVALID JSON";
                    ErrorMessage = StatusMessage;
                }
            }
        }

        public HttpResponse (System.Net.Http.HttpResponseMessage httpResponseMessage, Func<string> requestBodyCallback = null, Brarelio.Common.Serialization.Json.IJsonSerializer serializer = null) : base(httpResponseMessage, requestBodyCallback) {
            if (IsSuccessful) {
                var serializeHelper = serializer ?? Brarelio.Common.Serialization.Serialize.Json;
                if (serializeHelper.ToObject<T>(RawBody, out T deserializedJson)) {
                    Data = deserializedJson;
                } else {
                    IsSuccessful = false;
                    StatusMessage = "INVALID JSON";
                    ErrorMessage = StatusMessage;
                }
            }
        }

        public HttpResponse (Exception exception, System.Collections.Generic.List<System.Security.Cryptography.X509Certificates.X509ChainStatus> chainIssues = null) : base(exception, chainIssues) {
        }
    }

    /// <summary>
    /// Problem-details error body. It can receive an incident id and be logged, and its instance
    /// methods return this so calls can be chained, e.g. CreateIncident().Log(logger).
    /// </summary>
    public class ProblemJson {
        public const string DEFAULT_ERROR_CODE_TYPE_FORMAT = "https://api.example/error-codes/{0}";
        /// <summary>
        /// The four placeholders are filled in order by Incident, Type, Title and Data. Detail and
        /// Status are not logged.
        /// </summary>
        private const string LOG_MESSAGE_FORMAT = "[{Incident}] {Type}: {Title} ({Data})";

        public string Type { get; set; }
        public string Title { get; set; }
        public string Detail { get; set; }
        public int Status { get; set; }
        public string Incident { get; set; }

        /// <summary>
        /// Newtonsoft writes these entries as extra top-level members and gathers unknown members
        /// into them when reading.
        /// </summary>
        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, Newtonsoft.Json.Linq.JToken> Data { get; set; }

        /// <summary>
        /// Gives deserialization and callers a non-null, empty Data dictionary.
        /// </summary>
        public ProblemJson () {
            Data = new System.Collections.Generic.Dictionary<string, Newtonsoft.Json.Linq.JToken>();
        }

        public ProblemJson (int statusCode, string errorCode, string title, params (string key, JToken value)[] data) : this(statusCode, errorCode, title, null, data) {
        }

        public ProblemJson (int statusCode, string errorCode, string title, string detail = null, params (string key, JToken value)[] data) {
            Type = string.Format(DEFAULT_ERROR_CODE_TYPE_FORMAT, errorCode);
            Title = title;
            Detail = detail;
            Status = statusCode;
            // Duplicate or null keys in data make ToDictionary throw.
            Data = data.ToDictionary(x => x.key, x => x.value);
        }

        /// <summary>
        /// Only the first call sets Incident; later calls keep it, whether or not they pass an id.
        /// Without an argument, a random id is generated.
        /// </summary>
        public ProblemJson CreateIncident (string incident = null) {
            if (string.IsNullOrEmpty(Incident))
                Incident = incident ?? CreateRandomIncidentNumber();

            return this;
        }

        /// <summary>
        /// Four groups of 4, 6, 6 and 4 characters from random.GetString, joined by hyphens. The
        /// Random is seeded from a fresh Guid hash.
        /// </summary>
        private string CreateRandomIncidentNumber () {
            StringBuilder sb = new StringBuilder();
            Random random = new Random(System.Guid.NewGuid().GetHashCode());
            sb.Append(random.GetString(4));
            sb.Append('-');
            sb.Append(random.GetString(6));
            sb.Append('-');
            sb.Append(random.GetString(6));
            sb.Append('-');
            sb.Append(random.GetString(4));
            return sb.ToString();
        }

        /// <summary>
        /// If this is called before CreateIncident, Incident is logged as null.
        /// </summary>
        public ProblemJson Log (ILogger logger, LogLevel logLevel = LogLevel.Warning) {
            logger.Log(logLevel, LOG_MESSAGE_FORMAT, Incident, Type, Title, Data);
            return this;
        }

        public ProblemJson LogException (ILogger logger, Exception exception, LogLevel logLevel = LogLevel.Error) {
            logger.Log(logLevel, exception, LOG_MESSAGE_FORMAT, Incident, Type, Title, Data);
            return this;
        }
    }
}
