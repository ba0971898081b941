/*
 * Inverts a bound boolean, so true binds as false and false as true.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace VELDAZA.Mobile.Core.Converters
{
    public class NotConverter : MvxValueConverter<bool>
    {
        protected override object Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return !value;
        }
    }
}
