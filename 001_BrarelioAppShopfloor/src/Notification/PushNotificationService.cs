/*
 * Keeps the device's push-notification registration on a notification hub in step with the
 * notification types the app has chosen, and stores that state per site in settings. Configure
 * must run first: it supplies the services, picks the push platform from the runtime platform
 * name, and loads the registered handle, hub id, enabled flag and active types under keys prefixed
 * with the current site id. CheckNotificationRegistration compares the platform's newest handle
 * with the registered one, then creates a hub registration or updates the existing one. Enabling,
 * adding and removing types all go through UpdateAzureNotificationHubRegistration, which sends the
 * full current type set and adopts the server's reply; callers block on it and judge success by
 * comparing that reply with what they asked for.
 */
using System;
using Brarelio.App.Shopfloor.Common.Device;
using System.Threading.Tasks;
using System.Collections.Generic;
using Brarelio.App.Shopfloor.BusinessLogic.Model.NotificationRegistration;
using static Brarelio.App.Shopfloor.BusinessLogic.Model.NotificationRegistration.Platform;
using System.Linq;
using Brarelio.App.Shopfloor.BusinessLogic.Service;
using Brarelio.App.Shopfloor.Common.Navigation;
using Brarelio.App.Shopfloor.Common.Settings;
using Brarelio.Common.App.Login.Settings;

namespace Brarelio.App.Shopfloor.Notification
{
    public class PushNotificationService : IPushNotificationService
    {
        #region SettingsKey
        /// <summary>
        /// Every key except the new-handle key is stored as site id + KEY_SEPARATOR + key; for site
        /// "abc" that gives "abc.KEY_NOTIFICATION_ENABLED".
        /// </summary>
        public const string KEY_NOTIFICATION_NEW_HANDLE = "KEY_NOTIFICATION_NEW_HANDLE";
        public const string KEY_NOTIFICATION_REGISTERED_HANDLE = "KEY_NOTIFICATION_REGISTERED_HANDLE";
        public const string KEY_NOTIFICATION_HUB_REG_ID = "KEY_NOTIFICATION_HUB_REG_ID";
        public const string KEY_NOTIFICATION_ENABLED = "KEY_NOTIFICATION_ENABLED";
        public const string KEY_ACTIVE_NOTIFICATION = "KEY_ACTIVE_NOTIFICATION";
        public const char KEY_SEPARATOR = '.';
        #endregion

        /// <summary>
        /// Cached copies of persisted values; reads use these fields, and the private setters below
        /// also write the value to settings.
        /// </summary>
        private string _RegisteredNotificationHandle;
        private string _AzureNotificationHubId;
        /// <summary>
        /// A single request object is reused for every update; its Platform is set once in
        /// Configure.
        /// </summary>
        private NotificationRegistration _NotificationRegistration;
        private ActiveNotificationRegistration _ActiveNotificationRegistration;
        private IBusinessService _BusinessService;
        private ISettingsService _SettingsService;
        private IFavoriteSettingService _FavoriteSettingService;
        private INavigationService _NavigationService;
        private IDeviceWrapper _DeviceWrapper;
        private INotificationPlatform _NotificationPlatform;
        private IEndPointManager _EndPointManager;

        /// <summary>
        /// Only creates an empty registration; every service stays null until Configure runs.
        /// </summary>
        public PushNotificationService()
        {
            _ActiveNotificationRegistration = new ActiveNotificationRegistration();
        }

        /// <summary>
        /// Read from settings on each access with no site prefix, so it is shared across sites; it
        /// is empty when nothing was stored.
        /// </summary>
        public string NewNotificationHandle => _SettingsService.GetPreference(KEY_NOTIFICATION_NEW_HANDLE, string.Empty);

        private string RegisteredNotificationHandle
        {
            get => _RegisteredNotificationHandle;
            // A single expression updates the field and stores the same value under the
            // site-prefixed key.
            set => _SettingsService.SavePreference(_EndPointManager.SiteId + KEY_SEPARATOR + KEY_NOTIFICATION_REGISTERED_HANDLE, _RegisteredNotificationHandle = value);
        }
        
        private string AzureNotificationHubId
        {
            get => _AzureNotificationHubId;
            set => _SettingsService.SavePreference(_EndPointManager.SiteId + KEY_SEPARATOR + KEY_NOTIFICATION_HUB_REG_ID, _AzureNotificationHubId = value);
        }


        private bool _IsNotificationEnabled = false;
        public bool IsNotificationEnabled
        {
            get => _IsNotificationEnabled;
            set
            {
                // Enabling first makes sure the hub holds the current handle, then pushes the
                // types. It succeeds only if the server confirms as many types as were active
                // before the call; for example, 3 active types and a reply with 2 leave
                // notifications disabled.
                if (value)
                {
                    if (!CheckNotificationRegistration())
                    {
                        _IsNotificationEnabled = false;
                        return;
                    }

                    var activeTypesSize = _ActiveNotificationRegistration.NotificationTypes.Count;
                    // Runs the async update on a pool thread and blocks on it, so the setter stays
                    // synchronous.
                    Task<ActiveNotificationRegistration> updateTask = Task.Run(async () => await UpdateAzureNotificationHubRegistration());
                    updateTask.Wait();
                    if (updateTask.Result != null && activeTypesSize == updateTask.Result.NotificationTypes.Count)
                    {
                        _IsNotificationEnabled = true;
                    }
                    else
                    {
                        _IsNotificationEnabled = false;
                    }
                }
                else
                {
                    // If the hub reports that deletion failed, notifications stay enabled.
                    _IsNotificationEnabled = !DeleteAzureNotificationHubRegistration();
                }

                // The resulting state, not the requested one, is persisted; the early return above
                // skips this save.
                _SettingsService.SavePreference(_EndPointManager.SiteId + KEY_SEPARATOR + KEY_NOTIFICATION_ENABLED, _IsNotificationEnabled);
            }
        }

        public ActiveNotificationRegistration ActiveNotificationRegistration
        {
            get => _ActiveNotificationRegistration;
            // Stores the whole object as a preference under the site-prefixed key; how it is
            // stored depends on the settings service.
            set => _SettingsService.SavePreference(_EndPointManager.SiteId + KEY_SEPARATOR + KEY_ACTIVE_NOTIFICATION, _ActiveNotificationRegistration = value);
        }

        public void Configure(IBusinessService businessService, ISettingsService settingsService,
            IFavoriteSettingService favoriteSettingService, INavigationService navigationService,
            IDeviceWrapper deviceWrapper, IEndPointManager endPointManager,
            INotificationPlatform notificationPlatform)
        {
            _BusinessService = businessService;
            _SettingsService = settingsService;
            _FavoriteSettingService = favoriteSettingService;
            _NavigationService = navigationService;
            _DeviceWrapper = deviceWrapper;
            _EndPointManager = endPointManager;
            _NotificationPlatform = notificationPlatform;
            _NotificationRegistration = new NotificationRegistration();
            // Any other platform name leaves Platform at its default value.
            switch (deviceWrapper.GetRuntimePlatform())
            {
                case "Android":
                    _NotificationRegistration.Platform = Fcm;
                    break;
                case "iOS":
                    _NotificationRegistration.Platform = Apns;
                    break;
                case "UWP":
                    _NotificationRegistration.Platform = Wms;
                    break;
            }

            // These reads use the SiteId current at this point; if the site changes later, they
            // are not reloaded until Configure runs again.
            _RegisteredNotificationHandle = _SettingsService.GetPreference(_EndPointManager.SiteId + KEY_SEPARATOR + KEY_NOTIFICATION_REGISTERED_HANDLE, string.Empty).ToString();
            _AzureNotificationHubId = _SettingsService.GetPreference(_EndPointManager.SiteId + KEY_SEPARATOR + KEY_NOTIFICATION_HUB_REG_ID, string.Empty).ToString();
            _IsNotificationEnabled = _SettingsService.GetPreference(_EndPointManager.SiteId + KEY_SEPARATOR + KEY_NOTIFICATION_ENABLED, false);
            // Falls back to an empty registration when nothing is stored for this site.
            _ActiveNotificationRegistration = _SettingsService.GetPreference(_EndPointManager.SiteId + KEY_SEPARATOR + KEY_ACTIVE_NOTIFICATION, new ActiveNotificationRegistration());
        }

        public bool CheckNotificationRegistration()
        {
            try
            {
                // A platform handle that is not the registered one gets a new hub registration, or
                // replaces the older handle in the existing one, which keeps its types.
                if (NewNotificationHandle != RegisteredNotificationHandle)
                {
                    if (string.IsNullOrEmpty(RegisteredNotificationHandle))
                    {
                        RegisterOnAzureNotificationHub(NewNotificationHandle);
                    }
                    else
                    {
                        Task.Run(async () => await UpdateAzureNotificationHubRegistration()).Wait();
                    }
                }

                // Success means the hub now holds the newest handle; an exception from either path
                // is reported as false.
                return NewNotificationHandle == RegisteredNotificationHandle;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Loads the localized custom notification types.
        /// </summary>
        /// <returns>The localized custom notification types for the given language.</returns>
        public List<LocalizedCustomNotificationType> GetLocalizedNotificationTypes(string languageCode = null)
        {
            return _BusinessService.GetCustomNotificationTypes(languageCode);
        }

        /// <summary>
        /// Clears and persists a null registered handle only when the service reports the deletion;
        /// the hub id is kept.
        /// </summary>
        public bool DeleteAzureNotificationHubRegistration()
        {            
            if (_BusinessService.DeleteAzureHubRegistration(AzureNotificationHubId))
            {
                RegisteredNotificationHandle = null;
                return true;
            }
            return false;
        }

        public bool IsNotificationRegisteredOnPlatform()
        {
            return _NotificationPlatform.IsRegisteredForNotifications();
        }

        /// <summary>
        /// Builds a full replacement from the cached hub id, the newest handle, the favourite
        /// device ids and the current types, so the server gets the complete set rather than a
        /// change list.
        /// </summary>
        public async Task<ActiveNotificationRegistration> UpdateAzureNotificationHubRegistration()
        {
            // Null only before Configure; in that case the current registration is returned
            // unchanged.
            if (_NotificationRegistration != null)
            {
                _NotificationRegistration.Id = AzureNotificationHubId;
                _NotificationRegistration.Handle = NewNotificationHandle;

                _NotificationRegistration.Devices = await GetDevicesIds();

                _NotificationRegistration.Types = ActiveNotificationRegistration.GetNotificationRegistrationTypes();
                _NotificationRegistration.InfoLogTypes =
                    ActiveNotificationRegistration.GetNotificationRegistrationInfoLogTypes();
                _NotificationRegistration.CustomNotificationTypes =
                    ActiveNotificationRegistration.CustomNotificationTypes;

                // The server's reply replaces the request object; a null reply means the update
                // failed, so the request object is kept and null is returned.
                var confirmedRegistration =
                    await Task.Run(() => _BusinessService.UpdateNotification(_NotificationRegistration));
                if (confirmedRegistration == null)
                {
                    return null;
                }
                _NotificationRegistration = confirmedRegistration;

                // Sets only the field, so the confirmed handle is not written to settings here.
                if (_NotificationRegistration.Handle != null &&
                    _NotificationRegistration.Handle.Equals(NewNotificationHandle))
                {
                    _RegisteredNotificationHandle = NewNotificationHandle;
                }

                // The active types are rebuilt from what the server confirmed, so types it did not
                // keep disappear locally; assigning through the property then persists them.
                _ActiveNotificationRegistration = new ActiveNotificationRegistration(
                    _NotificationRegistration.Types,
                    _NotificationRegistration.InfoLogTypes,
                    _NotificationRegistration.CustomNotificationTypes);

                ActiveNotificationRegistration = _ActiveNotificationRegistration;
            }

            return _ActiveNotificationRegistration;
        }

        private void RegisterOnAzureNotificationHub(string platformHandle)
        {
            // A null or empty id counts as failure and leaves the handle unregistered.
            var notificationHubRegistrationId = _BusinessService.CreateAzureHubRegistration(platformHandle);
            if (!string.IsNullOrEmpty(notificationHubRegistrationId))
            {
                AzureNotificationHubId = notificationHubRegistrationId;
                RegisteredNotificationHandle = NewNotificationHandle;
            }
            else
            {
                // Clears only the field; the persisted enabled flag keeps its value.
                _IsNotificationEnabled = false;
            }
        }

        /// <summary>
        /// Collects the favourite device ids plus the devices of each favourite group and drops
        /// duplicates. A group whose lookup throws is written to the console and skipped, so one
        /// failing group does not stop the update.
        /// </summary>
        private async Task<List<string>> GetDevicesIds()
        {
            List<string> deviceIds = new List<string>();
            deviceIds.AddRange(_FavoriteSettingService.FavoriteDeviceIds);
            foreach (string groupId in _FavoriteSettingService.FavoriteGroupIds)
            {
                try
                {
                    List<string> ids = await Task.Run(() => _BusinessService.GetDeviceIds(groupId));
                    deviceIds.AddRange(ids);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }

            return deviceIds.Distinct().ToList();
        }

        public void OpenAppSettingsOnPhone()
        {
            _NotificationPlatform.OpenNotificationSettingsOnDevice();
            // On iOS, the app also navigates back after opening the settings.
            if (_DeviceWrapper.GetRuntimePlatform() == "iOS")
            {
                _NavigationService.GoBack();
            }
        }

        /// <summary>
        /// Adds given <see cref="NotificationType"/> and updates remote <see cref="NotificationRegistration"/>.
        /// If the given <see cref="NotificationType"/> is <see cref="NotificationType.Custom"/> a notification key must be specified.
        /// </summary>
        /// <param name="notificationType">The target type.</param>
        /// <param name="customNotificationKey">The notification key for <see cref="NotificationType.Custom"/> notification types.</param>
        /// <returns>Indicates whether the update was successful.</returns>
        public bool AddNotificationType(NotificationType notificationType, string customNotificationKey = null)
        {
            // Returns true at once when the type is already active and no key is given. Otherwise
            // both lists are changed locally and then sent; success needs the reply to contain the
            // type and, when a key was given, that key. If the update fails, the local additions
            // remain.
            if (!_ActiveNotificationRegistration.NotificationTypes.Contains(notificationType) || customNotificationKey != null)
            {
                if (!_ActiveNotificationRegistration.NotificationTypes.Contains(notificationType))
                {
                    _ActiveNotificationRegistration.NotificationTypes.Add(notificationType);
                  
                }

                if (customNotificationKey != null && !_ActiveNotificationRegistration.CustomNotificationTypes.Contains(customNotificationKey))
                {
                    _ActiveNotificationRegistration.CustomNotificationTypes.Add(customNotificationKey);
                }

                Task<ActiveNotificationRegistration> updateTask = Task.Run(async () => await UpdateAzureNotificationHubRegistration());
                updateTask.Wait();
                if (updateTask.Result != null && updateTask.Result.NotificationTypes.Contains(notificationType))
                {
                    if (customNotificationKey != null)
                    {
                        if (updateTask.Result.CustomNotificationTypes.Contains(customNotificationKey))
                        {
                            return true;
                        }

                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Removes given <see cref="NotificationType"/> and updates remote <see cref="NotificationRegistration"/>.
        /// If the given <see cref="NotificationType"/> is <see cref="NotificationType.Custom"/> a notification key must be specified.
        /// If no matching <see cref="NotificationType"/> is found, no update will be sent.
        /// </summary>
        /// <param name="notificationType">The target type.</param>
        /// <param name="customNotificationKey">The notification key for <see cref="NotificationType.Custom"/> notification types.</param>
        /// <returns>Indicates whether the update was successful.</returns>
        public bool RemoveNotificationType(NotificationType notificationType, string customNotificationKey = null)
        {
            // If the type is not active, this returns false without sending any update.
            if (_ActiveNotificationRegistration.NotificationTypes.Contains(notificationType))
            {
                if (customNotificationKey != null)
                {
                    // With a key only that key goes; the type stays for the other custom keys.
                    _ActiveNotificationRegistration.CustomNotificationTypes
                        .Remove(customNotificationKey);
                }
                else
                {
                    _ActiveNotificationRegistration.NotificationTypes.Remove(notificationType);
                }


                Task<ActiveNotificationRegistration> updateTask = Task.Run(async () => await UpdateAzureNotificationHubRegistration());
                updateTask.Wait();
                // Success requires the server to no longer list the key when one was given, else
                // the type.
                if (updateTask.Result != null && (customNotificationKey != null || !updateTask.Result.NotificationTypes.Contains(notificationType)))
                {
                    if (customNotificationKey != null)
                    {
                        if (!updateTask.Result.CustomNotificationTypes.Contains(customNotificationKey))
                        {
                            return true;
                        }

                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }

            // Reached when the type is not active, when the update returned null, or when the
            // server still lists the removed type.
            return false;
        }
    }
}
