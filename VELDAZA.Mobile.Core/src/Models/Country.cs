/*
 * Pairs a country code with its display name.
 */
namespace VELDAZA.Mobile.Core.Models
{
    public class Country
    {
        public string CountryCode { get; set; }

        public string Name { get; set; }
    }
}
