/*
 * Shows the won and lost statistics screen. OnCreateView records an analytics event and binds
 * Interaction to the view model. It also finds the bar chart, and when no purchase is stored it
 * loads an interstitial ad that shows as soon as it loads. When the view model raises the
 * interaction with a list of EventAnalytic, the handler moves to the main thread and builds a
 * grouped bar chart with one won bar and one lost bar per entry. The marker view and the day axis
 * formatter get the same list, and each maps a bar's x value back to its index in it.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross;
using MvvmCross.Plugin.Visibility;
using LansaNia.Core.Models.Events;
using LansaNia.Core.ViewModels.Main;
using LansaNia.Core.ViewModels.Matches;
using MvvmCross.Binding.BindingContext;
using System;
using System.Collections.Generic;
using System.Linq;
using MikePhil.Charting.Charts;
using MikePhil.Charting.Components;
using MikePhil.Charting.Data;
using MikePhil.Charting.Formatter;
using Xamarin.Essentials;
using MikePhil.Charting.Highlight;
using MikePhil.Charting.Util;
using Android.Widget;
using MvvmCross.ViewModels;
using MvvmCross.Base;
using Android.Gms.Ads;
using Microsoft.AppCenter.Analytics;

namespace LansaNia.Droid.Fragments.Matches
{
    /// <summary>
    /// Shown in the content frame and added to the back stack, so Back returns to the previous
    /// screen.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, addToBackStack:true)]
    [Register("LansaNia.Droid.Fragments.Matches.StatsFragment")]
    public class StatsFragment : BaseFragment<StatsViewModel>
    {
        private BarChart barChart;

        protected override int FragmentId => Resource.Layout.fragment_stats;
        private InterstitialAd mInterstitialAd;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            Analytics.TrackEvent("Open Stats");
            var set = this.CreateBindingSet<StatsFragment, StatsViewModel>();
            set.Bind(this).For(v => v.Interaction).To(viewModel => viewModel.Interaction).OneWay();
            set.Apply();

            barChart = (BarChart)view.FindViewById(Resource.Id.barChart1);
            // Ads are loaded only when the stored purchase flag is false or absent.
            var itemPurchased = Preferences.Get("item_purchased", false);
            if (!itemPurchased)
            {
                mInterstitialAd = new InterstitialAd(Application.Context);
                mInterstitialAd.AdUnitId = GetString(Resource.String.interstitial_ad_unit_id);
                var adRequest = new AdRequest.Builder().Build();
                mInterstitialAd.LoadAd(adRequest);
                mInterstitialAd.AdListener = new AdListener(this);
            }
            return view;
        }

        /// <summary>
        /// Shows the interstitial as soon as it has loaded, through the fragment's mInterstitialAd.
        /// </summary>
        private class AdListener : global::Android.Gms.Ads.AdListener
        {
            private StatsFragment _fragment;
            public AdListener(StatsFragment fragment)
            {
                _fragment = fragment;
            }
            public override void OnAdLoaded()
            {
                base.OnAdLoaded();
                _fragment.mInterstitialAd.Show();
            }
        }

        public IMvxInteraction<List<EventAnalytic>> Interaction
        {
            get { return _interaction; }
            // Unsubscribing from the old interaction stops a replaced one from redrawing the
            // chart. The new value must not be null, because it is subscribed to straight away.
            set
            {
                if (_interaction != null)
                    _interaction.Requested -= OnInteractionRequested;
                _interaction = value;
                _interaction.Requested += OnInteractionRequested;
            }
        }

        private IMvxInteraction<List<EventAnalytic>> _interaction;

        /// <summary>
        /// The request may arrive off the UI thread, so the chart is built by posting to the main
        /// thread.
        /// </summary>
        private async void OnInteractionRequested(object sender, MvxValueEventArgs<List<EventAnalytic>> eventArgs)

        {
            MainThread.BeginInvokeOnMainThread(() => { CreateChart(eventArgs.Value); });
            
        }


        /// <summary>
        /// Labels bar values as whole numbers. Convert.ToInt32 rounds ties to even, so 2.5 shows as
        /// 2 and 3.5 as 4.
        /// </summary>
        public class IntegerValueFormatter : ValueFormatter
        {
            public override string GetFormattedValue(float value)
            {
                return Convert.ToInt32(value).ToString();
            }
            
            
        }

        private void CreateChart(List<EventAnalytic> result)
        {
            barChart.DragEnabled = false;
            barChart.SetScaleEnabled(false);
            barChart.SetPinchZoom(false);
            List<BarEntry> correctResult = new List<BarEntry>();
            List<BarEntry> incorrectResult = new List<BarEntry>();

            // Each entry gives a won bar from Correct and a lost bar from Incorrect at the same x,
            // its index. Three entries give x values 0, 1 and 2.
            foreach (var entry in result)
            {
                correctResult.Add(new BarEntry(correctResult.Count, entry.Correct));
                incorrectResult.Add(new BarEntry(incorrectResult.Count, entry.Incorrect));
            }
            var set1 = new BarDataSet(correctResult, "WON") ;
            set1.Color = System.Drawing.Color.Green.ToArgb();
            set1.ValueTextColor = (int)Android.Graphics.Color.Black;
            set1.ValueTextSize = 16f;
            var set2 = new BarDataSet(incorrectResult, "LOST") ;
            set2.Color = (int)Android.Graphics.Color.Red;
            set2.ValueTextColor = (int)Android.Graphics.Color.Black;
            set2.ValueTextSize = 16f;
            var xAxis = barChart.XAxis;
            // The formatter gets the same list, so each axis value can be read back as an index
            // into it.
            xAxis.ValueFormatter = new DayAxisValueFormatter(barChart, result);
            xAxis.Position = XAxis.XAxisPosition.Bottom;
            xAxis.TextSize = 12f;
            xAxis.Granularity = 1f;

            // Bars are placed at their index in the result, as grouping lays them out one x unit
            // apart whatever days lie between them; the axis starts at the first entry, and an
            // empty result gives 0 here, as it does for the last entry on the next line.
            xAxis.AxisMinimum = correctResult.Select(x => x.X).FirstOrDefault();
            xAxis.AxisMaximum = correctResult.Select(x => x.X).LastOrDefault() + 1;
            xAxis.SetDrawGridLines(false);
            xAxis.SetDrawAxisLine(true);
            xAxis.SetCenterAxisLabels(true);
            // Leaves room below the date labels.
            barChart.ExtraBottomOffset = 10;
            var leftAxis = barChart.AxisLeft;
            // Both y axes start at zero, so bar heights compare from a common base.
            leftAxis.AxisMinimum = 0f;
            leftAxis.SetDrawGridLines(false);
            var rightAxis = barChart.AxisRight;
            rightAxis.AxisMinimum = 0f;
            rightAxis.SetDrawGridLines(false);
            Legend chartLegend = barChart.Legend;

            chartLegend.VerticalAlignment = Legend.LegendVerticalAlignment.Top;
            chartLegend.HorizontalAlignment = Legend.LegendHorizontalAlignment.Right;
            chartLegend.TextSize = 16f;
            // The marker shows the percentage for a tapped bar, again found by its index in the
            // result.
            IMarker marker = new CustomMarkerView(Android.App.Application.Context, Resource.Layout.custom_marker_view,
                result, barChart);
            barChart.Marker = marker;

              
            // A group takes groupSpace + 2 × (barSpace + barWidth) = 0.06 + 2 × 0.47 = 1.00 x
            // units. Each day's pair therefore fills exactly one unit, which matches a granularity
            // of 1 and the maximum of last index + 1.
            var groupSpace = 0.06f;
            var barSpace = 0.02f; // x2 dataset
            var barWidth = 0.45f;

            var data = new BarData(set1, set2);
            data.BarWidth = barWidth;
            data.SetValueFormatter(new IntegerValueFormatter());
            barChart.Data = data;
            // Grouping must follow setting the data, and it starts at the axis minimum so the
            // pairs line up with the index slots.
            barChart.GroupBars(xAxis.AxisMinimum, groupSpace, barSpace);
            barChart.Description.Text = "";
            // Animates the bars growing upward over 2000 ms, and Invalidate then redraws the
            // chart.
            barChart.AnimateY(2000);

            barChart.Invalidate();
        }

        public class CustomMarkerView : MarkerView
        {

            private TextView _tvContent;

            private List<EventAnalytic> _result;

            

            private BarChart _barChart;
            public CustomMarkerView(Android.Content.Context context, int layoutResource, List<EventAnalytic> result, BarChart barChart) : base(context, layoutResource)
            {
                _tvContent = (TextView)this.FindViewById(Resource.Id.tvContent);
                _result = result;
                _barChart = barChart;
            }

            public override void RefreshContent(Entry e, Highlight highlight)
            {
                var xVal = e.GetX();
                // Grouping moves the won bar into the left half of the day slot and the lost bar
                // into the right half, so truncating x gives the day's index in the result and the
                // fraction tells the two bars apart: x = 2.3 is won on the third day, x = 2.7 is lost.
                var index = (int)e.GetX();
                var analytic = _result.ElementAtOrDefault(index);
                if (analytic != null)
                {
                    var val = analytic.CorrectPercentage;
                    // From index + 0.5 upward the x value belongs to the lost bar, so the lost
                    // percentage is shown. An x past the end of the result finds no entry and
                    // leaves the text unchanged.
                    if (xVal >= index + 0.5)
                    {
                        val = analytic.IncorrectPercentage;
                    }
                    _tvContent.Text = string.Format("{0:N2}%", val);
                }
                    
                base.RefreshContent(e, highlight);
            }

            public override MPPointF GetOffsetForDrawingAtPoint(float posX, float posY)
            {
                // Centres the marker horizontally on the touched point and puts its bottom edge
                // there, so it sits above the bar.
                return new MPPointF(-(Width / 2), -Height);
            }
        }

        /// <summary>
        /// Turns an index into a date label with its own calendar walk from 1 January 2016. The
        /// label reads "Mar 2016" when more than 180 x units are visible, and "21st Mar" otherwise.
        /// </summary>
        public class DayAxisValueFormatter : ValueFormatter
        {
            readonly BarLineChartBase chart;
            readonly List<EventAnalytic> _result;
            string[] mMonths = new string[]{
        "Jan", "Feb", "Mar", "Apr", "May", "Jun",
        "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };

            public DayAxisValueFormatter(BarLineChartBase chart, List<EventAnalytic> result)
            {
                this.chart = chart;
                _result = result;
            }


            public override string GetFormattedValue(float value)
            {
    
                // The value is a bar's index in the result; an axis value with no bar gets no label.
                var entry = _result.ElementAtOrDefault((int)value);
                if (entry == null)
                    return "";
                // Days counted from 31 December 2015: 1 January 2016 gives 1, and 15 February 2016
                // gives 46.
                var days = (entry.Date.Date - new DateTime(2015, 12, 31)).Days;
    
                int year = determineYear(days);
    
                // Gets the total day count, not a day of the year. For 46 the walk adds January
                // (31) and then February 2016 (29), stopping at month 1, which is "Feb".
                int month = determineMonth(days);
                string monthName = mMonths[month % mMonths.Length];
                string yearName = year.ToString();
    
                // Dragging and scaling are off, so the visible range is the whole axis, one unit
                // per bar.
                if (chart.VisibleXRange > 180f)
                {
        
                    return monthName + " " + yearName;
                }
                else
                {
        
                    // The second argument counts the months since January 2016. For 15 February
                    // 2016 it is 1, so determineDayOfMonth(46, 1) subtracts January's 31 days and
                    // returns 15, labelled "15th Feb".
                    int dayOfMonth = determineDayOfMonth(days, month + 12 * (year - 2016));
        
                    string appendix = "th";
        
                    // Days 1, 21 and 31 take "st", 2 and 22 take "nd", and 3 and 23 take "rd".
                    // Every other day, including 11 to 13, keeps "th".
                    switch (dayOfMonth)
                    {
            
                        case 1:
                            appendix = "st";
                            break;
                        case 2:
                            appendix = "nd";
                            break;
                        case 3:
                            appendix = "rd";
                            break;
                        case 21:
                            appendix = "st";
                            break;
                        case 22:
                            appendix = "nd";
                            break;
                        case 23:
                            appendix = "rd";
                            break;
                        case 31:
                            appendix = "st";
                            break;
                    }
        
                    // A day of zero gets an empty label.
                    return dayOfMonth == 0 ? "" : dayOfMonth + appendix + " " + monthName;
                }
            }

            /// <summary>
            /// February uses the Julian rule before 1582 and the Gregorian rule after it, where
            /// 1900 is not a leap year but 2000 is. The year 1582 itself is never a leap year here.
            /// </summary>
            private int getDaysForMonth(int month, int year)
            {
    
                // month is 0-based
    
                if (month == 1)
                {
        
                    bool is29Feb = false;
        
                    if (year < 1582)
                        is29Feb = (year < 1 ? year + 1 : year) % 4 == 0;
                    else if (year > 1582)
                        is29Feb = year % 4 == 0 && (year % 100 != 0 || year % 400 == 0);
        
                    return is29Feb ? 29 : 28;
                }
    
                // The 0-based months 3, 5, 8 and 10 are April, June, September and November.
                if (month == 3 || month == 5 || month == 8 || month == 10)
                    return 30;
    
                return 31;
            }

            /// <summary>
            /// Adds whole month lengths from day 0 until the total reaches the count passed in,
            /// taking each month's year from the days added so far. The index wraps to 0 after
            /// December.
            /// </summary>
            private int determineMonth(int dayOfYear)
            {

                int month = -1;
                int days = 0;

                while (days < dayOfYear)
                {
                    month = month + 1;

                    if (month >= 12)
                        month = 0;
            
                    int year = determineYear(days);
                    days += getDaysForMonth(month, year);
                }

                // A count of zero or less never enters the loop, so month 0 is returned.
                return Math.Max(month, 0);
            }

            /// <summary>
            /// Subtracts the lengths of the first `month` months from January 2016 from the day
            /// count, which leaves the day within the month.
            /// </summary>
            private int determineDayOfMonth(int days, int month)
            {
    
                int count = 0;
                int daysForMonths = 0;
    
                while (count < month)
                {
        
                    int year = determineYear(daysForMonths);
        
                    daysForMonths += getDaysForMonth(count % 12, year);
                    count++;
                }
    
                return days - daysForMonths;
            }

            private int determineYear(int days)
            {
    
                // Day 1 is 1 January 2016, and leap years are counted, so each day lands in its
                // own year.
                return new DateTime(2015, 12, 31).AddDays(days).Year;
            }
        }

    }
}
