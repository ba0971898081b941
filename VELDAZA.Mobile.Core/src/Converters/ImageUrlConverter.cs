/*
 * Builds an image URL by prepending the binding parameter, a prefix string, to the bound value.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace VELDAZA.Mobile.Core.Converters
{
    public class ImageUrlConverter : MvxValueConverter<string>
    {
        protected override object Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null prefix or value concatenates as empty. A parameter that is not a string
            // throws on the cast.
            string imageUrl = (string)parameter + value;

            return imageUrl;
        }
    }
}
