/*
 * Binding converter that shows the time left until a DateTime, measured against the local clock.
 * Any value that is not a DateTime gives an empty string.
 */
using VELDAZA.Mobile.Core.Extensions;
using MvvmCross.Platform.Converters;
using System;
using System.Globalization;

namespace VELDAZA.Mobile.Core
{
    public class DateTimeToTimeLeftConverter : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value is DateTime) {
                DateTime closingDate = (DateTime)value;
                // TotalDays is fractional. For example, 3.7 prints "3 days to go" because the cast
                // truncates. Anything above 0 up to and including 1 prints "1 day to go", and zero
                // or less prints the funded date.
                double daysLeft = (closingDate - DateTime.Now).TotalDays;
                if(daysLeft > 1)
                    return string.Format("{0} days to go", (int)daysLeft);
                if(daysLeft > 0)
                    return string.Format("1 day to go");
                return string.Format("Funded on {0}", closingDate.ToStandardJGDateString());
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
