/*
 * Formats a bound DateTime using the binding parameter as the format pattern.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace VELDAZA.Mobile.Core.Converters
{
    public class FormatConverter : MvxValueConverter<DateTime>
    {
        protected override object Convert(DateTime value, Type targetType, object parameter, CultureInfo culture)
        {
            // Without a parameter, the DateTime itself is returned unformatted.
            if (parameter == null) return value;

            // For example, a parameter of "dd MMM" builds the pattern "{0:dd MMM}".
            var fieldFormat = "{0:" + parameter + "}";
            return string.Format(fieldFormat, value);
        }
    }
}
