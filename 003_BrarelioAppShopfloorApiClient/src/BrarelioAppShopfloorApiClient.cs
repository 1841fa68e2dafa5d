/*
 * Wraps a generic API client with typed calls for the Shopfloor REST resources, each building a
 * relative path under "sites" and handing it to the generic client's typed get, put, post or
 * delete methods. Single-item and list reads follow one read-through pattern: build a key from the
 * method name and every argument with BuildCacheKey, return a hit from the optional memory cache,
 * otherwise call the API and store the response only when it reports success. Entry lifetimes come
 * from the optional options monitor, with some resources using the master-data entry options and
 * others the default ones. Create calls copy the server-assigned Id back onto the caller's object,
 * while update, delete and create calls go straight to the API client and neither read nor change
 * the cache.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;
using Brarelio.App.Shopfloor.Api.Client.Cache;
using Brarelio.App.Shopfloor.Api.Interface;
using Brarelio.App.Shopfloor.Api.Interface.Container;
using Brarelio.App.Shopfloor.Api.Interface.Model;
using Brarelio.Common.Api.Client;
using Brarelio.Common.Api.Interface;
using Brarelio.Common.Api.Interface.Authorization;
using Brarelio.Common.Api.Interface.Sorting;

namespace Brarelio.App.Shopfloor.Api.Client
{
    /// <inheritdoc />
    /// <summary>
    /// Client class for all services of the Shopfloor API.
    /// </summary>
    public class BrarelioAppShopfloorApiClient<TAuthorizationHandler> : IBrarelioAppShopfloorApiClient<TAuthorizationHandler> where TAuthorizationHandler : IAuthorizationHandler
    {
        /// <summary>
        /// Put in front of every key element, including the first, so every non-empty key starts
        /// with a dot; see BuildCacheKey for a traced example.
        /// </summary>
        private const string CACHE_KEY_SEPARATOR = ".";

        /// <summary>
        /// Performs all HTTP calls and owns the authorization handler exposed through
        /// AuthorizationHandler; every public method in this class ends in exactly one call on it.
        /// </summary>
        private readonly IApiClient<TAuthorizationHandler> _apiClient;
        /// <summary>
        /// Optional; when null, reads skip the lookup and the null-conditional Set stores nothing,
        /// so every read then goes to the API.
        /// </summary>
        private readonly IMemoryCache _memoryCache;
        /// <summary>
        /// Optional; CurrentValue is read at the moment of each store, so a changed configuration
        /// applies to entries stored afterwards but not to entries already in the cache. When the
        /// monitor is null, the options argument handed to Set is null.
        /// </summary>
        private readonly IOptionsMonitor<CacheOptions> _cacheOptions;

        /// <summary>
        /// Turns the sort parameters into one string that each list read uses twice: as the last
        /// cache-key element and as the "sort" query value, so requests with the same sort text
        /// share one cache entry.
        /// </summary>
        private readonly SortParameterSerializer _sortParameterSerializer;

        /// <inheritdoc />
        public TAuthorizationHandler AuthorizationHandler => _apiClient.AuthorizationHandler;

        /// <inheritdoc />
        public BrarelioAppShopfloorApiClient(IApiClient<TAuthorizationHandler> apiClient, IMemoryCache memoryCache = null, IOptionsMonitor<CacheOptions> cacheOptions = null)
        {
            // Only the two caching dependencies have null defaults; the API client is stored as
            // given and is dereferenced by every call and by AuthorizationHandler.
            _apiClient = apiClient;
            _memoryCache = memoryCache;
            _cacheOptions = cacheOptions;

            // One serializer is created per client and shared by all list methods.
            _sortParameterSerializer = new SortParameterSerializer();
        }

        /// <summary>
        /// Joins the elements into one key by prefixing each with the separator and appending its
        /// ToString text. Example: ("GetDevices", "s1", null, null, null, 2, 50, sortText) gives
        /// ".GetDevices.s1.null.null.null.2.50." followed by sortText. Each caller passes its own
        /// method name first, so entries of different methods are told apart by their first
        /// element; an empty argument list yields an empty string.
        /// </summary>
        private string BuildCacheKey(params object[] path)
        {
            string cacheKey = string.Empty;

            foreach (object pathElement in path)
            {
                cacheKey += CACHE_KEY_SEPARATOR;

                // Unset nullable ints such as page arrive here boxed as null and take the else
                // branch, so page null and page 0 give different elements (".null" versus ".0").
                if (pathElement != null)
                {
                    cacheKey += pathElement.ToString();
                }
                else
                {
                    // A null argument and the literal string "null" produce the same key element.
                    cacheKey += "null";
                }
            }

            return cacheKey;
        }

        /// <inheritdoc />
        public HttpResponse<Site> GetSite(string siteId)
        {
            // Key example: siteId "s1" gives ".GetSite.s1".
            string cacheKey = BuildCacheKey(nameof(GetSite), siteId);

            // The null check comes first, so no lookup is attempted without a cache; a hit returns
            // the stored response with no HTTP call until the entry expires or is evicted.
            if (_memoryCache != null && _memoryCache.TryGetValue(cacheKey, out HttpResponse<Site> cachedHttpResponse))
            {
                return cachedHttpResponse;
            }

            // On a miss the request goes to "sites/{siteId}", and the response is returned to the
            // caller whether or not it succeeded.
            HttpResponse<Site> httpResponse = _apiClient.TryGet<Site>($"sites/{siteId}");

            // Only successful responses are stored, so a failed read is sent again as a fresh
            // request on the next call instead of being served from the cache.
            if (httpResponse.IsSuccessful)
            {
                // Sites are stored with the default entry options rather than the master-data
                // ones.
                _memoryCache?.Set(cacheKey, httpResponse, _cacheOptions?.CurrentValue.DefaultEntryOptions);
            }

            return httpResponse;
        }

        /// <inheritdoc />
        public HttpResponse<Site> UpdateSite(string siteId, Site site)
        {
            // PUT to the same path GetSite reads, with the site as body; the type arguments set
            // both the body type and the Data type of the response to Site.
            return _apiClient.TryPut<Site, Site>($"sites/{siteId}", site);
        }

        /// <inheritdoc />
        public HttpResponse<Site> DeleteSite(string siteId)
        {
            // The type argument Site sets the Data type of the returned response.
            return _apiClient.TryDelete<Site>($"sites/{siteId}");
        }

        /// <inheritdoc />
        public HttpResponse<PaginatedList<Site>> GetSites(int? page = null, int? size = null, params SortParameter[] sortParameters)
        {
            // Page, size and the serialized sort enter the key in the same order as the query, so
            // each combination, including all null, has its own entry. Example: page 1, size 20
            // gives ".GetSites.1.20." followed by the sort text.
            string cacheKey = BuildCacheKey(nameof(GetSites), page, size, _sortParameterSerializer.Serialize(sortParameters));

            if (_memoryCache != null && _memoryCache.TryGetValue(cacheKey, out HttpResponse<PaginatedList<Site>> cachedHttpResponse))
            {
                return cachedHttpResponse;
            }

            // The same three values are passed as named query parameters; how null values end up
            // in the query is decided by AppendNamedParameters.
            HttpResponse<PaginatedList<Site>> httpResponse = _apiClient.TryGet<PaginatedList<Site>>("sites".AppendNamedParameters((nameof(page), page), (nameof(size), size), ("sort", _sortParameterSerializer.Serialize(sortParameters))));

            if (httpResponse.IsSuccessful)
            {
                _memoryCache?.Set(cacheKey, httpResponse, _cacheOptions?.CurrentValue.DefaultEntryOptions);
            }

            return httpResponse;
        }

        /// <inheritdoc />
        public HttpResponse<Site> CreateSite(Site site)
        {
            // The site object is sent as the POST body to the "sites" collection.
            HttpResponse<Site> httpResponse = _apiClient.TryPost<Site, Site>("sites", site);

            if (httpResponse.IsSuccessful)
            {
                // Copies the server-assigned Id onto the caller's object, so the same instance can
                // then be passed to UpdateSite or DeleteSite; on failure the Id is left as it was.
                site.Id = httpResponse.Data.Id;
            }

            return httpResponse;
        }

        /// <inheritdoc />
        public HttpResponse<Device> GetDevice(string siteId, string deviceId)
        {
            // The key holds both ids, e.g. ".GetDevice.s1.d7", so the same device id under two
            // sites gets two separate entries.
            string cacheKey = BuildCacheKey(nameof(GetDevice), siteId, deviceId);

            if (_memoryCache != null && _memoryCache.TryGetValue(cacheKey, out HttpResponse<Device> cachedHttpResponse))
            {
                return cachedHttpResponse;
            }

            HttpResponse<Device> httpResponse = _apiClient.TryGet<Device>($"sites/{siteId}/devices/{deviceId}");

            if (httpResponse.IsSuccessful)
            {
                _memoryCache?.Set(cacheKey, httpResponse, _cacheOptions?.CurrentValue.DefaultEntryOptions);
            }

            return httpResponse;
        }

        /// <inheritdoc />
        public HttpResponse<Device> UpdateDevice(string siteId, string deviceId, Device device)
        {
            return _apiClient.TryPut<Device, Device>($"sites/{siteId}/devices/{deviceId}", device);
        }

        /// <inheritdoc />
        public HttpResponse<Device> DeleteDevice(string siteId, string deviceId)
        {
            return _apiClient.TryDelete<Device>($"sites/{siteId}/devices/{deviceId}");
        }

        /// <inheritdoc />
        public HttpResponse<PaginatedList<Device>> GetDevices(string siteId, string groupId = null, string filter = null, string productionStateId = null, int? page = null, int? size = null, params SortParameter[] sortParameters)
        {
            // All seven arguments enter the key in parameter order, so a different groupId, filter
            // or productionStateId yields a separate entry even for the same page and size.
            string cacheKey = BuildCacheKey(nameof(GetDevices), siteId, groupId, filter, productionStateId, page, size, _sortParameterSerializer.Serialize(sortParameters));

            if (_memoryCache != null && _memoryCache.TryGetValue(cacheKey, out HttpResponse<PaginatedList<Device>> cachedHttpResponse))
            {
                return cachedHttpResponse;
            }

            // The three optional filters travel as query parameters named after their parameters,
            // followed by page, size and sort, matching the key order above.
            HttpResponse<PaginatedList<Device>> httpResponse = _apiClient.TryGet<PaginatedList<Device>>($"sites/{siteId}/devices".AppendNamedParameters((nameof(groupId), groupId), (nameof(filter), filter), (nameof(productionStateId), productionStateId), (nameof(page), page), (nameof(size), size), ("sort", _sortParameterSerializer.Serialize(sortParameters))));

            if (httpResponse.IsSuccessful)
            {
                _memoryCache?.Set(cacheKey, httpResponse, _cacheOptions?.CurrentValue.DefaultEntryOptions);
            }

            return httpResponse;
        }

        /// <inheritdoc />
        public HttpResponse<Device> CreateDevice(string siteId, Device device)
        {
            HttpResponse<Device> httpResponse = _apiClient.TryPost<Device, Device>($"sites/{siteId}/devices", device);

            if (httpResponse.IsSuccessful)
            {
                // Same Id copy-back as CreateSite, so the device can be addressed by id
                // afterwards.
                device.Id = httpResponse.Data.Id;
            }

            return httpResponse;
        }

        /// <inheritdoc />
        public HttpResponse<DeviceState> GetDeviceState(string siteId, string deviceStateId)
        {
            // Device states are stored with the master-data entry options, unlike devices and
            // sites.
            string cacheKey = BuildCacheKey(nameof(GetDeviceState), siteId, deviceStateId);

            if (_memoryCache != null && _memoryCache.TryGetValue(cacheKey, out HttpResponse<DeviceState> cachedHttpResponse))
            {
                return cachedHttpResponse;
            }

            HttpResponse<DeviceState> httpResponse = _apiClient.TryGet<DeviceState>($"sites/{siteId}/deviceStates/{deviceStateId}");

            if (httpResponse.IsSuccessful)
            {
                // Master-data options here, also used by the device-state list read below.
                _memoryCache?.Set(cacheKey, httpResponse, _cacheOptions?.CurrentValue.DefaultMasterDataEntryOptions);
            }

            return httpResponse;
        }

        /// <inheritdoc />
        public HttpResponse<DeviceState> UpdateDeviceState(string siteId, string deviceStateId, DeviceState deviceState)
        {
            return _apiClient.TryPut<DeviceState, DeviceState>($"sites/{siteId}/deviceStates/{deviceStateId}", deviceState);
        }

        /// <inheritdoc />
        public HttpResponse<DeviceState> DeleteDeviceState(string siteId, string deviceStateId)
        {
            return _apiClient.TryDelete<DeviceState>($"sites/{siteId}/deviceStates/{deviceStateId}");
        }

        /// <inheritdoc />
        public HttpResponse<PaginatedList<DeviceState>> GetDeviceStates(string siteId, int? page = null, int? size = null, params SortParameter[] sortParameters)
        {
            // Key example: siteId "s1", page 2, size null gives ".GetDeviceStates.s1.2.null."
            // followed by the sort text.
            string cacheKey = BuildCacheKey(nameof(GetDeviceStates), siteId, page, size, _sortParameterSerializer.Serialize(sortParameters));

            if (_memoryCache != null && _memoryCache.TryGetValue(cacheKey, out HttpResponse<PaginatedList<DeviceState>> cachedHttpResponse))
            {
                return cachedHttpResponse;
            }

            HttpResponse<PaginatedList<DeviceState>> httpResponse = _apiClient.TryGet<PaginatedList<DeviceState>>($"sites/{siteId}/deviceStates".AppendNamedParameters((nameof(page), page), (nameof(size), size), ("sort", _sortParameterSerializer.Serialize(sortParameters))));

            if (httpResponse.IsSuccessful)
            {
                _memoryCache?.Set(cacheKey, httpResponse, _cacheOptions?.CurrentValue.DefaultMasterDataEntryOptions);
            }

            return httpResponse;
        }

        /// <inheritdoc />
        public HttpResponse<DeviceState> CreateDeviceState(string siteId, DeviceState deviceState)
        {
            HttpResponse<DeviceState> httpResponse = _apiClient.TryPost<DeviceState, DeviceState>($"sites/{siteId}/deviceStates", deviceState);

            if (httpResponse.IsSuccessful)
            {
                // Copies the new Id back onto the passed device state on success.
                deviceState.Id = httpResponse.Data.Id;
            }

            return httpResponse;
        }

        /// <inheritdoc />
        public HttpResponse<DowntimeReason> GetDowntimeReason(string siteId, string downtimeReasonId)
        {
            // Downtime reasons use the master-data options for both single and list reads.
            string cacheKey = BuildCacheKey(nameof(GetDowntimeReason), siteId, downtimeReasonId);

            if (_memoryCache != null && _memoryCache.TryGetValue(cacheKey, out HttpResponse<DowntimeReason> cachedHttpResponse))
            {
                return cachedHttpResponse;
            }

            HttpResponse<DowntimeReason> httpResponse = _apiClient.TryGet<DowntimeReason>($"sites/{siteId}/downtimeReasons/{downtimeReasonId}");

            if (httpResponse.IsSuccessful)
            {
                _memoryCache?.Set(cacheKey, httpResponse, _cacheOptions?.CurrentValue.DefaultMasterDataEntryOptions);
            }

            return httpResponse;
        }

        /// <inheritdoc />
        public HttpResponse<DowntimeReason> UpdateDowntimeReason(string siteId, string downtimeReasonId, DowntimeReason downtimeReason)
        {
            return _apiClient.TryPut<DowntimeReason, DowntimeReason>($"sites/{siteId}/downtimeReasons/{downtimeReasonId}", downtimeReason);
        }

        /// <inheritdoc />
        public HttpResponse<DowntimeReason> DeleteDowntimeReason(string siteId, string downtimeReasonId)
        {
            return _apiClient.TryDelete<DowntimeReason>($"sites/{siteId}/downtimeReasons/{downtimeReasonId}");
        }

        /// <inheritdoc />
        public HttpResponse<PaginatedList<DowntimeReason>> GetDowntimeReasons(string siteId, int? page = null, int? size = null, params SortParameter[] sortParameters)
        {
            string cacheKey = BuildCacheKey(nameof(GetDowntimeReasons), siteId, page, size, _sortParameterSerializer.Serialize(sortParameters));

            if (_memoryCache != null && _memoryCache.TryGetValue(cacheKey, out HttpResponse<PaginatedList<DowntimeReason>> cachedHttpResponse))
            {
                return cachedHttpResponse;
            }

            // Site-scoped list path with page, size and sort as query parameters, as in the other
            // site-scoped lists.
            HttpResponse<PaginatedList<DowntimeReason>> httpResponse = _apiClient.TryGet<PaginatedList<DowntimeReason>>($"sites/{siteId}/downtimeReasons".AppendNamedParameters((nameof(page), page), (nameof(size), size), ("sort", _sortParameterSerializer.Serialize(sortParameters))));

            if (httpResponse.IsSuccessful)
            {
                _memoryCache?.Set(cacheKey, httpResponse, _cacheOptions?.CurrentValue.DefaultMasterDataEntryOptions);
            }

            return httpResponse;
        }

        /// <summary>
        /// Same POST-and-copy-Id pattern as the other create methods, under
        /// "sites/{siteId}/downtimeReasons".
        /// </summary>
        public HttpResponse<DowntimeReason> CreateDowntimeReason(string siteId, DowntimeReason downtimeReason)
        {
            HttpResponse<DowntimeReason> httpResponse = _apiClient.TryPost<DowntimeReason, DowntimeReason>($"sites/{siteId}/downtimeReasons", downtimeReason);

            if (httpResponse.IsSuccessful)
            {
                downtimeReason.Id = httpResponse.Data.Id;
            }

            return httpResponse;
        }

        /// <inheritdoc />
        public HttpResponse<Group> GetGroup(string siteId, string groupId)
        {
            // Groups are cached with the master-data options; key example ".GetGroup.s1.g3".
            string cacheKey = BuildCacheKey(nameof(GetGroup), siteId, groupId);

            if (_memoryCache != null && _memoryCache.TryGetValue(cacheKey, out HttpResponse<Group> cachedHttpResponse))
            {
                return cachedHttpResponse;
            }

            HttpResponse<Group> httpResponse = _apiClient.TryGet<Group>($"sites/{siteId}/groups/{groupId}");

            if (httpResponse.IsSuccessful)
            {
                _memoryCache?.Set(cacheKey, httpResponse, _cacheOptions?.CurrentValue.DefaultMasterDataEntryOptions);
            }

            return httpResponse;
        }

        /// <inheritdoc />
        public HttpResponse<Group> UpdateGroup(string siteId, string groupId, Group group)
        {
            return _apiClient.TryPut<Group, Group>($"sites/{siteId}/groups/{groupId}", group);
        }

        /// <inheritdoc />
        public HttpResponse<Group> DeleteGroup(string siteId, string groupId)
        {
            return _apiClient.TryDelete<Group>($"sites/{siteId}/groups/{groupId}");
        }

        /// <inheritdoc />
        public HttpResponse<PaginatedList<Group>> GetGroups(string siteId, int? page = null, int? size = null, params SortParameter[] sortParameters)
        {
            // Group lists share the key layout of the other site-scoped lists: name, siteId, page,
            // size, sort text.
            string cacheKey = BuildCacheKey(nameof(GetGroups), siteId, page, size, _sortParameterSerializer.Serialize(sortParameters));

            if (_memoryCache != null && _memoryCache.TryGetValue(cacheKey, out HttpResponse<PaginatedList<Group>> cachedHttpResponse))
            {
                return cachedHttpResponse;
            }

            HttpResponse<PaginatedList<Group>> httpResponse = _apiClient.TryGet<PaginatedList<Group>>($"sites/{siteId}/groups".AppendNamedParameters((nameof(page), page), (nameof(size), size), ("sort", _sortParameterSerializer.Serialize(sortParameters))));

            if (httpResponse.IsSuccessful)
            {
                _memoryCache?.Set(cacheKey, httpResponse, _cacheOptions?.CurrentValue.DefaultMasterDataEntryOptions);
            }

            return httpResponse;
        }

        /// <inheritdoc />
        public HttpResponse<Group> CreateGroup(string siteId, Group group)
        {
            HttpResponse<Group> httpResponse = _apiClient.TryPost<Group, Group>($"sites/{siteId}/groups", group);

            if (httpResponse.IsSuccessful)
            {
                // Copies the server-assigned Id back so the group can be updated or deleted by id.
                group.Id = httpResponse.Data.Id;
            }

            return httpResponse;
        }

        /// <inheritdoc />
        public HttpResponse<InfoLog> GetInfoLog(string siteId, string deviceId, string infoLogId)
        {
            // Info logs sit under a device, so the key holds site, device and log id in that
            // order, e.g. ".GetInfoLog.s1.d7.l4".
            string cacheKey = BuildCacheKey(nameof(GetInfoLog), siteId, deviceId, infoLogId);

            if (_memoryCache != null && _memoryCache.TryGetValue(cacheKey, out HttpResponse<InfoLog> cachedHttpResponse))
            {
                return cachedHttpResponse;
            }

            HttpResponse<InfoLog> httpResponse = _apiClient.TryGet<InfoLog>($"sites/{siteId}/devices/{deviceId}/infoLogs/{infoLogId}");

            if (httpResponse.IsSuccessful)
            {
                _memoryCache?.Set(cacheKey, httpResponse, _cacheOptions?.CurrentValue.DefaultEntryOptions);
            }

            return httpResponse;
        }

        /// <inheritdoc />
        public HttpResponse<InfoLogContainer> GetInfoLogs(string siteId, string deviceId, int? page = null, int? size = null, params SortParameter[] sortParameters)
        {
            // The list read returns an InfoLogContainer rather than a paginated list, but is keyed
            // and cached like the other list reads, with the default entry options.
            string cacheKey = BuildCacheKey(nameof(GetInfoLogs), siteId, deviceId, page, size, _sortParameterSerializer.Serialize(sortParameters));

            if (_memoryCache != null && _memoryCache.TryGetValue(cacheKey, out HttpResponse<InfoLogContainer> cachedHttpResponse))
            {
                return cachedHttpResponse;
            }

            HttpResponse<InfoLogContainer> httpResponse = _apiClient.TryGet<InfoLogContainer>($"sites/{siteId}/devices/{deviceId}/infoLogs".AppendNamedParameters((nameof(page), page), (nameof(size), size), ("sort", _sortParameterSerializer.Serialize(sortParameters))));

            if (httpResponse.IsSuccessful)
            {
                _memoryCache?.Set(cacheKey, httpResponse, _cacheOptions?.CurrentValue.DefaultEntryOptions);
            }

            return httpResponse;
        }

        /// <inheritdoc />
        public HttpResponse<InfoLogContainer> UpdateInfoLogs(string siteId, string deviceId, InfoLogContainer infoLogs)
        {
            // The whole container is written with one PUT to the collection path, the same path
            // GetInfoLogs reads.
            return _apiClient.TryPut<InfoLogContainer, InfoLogContainer>($"sites/{siteId}/devices/{deviceId}/infoLogs", infoLogs);
        }

        /// <inheritdoc />
        public HttpResponse<Order> GetOrder(string siteId, string deviceId, string orderId)
        {
            string cacheKey = BuildCacheKey(nameof(GetOrder), siteId, deviceId, orderId);

            if (_memoryCache != null && _memoryCache.TryGetValue(cacheKey, out HttpResponse<Order> cachedHttpResponse))
            {
                return cachedHttpResponse;
            }

            // Single orders are read from ".../order/{orderId}", the singular "order" segment
            // shared with GetOrderContainer.
            HttpResponse<Order> httpResponse = _apiClient.TryGet<Order>($"sites/{siteId}/devices/{deviceId}/order/{orderId}");

            if (httpResponse.IsSuccessful)
            {
                _memoryCache?.Set(cacheKey, httpResponse, _cacheOptions?.CurrentValue.DefaultEntryOptions);
            }

            return httpResponse;
        }

        /// <inheritdoc />
        public HttpResponse<OrderContainer> GetOrderContainer(string siteId, string deviceId)
        {
            // The key holds only site and device because the container path has no further id.
            string cacheKey = BuildCacheKey(nameof(GetOrderContainer), siteId, deviceId);

            if (_memoryCache != null && _memoryCache.TryGetValue(cacheKey, out HttpResponse<OrderContainer> cachedHttpResponse))
            {
                return cachedHttpResponse;
            }

            HttpResponse<OrderContainer> httpResponse = _apiClient.TryGet<OrderContainer>($"sites/{siteId}/devices/{deviceId}/order");

            if (httpResponse.IsSuccessful)
            {
                _memoryCache?.Set(cacheKey, httpResponse, _cacheOptions?.CurrentValue.DefaultEntryOptions);
            }

            return httpResponse;
        }

        /// <inheritdoc />
        public HttpResponse<OrderContainer> UpdateOrderContainer(string siteId, string deviceId, OrderContainer orderContainer)
        {
            // Replaces the device's order container with one PUT to the path GetOrderContainer
            // reads.
            return _apiClient.TryPut<OrderContainer, OrderContainer>($"sites/{siteId}/devices/{deviceId}/order", orderContainer);
        }

        /// <inheritdoc />
        public HttpResponse<ProductionState> GetProductionState(string siteId, string productionStateId)
        {
            // Production states use the master-data options, as do their list reads.
            string cacheKey = BuildCacheKey(nameof(GetProductionState), siteId, productionStateId);

            if (_memoryCache != null && _memoryCache.TryGetValue(cacheKey, out HttpResponse<ProductionState> cachedHttpResponse))
            {
                return cachedHttpResponse;
            }

            HttpResponse<ProductionState> httpResponse = _apiClient.TryGet<ProductionState>($"sites/{siteId}/productionStates/{productionStateId}");

            if (httpResponse.IsSuccessful)
            {
                _memoryCache?.Set(cacheKey, httpResponse, _cacheOptions?.CurrentValue.DefaultMasterDataEntryOptions);
            }

            return httpResponse;
        }

        /// <inheritdoc />
        public HttpResponse<ProductionState> UpdateProductionState(string siteId, string productionStateId, ProductionState productionState)
        {
            return _apiClient.TryPut<ProductionState, ProductionState>($"sites/{siteId}/productionStates/{productionStateId}", productionState);
        }

        /// <inheritdoc />
        public HttpResponse<ProductionState> DeleteProductionState(string siteId, string productionStateId)
        {
            return _apiClient.TryDelete<ProductionState>($"sites/{siteId}/productionStates/{productionStateId}");
        }

        /// <inheritdoc />
        public HttpResponse<PaginatedList<ProductionState>> GetProductionStates(string siteId, int? page = null, int? size = null, params SortParameter[] sortParameters)
        {
            // Key example: siteId "s1" with no paging gives ".GetProductionStates.s1.null.null."
            // followed by the sort text.
            string cacheKey = BuildCacheKey(nameof(GetProductionStates), siteId, page, size, _sortParameterSerializer.Serialize(sortParameters));

            if (_memoryCache != null && _memoryCache.TryGetValue(cacheKey, out HttpResponse<PaginatedList<ProductionState>> cachedHttpResponse))
            {
                return cachedHttpResponse;
            }

            HttpResponse<PaginatedList<ProductionState>> httpResponse = _apiClient.TryGet<PaginatedList<ProductionState>>($"sites/{siteId}/productionStates".AppendNamedParameters((nameof(page), page), (nameof(size), size), ("sort", _sortParameterSerializer.Serialize(sortParameters))));

            if (httpResponse.IsSuccessful)
            {
                _memoryCache?.Set(cacheKey, httpResponse, _cacheOptions?.CurrentValue.DefaultMasterDataEntryOptions);
            }

            return httpResponse;
        }

        /// <inheritdoc />
        public HttpResponse<ProductionState> CreateProductionState(string siteId, ProductionState productionState)
        {
            HttpResponse<ProductionState> httpResponse = _apiClient.TryPost<ProductionState, ProductionState>($"sites/{siteId}/productionStates", productionState);

            if (httpResponse.IsSuccessful)
            {
                // Copies the new Id back onto the passed production state on success.
                productionState.Id = httpResponse.Data.Id;
            }

            return httpResponse;
        }

        /// <inheritdoc />
        public HttpResponse<User> GetUser(string siteId, string userId)
        {
            // Single users are stored with the master-data options; key example ".GetUser.s1.u9".
            string cacheKey = BuildCacheKey(nameof(GetUser), siteId, userId);

            if (_memoryCache != null && _memoryCache.TryGetValue(cacheKey, out HttpResponse<User> cachedHttpResponse))
            {
                return cachedHttpResponse;
            }

            HttpResponse<User> httpResponse = _apiClient.TryGet<User>($"sites/{siteId}/users/{userId}");

            if (httpResponse.IsSuccessful)
            {
                _memoryCache?.Set(cacheKey, httpResponse, _cacheOptions?.CurrentValue.DefaultMasterDataEntryOptions);
            }

            return httpResponse;
        }

        /// <inheritdoc />
        public HttpResponse<User> UpdateUser(string siteId, string userId, User user)
        {
            return _apiClient.TryPut<User, User>($"sites/{siteId}/users/{userId}", user);
        }

        /// <inheritdoc />
        public HttpResponse<User> DeleteUser(string siteId, string userId)
        {
            return _apiClient.TryDelete<User>($"sites/{siteId}/users/{userId}");
        }

        /// <inheritdoc />
        public HttpResponse<PaginatedList<User>> GetUsers(string siteId, int? page = null, int? size = null, params SortParameter[] sortParameters)
        {
            string cacheKey = BuildCacheKey(nameof(GetUsers), siteId, page, size, _sortParameterSerializer.Serialize(sortParameters));

            if (_memoryCache != null && _memoryCache.TryGetValue(cacheKey, out HttpResponse<PaginatedList<User>> cachedHttpResponse))
            {
                return cachedHttpResponse;
            }

            // Same query layout as the other site-scoped lists; the result is stored with the
            // default entry options.
            HttpResponse<PaginatedList<User>> httpResponse = _apiClient.TryGet<PaginatedList<User>>($"sites/{siteId}/users".AppendNamedParameters((nameof(page), page), (nameof(size), size), ("sort", _sortParameterSerializer.Serialize(sortParameters))));

            if (httpResponse.IsSuccessful)
            {
                _memoryCache?.Set(cacheKey, httpResponse, _cacheOptions?.CurrentValue.DefaultEntryOptions);
            }

            return httpResponse;
        }

        /// <inheritdoc />
        public HttpResponse<User> CreateUser(string siteId, User user)
        {
            HttpResponse<User> httpResponse = _apiClient.TryPost<User, User>($"sites/{siteId}/users", user);

            if (httpResponse.IsSuccessful)
            {
                // Copies the server-assigned Id back onto the passed user.
                user.Id = httpResponse.Data.Id;
            }

            return httpResponse;
        }

        /// <inheritdoc />
        public HttpResponse<SysInfo> GetSysInfo(string siteId)
        {
            // Not cached: each call makes a request.
            return _apiClient.TryGet<SysInfo>($"sites/{siteId}/sysInfo");
        }

        /// <inheritdoc />
        public HttpResponse<SysInfo> SendHeartbeat(string siteId, Heartbeat heartbeat)
        {
            // PUT with a Heartbeat body; the type arguments set the body type to Heartbeat and the
            // Data type of the response to SysInfo.
            return _apiClient.TryPut<SysInfo, Heartbeat>($"sites/{siteId}/sysInfo", heartbeat);
        }

        /// <inheritdoc />
        public HttpResponse<NotificationIdentifier> CreateNotificationIdentifier(string siteId, string handle = null)
        {
            // POST with no body; the optional handle travels as a query parameter and the response
            // Data is typed as NotificationIdentifier. Nothing is cached.
            return _apiClient.TryPost<NotificationIdentifier>($"sites/{siteId}/notifications".AppendNamedParameters((nameof(handle), handle)));
        }

        /// <inheritdoc />
        public HttpResponse DeleteNotification(string siteId, string notificationId)
        {
            // Uses the empty-response delete, so the result is a plain HttpResponse with no typed
            // data.
            return _apiClient.TryDeleteEmpty($"sites/{siteId}/notifications/{notificationId}");
        }

        /// <inheritdoc />
        public HttpResponse<Notification> UpdateNotification(string siteId, Notification notification)
        {
            // The path takes the notification's own Id, so it must be set before the call; a null
            // Id leaves the path ending in "notifications/".
            return _apiClient.TryPut<Notification, Notification>($"sites/{siteId}/notifications/{notification.Id}", notification);
        }

        /// <inheritdoc />
        public HttpResponse<List<CustomNotificationType>> UpdateCustomNotificationTypes(string siteId, List<CustomNotificationType> customNotificationTypes)
        {
            // The whole list is sent in one PUT to "notificationTypes", the path
            // GetCustomNotificationTypes reads.
            return _apiClient.TryPut<List<CustomNotificationType>, List<CustomNotificationType>>($"sites/{siteId}/notificationTypes", customNotificationTypes);
        }

        /// <inheritdoc />
        public HttpResponse<List<LocalizedCustomNotificationType>> GetCustomNotificationTypes(string siteId, string languageCode = null)
        {
            // languageCode is part of the key, so each language, and the null default written as
            // "null", has its own entry.
            string cacheKey = BuildCacheKey(nameof(GetCustomNotificationTypes), siteId, languageCode);

            if (_memoryCache != null && _memoryCache.TryGetValue(cacheKey, out HttpResponse<List<LocalizedCustomNotificationType>> cachedHttpResponse))
            {
                return cachedHttpResponse;
            }

            // The language code is passed as a query parameter; the result is stored with the
            // default entry options.
            HttpResponse<List<LocalizedCustomNotificationType>> httpResponse = _apiClient.TryGet<List<LocalizedCustomNotificationType>>($"sites/{siteId}/notificationTypes".AppendNamedParameters((nameof(languageCode), languageCode)));

            if (httpResponse.IsSuccessful)
            {
                _memoryCache?.Set(cacheKey, httpResponse, _cacheOptions?.CurrentValue.DefaultEntryOptions);
            }

            return httpResponse;
        }

        /// <inheritdoc />
        public HttpResponse CreateCustomNotification(string siteId, string notificationType, CustomNotification customNotification)
        {
            // The notification type goes into the path and the notification into the body; the
            // empty-response POST returns an HttpResponse with no typed data.
            return _apiClient.TryPostEmpty<CustomNotification>($"sites/{siteId}/notificationTypes/{notificationType}/notifications", customNotification);
        }
    }
}
