// Stand-in for Android.Hardware.Camera (Mono.Android): the phone's camera sees the picture the
// device console points it at (an image file). While previewing it hands each new picture to
// the preview callback as one NV21 frame, on the main thread.
using System;
using System.IO;
using Android.Emulator;
using Android.OS;
using SkiaSharp;

namespace Android.Hardware
{
    public sealed class Camera : Java.Lang.Object
    {
        IPreviewCallback _Callback;
        bool _Previewing;
        readonly Parameters _Parameters = new Parameters();

        Camera()
        {
        }

        public static Camera Open()
        {
            var camera = new Camera();
            lock (Phone.OpenCameras)
                Phone.OpenCameras.Add(camera);
            return camera;
        }

        public Parameters GetParameters() => _Parameters;

        public void SetPreviewCallback(IPreviewCallback callback) => _Callback = callback;

        public void StartPreview()
        {
            _Previewing = true;
            DeliverFrame();
        }

        public void StopPreview() => _Previewing = false;

        public void Release()
        {
            _Previewing = false;
            lock (Phone.OpenCameras)
                Phone.OpenCameras.Remove(this);
        }

        internal void DeliverFrame()
        {
            var picture = Phone.CameraPicture;
            if (!_Previewing || _Callback == null || picture == null || !File.Exists(picture))
                return;
            byte[] frame;
            using (var bitmap = SKBitmap.Decode(picture))
            {
                if (bitmap == null)
                    return;
                var width = bitmap.Width;
                var height = bitmap.Height;
                // NV21: a full-size luminance plane, then the interleaved chroma at half size
                // (neutral here: the picture is seen in grey).
                frame = new byte[width * height + 2 * ((width + 1) / 2) * ((height + 1) / 2)];
                for (var y = 0; y < height; y++)
                {
                    for (var x = 0; x < width; x++)
                    {
                        var c = bitmap.GetPixel(x, y);
                        // Transparent pixels are seen as white paper.
                        var a = c.Alpha / 255f;
                        var luminance = (0.299f * c.Red + 0.587f * c.Green + 0.114f * c.Blue) * a + 255 * (1 - a);
                        frame[y * width + x] = (byte)Math.Round(luminance);
                    }
                }
                for (var i = width * height; i < frame.Length; i++)
                    frame[i] = 128;
                _Parameters.PreviewSize = new Size(width, height);
            }
            new Handler(Looper.MainLooper).Post(() => _Callback?.OnPreviewFrame(frame, this));
        }

        public interface IPreviewCallback
        {
            void OnPreviewFrame(byte[] data, Camera camera);
        }

        public sealed class Parameters : Java.Lang.Object
        {
            public Size PreviewSize { get; internal set; } = new Size(0, 0);
        }

        public sealed class Size : Java.Lang.Object
        {
            public Size(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; }

            public int Height { get; }
        }
    }
}
