/*
 * Contract for an HTTP API client that owns an authorization handler and a replaceable base URL.
 * Each verb method takes a relative request URI and returns an HttpResponse, typed when a TReturn
 * is given. The Empty variants return an untyped HttpResponse, TSend overloads send a typed body,
 * and Encoded variants take the body as a string parameter named json.
 */
using Brarelio.Common.Api.Interface.Authorization;
using System;

namespace Brarelio.Common.Api.Interface {
    public interface IApiClient : IDisposable {
        IAuthorizationHandler AuthorizationHandler { get; }
        bool UpdateBaseUrl(string baseUrl);

        HttpResponse<TReturn> TryGet<TReturn> (string requestUri);

        HttpResponse TryGetEmpty (string requestUri);

        HttpResponse<TReturn> TryPatch<TReturn> (string requestUri);
        HttpResponse<TReturn> TryPatch<TReturn, TSend> (string requestUri, TSend data);

        HttpResponse TryPatchEmpty (string requestUri);
        HttpResponse TryPatchEmpty<TSend> (string requestUri, TSend data);

        HttpResponse TryPatchEmptyEncoded (string requestUri, string json);

        HttpResponse<TReturn> TryPost<TReturn> (string requestUri);
        HttpResponse<TReturn> TryPost<TReturn, TSend> (string requestUri, TSend data);

        HttpResponse TryPostEmpty (string requestUri);
        HttpResponse TryPostEmpty<TSend> (string requestUri, TSend data);

        HttpResponse TryPostEmptyEncoded (string requestUri, string json);

        HttpResponse<TReturn> TryPut<TReturn> (string requestUri);
        HttpResponse<TReturn> TryPut<TReturn, TSend> (string requestUri, TSend data);

        HttpResponse TryPutEmpty (string requestUri);
        HttpResponse TryPutEmpty<TSend> (string requestUri, TSend data);

        HttpResponse TryPutEmptyEncoded (string requestUri, string json);

        HttpResponse<TReturn> TryDelete<TReturn> (string requestUri);
        HttpResponse TryDeleteEmpty (string requestUri);
    }

    /// <summary>
    /// The out parameter makes the interface covariant in the handler type. The new property hides
    /// the base one, so implementations must supply both.
    /// </summary>
    public interface IApiClient<out TAuthorizationHandler> : IApiClient, IDisposable where TAuthorizationHandler : IAuthorizationHandler {
        new TAuthorizationHandler AuthorizationHandler { get; }
    }
}
