/*
 * Holds two colour converters for event bindings: one grades nullable odds by fixed thresholds,
 * the other maps a prediction outcome code to green, red or white.
 */
using MvvmCross.Plugin.Color;
using System.Drawing;
using System.Globalization;
using LansaNia.Core.Models.Events;

namespace LansaNia.Core.Converters
{
    /// <summary>
    /// Uses tighter bands than EventBigOddsTextColorConverter: below 1.5 is green, and from 1.5 up
    /// to but not including 2 is orange.
    /// </summary>
    public class EventOddsTextColorConverter : MvxColorValueConverter<double?>
    {
        protected override Color Convert(double? value, object parameter, CultureInfo culture)
        {
            // A null value fails every lifted comparison and ends up red, the same as odds of 2 or
            // more.
            if (value < 1.5)
            {
                return Color.Green;
            }
            else if (value >= 1.5 && value < 2)
            {
                return Color.Orange;
            }
            else
            {
                return Color.Red;
            }
        }
    }

    public class EventPredictionTextColorConverter : MvxColorValueConverter<int>
    {
        protected override Color Convert(int value, object parameter, CultureInfo culture)
        {
            // A value of 1 is green and 0 is red, and any other code, such as -1, is white.
            if (value == 1)
            {
                return Color.Green;
            }
            else if (value == 0)
            {
                return Color.Red;
            }
            else
            {
                return Color.White;
            }
        }
    }
}
