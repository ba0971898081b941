/*
 * Formats an AmountWithCurrency for display as its currency symbol followed by the amount. The
 * binding parameter serves as the numeric format string, with two decimals by default. For
 * example, symbol "£" and amount 5 give "£5.00" by default, or "£5" with parameter "F0".
 */
using System;
using System.Globalization;
using VELDAZA.Mobile.Core.Models;
using MvvmCross.Platform.Converters;

namespace VELDAZA.Mobile.Core.Converters
{
    public class AmountWithCurrencyConverter : MvxValueConverter<AmountWithCurrency>
    {
        protected override object Convert(AmountWithCurrency value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null amount stays null rather than becoming an empty string.
            if (value == null)
                return null;

            if (parameter == null)
                return string.Format("{0}{1}", value.CurrencySymbol, value.Amount.ToString("F2"));
            return string.Format("{0}{1}", value.CurrencySymbol, value.Amount.ToString(parameter.ToString()));
        }
    }
}
