// Stand-in for ZXing.Net.Mobile's Android camera scanner: while the scanner view is on the screen
// and scanning, it previews the Android camera, decodes each frame with ZXing.Net when
// analyzing, and raises the result on the main thread.
#if __ANDROID__
using System.Threading.Tasks;
using Xamarin.Forms;
using Camera = global::Android.Hardware.Camera;

namespace ZXing.Net.Mobile.Forms
{
    public partial class ZXingScannerView : global::Android.Views.View.IOnAttachStateChangeListener
    {
        bool _Attached;
        Camera _Camera;

        void global::Android.Views.View.IOnAttachStateChangeListener.OnViewAttachedToWindow(global::Android.Views.View attachedView)
        {
            _Attached = true;
            UpdateCamera();
        }

        void global::Android.Views.View.IOnAttachStateChangeListener.OnViewDetachedFromWindow(global::Android.Views.View detachedView)
        {
            _Attached = false;
            UpdateCamera();
        }

        partial void UpdateCamera()
        {
            var preview = _Attached && IsScanning;
            if (preview && _Camera == null)
            {
                _Camera = Camera.Open();
                _Camera.SetPreviewCallback(new FrameDecoder(this));
                _Camera.StartPreview();
            }
            else if (!preview && _Camera != null)
            {
                _Camera.StopPreview();
                _Camera.Release();
                _Camera = null;
            }
        }

        sealed class FrameDecoder : Java.Lang.Object, Camera.IPreviewCallback
        {
            readonly ZXingScannerView _View;

            public FrameDecoder(ZXingScannerView view)
            {
                _View = view;
            }

            public void OnPreviewFrame(byte[] data, Camera camera)
            {
                if (!_View.IsAnalyzing)
                    return;
                var size = camera.GetParameters().PreviewSize;
                Task.Run(() =>
                {
                    var luminance = new PlanarYUVLuminanceSource(data, size.Width, size.Height, 0, 0, size.Width, size.Height, false);
                    var reader = new BarcodeReaderGeneric { AutoRotate = true };
                    reader.Options.TryHarder = true;
                    var result = reader.Decode(luminance);
                    if (result != null)
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (_View.IsScanning && _View.IsAnalyzing)
                                _View.RaiseScanResult(result);
                        });
                });
            }
        }
    }
}
#endif
