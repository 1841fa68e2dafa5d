// Stand-in for ZXing.Net.Mobile.Forms (ZXingScannerView, ZXingDefaultOverlay) and ZXing.Mobile
// (MobileBarcodeScanningOptions). The scanner view raises a result as the real one does:
// Result first, then OnScanResult, then ScanResultCommand. Its accessibility name tells the
// screen whether it scans.
using System.Windows.Input;
using Xamarin.Forms;
using ZXing.Mobile;

namespace ZXing.Mobile
{
    /// <summary>
    /// The stub's overlay holds only the top text label, while the default overlay in
    /// ZXing.Net.Mobile.Forms also lays out bottom text and a flash button.
    /// </summary>
    public class MobileBarcodeScanningOptions
    {
        public int DelayBetweenAnalyzingFrames { get; set; }

        public int DelayBetweenContinuousScans { get; set; }
    }
}

namespace ZXing.Net.Mobile.Forms
{
    public delegate void ScanResultDelegate(Result result);

    public partial class ZXingScannerView : View
    {
        public static readonly BindableProperty IsScanningProperty =
            BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(ZXingScannerView), false, propertyChanged: (b, o, n) => ((ZXingScannerView)b).OnStateChanged());

        public static readonly BindableProperty IsAnalyzingProperty =
            BindableProperty.Create(nameof(IsAnalyzing), typeof(bool), typeof(ZXingScannerView), true, propertyChanged: (b, o, n) => ((ZXingScannerView)b).OnStateChanged());

        public static readonly BindableProperty OptionsProperty =
            BindableProperty.Create(nameof(Options), typeof(MobileBarcodeScanningOptions), typeof(ZXingScannerView));

        public static readonly BindableProperty ResultProperty =
            BindableProperty.Create(nameof(Result), typeof(Result), typeof(ZXingScannerView));

        public static readonly BindableProperty ScanResultCommandProperty =
            BindableProperty.Create(nameof(ScanResultCommand), typeof(ICommand), typeof(ZXingScannerView));

        public event ScanResultDelegate OnScanResult;

        public ZXingScannerView()
        {
            OnStateChanged();
        }

        public bool IsScanning
        {
            get => (bool)GetValue(IsScanningProperty);
            set => SetValue(IsScanningProperty, value);
        }

        public bool IsAnalyzing
        {
            get => (bool)GetValue(IsAnalyzingProperty);
            set => SetValue(IsAnalyzingProperty, value);
        }

        public MobileBarcodeScanningOptions Options
        {
            get => (MobileBarcodeScanningOptions)GetValue(OptionsProperty);
            set => SetValue(OptionsProperty, value);
        }

        public Result Result
        {
            get => (Result)GetValue(ResultProperty);
            set => SetValue(ResultProperty, value);
        }

        public ICommand ScanResultCommand
        {
            get => (ICommand)GetValue(ScanResultCommandProperty);
            set => SetValue(ScanResultCommandProperty, value);
        }

        void OnStateChanged()
        {
            AutomationProperties.SetName(this, IsScanning ? (IsAnalyzing ? "scanning" : "paused") : "stopped");
            UpdateCamera();
        }

        partial void UpdateCamera();

        public void RaiseScanResult(Result result)
        {
            Result = result;
            OnScanResult?.Invoke(Result);
            if (ScanResultCommand?.CanExecute(Result) == true)
                ScanResultCommand.Execute(Result);
        }
    }

    /// <summary>The scanner's overlay: its top text over the camera picture.</summary>
    public class ZXingDefaultOverlay : Grid
    {
        public static readonly BindableProperty TopTextProperty =
            BindableProperty.Create(nameof(TopText), typeof(string), typeof(ZXingDefaultOverlay), string.Empty);

        /// <summary>
        /// ShowFlashButton is only stored in this stub and builds no button, whereas the library's
        /// overlay shows a flash button when it is true.
        /// </summary>
        public static readonly BindableProperty ShowFlashButtonProperty =
            BindableProperty.Create(nameof(ShowFlashButton), typeof(bool), typeof(ZXingDefaultOverlay), false);

        public ZXingDefaultOverlay()
        {
            var topText = new Label { VerticalOptions = LayoutOptions.Start, HorizontalTextAlignment = TextAlignment.Center };
            topText.SetBinding(Label.TextProperty, new Binding(nameof(TopText), source: this));
            Children.Add(topText);
        }

        public string TopText
        {
            get => (string)GetValue(TopTextProperty);
            set => SetValue(TopTextProperty, value);
        }

        public bool ShowFlashButton
        {
            get => (bool)GetValue(ShowFlashButtonProperty);
            set => SetValue(ShowFlashButtonProperty, value);
        }
    }
}
