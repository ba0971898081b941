/*
 * Describes a currency by its code, symbol and description text.
 */
namespace VELDAZA.Mobile.Core.Models
{
    public class Currency
    {
        public string CurrencyCode { get; set; }

        public string CurrencySymbol { get; set; }
        public string Description { get; set; }
    }
}
