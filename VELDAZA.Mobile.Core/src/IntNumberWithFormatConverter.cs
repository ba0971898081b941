/*
 * Formats a bound int in the current culture. With no parameter, "N0" gives group separators and
 * no decimals, so 12345 shows as 12,345 where commas group digits.
 */
using MvvmCross.Platform.Converters;
using System;
using System.Globalization;

namespace VELDAZA.Mobile.Core
{
    public class IntNumberWithFormatConverter : MvxValueConverter<int>
    {
        protected override object Convert(int value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter == null) return value.ToString("N0");

            return value.ToString(parameter.ToString());
        }
    }
}
