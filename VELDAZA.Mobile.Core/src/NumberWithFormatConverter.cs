/*
 * Formats a bound decimal with "F2" by default, so 5 shows as 5.00 and 3.456 as 3.46. A given
 * parameter is used as the format string instead.
 */
using MvvmCross.Platform.Converters;
using System;
using System.Globalization;

namespace VELDAZA.Mobile.Core
{
    public class NumberWithFormatConverter : MvxValueConverter<decimal>
    {
        protected override object Convert(decimal value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter == null) return value.ToString("F2");

            return value.ToString(parameter.ToString());
        }
    }
}
