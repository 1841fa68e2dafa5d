/*
 * Turns shop floor API responses for one site into business model objects and observable
 * collections for lists and detail views. Each public method calls the API client with the site id
 * fixed at construction and passes most responses to the response handler's CheckResponse before
 * reading the data. Ids "0", "-1" and "-3" become locally built placeholder objects rather than
 * being looked up through the API. Production state names are resolved from a first page of up to
 * 512 master data entries, and a group's devices are read from a first page of up to 1024. Several
 * methods return null instead of an empty collection when the API returns no data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using Brarelio.App.Shopfloor.Api.Interface;
using Brarelio.App.Shopfloor.Api.Interface.Container;
using Brarelio.App.Shopfloor.Api.Interface.Model;
using Brarelio.App.Shopfloor.BusinessLogic.Exception;
using Brarelio.App.Shopfloor.BusinessLogic.Model.NotificationRegistration;
using Brarelio.Common.Api.Interface;
using Brarelio.Common.Api.Interface.Sorting;
using DeviceItem = Brarelio.App.Shopfloor.BusinessLogic.Model.DeviceItem;
using Group = Brarelio.App.Shopfloor.BusinessLogic.Model.Group;
using InfoItem = Brarelio.App.Shopfloor.BusinessLogic.Model.InfoItem;
using SingleGroup = Brarelio.App.Shopfloor.BusinessLogic.Model.SingleGroup;
using SingleGroupItem = Brarelio.App.Shopfloor.BusinessLogic.Model.SingleGroupItem;
using LocalizedCustomNotificationType = Brarelio.App.Shopfloor.BusinessLogic.Model.NotificationRegistration.LocalizedCustomNotificationType;

namespace Brarelio.App.Shopfloor.BusinessLogic
{
    public class Logic : ILogic
    {
        /// <summary>
        /// Sentinel ids for "not available" and "unknown" states. GetDevice and GetDevicesForList
        /// build local placeholder objects for these ids instead of requesting them from the API.
        /// </summary>
        public const string DEVICESTATE_NOTAVAILABLE_ID = "0";

        public const string DEVICESTATE_UNKNOWN_ID = "-3";

        public const string DOWNREASON_NO_DOWNREASON_ID = "-1";

        public const string DOWNREASON_NOTAVAILABLE_ID = "0";

        public const string PRODUCTION_STATE_NOTAVAILABLE_ID = "0";

        public const string PRODUCTION_STATE_PRODUCTION_ID = "2";

        /// <summary>
        /// Site id passed as the first argument to every API call, so one instance only ever reads
        /// and writes a single site.
        /// </summary>
        private readonly string _SiteId;
        private readonly IBrarelioAppShopfloorApiClient _ApiClient;
        private readonly IBrarelioShopFloorResponseHandler _BrarelioShopFloorResponseHandler;

        /// <summary>
        /// Page size for master data lookups. Only page 1 is read, so entries beyond the first 512
        /// are never found by id.
        /// </summary>
        private const int MAX_MASTERDATA_ITEMS = 512;
        /// <summary>
        /// Only the first page of a group's devices is read, so groups with more than 1024 devices
        /// are cut off.
        /// </summary>
        private const int MAX_DEVICES_OF_GROUP = 1024;

        public Logic(string siteId, IBrarelioAppShopfloorApiClient apiClient, IBrarelioShopFloorResponseHandler brarelioShopFloorResponseHandler)
        {
            _SiteId = siteId;
            _ApiClient = apiClient;
            _BrarelioShopFloorResponseHandler = brarelioShopFloorResponseHandler;
        }

        /// <summary>
        /// Reports whether a paged response is the final page by checking whether page times size
        /// covers the total count. For example, page 2 of size 20 with Count 35 gives 40 &gt;= 35,
        /// so it returns true, while page 1 gives 20 &lt; 35, so it returns false. A null list
        /// returns false.
        /// </summary>
        private bool CheckForLast<T>(PaginatedList<T> list)
        {
            if (list != null)
            {
                var max = list.Page * list.Size;
                if (list.Count <= max)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// With a group id, returns the ids of that group's first 1024 devices. Without one,
        /// returns the site's own device id list. Returns null when the response has no data.
        /// </summary>
        public List<string> GetDeviceIds(string groupId = null)
        {
            if (groupId != null)
            {
                var deviceResponse = _ApiClient.GetDevices(_SiteId, groupId, null, null, 1, MAX_DEVICES_OF_GROUP);
                _BrarelioShopFloorResponseHandler.CheckResponse(deviceResponse);
                return deviceResponse.Data?.Content?.Select(x => x.Id).ToList();
            }
            else
            {
                var siteResponse = _ApiClient.GetSite(_SiteId);
                _BrarelioShopFloorResponseHandler.CheckResponse(siteResponse);

                return siteResponse.Data?.DeviceIds;
            }
        }

        /// <summary>
        /// Returns one page of devices as list items. `last` and `totalCount` are set before any
        /// early return, so callers can read them even when the result is null. In that case
        /// totalCount stays 0.
        /// </summary>
        public ObservableCollection<DeviceItem> GetDevicesForList(out bool last, out int totalCount, string groupId = null,
            string productionStateId = null, string filter = null, int? page = null, int? size = null, params SortParameter[] sortParameters)
        {
            var deviceResponse = _ApiClient.GetDevices(_SiteId, groupId, filter, productionStateId, page, size, sortParameters);
            _BrarelioShopFloorResponseHandler.CheckResponse(deviceResponse);

            // Computed before the null check so the out parameter is assigned on every path.
            last = CheckForLast(deviceResponse.Data);
            totalCount = 0;

            var prodStateResponse = _ApiClient.GetProductionStates(_SiteId, 1, MAX_MASTERDATA_ITEMS);
            _BrarelioShopFloorResponseHandler.CheckResponse(prodStateResponse);

            // Returns null if either the device page or the production state list is missing.
            if (deviceResponse.Data?.Content == null || prodStateResponse.Data?.Content == null)
            {
                return null;
            }

            var result = new ObservableCollection<DeviceItem>();

            foreach (var device in deviceResponse.Data.Content)
            {
                // Production state "0" gets a local placeholder. Any other id is looked up in the
                // fetched states, and the result is null if that id is not on the first page.
                var productionState = device.ProductionStateId == PRODUCTION_STATE_NOTAVAILABLE_ID ?
                    new ProductionState(PRODUCTION_STATE_NOTAVAILABLE_ID)
                    : prodStateResponse.Data.Content.FirstOrDefault(x => x.Id == device.ProductionStateId);

                // The third argument is the sum of the device's info log values. It is 0 when the
                // device has no info logs.
                var item = new DeviceItem(device, productionState, device.InfoLogs?.Sum(x => x.Value) ?? 0);

                result.Add(item);
            }
            totalCount = deviceResponse.Data.Count;

            return result;
        }

        /// <summary>
        /// Fetches each device by id, one call per id, and keeps the order of `deviceIds`. Returns
        /// null only when production states cannot be loaded. A null or empty id list gives an
        /// empty collection.
        /// </summary>
        public ObservableCollection<DeviceItem> GetDevicesForList(List<string> deviceIds)
        {
            var result = new ObservableCollection<DeviceItem>();

            var prodStateResponse = _ApiClient.GetProductionStates(_SiteId, 1, MAX_MASTERDATA_ITEMS);
            _BrarelioShopFloorResponseHandler.CheckResponse(prodStateResponse);

            if (prodStateResponse.Data?.Content == null)
            {
                return null;
            }

            if (deviceIds != null)
            {
                foreach (var deviceId in deviceIds)
                {
                    var deviceResponse = _ApiClient.GetDevice(_SiteId, deviceId);
                    // Devices that return 404 are skipped without passing through CheckResponse,
                    // so stale ids drop out of the list quietly.
                    if (deviceResponse.StatusCode != HttpStatusCode.NotFound)
                    {
                        _BrarelioShopFloorResponseHandler.CheckResponse(deviceResponse);
                        if (deviceResponse.Data != null)
                        {
                            var device = deviceResponse.Data;
                            var productionState = device.ProductionStateId == PRODUCTION_STATE_NOTAVAILABLE_ID ?
                                new ProductionState(PRODUCTION_STATE_NOTAVAILABLE_ID)
                                : prodStateResponse.Data.Content.FirstOrDefault(x => x.Id == device.ProductionStateId);

                            var item = new DeviceItem(device, productionState, device.InfoLogs?.Sum(x => x.Value) ?? 0);

                            result.Add(item);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds a full device view by following the device's state, production state and downtime
        /// reason ids, plus its order container. Each lookup is a separate API call. Sentinel ids
        /// skip their call. Returns null if the device response has no data.
        /// </summary>
        public Model.Device GetDevice(string deviceId)
        {
            var deviceResponse = _ApiClient.GetDevice(_SiteId, deviceId);
            _BrarelioShopFloorResponseHandler.CheckResponse(deviceResponse);
            if (deviceResponse.Data != null)
            {
                DeviceState deviceState;
                // "0" and "-3" are not requested from the API. The placeholder's Description is
                // filled from its Name so the view has text to show.
                if (deviceResponse.Data.DeviceStatusId == DEVICESTATE_NOTAVAILABLE_ID ||
                    deviceResponse.Data.DeviceStatusId == DEVICESTATE_UNKNOWN_ID)
                {
                    deviceState = new DeviceState(deviceResponse.Data.DeviceStatusId);
                    deviceState.Description = deviceState.Name;
                }
                else
                {
                    var deviceStateResponse = _ApiClient.GetDeviceState(_SiteId, deviceResponse.Data.DeviceStatusId);
                    _BrarelioShopFloorResponseHandler.CheckResponse(deviceStateResponse);
                    deviceState = deviceStateResponse.Data;
                }

                ProductionState productionState;
                if (deviceResponse.Data.ProductionStateId == PRODUCTION_STATE_NOTAVAILABLE_ID)
                {
                    productionState = new ProductionState(deviceResponse.Data.ProductionStateId);
                }
                else
                {
                    var productionStateResponse = _ApiClient.GetProductionState(_SiteId, deviceResponse.Data.ProductionStateId);
                    _BrarelioShopFloorResponseHandler.CheckResponse(productionStateResponse);
                    productionState = productionStateResponse.Data;
                }

                DowntimeReason downreason;
                // "-1" (no downtime reason) and "0" (not available) also get local placeholders
                // instead of an API lookup.
                if (deviceResponse.Data.DownreasonId == DOWNREASON_NO_DOWNREASON_ID ||
                    deviceResponse.Data.DownreasonId == DOWNREASON_NOTAVAILABLE_ID)
                {
                    downreason = new DowntimeReason(deviceResponse.Data.DownreasonId);
                }
                else
                {
                    var downtimeReasonResponse = _ApiClient.GetDowntimeReason(_SiteId, deviceResponse.Data.DownreasonId);
                    _BrarelioShopFloorResponseHandler.CheckResponse(downtimeReasonResponse);
                    downreason = downtimeReasonResponse.Data;
                }

                var orderResponse = _ApiClient.GetOrderContainer(_SiteId, deviceResponse.Data.Id);
                _BrarelioShopFloorResponseHandler.CheckResponse(orderResponse);

                var order = orderResponse.Data;
                // If the order response still reports failure after the handler check, an empty
                // OrderContainer is used so the device is returned anyway.
                if (!orderResponse.IsSuccessful)
                {
                    order = new OrderContainer();
                }
                return new Model.Device(deviceResponse.Data, deviceState, downreason, productionState, order);
            }

            return null;
        }

        /// <summary>
        /// Builds a group summary showing how many of the group's devices are in each production
        /// state. Returns null if the group or its device page has no data.
        /// </summary>
        public SingleGroup GetSingleGroup(string groupId)
        {
            var groupResponse = _ApiClient.GetGroup(_SiteId, groupId);
            _BrarelioShopFloorResponseHandler.CheckResponse(groupResponse);
            if (groupResponse.Data != null)
            {
                var group = new Group(groupResponse.Data);
                // The total comes from the group's own DeviceIds, not from the devices fetched
                // below, so the two counts can differ.
                var count = group.DeviceIds?.Count ?? 0;
                var result = new SingleGroup() { Id = group.Id, Name = group.Name, TotalMachinesCount = count };

                var deviceResponse = _ApiClient.GetDevices(_SiteId, groupId, null, null, 1, MAX_DEVICES_OF_GROUP);
                _BrarelioShopFloorResponseHandler.CheckResponse(deviceResponse);
                if (deviceResponse.Data?.Content != null)
                {
                    // Counts devices per production state id. For example, devices in states "2",
                    // "2" and "5" give {"2": 2, "5": 1}.
                    var productionStateCountDictionary = new Dictionary<string, int>();
                    foreach (var device in deviceResponse.Data.Content)
                    {
                        if (productionStateCountDictionary.ContainsKey(device.ProductionStateId))
                        {
                            productionStateCountDictionary[device.ProductionStateId] =
                                productionStateCountDictionary[device.ProductionStateId] + 1;
                        }
                        else
                        {
                            productionStateCountDictionary.Add(device.ProductionStateId, 1);
                        }
                    }

                    var list = new ObservableCollection<SingleGroupItem>();

                    var prodStateResponse = _ApiClient.GetProductionStates(_SiteId, 1, MAX_MASTERDATA_ITEMS);
                    _BrarelioShopFloorResponseHandler.CheckResponse(prodStateResponse);
                    if (prodStateResponse.Data?.Content != null)
                    {
                        foreach (var prodState in prodStateResponse.Data.Content)
                        {
                            // One item is created for every known production state, starting at 0
                            // machines, so states with no devices still appear. Only state "2" is
                            // flagged as production.
                            list.Add(new SingleGroupItem()
                            {
                                Id = prodState.Id,
                                ProductionStateName = prodState.Name,
                                MachinesCount = 0,
                                TotalMachinesCount = count,
                                ProductionStateProduction = prodState.Id == PRODUCTION_STATE_PRODUCTION_ID,
                                ProductionCountHistory = group.ProductionCountHistory
                            });
                        }
                    }

                    // Fills in the counts. Ids that are not on the fetched state list are dropped.
                    // If the states could not be loaded, the list stays empty, but the result is
                    // still returned.
                    foreach (var entry in productionStateCountDictionary)
                    {
                        var item = list.FirstOrDefault(x => x.Id == entry.Key);
                        if (item != null)
                        {
                            item.MachinesCount = entry.Value;
                        }
                    }

                    result.SingleGroupItem = list;

                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns one page of groups wrapped as Group models. `last` is set from the page metadata
        /// before the data check, and null is returned when the response has no data.
        /// </summary>
        public ObservableCollection<Group> GetGroups(out bool last, int? page = null, int? size = null, params SortParameter[] sortParameters)
        {
            var groupResponse = _ApiClient.GetGroups(_SiteId, page, size, sortParameters);
            _BrarelioShopFloorResponseHandler.CheckResponse(groupResponse);

            last = CheckForLast(groupResponse.Data);

            if (groupResponse.Data != null)
            {
                var result = new ObservableCollection<Group>();

                foreach (var group in groupResponse.Data.Content)
                {
                    result.Add(new Group(group));
                }

                return result;
            }

            return null;
        }

        /// <summary>
        /// Fetches groups one by one and skips ids that return 404. Unlike
        /// GetDevicesForList(List&lt;string&gt;), an empty outcome, including a null id list,
        /// returns null rather than an empty collection.
        /// </summary>
        public ObservableCollection<Group> GetGroups(List<string> groupIds)
        {
            var result = new ObservableCollection<Group>();
            if (groupIds != null)
            {
                foreach (var groupId in groupIds)
                {
                    var groupResponse = _ApiClient.GetGroup(_SiteId, groupId);
                    if (groupResponse.StatusCode != HttpStatusCode.NotFound)
                    {
                        _BrarelioShopFloorResponseHandler.CheckResponse(groupResponse);
                        if (groupResponse.Data != null)
                        {
                            result.Add(new Group(groupResponse.Data));
                        }
                    }
                }
            }
            if (result.Count == 0)
            {
                return null;
            }
            return result;
        }

        /// <summary>
        /// Maps a page of a device's info logs to InfoItems. Always returns a collection, which is
        /// empty when there are no logs.
        /// </summary>
        public ObservableCollection<InfoItem> GetInfos(string deviceId, int? page = null, int? size = null,
            params SortParameter[] sortParameters)
        {
            var logResponse = _ApiClient.GetInfoLogs(_SiteId, deviceId, page, size, sortParameters);
            _BrarelioShopFloorResponseHandler.CheckResponse(logResponse);

            var result = new ObservableCollection<InfoItem>();

            if (logResponse.Data?.InfoLogs != null)
            {
                foreach (var log in logResponse.Data.InfoLogs)
                {
                    var item = new InfoItem()
                    {
                        Id = log.Id,
                        Name = log.InfoName,
                        Type = log.InfoType,
                        TimeStamp = log.TimeStamp
                    };

                    result.Add(item);
                }
            }

            return result;
        }

        /// <summary>
        /// Wraps the site's system information, or returns null when the response has no data.
        /// </summary>
        public Model.SystemInformation GetSystemInformation()
        {
            var sysInfoResponse = _ApiClient.GetSysInfo(_SiteId);
            _BrarelioShopFloorResponseHandler.CheckResponse(sysInfoResponse);

            if (sysInfoResponse.Data != null)
            {
                return new Model.SystemInformation(sysInfoResponse.Data);
            }

            return null;
        }

        /// <summary>
        /// Asks the API for a notification id for the given handle. The response is not passed to
        /// CheckResponse, so a failure shows up only as a null return.
        /// </summary>
        public string CreateAzureHubRegistration(string handle = null)
        {
            var notificationIdResponse = _ApiClient.CreateNotificationIdentifier(_SiteId, handle);

            if (notificationIdResponse.Data != null)
            {
                return notificationIdResponse.Data.NotificationId;
            }

            return null;
        }

        /// <summary>
        /// Returns whether the API reported success. CheckResponse is not called here either.
        /// </summary>
        public bool DeleteAzureHubRegistration(string notificationId)
        {
            var deleteResponse = _ApiClient.DeleteNotification(_SiteId, notificationId);

            if (deleteResponse.IsSuccessful)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Converts the registration to its API form, sends it, and wraps the returned data in a
        /// new registration. Returns null when no data comes back.
        /// </summary>
        public NotificationRegistration UpdateNotification(NotificationRegistration notification)
        {
            var notificationResponse = _ApiClient.UpdateNotification(_SiteId, notification.GetApiNotification(notification));
            if (notificationResponse.Data != null)
            {
                return new NotificationRegistration(notificationResponse.Data);
            }

            return null;
        }

        /// <summary>
        /// Returns custom notification types for the language code as key and localized value
        /// pairs. Returns null, not an empty list, when the response has no data.
        /// </summary>
        public List<LocalizedCustomNotificationType> GetCustomNotificationTypes(string languageCode = null)
        {
            var customNotificationTypesResponse =
                _ApiClient.GetCustomNotificationTypes(_SiteId, languageCode);
            _BrarelioShopFloorResponseHandler.CheckResponse(customNotificationTypesResponse);

            var result = new List<LocalizedCustomNotificationType>();

            if (customNotificationTypesResponse.Data != null)
            {
                foreach (var notificationType in customNotificationTypesResponse.Data)
                {
                    var item = new LocalizedCustomNotificationType()
                    {
                        Key = notificationType.Key,
                        LocalizedValue = notificationType.LocalizedValue
                    };

                    result.Add(item);
                }

                return result;
            }

            return null;
        }
    }
}
