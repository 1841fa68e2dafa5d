/*
 * Contracts for push notifications. IPushNotificationService manages the notification hub
 * registration, the subscribed notification types and opening phone settings, and it takes its
 * business, settings, favorites, navigation, device, endpoint and platform collaborators through
 * Configure. INotificationPlatform supplies the device's registration state, current token and
 * settings screen, and NotificationType lists the kinds that can be added or removed.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarelio.App.Shopfloor.BusinessLogic.Model.NotificationRegistration;
using Brarelio.App.Shopfloor.BusinessLogic.Service;
using Brarelio.App.Shopfloor.Common.Device;
using Brarelio.App.Shopfloor.Common.Navigation;
using Brarelio.App.Shopfloor.Common.Settings;
using Brarelio.Common.App.Login.Settings;

namespace Brarelio.App.Shopfloor.Notification
{
    public interface IPushNotificationService
    {
        string NewNotificationHandle { get; }

        bool IsNotificationEnabled { get; set; }

        ActiveNotificationRegistration ActiveNotificationRegistration { get; set; }

        void Configure(
            IBusinessService businessService,
            ISettingsService settingsService,
            IFavoriteSettingService favoriteSettingService,
            INavigationService navigationService,
            IDeviceWrapper deviceWrapper,
            IEndPointManager endPointManager,
            INotificationPlatform notificationPlatform);

        bool CheckNotificationRegistration();

        Task<ActiveNotificationRegistration> UpdateAzureNotificationHubRegistration();

        List<LocalizedCustomNotificationType> GetLocalizedNotificationTypes(string languageCode = default);

        bool DeleteAzureNotificationHubRegistration();

        bool IsNotificationRegisteredOnPlatform();

        void OpenAppSettingsOnPhone();

        bool AddNotificationType(
            NotificationType notificationType,
            string customNotificationKey = default);

        bool RemoveNotificationType(
            NotificationType notificationType,
            string customNotificationKey = default);
    }

    /// <summary>
    /// Keeps device-specific registration checks and token access apart from the service, which
    /// receives an implementation through Configure.
    /// </summary>
    public interface INotificationPlatform
    {
        bool IsRegisteredForNotifications();

        string GetCurrentToken();

        void OpenNotificationSettingsOnDevice();
    }

    /// <summary>
    /// Members largely share names with InfoTypeKey, except DownReason, which InfoTypeKey spells
    /// Downreason, and Custom, which it lacks; InfoTypeKey's DeviceState51 has no counterpart here.
    /// </summary>
    public enum NotificationType
    {
        Alarms,
        CycleTimeSlow,
        CycleTimeFast,
        MachineLockTrigger,
        OrderDeliveryDateExceeds,
        ProgressOfOrder,
        ProductionStatusTrigger,
        ProcessValues,
        DownReason,
        Custom
    }
}
