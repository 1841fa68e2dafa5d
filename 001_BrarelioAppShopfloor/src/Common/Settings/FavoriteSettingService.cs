/*
 * Keeps per-site favourite group ids and device ids in memory, and saves each list as one
 * separator-joined preference string. Configure must run first: it stores the settings and push
 * services and the site id, then loads both lists from keys shaped '<siteId>.KEY_FAVORITE_…'.
 * UpdateGroupId and UpdateDeviceId both go through UpdateId, which edits the in-memory list and
 * saves it. When an update is accepted and notifications are enabled, they then refresh the push
 * registration. IsFavoriteDevice and IsFavoriteGroup read the same lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarelio.App.Shopfloor.BusinessLogic.Model.Base;
using Brarelio.App.Shopfloor.Notification;
using Brarelio.Common.App.Login.Settings;

namespace Brarelio.App.Shopfloor.Common.Settings
{
    public class FavoriteSettingService : ModelBase, IFavoriteSettingService
    {
        #region Variables
        public const char ID_SEPARATOR = ';';
        public const char KEY_SEPARATOR = '.';
        public const string KEY_FAVORITE_GROUP_IDS = "KEY_FAVORITE_GROUP_IDS";
        public const string KEY_FAVORITE_DEVICE_IDS = "KEY_FAVORITE_DEVICE_IDS";

        private string _SiteId;
        private ISettingsService _SettingsService;
        private IPushNotificationService _PushNotificationService;
        private List<string> _FavoriteGroupIds;
        private List<string> _FavoriteDeviceIds;
        #endregion

        #region Properties
        public List<string> FavoriteGroupIds
        {
            get => _FavoriteGroupIds;
        }

        public List<string> FavoriteDeviceIds
        {
            get => _FavoriteDeviceIds;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Adds or removes the id in the given list and rewrites the whole list under key only when
        /// it actually changed. The only false result is an add while groups and devices together
        /// already hold 10 ids. The total is checked before Contains, so with 6 groups and 4
        /// devices even re-adding an existing favourite returns false. Removing an absent id saves
        /// nothing but still returns true.
        /// </summary>
        private bool UpdateId(string key, ref List<string> ids, string id, bool isFavorite)
        {
            bool hasChanged = false;
            if (isFavorite)
            {
                if (_FavoriteGroupIds.Count + _FavoriteDeviceIds.Count < 10)
                {
                    if (!ids.Contains(id))
                    {
                        ids.Add(id);
                        hasChanged = true;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (ids.Contains(id))
                {
                    ids.Remove(id);
                    hasChanged = true;
                }
            }

            if (hasChanged)
            {
                _SettingsService.SavePreference(key, string.Join(ID_SEPARATOR.ToString(), ids.ToArray()), false);
            }
            return true;
        }

        private List<string> GetGroupIdsFromStorage()
        {
            // For site id 'S1' the key is 'S1.KEY_FAVORITE_GROUP_IDS'; a stored 'a;b' yields [a,
            // b], and a missing, empty or whitespace value yields an empty list.
            string ids = _SettingsService.GetPreference(string.Concat(_SiteId, KEY_SEPARATOR, KEY_FAVORITE_GROUP_IDS), string.Empty).ToString();
            if (string.IsNullOrWhiteSpace(ids))
            {
                return new List<string>();
            }
            return ids.Split(ID_SEPARATOR).ToList();
        }

        private List<string> GetDeviceIdsFromStorage()
        {
            string ids = _SettingsService.GetPreference(string.Concat(_SiteId, KEY_SEPARATOR, KEY_FAVORITE_DEVICE_IDS), string.Empty).ToString();
            if (string.IsNullOrWhiteSpace(ids))
            {
                return new List<string>();
            }
            return ids.Split(ID_SEPARATOR).ToList();
        }

        /// <summary>
        /// Returns false before Configure has loaded the list, while it is still null.
        /// </summary>
        public bool IsFavoriteDevice(string deviceId) => _FavoriteDeviceIds != null && _FavoriteDeviceIds.Contains(deviceId);

        public bool IsFavoriteGroup(string groupId) => _FavoriteGroupIds != null && _FavoriteGroupIds.Contains(groupId);

        public void Configure(ISettingsService settingService, IPushNotificationService pushNotificationService, string siteId)
        {
            _SettingsService = settingService;
            _PushNotificationService = pushNotificationService;
            _SiteId = siteId;
            _FavoriteGroupIds = GetGroupIdsFromStorage();
            _FavoriteDeviceIds = GetDeviceIdsFromStorage();
        }

        public bool UpdateGroupId(string groupId, bool isFavorite)
        {
            bool isAccepted = UpdateId(string.Concat(_SiteId, KEY_SEPARATOR, KEY_FAVORITE_GROUP_IDS), ref _FavoriteGroupIds, groupId, isFavorite);
            // The refresh runs for every accepted call, including ones that changed nothing, such
            // as removing an id that was not a favourite.
            if (isAccepted && _PushNotificationService.IsNotificationEnabled)
            {
                _PushNotificationService.UpdateAzureNotificationHubRegistration();
            }
            return isAccepted;
        }

        public bool UpdateDeviceId(string deviceId, bool isFavorite)
        {
            bool isAccepted = UpdateId(string.Concat(_SiteId, KEY_SEPARATOR, KEY_FAVORITE_DEVICE_IDS), ref _FavoriteDeviceIds, deviceId, isFavorite);
            if (isAccepted && _PushNotificationService.IsNotificationEnabled)
            {
                _PushNotificationService.UpdateAzureNotificationHubRegistration();
            }
            return isAccepted;
        }

        /// <summary>
        /// Empties only the in-memory lists; the stored preferences stay, so a later Configure for
        /// the same site loads them again.
        /// </summary>
        public void Clear()
        {
            _FavoriteDeviceIds = new List<string>();
            _FavoriteGroupIds = new List<string>();
        }
        #endregion
    }
}
