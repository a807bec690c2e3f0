// Plain stand-in for MPAndroidChart's com.github.mikephil.charting.components: axes, legend,
// description and marker keep what is set on them; nothing is drawn.
using Android.Content;
using Android.Views;
using Android.Widget;
using MikePhil.Charting.Data;
using MikePhil.Charting.Util;

namespace MikePhil.Charting.Components
{
    public abstract class ComponentBase : Java.Lang.Object
    {
        public float TextSize { get; set; } = 10f;
    }

    public abstract class AxisBase : ComponentBase
    {
        public IValueFormatter ValueFormatter { get; set; }

        public float Granularity { get; set; } = 1f;

        /// <summary>
        /// This stub never derives AxisMinimum or AxisMaximum, so both stay 0 until they are set.
        /// MPAndroidChart computes them from the chart data unless they are set explicitly.
        /// </summary>
        public float AxisMinimum { get; set; }

        public float AxisMaximum { get; set; }

        public bool DrawGridLines { get; private set; } = true;

        public bool DrawAxisLine { get; private set; } = true;

        public bool CenterAxisLabels { get; private set; }

        public void SetDrawGridLines(bool enabled) => DrawGridLines = enabled;

        public void SetDrawAxisLine(bool enabled) => DrawAxisLine = enabled;

        public void SetCenterAxisLabels(bool enabled) => CenterAxisLabels = enabled;
    }

    public class XAxis : AxisBase
    {
        public enum XAxisPosition
        {
            Top,
            Bottom,
            BothSided
        }

        public XAxisPosition Position { get; set; }
    }

    public class YAxis : AxisBase
    {
        public enum AxisDependency
        {
            Left,
            Right
        }
    }

    public class Legend : ComponentBase
    {
        public enum LegendVerticalAlignment
        {
            Top,
            Center,
            Bottom
        }

        public enum LegendHorizontalAlignment
        {
            Left,
            Center,
            Right
        }

        public LegendVerticalAlignment VerticalAlignment { get; set; } = LegendVerticalAlignment.Bottom;

        public LegendHorizontalAlignment HorizontalAlignment { get; set; }
    }

    public class Description : ComponentBase
    {
        public string Text { get; set; } = "Description Label";
    }

    public interface IMarker
    {
        void RefreshContent(Entry e, MikePhil.Charting.Highlight.Highlight highlight);

        MPPointF GetOffsetForDrawingAtPoint(float posX, float posY);
    }

    // A marker whose content is the given layout, inflated into it.
    public class MarkerView : RelativeLayout, IMarker
    {
        public MarkerView(Context context, int layoutResource) : base(context)
        {
            LayoutInflater.From(context).Inflate(layoutResource, this, true);
        }

        public virtual void RefreshContent(Entry e, MikePhil.Charting.Highlight.Highlight highlight)
        {
        }

        /// <summary>
        /// This stub always gives a zero offset. MPAndroidChart's MarkerView shifts the offset so
        /// the marker stays inside the chart.
        /// </summary>
        public virtual MPPointF GetOffsetForDrawingAtPoint(float posX, float posY) => new MPPointF(0f, 0f);
    }
}
