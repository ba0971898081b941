/*
 * Formats dates as an ordinal day followed by the month name and year, parses the long form back
 * into a DateTime, and renders a day count as a years, months and days phrase. WithSuffix supplies
 * the ordinal day for both formatters.
 */
using System;

namespace VELDAZA.Mobile.Core.Extensions
{
    public static class DateExtensions
    {
        /// <summary>
        /// No format provider is passed, so the month name follows the current culture; the fifth
        /// of a month gives "5th" followed by the full month name and the four-digit year.
        /// </summary>
        public static string ToStandardJGDateString(this DateTime date)
        {
            return string.Format("{0} {1:MMMM yyyy}", date.Day.WithSuffix(), date);
        }

        /// <summary>
        /// Uses the abbreviated month name. StandardJGDateStringToDateTime accepts only the full
        /// month name.
        /// </summary>
        public static string ToAbbreviatedJGDateString(this DateTime date)
        {
            return string.Format("{0} {1:MMM yyyy}", date.Day.WithSuffix(), date);
        }

        /// <summary>
        /// Splitting on an empty char array splits on whitespace, so the input must have exactly
        /// three parts or an exception is thrown. The suffix is stripped from the day part only, so
        /// "21st" becomes "21" before ParseExact reads the string with the current culture.
        /// </summary>
        public static DateTime StandardJGDateStringToDateTime(this string jgDateString)
        {
            if (jgDateString.Split(new char[0]).Length != 3) throw new InvalidOperationException("Invalid date format");

            var day = jgDateString.Split(new char[0])[0];
            day = day.Replace("th", "").Replace("st", "").Replace("rd", "").Replace("nd", "");
            var convertableString = string.Format("{0} {1} {2}", day, jgDateString.Split(new char[0])[1], jgDateString.Split(new char[0])[2]);

            return DateTime.ParseExact(convertableString, "d MMMM yyyy", null);
        }

        public static string WithSuffix(this int day)
        {
            // The 11, 12 and 13 cases come before the last-digit rules so they take "th"; 21 gives
            // "21st", 22 "22nd" and 23 "23rd".
            if (day.ToString().EndsWith("11")) return day + "th"; 
            if (day.ToString().EndsWith("12")) return day + "th";
            if (day.ToString().EndsWith("13")) return day + "th";
            if (day.ToString().EndsWith("1")) return day + "st";
            if (day.ToString().EndsWith("2")) return day + "nd";
            if (day.ToString().EndsWith("3")) return day + "rd";
            return day + "th";
        }

        /// <summary>
        /// Approximates with 365-day years and 30-day months. For 400, that is 1 year, (400 - 365)
        /// / 30 = 1 month and 5 days, giving " 1 year 1 month and 5 days" with the Strings words.
        /// Zero or negative input yields an empty string.
        /// </summary>
        public static string DaysToString(this int value)
        {
            var result = "";
            var years = Math.Truncate((double)value / 365);
            var months = Math.Truncate((value - years * 365) / 30);
            var days = Math.Truncate(value - years * 365 - months * 30);

            if (years > 0)
                result += String.Format(" {0} {1}", years, years > 1 ? Strings.yearPlural : Strings.yearSingular);

            if (months > 0)
            {
                // "and" goes before the months only when no days follow, so 395 reads " 1 year and
                // 1 month".
                if (years > 0 && days <= 0)
                    result = result + " " + Strings.and;

                result += String.Format(" {0} {1}", months, months > 1 ? Strings.monthPlural : Strings.monthSingular);
            }

            if (days > 0)
            {
                if (years > 0 || months > 0)
                    result = result + " " + Strings.and;

                result += String.Format(" {0} {1}", days, days > 1 ? Strings.dayPlural : Strings.daySingular);
            }

            return result;
        }
    }
}
