/*
 * Service interface the app calls for site data. Besides Configure, its members match ILogic's one
 * for one in name, result and parameters. The difference is that the page, size and filter
 * parameters of GetGroups, GetDevicesForList and GetInfos have no defaults here, so callers must
 * write them out, even as null.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Brarelio.Common.Api.Interface.Sorting;
using DeviceItem = Brarelio.App.Shopfloor.BusinessLogic.Model.DeviceItem;
using Group = Brarelio.App.Shopfloor.BusinessLogic.Model.Group;
using InfoItem = Brarelio.App.Shopfloor.BusinessLogic.Model.InfoItem;
using SingleGroup = Brarelio.App.Shopfloor.BusinessLogic.Model.SingleGroup;

namespace Brarelio.App.Shopfloor.BusinessLogic.Service
{
    /// <summary>
    /// The app's access to the site's data; Configure hands it the logic to use.
    /// </summary>
    public interface IBusinessService
    {
        /// <summary>
        /// Receives the ILogic whose data the other members return.
        /// </summary>
        void Configure(ILogic logic);

        List<string> GetDeviceIds(string groupId = null);

        /// <summary>
        /// Called as GetGroups(out last, null, null) when no paging is wanted. The params array
        /// still lets sortParameters be left out.
        /// </summary>
        ObservableCollection<Group> GetGroups(out bool last, int? page, int? size, params SortParameter[] sortParameters);

        ObservableCollection<Group> GetGroups(List<string> groupIds);

        Model.Device GetDevice(string deviceId);

        SingleGroup GetSingleGroup(string groupId);

        /// <summary>
        /// Takes seven positional arguments before the sort parameters; groupId, productionStateId
        /// and filter may be passed as null.
        /// </summary>
        ObservableCollection<DeviceItem> GetDevicesForList(out bool last, out int totalCount, string groupId,
            string productionStateId, string filter, int? page, int? size, params SortParameter[] sortParameters);

        ObservableCollection<DeviceItem> GetDevicesForList(List<string> deviceIds);

        ObservableCollection<InfoItem> GetInfos(string deviceId, int? page, int? size, params SortParameter[] sortParameters);

        Model.SystemInformation GetSystemInformation();

        /// <summary>
        /// Only the handle keeps its default, as in ILogic.
        /// </summary>
        string CreateAzureHubRegistration(string handle = null);

        bool DeleteAzureHubRegistration(string notificationId);

        Model.NotificationRegistration.NotificationRegistration UpdateNotification(Model.NotificationRegistration.NotificationRegistration notification);

        List<Model.NotificationRegistration.LocalizedCustomNotificationType> GetCustomNotificationTypes(string languageCode = null);
    }
}
