// Stand-in for Android.App.Notification, NotificationChannel, NotificationManager and
// PendingIntent (Mono.Android): posted notifications go to the phone's notification list.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Emulator;

namespace Android.App
{
    public enum NotificationImportance
    {
        Default = 3
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 0x08000000
    }

    public class Notification : Java.Lang.Object
    {
        internal string ChannelId { get; set; }

        internal string Title { get; set; }

        internal string Text { get; set; }

        internal string BigText { get; set; }

        internal Android.Graphics.Bitmap LargeIcon { get; set; }

        internal bool AutoCancel { get; set; }

        internal PendingIntent ContentIntent { get; set; }

        /// <summary>The shade's line: large icon, title and the (expanded) text.</summary>
        public override string ToString() =>
            $"{(LargeIcon != null ? "(" + LargeIcon.Name + ") " : "")}{Title} | {BigText ?? Text}";
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
        }

        internal string Id { get; }

        public string Description { get; set; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        static readonly NotificationManager s_Instance = new NotificationManager();

        public static NotificationManager FromContext(Context context) => s_Instance;

        public void CreateNotificationChannel(NotificationChannel channel) => Phone.Channels[channel.Id] = channel;

        /// <summary>Posts or replaces notification id. The system drops it when the user turned the
        /// app's notifications off or its channel does not exist.</summary>
        public void Notify(int id, Notification notification)
        {
            if (!Phone.NotificationsEnabled)
                return;
            if (notification.ChannelId == null || !Phone.Channels.ContainsKey(notification.ChannelId))
            {
                Console.Error.WriteLine($"No Channel found for notification {id}, channel {notification.ChannelId}");
                return;
            }
            lock (Phone.Notifications)
            {
                Phone.Notifications.RemoveAll(n => n.Id == id);
                Phone.Notifications.Add(new PostedNotification(id, notification));
            }
            new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() => Phone.Show("notification: " + Screen.Flatten(notification.Title)));
        }
    }

    public class PendingIntent : Java.Lang.Object
    {
        static readonly List<PendingIntent> s_Issued = new List<PendingIntent>();
        readonly int _RequestCode;
        Intent _Intent;

        PendingIntent(int requestCode, Intent intent)
        {
            _RequestCode = requestCode;
            _Intent = intent;
        }

        /// <summary>An intent to start an activity later. With UpdateCurrent, an issued one with the
        /// same request code and the same intent (its extras aside) takes the new extras.</summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            lock (s_Issued)
            {
                var same = s_Issued.FirstOrDefault(p => p._RequestCode == requestCode && p._Intent.Component == intent.Component
                    && p._Intent.Action == intent.Action && p._Intent.Data?.ToString() == intent.Data?.ToString());
                if (same != null)
                {
                    if ((flags & PendingIntentFlags.UpdateCurrent) != 0)
                        same._Intent = intent.Copy();
                    return same;
                }
                var issued = new PendingIntent(requestCode, intent.Copy());
                s_Issued.Add(issued);
                return issued;
            }
        }

        public void Send() => Phone.StartActivity(_Intent.Copy().AddFlags(ActivityFlags.NewTask));
    }
}
