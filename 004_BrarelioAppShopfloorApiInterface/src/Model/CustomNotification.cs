using System.ComponentModel.DataAnnotations;

namespace Brarelio.App.Shopfloor.Api.Interface.Model
{
    /// <summary>
    /// Payload for <see cref="Notification"/> of type CustomNotification.
    /// </summary>
    public class CustomNotification
    {
        /// <summary>
        /// Gets and sets notification title.
        /// </summary>
        [Required]
        public string Title { get; set; }

        /// <summary>
        /// Gets and sets notification text.
        /// </summary>
        [Required]
        public string Text { get; set; }

        /// <summary>
        /// Gets and sets device id that triggered the notification. Optional.
        /// </summary>
        public string DeviceId { get; set; }
    }
}
