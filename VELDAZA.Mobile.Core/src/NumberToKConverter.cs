/*
 * Shortens counts for display. Null shows "...", and values up to 999 print as they are. Larger
 * values are divided by 1000 and rounded to one decimal, so 1260 becomes "1.3k" and 12000 becomes
 * "12.0k".
 */
using MvvmCross.Platform.Converters;
using System;
using System.Globalization;

namespace VELDAZA.Mobile.Core
{
    public class NumberToKConverter : MvxValueConverter<int?>
    {
        protected override object Convert(int? value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.HasValue 
                ? value <= 999 ? value.Value.ToString("N0") : string.Format("{0}k", Math.Round((decimal)value.Value / 1000, 1).ToString("N1")) 
                : "...";
        }
    }
}
