/*
 * Maps a result string to a text colour for binding: exactly "W" gives green and exactly "L" gives
 * red, with an ordinal, case-sensitive match.
 */
using MvvmCross.Plugin.Color;
using System.Drawing;
using System.Globalization;
using LansaNia.Core.Models.Events;

namespace LansaNia.Core.Converters
{
    public class EventPeformanceTextColorConverter : MvxColorValueConverter<string>
    {
        protected override Color Convert(string value, object parameter, CultureInfo culture)
        {
            if (value == "W")
            {
                return Color.Green;
            }
            else if (value == "L")
            {
                return Color.Red;
            }
            else
            {
                // Any other string, including null, empty or lowercase letters, shows orange.
                return Color.Orange;
            }
        }
    }
}
