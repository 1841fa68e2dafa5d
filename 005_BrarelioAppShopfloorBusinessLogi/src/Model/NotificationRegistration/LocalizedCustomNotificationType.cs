/*
 * Pairs a notification type key with its localized display text.
 */
namespace Brarelio.App.Shopfloor.BusinessLogic.Model.NotificationRegistration
{
    public class LocalizedCustomNotificationType
    {
        public string Key { get; set; }
        public string LocalizedValue { get; set; }
    }
}
