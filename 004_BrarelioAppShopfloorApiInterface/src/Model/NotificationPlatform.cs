using System.ComponentModel.DataAnnotations;
using Brarelio.Common.Api.Interface;
namespace Brarelio.App.Shopfloor.Api.Interface.Model
{
    /// <summary>
    /// Notification platform
    /// </summary>
    public enum NotificationPlatform
    {
        /// <summary>
        /// FCM
        /// </summary>
        Fcm,
        /// <summary>
        /// APNS
        /// </summary>
        Apns,
        /// <summary>
        /// WMS
        /// </summary>
        Wms
    }
}
