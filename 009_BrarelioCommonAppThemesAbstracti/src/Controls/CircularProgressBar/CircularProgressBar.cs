/*
 * Draws a progress display in code from a progress label, a title label and a two-column grid. In
 * that grid, a filled box in the first column sits over a background box that spans both columns.
 * Every bindable property is registered through Create with the same change callback, which reruns
 * Update. Update copies all property values onto the child views and turns Progress, clamped to
 * 0–100, into star widths for the two columns. The constructor must add both column definitions
 * before its Update call, since Update indexes columns 0 and 1.
 */
using System;
using Xamarin.Forms;

namespace Brarelio.Common.App.Themes.Abstractions.Controls.CircularProgressBar
{
    /// <summary>
    /// Shows a progress value (0 to 100) as its text with a title and a gauge whose filled part
    /// follows Progress.
    /// </summary>
    public class CircularProgressBar : ContentView
    {
        /// <summary>
        /// Defaults are title size 10, progress size 14 and gauge thickness 6; Color.Default leaves
        /// each colour to the platform.
        /// </summary>
        public static readonly BindableProperty TextTitleProperty = Create(nameof(TextTitle), typeof(string), null);
        public static readonly BindableProperty TextSizeTitleProperty = Create(nameof(TextSizeTitle), typeof(double), 10d);
        /// <summary>
        /// The progress text is independent of Progress: Update shows it exactly as given, so a
        /// caller must keep the two in step.
        /// </summary>
        public static readonly BindableProperty TextProgressProperty = Create(nameof(TextProgress), typeof(string), null);
        public static readonly BindableProperty TextSizeProgressProperty = Create(nameof(TextSizeProgress), typeof(double), 14d);
        /// <summary>
        /// The stored value is not clamped; only the column widths computed from it are.
        /// </summary>
        public static readonly BindableProperty ProgressProperty = Create(nameof(Progress), typeof(double), 0d);
        public static readonly BindableProperty ProgressColorProperty = Create(nameof(ProgressColor), typeof(Color), Color.Default);
        public static readonly BindableProperty ProgressBackgroundColorProperty = Create(nameof(ProgressBackgroundColor), typeof(Color), Color.Default);
        public static readonly BindableProperty TextProgressColorProperty = Create(nameof(TextProgressColor), typeof(Color), Color.Default);
        public static readonly BindableProperty TextTitleColorProperty = Create(nameof(TextTitleColor), typeof(Color), Color.Default);
        public static readonly BindableProperty GaugeWidthProperty = Create(nameof(GaugeWidth), typeof(double), 6d);

        private readonly Label _Title = new Label { HorizontalTextAlignment = TextAlignment.Center };
        private readonly Label _ProgressText = new Label { HorizontalTextAlignment = TextAlignment.Center };
        private readonly BoxView _Filled = new BoxView();
        private readonly BoxView _Background = new BoxView();
        /// <summary>
        /// With no spacing between columns, the filled and unfilled parts meet, and their star
        /// ratio covers the whole width.
        /// </summary>
        private readonly Grid _Gauge = new Grid { ColumnSpacing = 0 };

        public CircularProgressBar()
        {
            _Gauge.ColumnDefinitions.Add(new ColumnDefinition());
            _Gauge.ColumnDefinitions.Add(new ColumnDefinition());
            // The background spans columns 0 to 1 of row 0, and the filled box, added after it, is
            // drawn over its first column.
            _Gauge.Children.Add(_Background, 0, 2, 0, 1);
            _Gauge.Children.Add(_Filled, 0, 0);
            Content = new StackLayout
            {
                Spacing = 2,
                VerticalOptions = LayoutOptions.Center,
                Children = { _ProgressText, _Title, _Gauge }
            };
            // Property-changed callbacks fire only on changes, so without this call the default
            // values would never reach the child views.
            Update();
        }

        public string TextTitle { get => (string)GetValue(TextTitleProperty); set => SetValue(TextTitleProperty, value); }
        public double TextSizeTitle { get => (double)GetValue(TextSizeTitleProperty); set => SetValue(TextSizeTitleProperty, value); }
        public string TextProgress { get => (string)GetValue(TextProgressProperty); set => SetValue(TextProgressProperty, value); }
        public double TextSizeProgress { get => (double)GetValue(TextSizeProgressProperty); set => SetValue(TextSizeProgressProperty, value); }
        public double Progress { get => (double)GetValue(ProgressProperty); set => SetValue(ProgressProperty, value); }
        public Color ProgressColor { get => (Color)GetValue(ProgressColorProperty); set => SetValue(ProgressColorProperty, value); }
        public Color ProgressBackgroundColor { get => (Color)GetValue(ProgressBackgroundColorProperty); set => SetValue(ProgressBackgroundColorProperty, value); }
        public Color TextProgressColor { get => (Color)GetValue(TextProgressColorProperty); set => SetValue(TextProgressColorProperty, value); }
        public Color TextTitleColor { get => (Color)GetValue(TextTitleColorProperty); set => SetValue(TextTitleColorProperty, value); }
        public double GaugeWidth { get => (double)GetValue(GaugeWidthProperty); set => SetValue(GaugeWidthProperty, value); }

        private static BindableProperty Create(string name, Type type, object defaultValue)
        {
            // The callback ignores which property changed and reruns the whole Update.
            return BindableProperty.Create(name, type, typeof(CircularProgressBar), defaultValue, propertyChanged: (bindable, oldValue, newValue) => ((CircularProgressBar)bindable).Update());
        }

        private void Update()
        {
            _Title.Text = TextTitle;
            _Title.FontSize = TextSizeTitle;
            _Title.TextColor = TextTitleColor;
            _ProgressText.Text = TextProgress;
            _ProgressText.FontSize = TextSizeProgress;
            _ProgressText.TextColor = TextProgressColor;
            _Filled.Color = ProgressColor;
            _Background.Color = ProgressBackgroundColor;
            _Gauge.HeightRequest = GaugeWidth;
            // Star widths split the gauge into the filled part and the rest.
            var progress = Math.Max(0, Math.Min(100, Progress));
            // For example, Progress 30 gives 30* and 70*, a 30% fill; 150 clamps to 100, giving
            // 100* and 0*, a full gauge; -5 clamps to 0, an empty one.
            _Gauge.ColumnDefinitions[0].Width = new GridLength(progress, GridUnitType.Star);
            _Gauge.ColumnDefinitions[1].Width = new GridLength(100 - progress, GridUnitType.Star);
        }
    }
}
