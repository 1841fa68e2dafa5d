using System.ComponentModel.DataAnnotations;
using Brarelio.Common.Api.Interface;
namespace Brarelio.App.Shopfloor.Api.Interface.Model
{
    /// <summary>
    /// Notification type
    /// </summary>
    public enum NotificationType
    {
        /// <summary>
        /// Info logs
        /// </summary>
        InfoLogs,
        /// <summary>
        /// Downtime reasons
        /// </summary>
        Downreasons,
        /// <summary>
        /// Custom
        /// </summary>
        Custom
    }
}
