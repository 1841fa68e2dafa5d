using System.ComponentModel.DataAnnotations;

namespace Brarelio.App.Shopfloor.Api.Interface.Model
{
    /// <summary>
    /// Payload container for pushing custom notifications.
    /// </summary>
    public class CustomNotificationPayload
    {
        /// <summary>
        /// Gets and sets notification type key.
        /// </summary>
        [Required]
        public string Key { get; set; }

        /// <summary>
        /// Gets and sets the notification details.
        /// </summary>
        public CustomNotification Notification { get; set; }
    }
}
