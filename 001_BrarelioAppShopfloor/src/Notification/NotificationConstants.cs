/*
 * Holds the notification channel display name and the sender id as static read-only strings.
 */
namespace Brarelio.App.Shopfloor.Notification
{
    public static class NotificationConstants
    {
        public static string NotificationChannelName { get; } = "Brarelio Shopfloor";

        public static string FirebaseSenderId { get; } = "YOUR_FIREBASE_SENDER_ID";
    }
}
