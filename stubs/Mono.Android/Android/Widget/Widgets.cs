// Stand-in for Android.Widget.Toast, ImageView and ImageButton (Mono.Android). A toast shows
// once on the screen.
using Android.Content;
using Android.Emulator;

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast : Java.Lang.Object
    {
        readonly string _Text;

        Toast(string text)
        {
            _Text = text;
        }

        /// <summary>
        /// The duration is ignored here; Android uses it for how long the toast stays.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show() => new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() => Phone.Show("toast: " + Screen.Flatten(_Text)));
    }

    public class ImageView : Android.Views.View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public Android.Graphics.Drawables.Drawable Drawable { get; set; }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
        }
    }
}
