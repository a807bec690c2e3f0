// Plain stand-in for MPAndroidChart's com.github.mikephil.charting.data: entries and data sets keep
// their values; BarData lays out grouped bars as the library does.
using System;
using System.Collections.Generic;
using System.Linq;
using MikePhil.Charting.Util;

namespace MikePhil.Charting.Data
{
    public class Entry : Java.Lang.Object
    {
        public Entry(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }

        public float Y { get; set; }

        public float GetX() => X;

        public float GetY() => Y;
    }

    public class BarEntry : Entry
    {
        public BarEntry(float x, float y) : base(x, y)
        {
        }
    }

    public class BarDataSet : Java.Lang.Object
    {
        public BarDataSet(IList<BarEntry> entries, string label)
        {
            Entries = entries ?? new List<BarEntry>();
            Label = label;
        }

        public IList<BarEntry> Entries { get; }

        public string Label { get; set; }

        public int Color { get; set; } = unchecked((int)0xFF8CEAFF);

        public int ValueTextColor { get; set; } = unchecked((int)0xFF000000);

        public float ValueTextSize { get; set; } = 17f;
    }

    public class BarData : Java.Lang.Object
    {
        public BarData(params BarDataSet[] dataSets)
        {
            DataSets = dataSets.ToList();
        }

        public IList<BarDataSet> DataSets { get; }

        public float BarWidth { get; set; } = 0.85f;

        public IValueFormatter ValueFormatter { get; private set; }

        public void SetValueFormatter(IValueFormatter formatter) => ValueFormatter = formatter;

        // Group i (the i-th entry of every set) spans (BarWidth + barSpace) * sets + groupSpace from fromX.
        public void GroupBars(float fromX, float groupSpace, float barSpace)
        {
            if (DataSets.Count <= 1)
            {
                throw new InvalidOperationException("BarData needs to hold at least 2 BarDataSets to allow grouping.");
            }
            var groupWidth = (BarWidth + barSpace) * DataSets.Count + groupSpace;
            var groups = DataSets.Max(s => s.Entries.Count);
            for (var i = 0; i < groups; i++)
            {
                var start = fromX + i * groupWidth + groupSpace / 2f;
                foreach (var set in DataSets)
                {
                    start += barSpace / 2f;
                    if (i < set.Entries.Count)
                    {
                        set.Entries[i].X = start + BarWidth / 2f;
                    }
                    start += BarWidth + barSpace / 2f;
                }
            }
        }
    }

    /// <summary>
    /// This class is empty in this stub: it takes no entries or label and holds none.
    /// MPAndroidChart's LineDataSet keeps a list of entries and a label, and its LineData keeps
    /// line data sets.
    /// </summary>
    public class LineDataSet : Java.Lang.Object
    {
    }

    public class LineData : Java.Lang.Object
    {
    }
}
