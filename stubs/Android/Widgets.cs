// Plain stand-in for Android.Widget: the widgets keep what is set on them so the phone can show it.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// The default style is ignored here, unlike Android, which applies that style to the
        /// layout.
        /// </summary>
        public FrameLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs)
        {
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Orientation = attrs?.GetAttributeValue(null, "orientation") == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
        }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public float Weight { get; set; }
        }

        public Orientation Orientation { get; set; }

        /// <summary>
        /// SetGravity does nothing in this stub, unlike Android, where a LinearLayout's gravity
        /// positions its children inside it.
        /// </summary>
        public void SetGravity(GravityFlags gravity)
        {
        }
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Text = context.Resources.Resolve(attrs?.GetAttributeValue(null, "text"));
        }

        public string Text { get; set; }

        public float TextSize { get; set; }

        public GravityFlags Gravity { get; set; }

        public Color? TextColor { get; private set; }

        public void SetTextColor(Color color) => TextColor = color;
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var source = attrs?.GetAttributeValue(null, "src");
            Source = source?.Replace("@drawable/", "drawable/");
        }

        public enum ScaleType
        {
            CenterInside,
            FitCenter
        }

        /// <summary>
        /// What the image shows: "drawable/name" or the URL it was loaded from.
        /// </summary>
        public string Source { get; private set; }

        public void SetImageResource(int resId) => Source = "drawable/" + (Resources.NameOf("Drawable", resId) ?? resId.ToString());

        public void SetImageURI(Android.Net.Uri uri) => Source = uri.ToString();

        /// <summary>
        /// Scale type, maximum height and adjusted bounds are all dropped in this stub, unlike
        /// Android, where they change how the image is sized and drawn.
        /// </summary>
        public void SetScaleType(ScaleType scaleType)
        {
        }

        public void SetMaxHeight(int maxHeight)
        {
        }

        public void SetAdjustViewBounds(bool adjustViewBounds)
        {
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int Progress { get; set; }

        public int Max { get; set; } = 100;
    }

    public class CalendarView : FrameLayout
    {
        public CalendarView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public class DateChangeEventArgs : EventArgs
        {
            public DateChangeEventArgs(CalendarView view, int year, int month, int dayOfMonth)
            {
                Year = year;
                Month = month;
                DayOfMonth = dayOfMonth;
            }

            public int Year { get; }

            public int Month { get; }

            public int DayOfMonth { get; }
        }

        public event EventHandler<DateChangeEventArgs> DateChange;

        public DateTime Date { get; private set; } = DateTime.Today;

        /// <summary>
        /// The user picked a day; months are zero-based as on Android.
        /// </summary>
        public void PickDate(DateTime date)
        {
            Date = date;
            DateChange?.Invoke(this, new DateChangeEventArgs(this, date.Year, date.Month - 1, date.Day));
        }
    }
}
