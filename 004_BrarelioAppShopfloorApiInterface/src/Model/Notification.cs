using System.Collections.Generic;
using Brarelio.Common.Api.Interface;

namespace Brarelio.App.Shopfloor.Api.Interface.Model
{
    /// <summary>
    /// Details of a X.Connect notification device.
    /// </summary>
    public class Notification
    {
        /// <summary>
        /// Gets and sets the notification id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets and sets the notification platform handle.
        /// </summary>
        public string Handle { get; set; }

        /// <summary>
        /// Gets and sets the platform.
        /// </summary>
        public NotificationPlatform Platform { get; set; }

        /// <summary>
        /// Gets and sets the list of types the notification device is registered to. If null or empty, the device is not receiving any notifications. 
        /// </summary>
        public List<NotificationType> Types { get; set; }

        /// <summary>
        /// Gets and sets the list of device ids the notification device is registered to. If null or empty, the device is not receiving any notifications. 
        /// </summary>
        public List<string> Devices { get; set; }

        /// <summary>
        /// Gets and sets the list of optional InfoLogTypes the notification device is registered to. The infolog will be send as notification with type infolog 
        /// (<see cref="NotificationType"/>).
        /// If the InfoLogTypes are omitted, all infologs will be pushed.
        /// </summary>
        public List<string> InfoLogTypes { get; set; } = new List<string>();

        /// <summary>
        /// Gets and sets the list of optional CustomNotificationTypes the notification device is registered to. Custom notifications will be send as notification with type customnotification 
        /// (<see cref="NotificationType"/>).
        /// If the CustomNotificationTypes are omitted, all custom notifications will be pushed.
        /// </summary>
        public List<string> CustomNotificationTypes { get; set; } = new List<string>();
    }
}
