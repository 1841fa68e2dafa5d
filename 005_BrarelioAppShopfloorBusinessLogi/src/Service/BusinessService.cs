/*
 * Passes each IBusinessService call straight to an ILogic instance that is supplied through
 * Configure. Configure must run first: until then the logic field is null, and any other call
 * throws a NullReferenceException. Some methods are explicit interface implementations, reachable
 * only through an IBusinessService reference, while the others are also public on the class.
 * Results, out parameters and nulls are returned unchanged from the logic layer.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Brarelio.App.Shopfloor.Api.Interface;
using Brarelio.Common.Api.Interface.Sorting;
using DeviceItem = Brarelio.App.Shopfloor.BusinessLogic.Model.DeviceItem;
using Group = Brarelio.App.Shopfloor.BusinessLogic.Model.Group;
using InfoItem = Brarelio.App.Shopfloor.BusinessLogic.Model.InfoItem;
using SingleGroup = Brarelio.App.Shopfloor.BusinessLogic.Model.SingleGroup;

namespace Brarelio.App.Shopfloor.BusinessLogic.Service
{
    public class BusinessService : IBusinessService
    {
        /// <summary>
        /// Set only by Configure. It can be replaced later, because each call reads it at call
        /// time.
        /// </summary>
        private ILogic _Logic;

        void IBusinessService.Configure(ILogic logic)
        {
            _Logic = logic;
        }

        public List<string>GetDeviceIds(string groupId = null)
        {
            return _Logic.GetDeviceIds(groupId);
        }

        /// <summary>
        /// Explicit implementation that hands `last` through as an out argument, so it carries the
        /// same value the logic computes.
        /// </summary>
        ObservableCollection<Group> IBusinessService.GetGroups(out bool last, int? page, int? size, params SortParameter[] sortParameters)
        {
            return _Logic.GetGroups(out last, page, size, sortParameters);
        }

        ObservableCollection<Group> IBusinessService.GetGroups(List<string> groupIds)
        {
            return _Logic.GetGroups(groupIds);
        }

        Model.Device IBusinessService.GetDevice(string deviceId)
        {
            return _Logic.GetDevice(deviceId);
        }

        SingleGroup IBusinessService.GetSingleGroup(string groupId)
        {
            return _Logic.GetSingleGroup(groupId);
        }

        /// <summary>
        /// All paging, filtering and sorting arguments go to the logic layer unchanged. `last` and
        /// `totalCount` come back through the same out parameters.
        /// </summary>
        ObservableCollection<DeviceItem> IBusinessService.GetDevicesForList(out bool last, out int totalCount,
            string groupId, string productionStateId, string filter,
            int? page, int? size, params SortParameter[] sortParameters)
        {
            return _Logic.GetDevicesForList(out last, out totalCount, groupId, productionStateId, filter, page, size,
                sortParameters);
        }

        ObservableCollection<DeviceItem> IBusinessService.GetDevicesForList(List<string> deviceIds)
        {
            return _Logic.GetDevicesForList(deviceIds);
        }

        ObservableCollection<InfoItem> IBusinessService.GetInfos(string deviceId, int? page, int? size,
            params SortParameter[] sortParameters)
        {
            return _Logic.GetInfos(deviceId, page, size, sortParameters);
        }

        public Model.SystemInformation GetSystemInformation()
        {
            return _Logic.GetSystemInformation();
        }

        public string CreateAzureHubRegistration(string handle = null)
        {
            return _Logic.CreateAzureHubRegistration(handle);
        }

        public bool DeleteAzureHubRegistration(string notificationId)
        {
            return _Logic.DeleteAzureHubRegistration(notificationId);
        }

        public Model.NotificationRegistration.NotificationRegistration UpdateNotification(
            Model.NotificationRegistration.NotificationRegistration notification)
        {
            return _Logic.UpdateNotification(notification);
        }

        public List<Model.NotificationRegistration.LocalizedCustomNotificationType> GetCustomNotificationTypes(
            string languageCode = null)
        {
            return _Logic.GetCustomNotificationTypes(languageCode);
        }
    }
}
