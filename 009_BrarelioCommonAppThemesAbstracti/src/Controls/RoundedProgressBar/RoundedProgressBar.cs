/*
 * Draws a bar in code from a two-column grid: a background box spans both columns and a filled box
 * sits in the first. Each bindable property is registered through Create with a callback that
 * reruns Update. Update copies colours, corner radius and height onto the boxes and turns
 * Progress, clamped to 0–100, into star widths for the two columns.
 */
using System;
using Xamarin.Forms;

namespace Brarelio.Common.App.Themes.Abstractions.Controls.RoundedProgressBar
{
    /// <summary>
    /// A thin bar with rounded ends whose filled part follows Progress (0 to 100).
    /// </summary>
    public class RoundedProgressBar : ContentView
    {
        public static readonly BindableProperty BarProgressColorProperty = Create(nameof(BarProgressColor), typeof(Color), Color.Default);
        public static readonly BindableProperty BarBackgroundColorProperty = Create(nameof(BarBackgroundColor), typeof(Color), Color.Default);
        /// <summary>
        /// The defaults, height 4 and radius 2 (half the height), give fully round ends.
        /// </summary>
        public static readonly BindableProperty BarHeightProperty = Create(nameof(BarHeight), typeof(double), 4d);
        /// <summary>
        /// The radius goes to both boxes, so the filled part also rounds its right end where it
        /// meets the unfilled part.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty = Create(nameof(CornerRadius), typeof(double), 2d);
        public static readonly BindableProperty ProgressProperty = Create(nameof(Progress), typeof(double), 0d);

        private readonly BoxView _Filled = new BoxView();
        private readonly BoxView _Background = new BoxView();
        /// <summary>
        /// Zero column spacing keeps the fill flush with the unfilled part.
        /// </summary>
        private readonly Grid _Bar = new Grid { ColumnSpacing = 0 };

        public RoundedProgressBar()
        {
            _Bar.ColumnDefinitions.Add(new ColumnDefinition());
            _Bar.ColumnDefinitions.Add(new ColumnDefinition());
            _Bar.Children.Add(_Background, 0, 2, 0, 1);
            _Bar.Children.Add(_Filled, 0, 0);
            Content = _Bar;
            // This call is needed because property-changed callbacks do not fire for default
            // values.
            Update();
        }

        public Color BarProgressColor { get => (Color)GetValue(BarProgressColorProperty); set => SetValue(BarProgressColorProperty, value); }
        public Color BarBackgroundColor { get => (Color)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
        public double BarHeight { get => (double)GetValue(BarHeightProperty); set => SetValue(BarHeightProperty, value); }
        public double CornerRadius { get => (double)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public double Progress { get => (double)GetValue(ProgressProperty); set => SetValue(ProgressProperty, value); }

        private static BindableProperty Create(string name, Type type, object defaultValue)
        {
            return BindableProperty.Create(name, type, typeof(RoundedProgressBar), defaultValue, propertyChanged: (bindable, oldValue, newValue) => ((RoundedProgressBar)bindable).Update());
        }

        private void Update()
        {
            _Filled.Color = BarProgressColor;
            _Background.Color = BarBackgroundColor;
            _Filled.CornerRadius = CornerRadius;
            _Background.CornerRadius = CornerRadius;
            _Bar.HeightRequest = BarHeight;
            // Star widths split the bar into the filled part and the rest.
            var progress = Math.Max(0, Math.Min(100, Progress));
            // For example, Progress 0 gives 0* and 100*, an empty fill; 75 gives 75* and 25*,
            // three quarters of the width.
            _Bar.ColumnDefinitions[0].Width = new GridLength(progress, GridUnitType.Star);
            _Bar.ColumnDefinitions[1].Width = new GridLength(100 - progress, GridUnitType.Star);
        }
    }
}
