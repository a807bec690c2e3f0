// Plain stand-in for Android.Graphics and Android.Util: nothing is drawn, values are kept.
using System;
using System.Collections.Generic;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int argb)
        {
            Argb = argb;
        }

        public int Argb { get; }

        public static Color White => new Color(unchecked((int)0xFFFFFFFF));

        public static Color Black => new Color(unchecked((int)0xFF000000));

        public static Color Red => new Color(unchecked((int)0xFFFF0000));

        public static explicit operator int(Color color) => color.Argb;

        public override string ToString() => "#" + Argb.ToString("X8");
    }

    public class Paint : Java.Lang.Object
    {
    }

    public class RectF
    {
        public RectF(float left, float top, float right, float bottom)
        {
        }
    }

    public class Path
    {
        public enum Direction
        {
            Cw,
            Ccw
        }

        public void AddRoundRect(RectF rect, float rx, float ry, Direction direction)
        {
        }
    }

    public class Region
    {
        public enum Op
        {
            Difference,
            Intersect
        }
    }

    public class Canvas
    {
        private int _saves;

        public int Width { get; set; }

        public int Height { get; set; }

        public int Save() => ++_saves;

        /// <summary>
        /// Both ClipPath overloads clip nothing and always return true in this stub. The real
        /// Canvas narrows its clip and returns whether the result is non-empty.
        /// </summary>
        public bool ClipPath(Path path, Region.Op op) => true;

        public bool ClipPath(Path path) => true;

        public void RestoreToCount(int count) => _saves = count - 1;
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
        string GetAttributeValue(string namespaceUri, string name);
    }

    public class DisplayMetrics
    {
        public float Density { get; set; } = 1f;
    }

    public enum ComplexUnitType
    {
        Px,
        Dip,
        Sp
    }

    public static class TypedValue
    {
        /// <summary>
        /// Sp is scaled by Density here, the same as Dip. The real TypedValue scales Sp by
        /// ScaledDensity, which this stub's DisplayMetrics does not have.
        /// </summary>
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) =>
            unit == ComplexUnitType.Px ? value : value * metrics.Density;
    }

    public static class Log
    {
        public static int Debug(string tag, string message)
        {
            System.Diagnostics.Debug.WriteLine(tag + ": " + message);
            return 0;
        }
    }

    public class SparseArray<E> : Java.Lang.Object
    {
        private readonly Dictionary<int, E> _items = new Dictionary<int, E>();

        public void Put(int key, E value) => _items[key] = value;

        public void Remove(int key) => _items.Remove(key);

        public E Get(int key) => _items.TryGetValue(key, out var value) ? value : default;
    }
}
