using System.ComponentModel.DataAnnotations;

namespace Brarelio.App.Shopfloor.Api.Interface.Model
{
    /// <summary>
    /// Custom notification type localized by culture code.
    /// </summary>
    public class LocalizedCustomNotificationType
    {
        /// <summary>
        /// Gets and sets the notification type key.
        /// </summary>
        [Required]
        public string Key { get; set; }

        /// <summary>
        /// Gets and sets the localized value.
        /// </summary>
        [Required]
        public string LocalizedValue { get; set; }
    }
}
