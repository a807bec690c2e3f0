/*
 * Maps a nullable odds value to a text colour for binding: below 2 is green, from 2 up to but not
 * including 3 is orange, and anything else is red.
 */
using MvvmCross.Plugin.Color;
using System.Drawing;
using System.Globalization;

namespace LansaNia.Core.Converters
{
    public class EventBigOddsTextColorConverter : MvxColorValueConverter<double?>
    {
        protected override Color Convert(double? value, object parameter, CultureInfo culture)
        {
            // A null value makes every lifted comparison false, so null falls through to red.
            if (value < 2)
            {
                return Color.Green;
            }
            else if (value >= 2 && value < 3)
            {
                return Color.Orange;
            }
            else
            {
                return Color.Red;
            }
        }
    }
}
