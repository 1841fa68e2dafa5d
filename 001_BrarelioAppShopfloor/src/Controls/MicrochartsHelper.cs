/*
 * Builds Microcharts bar charts with a fixed number of bars from a series of integer values.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microcharts;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Entry = Microcharts.Entry;

namespace Brarelio.App.Shopfloor.Controls
{
	public static class MicrochartsHelper
    {
        /// <summary>
        /// Returns null for a null or empty series. Otherwise the chart has exactly
        /// numberOfChartValuesToVisualize entries: the newest values, left-padded with invisible
        /// zero entries when there are fewer. Example: values [3, 0, 5] with 5 bars give two
        /// padding entries, then 3 in the bar colour, 0 with an empty colour, and 5.
        /// </summary>
        public static BarChart GetBarChart(ObservableCollection<int> chartValues, int numberOfChartValuesToVisualize, int yMaxValue, Color barChartColor)
        {
            SKColor skBarChartColor = barChartColor.ToSKColor();
            if (chartValues == null || chartValues.Count == 0)
                return null;

            List<Entry> entries = new List<Entry>();
            int valuesSizeForVisualization = (chartValues.Count < numberOfChartValuesToVisualize) ? chartValues.Count : numberOfChartValuesToVisualize;

            if(valuesSizeForVisualization < numberOfChartValuesToVisualize)
            {
                for (int i = 0; i < (numberOfChartValuesToVisualize - valuesSizeForVisualization); i++)
                {
                    Entry entry = new Entry(0)
                    {
                        Color = SKColor.Empty
                    };
                    entries.Add(entry);
                }
            }

            for (int i = (chartValues.Count - valuesSizeForVisualization); i < chartValues.Count; i++)
            {
                SKColor entryColor = skBarChartColor;
                float entryValue = chartValues[i];

                if(entryValue.Equals(0f))
                {
                    entryColor = SKColor.Empty;
                }

                Entry entry = new Entry(entryValue)
                {
                    Color = entryColor
                };
                entries.Add(entry);
            }

            // MaxValue is fixed to yMaxValue instead of being taken from the data, so charts given
            // the same maximum share one scale.
            return new BarChart()
            {
                LabelTextSize = 12,
                MaxValue = yMaxValue,
                Entries = entries,
                Margin = 2,
                BackgroundColor = SKColors.Transparent
            };
        }
	}
}
