// Plain stand-in for MPAndroidChart's com.github.mikephil.charting.charts: a chart view keeps its
// data, axes, legend and marker, groups bars, calls the marker on a highlight and shows as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MikePhil.Charting.Components;
using MikePhil.Charting.Data;
using MikePhil.Charting.Interfaces;

namespace MikePhil.Charting.Charts
{
    public abstract class BarLineChartBase : ViewGroup, IChartInterface
    {
        protected BarLineChartBase(Context context) : base(context)
        {
        }

        protected BarLineChartBase(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public BarData Data { get; set; }

        public XAxis XAxis { get; } = new XAxis();

        public YAxis AxisLeft { get; } = new YAxis();

        public YAxis AxisRight { get; } = new YAxis();

        public Legend Legend { get; } = new Legend();

        public Description Description { get; } = new Description();

        public IMarker Marker { get; set; }

        public MikePhil.Charting.Highlight.Highlight Highlighted { get; private set; }

        public bool DragEnabled { get; set; } = true;

        public bool ScaleEnabled { get; private set; } = true;

        public bool PinchZoom { get; private set; }

        public float ExtraBottomOffset { get; set; }

        // Nothing is zoomed, so the whole x axis is visible.
        public float VisibleXRange => XAxis.AxisMaximum - XAxis.AxisMinimum;

        public void SetScaleEnabled(bool enabled) => ScaleEnabled = enabled;

        public void SetPinchZoom(bool enabled) => PinchZoom = enabled;

        /// <summary>
        /// In this stub the call only reports a line of text naming the chart and the duration.
        /// MPAndroidChart's AnimateY animates the chart's values along the y axis over that many
        /// milliseconds.
        /// </summary>
        public void AnimateY(int durationMillis) => ActivityThread.Report($"animation on {Describe()}: y over {durationMillis} ms");

        /// <summary>
        /// This body is empty in this stub, so nothing is drawn again. On Android, Invalidate asks
        /// for the view to be redrawn.
        /// </summary>
        public void Invalidate()
        {
        }

        // Highlights the entry at x in the data set and refreshes the marker; no entry there clears it.
        public void HighlightValue(float x, int dataSetIndex)
        {
            var entry = Data?.DataSets.ElementAtOrDefault(dataSetIndex)?.Entries.FirstOrDefault(e => e.X == x);
            Highlighted = entry == null ? null : new MikePhil.Charting.Highlight.Highlight(entry.X, entry.Y, dataSetIndex);
            if (entry != null)
            {
                Marker?.RefreshContent(entry, Highlighted);
            }
        }

        // The user tapped bar entryIndex of data set dataSetIndex.
        public void TapBar(int dataSetIndex, int entryIndex) => HighlightValue(Data.DataSets[dataSetIndex].Entries[entryIndex].X, dataSetIndex);
    }

    [Register("com/github/mikephil/charting/charts/BarChart")]
    public class BarChart : BarLineChartBase
    {
        public BarChart(Context context) : base(context)
        {
        }

        public BarChart(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void GroupBars(float fromX, float groupSpace, float barSpace)
        {
            if (Data == null)
            {
                throw new InvalidOperationException("You need to set data for the chart before grouping bars.");
            }
            Data.GroupBars(fromX, groupSpace, barSpace);
        }

        // The chart as the screen shows it: bars with value texts, axis labels, description, marker.
        public override string ToString()
        {
            if (Data == null)
            {
                return "No chart data available.";
            }
            var inv = CultureInfo.InvariantCulture;
            var lines = Data.DataSets.Select(s => $"{s.Label} #{s.Color:X8}: " + string.Join(" ", s.Entries.Select(e =>
                e.X.ToString("F2", inv) + "=" + (Data.ValueFormatter?.GetFormattedValue(e.Y) ?? e.Y.ToString(inv))))).ToList();
            var labels = new List<string>();
            var step = XAxis.Granularity > 0f ? XAxis.Granularity : 1f;
            for (var x = XAxis.AxisMinimum; x < XAxis.AxisMaximum; x += step)
            {
                labels.Add(XAxis.ValueFormatter?.GetFormattedValue(x) ?? x.ToString(inv));
            }
            lines.Add("x axis: " + string.Join(", ", labels));
            if (!string.IsNullOrEmpty(Description.Text))
            {
                lines.Add("description: " + Description.Text);
            }
            if (Highlighted != null && Marker is View marker)
            {
                lines.Add("marker: " + string.Join(" ", Texts(marker)));
            }
            return string.Join("\n", lines);
        }

        private static IEnumerable<string> Texts(View view) => view is TextView text ? new[] { text.Text }
            : view is ViewGroup group ? group.Children.SelectMany(Texts) : Enumerable.Empty<string>();
    }
}
