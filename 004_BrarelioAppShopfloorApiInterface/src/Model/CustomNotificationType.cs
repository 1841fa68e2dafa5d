using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Brarelio.App.Shopfloor.Api.Interface.Model
{
    /// <summary>
    /// Simple custom notification type containing all localized names.
    /// </summary>
    public class CustomNotificationType
    {
        /// <summary>
        /// Gets and sets the notification type key.
        /// </summary>
        [Required]
        public string Key { get; set; }

        /// <summary>
        /// Gets and sets the localized values. Key is the culture code, Value is the localized value.
        /// </summary>
        [Required]
        public Dictionary<string, string> LocalizedValues { get; set; }
    }
}
