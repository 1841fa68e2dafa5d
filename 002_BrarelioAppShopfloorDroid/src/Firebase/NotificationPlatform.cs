/*
 * Provides the notification platform service to the shared code through the Xamarin.Forms
 * dependency attribute. It reports whether the user allows notifications for the app, fetches the
 * Firebase token synchronously, and opens the system notification settings screen for this app.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Firebase.Iid;
using Brarelio.App.Shopfloor.Notification;
using Brarelio.App.Shopfloor.Droid.Firebase;

[assembly: Xamarin.Forms.Dependency(typeof(NotificationPlatform))]

namespace Brarelio.App.Shopfloor.Droid.Firebase
{
    [ExcludeFromCodeCoverage]
    public class NotificationPlatform : INotificationPlatform
    {
        public bool IsRegisteredForNotifications()
        {
            var notificationManager = AndroidX.Core.App.NotificationManagerCompat.From(Application.Context);

            return notificationManager.AreNotificationsEnabled();
        }

        public string GetCurrentToken()
        {
            var token = string.Empty;

            // The fetch runs on a pool thread while the caller blocks on Wait until it ends. An
            // exception thrown by GetToken reaches the caller wrapped in an AggregateException.
            Task.Run(() =>
            {
                token = FirebaseInstanceId.Instance.GetToken(NotificationConstants.FirebaseSenderId, "GCM");
            }).Wait();

            return token;
        }

        public void OpenNotificationSettingsOnDevice()
        {
            var intent = new Intent(Android.Provider.Settings.ActionAppNotificationSettings);
            // NewTask is required because the activity is started from the application context,
            // not from an activity.
            intent.AddFlags(ActivityFlags.NewTask);
            intent.PutExtra(Android.Provider.Settings.ExtraAppPackage, Application.Context.PackageName);
            intent.PutExtra(Android.Provider.Settings.ExtraChannelId, Application.Context.ApplicationInfo.Uid);
            Application.Context.StartActivity(intent);
        }
    }
}
