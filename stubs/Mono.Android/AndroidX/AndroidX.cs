// Stand-in for the AndroidX members the app calls (Xamarin.AndroidX bindings): notification
// compatibility builders, ContextCompat, the AppCompat toolbar and its drawer arrow.
using Android.App;
using Android.Content;
using Android.Emulator;
using Android.Graphics;

namespace AndroidX.Core.App
{
    public class NotificationManagerCompat : Java.Lang.Object
    {
        NotificationManagerCompat()
        {
        }

        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();

        /// <summary>Whether the user lets the app post notifications (the device's notify switch).</summary>
        public bool AreNotificationsEnabled() => Phone.NotificationsEnabled;
    }

    public class NotificationCompat : Java.Lang.Object
    {
        public abstract class Style : Java.Lang.Object
        {
            internal abstract void Apply(Notification notification);
        }

        public class BigTextStyle : Style
        {
            string _BigText;

            public BigTextStyle BigText(string cs)
            {
                _BigText = cs;
                return this;
            }

            internal override void Apply(Notification notification) => notification.BigText = _BigText;
        }

        public class Builder : Java.Lang.Object
        {
            readonly Notification _Notification = new Notification();
            Style _Style;

            public Builder(Context context, string channelId)
            {
                _Notification.ChannelId = channelId;
            }

            /// <summary>
            /// Color, small icon, show-when and group settings are ignored here; Android's builder
            /// keeps them on the notification.
            /// </summary>
            public Builder SetColor(int argb) => this;

            public Builder SetChannelId(string channelId) { _Notification.ChannelId = channelId; return this; }

            public Builder SetContentTitle(string title) { _Notification.Title = title; return this; }

            public Builder SetStyle(Style style) { _Style = style; return this; }

            public Builder SetSmallIcon(int icon) => this;

            public Builder SetLargeIcon(Bitmap icon) { _Notification.LargeIcon = icon; return this; }

            public Builder SetContentText(string text) { _Notification.Text = text; return this; }

            public Builder SetAutoCancel(bool autoCancel) { _Notification.AutoCancel = autoCancel; return this; }

            public Builder SetShowWhen(bool show) => this;

            public Builder SetGroup(string groupKey) => this;

            public Builder SetGroupSummary(bool isGroupSummary) => this;

            public Builder SetContentIntent(PendingIntent intent) { _Notification.ContentIntent = intent; return this; }

            /// <summary>
            /// Each call returns the same notification object, so later setter calls change
            /// notifications already built; Android's builder makes a new one per call.
            /// </summary>
            public Notification Build()
            {
                _Style?.Apply(_Notification);
                return _Notification;
            }
        }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id, context.Theme);
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : Android.Views.ViewGroup
    {
        public Toolbar(Context context) : base(context)
        {
        }
    }
}

namespace AndroidX.AppCompat.Graphics.Drawable
{
    public class DrawerArrowDrawable : Android.Graphics.Drawables.Drawable
    {
        public DrawerArrowDrawable(Context context)
        {
        }

        public int Color { get; set; }
    }
}
