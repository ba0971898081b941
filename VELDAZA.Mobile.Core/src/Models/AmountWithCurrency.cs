/*
 * Decimal amount paired with a currency symbol and code, shown as the symbol followed by the
 * grouped amount.
 */
namespace VELDAZA.Mobile.Core.Models
{
    public class AmountWithCurrency
    {
        public decimal Amount { get; set; }
        public string CurrencySymbol { get; set; }
        public string CurrencyCode { get; set; }
        public AmountWithCurrency()
        {

        }

        public AmountWithCurrency(decimal amount, string currencySymbol)
        {
            CurrencySymbol = currencySymbol;
            Amount = amount;
        }
        public override string ToString()
        {
            // The "#,#.##" format drops trailing zeros and prints nothing for zero, e.g. 1234.5
            // with "$" gives "$1,234.5" and 0 gives just "$".
            return string.Format("{0}{1}", CurrencySymbol, Amount.ToString("#,#.##"));
        }
    }
}
