using System;
using Brarelio.Common.Api.Interface;

namespace Brarelio.App.Shopfloor.Api.Interface.Model
{
    /// <summary>
    /// Notification payload received by websocket.
    /// </summary>
    public class NotificationPayload<T>
    {
        /// <summary>
        /// Gets and sets the notification payload type.
        /// </summary>
        public NotificationType Type { get; set; }

        /// <summary>
        /// Gets and sets the time of the occasion.
        /// </summary>
        public DateTimeOffset Time { get; set; }

        /// <summary>
        /// Gets and sets the device the occasion happened on.
        /// </summary>
        public NotificationDevice Device { get; set; }

        /// <summary>
        /// Gets and sets content of the payload. Depends on the payload type.
        /// </summary>
        public T Content { get; set; }
    }
}
