/*
 * Contract for reading one site's data and mapping it into the app's models (DeviceItem, Group,
 * InfoItem, SingleGroup, Device, SystemInformation), plus the calls that create, delete and update
 * notification registrations. Paged list calls take optional page, size and sort parameters. Some
 * of them report paging state through out parameters. IBusinessService repeats these members one
 * for one.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Brarelio.App.Shopfloor.BusinessLogic.Model.NotificationRegistration;
using Brarelio.Common.Api.Interface.Sorting;
using DeviceItem = Brarelio.App.Shopfloor.BusinessLogic.Model.DeviceItem;
using Group = Brarelio.App.Shopfloor.BusinessLogic.Model.Group;
using InfoItem = Brarelio.App.Shopfloor.BusinessLogic.Model.InfoItem;
using SingleGroup = Brarelio.App.Shopfloor.BusinessLogic.Model.SingleGroup;
using LocalizedCustomNotificationType = Brarelio.App.Shopfloor.BusinessLogic.Model.NotificationRegistration.LocalizedCustomNotificationType;

namespace Brarelio.App.Shopfloor.BusinessLogic
{
    /// <summary>
    /// Fetches the data of one site and maps it into the app's models.
    /// </summary>
    public interface ILogic
    {
        List<string> GetDeviceIds(string groupId = null);

        /// <summary>
        /// The out parameters last and totalCount are filled alongside the returned page. groupId,
        /// productionStateId and filter are optional and default to null, as do page and size.
        /// </summary>
        ObservableCollection<DeviceItem> GetDevicesForList(out bool last, out int totalCount, string groupId = null,
            string productionStateId = null, string filter = null, int? page = null, int? size = null, params SortParameter[] sortParameters);

        /// <summary>
        /// Takes an explicit id list and has no paging or sorting parameters.
        /// </summary>
        ObservableCollection<DeviceItem> GetDevicesForList(List<string> deviceIds);

        Model.Device GetDevice(string deviceId);

        SingleGroup GetSingleGroup(string groupId);

        ObservableCollection<Group> GetGroups(out bool last, int? page = null, int? size = null, params SortParameter[] sortParameters);

        /// <summary>
        /// Takes an explicit id list, so no last flag is reported.
        /// </summary>
        ObservableCollection<Group> GetGroups(List<string> groupIds);

        /// <summary>
        /// Unlike the device and group lists, this call has no out parameter reporting the last
        /// page.
        /// </summary>
        ObservableCollection<InfoItem> GetInfos(string deviceId, int? page = null, int? size = null, params SortParameter[] sortParameters);

        Model.SystemInformation GetSystemInformation();

        string CreateAzureHubRegistration(string handle = null);

        bool DeleteAzureHubRegistration(string notificationId);

        NotificationRegistration UpdateNotification(NotificationRegistration notification);

        /// <summary>
        /// languageCode is optional and defaults to null.
        /// </summary>
        List<LocalizedCustomNotificationType> GetCustomNotificationTypes(string languageCode = null);
    }
}
