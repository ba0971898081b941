/*
 * Formats a bound DateTime. A given parameter is used as a .NET format string; otherwise the
 * shared standard date extension is used.
 */
using VELDAZA.Mobile.Core.Extensions;
using MvvmCross.Platform.Converters;
using System;
using System.Globalization;

namespace VELDAZA.Mobile.Core
{
    public class DateWithFormatConverter : MvxValueConverter<DateTime>
    {
        protected override object Convert(DateTime value, Type targetType, object parameter, CultureInfo culture)
        {
            // DateTime.MinValue, the default for an unset date, shows as blank rather than as a
            // year-one date.
            if (value == DateTime.MinValue)
            {
                return "";
            }

            if (parameter == null)
            {
                return value.ToStandardJGDateString();
            }

            return value.ToString(parameter.ToString());
        }
    }
}
