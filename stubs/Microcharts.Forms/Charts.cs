// Stand-in for Microcharts (Chart, BarChart, Entry) and Microcharts.Forms (ChartView): the
// charts keep their entries and settings; the view holds the chart and draws nothing: its
// accessibility name lists the entry values, which the device's screen prints.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SkiaSharp;
using Xamarin.Forms;

namespace Microcharts
{
    public class Entry
    {
        public Entry(float value)
        {
            Value = value;
        }

        public float Value { get; }

        public SKColor Color { get; set; }
    }

    public abstract class Chart
    {
        public IEnumerable<Entry> Entries { get; set; } = Enumerable.Empty<Entry>();

        public float Margin { get; set; }

        public float LabelTextSize { get; set; }

        public float MaxValue { get; set; }

        public SKColor BackgroundColor { get; set; }
    }

    public class BarChart : Chart
    {
    }
}

namespace Microcharts.Forms
{
    public class ChartView : View
    {
        public static readonly BindableProperty ChartProperty =
            BindableProperty.Create(nameof(Chart), typeof(Chart), typeof(ChartView), propertyChanged: (b, o, n) =>
                AutomationProperties.SetName(b, n == null ? null : string.Join(" ", ((Chart)n).Entries.Select(e => e.Value.ToString(CultureInfo.InvariantCulture)))));

        public Chart Chart
        {
            get => (Chart)GetValue(ChartProperty);
            set => SetValue(ChartProperty, value);
        }
    }
}
