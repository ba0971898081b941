/*
 * Turns an optional gift-aid amount into a label such as "+ £2.50 gift aid". The en-GB culture
 * fixes the pound sign and two decimals whatever the binding culture, and a missing value gives
 * null.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace VELDAZA.Mobile.Core.Converters
{
    public class GiftAidConverter : MvxValueConverter<decimal?>
    {
        protected override object Convert(decimal? value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!value.HasValue) return null;
            var formattedValue = value.Value.ToString("C2", new CultureInfo("en-GB"));
            return string.Format("+ {0} gift aid", formattedValue);
        }
    }
}
