/*
 * Contract for storing a site's favorite device and group ids, configured with settings and
 * push-notification services. The update methods add or remove an id according to the isFavorite
 * flag and return a bool, and Clear empties both lists.
 */
using Brarelio.App.Shopfloor.Notification;
using System.Collections.Generic;
using Brarelio.Common.App.Login.Settings;

namespace Brarelio.App.Shopfloor.Common.Settings
{
    public interface IFavoriteSettingService
    {
        void Configure(
            ISettingsService settingService,
            IPushNotificationService pushNotificationService,
            string siteId);

        bool UpdateGroupId(string groupId, bool isFavorite);

        bool UpdateDeviceId(string deviceId, bool isFavorite);

        bool IsFavoriteDevice(string deviceId);

        bool IsFavoriteGroup(string groupId);

        List<string> FavoriteGroupIds { get; }

        List<string> FavoriteDeviceIds { get; }

        void Clear();
    }
}
