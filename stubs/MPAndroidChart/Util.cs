// Plain stand-in for MPAndroidChart's formatter, highlight, utils and dataprovider interface types.
using Android.Runtime;
using MikePhil.Charting.Util;

namespace MikePhil.Charting.Formatter
{
    /// <summary>
    /// The library's formatter class; the binding's IValueFormatter is the same thing by another name.
    /// </summary>
    public abstract class ValueFormatter : Java.Lang.Object, IValueFormatter
    {
        public virtual string GetFormattedValue(float value) => value.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture);
    }
}

namespace MikePhil.Charting.Highlight
{
    public class Highlight : Java.Lang.Object
    {
        public Highlight(float x, float y, int dataSetIndex)
        {
            X = x;
            Y = y;
            DataSetIndex = dataSetIndex;
        }

        public float X { get; }

        public float Y { get; }

        public int DataSetIndex { get; }
    }
}

namespace MikePhil.Charting.Util
{
    public class MPPointF : Java.Lang.Object
    {
        public MPPointF(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }

        public float Y { get; set; }
    }

    public class Transformer : Java.Lang.Object
    {
    }
}

namespace MikePhil.Charting.Interfaces
{
    [Register("com/github/mikephil/charting/interfaces/dataprovider/ChartInterface")]
    public interface IChartInterface : IJavaObject
    {
    }
}
