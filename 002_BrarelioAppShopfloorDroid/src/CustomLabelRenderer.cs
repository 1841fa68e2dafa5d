/*
 * Drops property-change updates for labels once the renderer is disposed or its native handle is
 * gone, so they never reach the base renderer.
 */
using System.ComponentModel;
using Android.Content;
using Android.Runtime;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android.FastRenderers;
using Brarelio.App.Shopfloor.Droid;

[assembly: ExportRenderer(typeof(Label), typeof(CustomLabelRenderer))]

namespace Brarelio.App.Shopfloor.Droid
{
    public class CustomLabelRenderer : LabelRenderer
    {
        private bool _IsDisposed;

        public CustomLabelRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_IsDisposed)
            {
                return;
            }

            // A zero Handle means no native Android view is attached to this wrapper any more, so
            // the base update would act on a view that no longer exists.
            if (Handle == System.IntPtr.Zero)
            {
                return;
            }

            base.OnElementPropertyChanged(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            _IsDisposed = true;
            base.Dispose(disposing);
        }
    }
}
