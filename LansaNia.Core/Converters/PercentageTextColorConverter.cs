/*
 * Colours a percentage string by its integer part: 70 or more is green, 40 or less is red, and 41
 * to 69 is orange.
 */
using MvvmCross.Plugin.Color;
using System;
using System.Drawing;
using System.Globalization;
using LansaNia.Core.Models.Events;

namespace LansaNia.Core.Converters
{
    public class PercentageTextColorConverter : MvxColorValueConverter<string>
    {
        protected override Color Convert(string value, object parameter, CultureInfo culture)
        {
            // Only the text before the first '%' is parsed: "65%" gives 65 and orange. "65.5%"
            // throws a FormatException, and null input throws before parsing.
            var numberValue = int.Parse(value.Split('%')[0]);
            if (numberValue >= 70)
            {
                return Color.Green;
            }
            else if (numberValue <= 40)
            {
                return Color.Red;
            }
            else
            {
                return Color.Orange;
            }
        }
    }
}
