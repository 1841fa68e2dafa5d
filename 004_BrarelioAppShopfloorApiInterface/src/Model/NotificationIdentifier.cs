namespace Brarelio.App.Shopfloor.Api.Interface.Model
{
    /// <summary>
    /// Identifier of a notification for acknowledgment.
    /// </summary>
    public class NotificationIdentifier
    {
        /// <summary>
        /// Gets and sets the id of the notification.
        /// </summary>
        public string NotificationId { get; set; }
    }
}
