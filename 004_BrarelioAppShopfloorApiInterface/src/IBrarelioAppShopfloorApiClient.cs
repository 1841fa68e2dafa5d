using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Brarelio.Common.Api.Interface;
using Brarelio.Common.Api.Interface.Authorization;
using Brarelio.Common.Api.Interface.Sorting;
using Brarelio.App.Shopfloor.Api.Interface.Model;
using Brarelio.App.Shopfloor.Api.Interface.Container;
namespace Brarelio.App.Shopfloor.Api.Interface
{
    /// <summary>
    /// Common interface for shopfloor clients.
    /// </summary>
    public interface IBrarelioAppShopfloorApiClient
    {
        /// <summary>
        /// Gets the site with the given identifier
        /// </summary>
        /// <param name="siteId">Identifier of the site to request information for</param>
        /// <returns>The site object, or null when the request fails</returns>
        HttpResponse<Site> GetSite(string siteId);

        /// <summary>
        /// Updates the specified site with the given data
        /// </summary>
        /// <param name="siteId">Identifier of the site whose data to update</param>
        /// <param name="site">The new site data</param>
        /// <returns>The new site object, or null when the request fails</returns>
        HttpResponse<Site> UpdateSite(string siteId, Site site);

        /// <summary>
        /// Deletes the specified site
        /// </summary>
        /// <param name="siteId">Identifier of the site to delete</param>
        /// <returns>The deleted site object, or null when the request fails</returns>
        HttpResponse<Site> DeleteSite(string siteId);

        /// <summary>
        /// Returns a list of all sites
        /// </summary>
        /// <param name="page">The desired page index to request</param>
        /// <param name="size">The desired page size to request</param>
        /// <param name="sortParameters">Zero or more sorting instructions; the response is sorted according to given order</param>
        /// <returns>The site objects, or null when the request fails</returns>
        HttpResponse<PaginatedList<Site>> GetSites(int? page = null, int? size = null, params SortParameter[] sortParameters);

        /// <summary>
        /// Creates a new site with the given data
        /// </summary>
        /// <param name="site">The new site data</param>
        /// <returns>The created site, or null when the request fails</returns>
        HttpResponse<Site> CreateSite(Site site);

        /// <summary>
        /// Gets the device with the given identifier
        /// </summary>
        /// <param name="siteId">Identifier of the site to which the device belongs</param>
        /// <param name="deviceId">Identifier of the device to request information for</param>
        /// <returns>The device object, or null when the request fails</returns>
        HttpResponse<Device> GetDevice(string siteId, string deviceId);

        /// <summary>
        /// Updates the specified device with the given data
        /// </summary>
        /// <param name="siteId">Identifier of the site to which the device belongs</param>
        /// <param name="deviceId">Identifier of the device whose data to update</param>
        /// <param name="device">The new device data</param>
        /// <returns>The new device object, or null when the request fails</returns>
        HttpResponse<Device> UpdateDevice(string siteId, string deviceId, Device device);

        /// <summary>
        /// Deletes the specified device
        /// </summary>
        /// <param name="siteId">Identifier of the site to which the device belongs</param>
        /// <param name="deviceId">Identifier of the device to delete</param>
        /// <returns>The deleted device object, or null when the request fails</returns>
        HttpResponse<Device> DeleteDevice(string siteId, string deviceId);

        /// <summary>
        /// Requests the list of devices registered to the given site
        /// </summary>
        /// <param name="siteId">Identifier of the site to request device information for</param>
        /// <param name="groupId">Identifier of the group</param>
        /// <param name="filter">Filter that results the list to only contain matching devices</param>
        /// <param name="productionStateId">Identifier of the production state; the list is a subset of all devices currently in this production state</param>
        /// <param name="page">The desired page index to request</param>
        /// <param name="size">The desired page size to request</param>
        /// <param name="sortParameters">Zero or more sorting instructions; the response is sorted according to given order</param>
        /// <returns>The matching device objects, or null when the request fails </returns>
        HttpResponse<PaginatedList<Device>> GetDevices(string siteId, string groupId = null, string filter = null, string productionStateId = null, int? page = null, int? size = null, params SortParameter[] sortParameters);

        /// <summary>
        /// Creates a new device with the given data
        /// </summary>
        /// <param name="siteId">Identifier of the site to which the new device will belong</param>
        /// <param name="device">The new device data</param>
        /// <returns>The created device, or null when the request fails</returns>
        HttpResponse<Device> CreateDevice(string siteId, Device device);

        /// <summary>
        /// Gets the device state with the given identifier
        /// </summary>
        /// <param name="siteId">Identifier of the site to which the device state belongs</param>
        /// <param name="deviceStateId">Identifier of the device state to request information for</param>
        /// <returns>The device state object, or null when the request fails</returns>
        HttpResponse<DeviceState> GetDeviceState(string siteId, string deviceStateId);

        /// <summary>
        /// Updates the specified device state with the new data
        /// </summary>
        /// <param name="siteId">Identifier of the site to which the device state belongs</param>
        /// <param name="deviceStateId">Identifier of the device state whose data to update</param>
        /// <param name="deviceState">The new device state data</param>
        /// <returns>The new device state object, or null when the request fails</returns>
        HttpResponse<DeviceState> UpdateDeviceState(string siteId, string deviceStateId, DeviceState deviceState);

        /// <summary>
        /// Deletes the specified device state
        /// </summary>
        /// <param name="siteId">Identifier of the site to which the device state belongs</param>
        /// <param name="deviceStateId">Identifier of the device state to delete</param>
        /// <returns>The deleted device state object, or null when the request fails</returns>
        HttpResponse<DeviceState> DeleteDeviceState(string siteId, string deviceStateId);

        /// <summary>
        /// Retrieves a list of all device states of a specified site id
        /// </summary>
        /// <param name="siteId">Identifier of the site to request device state information for</param>
        /// <param name="page">The desired page index to request</param>
        /// <param name="size">The desired page size to request</param>
        /// <param name="sortParameters">Zero or more sorting instructions; the response is sorted according to given order</param>
        /// <returns>The matching device state objects, or null when the request fails</returns>
        HttpResponse<PaginatedList<DeviceState>> GetDeviceStates(string siteId, int? page = null, int? size = null, params SortParameter[] sortParameters);

        /// <summary>
        /// Creates a new device state with the given data
        /// </summary>
        /// <param name="siteId">Identifier of the site to which the new device state will belong</param>
        /// <param name="deviceState">The new device state data</param>
        /// <returns>The created device state, or null when the request fails</returns>
        HttpResponse<DeviceState> CreateDeviceState(string siteId, DeviceState deviceState);

        /// <summary>
        /// Retrieves one specific downtime reason of a specified site id
        /// </summary>
        /// <param name="siteId">Identifier of the site to retrieve downtime reason information from</param>
        /// <param name="downtimeReasonId">Identifier of the downtime reason</param>
        /// <returns>The downtime reason object, or null when the request fails</returns>
        HttpResponse<DowntimeReason> GetDowntimeReason(string siteId, string downtimeReasonId);

        /// <summary>
        /// Updates the specified downtime reason with the given data
        /// </summary>
        /// <param name="siteId">Identifier of the site to update downtime reason information</param>
        /// <param name="downtimeReasonId">Identifier of the downtime reason</param>
        /// <param name="downtimeReason">The new downtime reason data</param>
        /// <returns>The updated downtime reason object, or null when the request fails</returns>
        HttpResponse<DowntimeReason> UpdateDowntimeReason(string siteId, string downtimeReasonId, DowntimeReason downtimeReason);

        /// <summary>
        /// Deletes the specified downtime reason
        /// </summary>
        /// <param name="siteId">Identifier of the site to delete downtime reason</param>
        /// <param name="downtimeReasonId">Identifier of the downtime reason</param>
        /// <returns>The deleted downtime reason object, or null when the request fails</returns>
        HttpResponse<DowntimeReason> DeleteDowntimeReason(string siteId, string downtimeReasonId);

        /// <summary>
        /// Retrieves downtime reason information for the given site
        /// </summary>
        /// <param name="siteId">Identifier of the site to retrieve downtime reason</param>
        /// <param name="page">The desired page index to request</param>
        /// <param name="size">The desired page size to request</param>
        /// <param name="sortParameters">Zero or more sorting instructions; the response is sorted according to given order</param>
        /// <returns>The downtime reason object, or null when the request fails</returns>
        HttpResponse<PaginatedList<DowntimeReason>> GetDowntimeReasons(string siteId, int? page = null, int? size = null, params SortParameter[] sortParameters);

        /// <summary>
        /// Creates a new downtime reason
        /// </summary>
        /// <param name="siteId">Identifier of the site to create downtime reason</param>
        /// <param name="downtimeReason">The new downtime reason data</param>
        /// <returns>The created downtime reason, or null when the request fails</returns>
        HttpResponse<DowntimeReason> CreateDowntimeReason(string siteId, DowntimeReason downtimeReason);

        /// <summary>
        /// Gets the group with the given identifier
        /// </summary>
        /// <param name="siteId">Identifier of the site to which the group belongs</param>
        /// <param name="groupId">Identifier of the group to request information for</param>
        /// <returns>The group object, or null when the request fails</returns>
        HttpResponse<Group> GetGroup(string siteId, string groupId);

        /// <summary>
        /// Updates the specified group with the given data
        /// </summary>
        /// <param name="siteId">Identifier of the site to which the group belongs</param>
        /// <param name="groupId">Identifier of the group to update</param>
        /// <param name="group">The new group data</param>
        /// <returns>The new group object, or null when the request fails</returns>
        HttpResponse<Group> UpdateGroup(string siteId, string groupId, Group group);

        /// <summary>
        /// Deletes the specified group
        /// </summary>
        /// <param name="siteId">Identifier of the site to which the group belongs</param>
        /// <param name="groupId">Identifier of the group to delete</param>
        /// <returns>The deleted group object, or null when the request fails</returns>
        HttpResponse<Group> DeleteGroup(string siteId, string groupId);

        /// <summary>
        /// Requests the list of groups registered to the given site
        /// </summary>
        /// <param name="siteId">Identifier of the site to request group information for</param>
        /// <param name="page">The desired page index to request</param>
        /// <param name="size">The desired page size to request</param>
        /// <param name="sortParameters">Zero or more sorting instructions; the response is sorted according to given order</param>
        /// <returns>The matching group objects, or null when the request fails</returns>
        HttpResponse<PaginatedList<Group>> GetGroups(string siteId, int? page = null, int? size = null, params SortParameter[] sortParameters);

        /// <summary>
        /// Creates a new group with the given data
        /// </summary>
        /// <param name="siteId">Identifier of the site to which the group will belongs</param>
        /// <param name="group">The new group data</param>
        /// <returns>The created group, or null when the request fails</returns>
        HttpResponse<Group> CreateGroup(string siteId, Group group);

        /// <summary>
        /// Gets the info log with the given identifier
        /// </summary>
        /// <param name="siteId">Identifer of the site to which the info log belongs</param>
        /// <param name="deviceId">Identifier of the device to which the info log belongs</param>
        /// <param name="infoLogId">Identifier of the info log</param>
        /// <returns>The info log object, or null when the request fails</returns>
        HttpResponse<InfoLog> GetInfoLog(string siteId, string deviceId, string infoLogId);

        /// <summary>
        /// Requests the info logs related to the specified site and device
        /// </summary>
        /// <param name="siteId">Identifer of the site to request file information for</param>
        /// <param name="deviceId">Identifier of the device to request file information for</param>
        /// <param name="page">The desired page index to request</param>
        /// <param name="size">The desired page size to request</param>
        /// <param name="sortParameters">Zero or more sorting instructions; the response is sorted according to given order</param>
        /// <returns>An object containing the matching file object(s), or null when the request fails</returns>
        HttpResponse<InfoLogContainer> GetInfoLogs(string siteId, string deviceId, int? page = null, int? size = null, params SortParameter[] sortParameters);

        /// <summary>
        /// Updates the info logs with the specified data
        /// </summary>
        /// <param name="siteId">Identifer of the site to which the info logs belong</param>
        /// <param name="deviceId">Identifier of the device to which the info logs belong</param>
        /// <param name="infoLogs">The new info log data</param>
        /// <returns>An object containing the new info log object(s), or null when the request fails</returns>
        HttpResponse<InfoLogContainer> UpdateInfoLogs(string siteId, string deviceId, InfoLogContainer infoLogs);

        /// <summary>
        /// Gets the order with the given identifier
        /// </summary>
        /// <param name="siteId">Identifier of the site to which the order belongs</param>
        /// <param name="deviceId">Identifier of the device to which the order belongs</param>
        /// <param name="orderId">Identifier of the order</param>
        /// <returns>The order object, or null when the request fails</returns>
        HttpResponse<Order> GetOrder(string siteId, string deviceId, string orderId);

        /// <summary>
        /// Requests the list of orders before and including the given order
        /// </summary>
        /// <param name="siteId">Identifier of the site to which the orders belong</param>
        /// <param name="deviceId">Identifier of the device to which the orders belong</param>
        /// <returns>An object containing the matching order object(s), or null when the request fails</returns>
        HttpResponse<OrderContainer> GetOrderContainer(string siteId, string deviceId);

        /// <summary>
        /// Updates the orders associated with the the given device with the given data
        /// </summary>
        /// <param name="siteId">Identifier of the site to which the orders belong</param>
        /// <param name="deviceId">Identifier of the device to which the orders belong</param>
        /// <param name="orderContainer">The new order data</param>
        /// <returns>And object containing the new order object(s), or null when the request fails</returns>
        HttpResponse<OrderContainer> UpdateOrderContainer(string siteId, string deviceId, OrderContainer orderContainer);

        /// <summary>
        /// Gets the production state with the given identifier
        /// </summary>
        /// <param name="siteId">Identifier of the site to which the production state belongs</param>
        /// <param name="productionStateId">Identifier of the production state to request information for</param>
        /// <returns>The production state object, or null when the request fails</returns>
        HttpResponse<ProductionState> GetProductionState(string siteId, string productionStateId);

        /// <summary>
        /// Updates the specified production state with the given data
        /// </summary>
        /// <param name="siteId">Identifier of the site to which the production state belongs</param>
        /// <param name="productionStateId">Identifier of the production state whose data to update</param>
        /// <param name="productionState">The new production state data</param>
        /// <returns>The new production state object, or null when the request fails</returns>
        HttpResponse<ProductionState> UpdateProductionState(string siteId, string productionStateId, ProductionState productionState);

        /// <summary>
        /// Deletes the specified production state
        /// </summary>
        /// <param name="siteId">Identifier of the site to which the production state belongs</param>
        /// <param name="productionStateId">Identifier of the production state to delete</param>
        /// <returns>The deleted production state object, or null when the request fails</returns>
        HttpResponse<ProductionState> DeleteProductionState(string siteId, string productionStateId);

        /// <summary>
        /// Retrieves information about all production states of a specified siteId
        /// </summary>
        /// <param name="siteId">Identifier of the site to retrieve information from</param>
        /// <param name="page">The desired page index to request</param>
        /// <param name="size">The desired page size to request</param>
        /// <param name="sortParameters">Zero or more sorting instructions; the response is sorted according to given order</param>
        /// <returns>The production state objects, or null when the request fails</returns>
        HttpResponse<PaginatedList<ProductionState>> GetProductionStates(string siteId, int? page = null, int? size = null, params SortParameter[] sortParameters);

        /// <summary>
        /// Creates a new production state with the given data
        /// </summary>
        /// <param name="siteId">Identifier of the site to which the production state will belong</param>
        /// <param name="productionState">The new device state data</param>
        /// <returns>The created production state, or null when the request fails</returns>
        HttpResponse<ProductionState> CreateProductionState(string siteId, ProductionState productionState);

        /// <summary>
        /// Gets the user with the given identifier
        /// </summary>
        /// <param name="siteId">Identifier of the site to which the user belongs</param>
        /// <param name="userId">Identifier of the user to request information for</param>
        /// <returns>The user object, or null when the request fails</returns>
        HttpResponse<User> GetUser(string siteId, string userId);

        /// <summary>
        /// Updates the specified site with the given data
        /// </summary>
        /// <param name="siteId">Identifier of the site whose data to update</param>
        /// <param name="userId">Identifier of the user whose data to update</param>
        /// <param name="user">The new user data</param>
        /// <returns>The new user object, or null when the request fails</returns>
        HttpResponse<User> UpdateUser(string siteId, string userId, User user);

        /// <summary>
        /// Deletes the specified user
        /// </summary>
        /// <param name="siteId">Identifier of the site to which the user belongs</param>
        /// <param name="userId">Identifier of the user to delete</param>
        /// <returns>The deleted user object, or null when the request fails</returns>
        HttpResponse<User> DeleteUser(string siteId, string userId);

        /// <summary>
        /// Requests the list of users registered to the given site
        /// </summary>
        /// <param name="siteId">Identifer of the site to request user information for</param>
        /// <param name="page">The desired page index to request</param>
        /// <param name="size">The desired page size to request</param>
        /// <param name="sortParameters">Zero or more sorting instructions; the response is sorted according to given order</param>
        /// <returns>The matching user objects, or null when the request fails</returns>
        HttpResponse<PaginatedList<User>> GetUsers(string siteId, int? page = null, int? size = null, params SortParameter[] sortParameters);

        /// <summary>
        /// Creates a new user with the given data
        /// </summary>
        /// <param name="siteId">Identifier of the site to which the new user will belong</param>
        /// <param name="user">The new user data</param>
        /// <returns>The created user, or null when the request fails</returns>
        HttpResponse<User> CreateUser(string siteId, User user);

        /// <summary>
        /// Gets the system information for the given site. Unlike the other site-scoped reads, it
        /// takes no second identifier and returns a single SysInfo object rather than a paged list,
        /// so sorting and page arguments do not apply. Like every other member of this client, the
        /// result comes wrapped in HttpResponse, so callers check the response itself rather than
        /// expecting the call to throw.
        /// </summary>
        HttpResponse<SysInfo> GetSysInfo(string siteId);
        /// <summary>
        /// Sends a heartbeat for the given site. It returns the same SysInfo type as GetSysInfo, so
        /// a caller that sends heartbeats can read system information from each heartbeat reply
        /// without a separate GetSysInfo call. A change to either method's return type changes what
        /// both callers receive.
        /// </summary>
        HttpResponse<SysInfo> SendHeartbeat(string siteId, Heartbeat heartbeat);

        /// <summary>
        /// Create new notification identifier
        /// </summary>
        /// <param name="siteId">The site ID</param>
        /// <param name="handle">The notification identifier</param>
        /// <returns>The registered notification object, or null when the request fails</returns>
        HttpResponse<NotificationIdentifier> CreateNotificationIdentifier(string siteId, string handle = null);

        /// <summary>
        /// Disables the given notification
        /// </summary>
        /// <param name="siteId">The site ID</param>
        /// <param name="notificationId">The notification ID</param>
        /// <returns>The response object</returns>
        HttpResponse DeleteNotification(string siteId, string notificationId);

        /// <summary>
        /// Updates the notification for the specified site
        /// </summary>
        /// <param name="siteId">The site ID</param>
        /// <param name="notification">The notification data</param>
        /// <returns>The response object</returns>
        HttpResponse<Notification> UpdateNotification(string siteId, Notification notification);

        /// <summary>
        /// Update the custom notification types for the specified site
        /// </summary>
        /// <param name="siteId">The site ID</param>
        /// <param name="notificationTypes">The custom notification types</param>
        /// <returns>The response object</returns>
        HttpResponse<List<CustomNotificationType>> UpdateCustomNotificationTypes(string siteId, List<CustomNotificationType> notificationTypes);

        /// <summary>
        /// Retrieves a list of all custom notification types for the specified site
        /// </summary>
        /// <param name="siteId">The site ID</param>
        /// <param name="languageCode">Optional language code</param>
        /// <returns>A list of the registered custom notification types</returns>
        HttpResponse<List<LocalizedCustomNotificationType>> GetCustomNotificationTypes(string siteId, string languageCode = null);

        /// <summary>
        /// Create a custom notification
        /// </summary>
        /// <param name="siteId">The site ID</param>
        /// <param name="notificationType">The notification type</param>
        /// <param name="notification">The notification data</param>
        /// <returns>The response object</returns>
        HttpResponse CreateCustomNotification(string siteId, string notificationType, CustomNotification notification);
    }

    /// <summary>
    /// Common interface for shopfloor clients.
    /// </summary>
    /// <typeparam name="TAuthorizationHandler">The <see cref="IAuthorizationHandler"/> type</typeparam>
    public interface IBrarelioAppShopfloorApiClient<out TAuthorizationHandler> : IBrarelioAppShopfloorApiClient where TAuthorizationHandler : IAuthorizationHandler
    {
        /// <summary>
        /// Authorization handler used by the client
        /// </summary>
        /// <returns>The authorization handler object</returns>
        TAuthorizationHandler AuthorizationHandler { get; }
    }
}
