// Stand-in for the platform services of Xamarin.Forms.Platform.Android (AndroidPlatformServices,
// AndroidDeviceInfo, AndroidTicker, ResourcesProvider): RuntimePlatform "Android", the main
// looper as UI thread, and sizes measured from a plain text-size estimate, on a phone screen
// of 360 by 640 dp at density 3.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    sealed class AndroidPlatformServices : IPlatformServices
    {
        readonly Context _Context;

        public AndroidPlatformServices(Context context)
        {
            _Context = context;
        }

        public bool IsInvokeRequired => !Looper.MainLooper.IsCurrentThread;

        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme =>
            (_Context.Resources.Configuration.UiMode & UiMode.NightMask) == UiMode.NightYes ? OSAppTheme.Dark : OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => new Handler(Looper.MainLooper).Post(action);

        public Ticker CreateTicker() => new AndroidTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        // Android's text sizes in sp.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
            {
                var response = await client.GetAsync(uri, cancellationToken).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                return new MemoryStream(await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false));
            }
        }

        /// <summary>
        /// This throws here, while Xamarin.Forms on Android returns the app's isolated storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("No isolated storage on this platform.");

        public void OpenUriAction(Uri uri)
        {
            var intent = new Intent(Intent.ActionView);
            intent.SetData(global::Android.Net.Uri.Parse(uri.ToString()));
            intent.SetFlags(ActivityFlags.NewTask);
            _Context.StartActivity(intent);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => BeginInvokeOnMainThread(() =>
            {
                if (!callback())
                    timer.Dispose();
            }), null, interval, interval);
        }

        public void QuitApplication() => (_Context as global::Android.App.Activity)?.Finish();

        /// <summary>The size a control would take: text at about 0.55 em a character and 1.33 em a
        /// line, wrapped to the width it is given; fixed sizes for the other controls.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Sizes are estimated from text length here rather than measured from native views as
            // on Android. For example, a label "Hello" at font size 14 with no padding and an
            // infinite width asks for 5 × 14 × 0.55 = 38.5 wide and one line of 14 × 1.33 = 18.62
            // high. An infinite constraint counts as 360 by 640 only for the controls that fill
            // the width or height.
            var width = double.IsInfinity(widthConstraint) ? 360 : widthConstraint;
            var height = double.IsInfinity(heightConstraint) ? 640 : heightConstraint;
            switch (view)
            {
                case Label label:
                    return Text(TextScreen.LabelText(label), label.FontSize, label.MaxLines, widthConstraint, label.Padding);
                case Button button:
                    var text = Text(button.Text, button.FontSize, 1, widthConstraint - 32, default(Thickness));
                    return new SizeRequest(new Size(text.Request.Width + 32, Math.Max(48, text.Request.Height + 24)));
                case Editor editor:
                    return new SizeRequest(new Size(width, Math.Max(48, editor.FontSize * 1.33 * 3 + 24)));
                case InputView input:
                    return new SizeRequest(new Size(width, 48));
                case Switch _:
                    return new SizeRequest(new Size(52, 32));
                case CheckBox _:
                    return new SizeRequest(new Size(32, 32));
                case ActivityIndicator _:
                    return new SizeRequest(new Size(48, 48));
                case ProgressBar _:
                    return new SizeRequest(new Size(width, 4));
                case Image _:
                case ImageButton _:
                    return new SizeRequest(new Size(24, 24));
                case ItemsView _:
                case ListView _:
                    return new SizeRequest(new Size(width, height));
                default:
                    return new SizeRequest(new Size(40, 40));
            }
        }

        static SizeRequest Text(string text, double fontSize, int maxLines, double widthConstraint, Thickness padding)
        {
            if (string.IsNullOrEmpty(text))
                return new SizeRequest(new Size(padding.HorizontalThickness, padding.VerticalThickness));
            var lineHeight = fontSize * 1.33;
            var lines = text.Replace("\r\n", "\n").Split('\n');
            var available = double.IsInfinity(widthConstraint) ? double.MaxValue : Math.Max(1, widthConstraint - padding.HorizontalThickness);
            double widest = 0;
            var count = 0;
            foreach (var line in lines)
            {
                var lineWidth = line.Length * fontSize * 0.55;
                widest = Math.Max(widest, Math.Min(lineWidth, available));
                count += Math.Max(1, (int)Math.Ceiling(lineWidth / available));
            }
            if (maxLines > 0)
                count = Math.Min(count, maxLines);
            return new SizeRequest(new Size(widest + padding.HorizontalThickness, count * lineHeight + padding.VerticalThickness));
        }
    }

    sealed class AndroidDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// These values are fixed here, while Xamarin.Forms on Android reports the device's own
        /// display size and density.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    // Animations run to their end at once: each tick is a long time step.
    sealed class AndroidTicker : Ticker
    {
        bool _Enabled;

        protected override void EnableTimer()
        {
            _Enabled = true;
            new Handler(Looper.MainLooper).Post(Tick);
        }

        protected override void DisableTimer() => _Enabled = false;

        void Tick()
        {
            if (!_Enabled)
                return;
            SendSignals(60000);
            if (_Enabled)
                new Handler(Looper.MainLooper).Post(Tick);
        }
    }

    sealed class ResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// This dictionary is empty here, so keys such as those of Device.Styles find nothing,
        /// whereas Xamarin.Forms on Android fills them with its text styles.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
