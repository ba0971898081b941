/*
 * Removes every occurrence of each string in the binding parameter, which must be a string array,
 * from the bound value. Null or empty values are returned unchanged.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace VELDAZA.Mobile.Core.Converters
{
    public class TrimStringConverter : MvxValueConverter<string>
    {
        protected override object Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            var newstring = value;
            if(string.IsNullOrEmpty(value))
            {
                return value;
            }
            string[] trimTests = (string[])parameter; 

            // Removals run in array order, so a later entry can match text joined up by an earlier
            // removal. For example, removing "b" and then "ac" from "abc" gives "ac" and then "".
            foreach(string test in trimTests)
            {
                newstring = newstring.Replace(test, "");
            }
            return newstring;
            
        }
    }
}
