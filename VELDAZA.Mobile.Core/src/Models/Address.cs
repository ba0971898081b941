/*
 * Holds a postal address split into six optional parts and formats it as one comma-separated line
 * through ToString.
 */
using Newtonsoft.Json;

namespace VELDAZA.Mobile.Core.Models
{
    public class Address
    {
        public string Line1 { get; set; }
        public string Line2 { get; set; }
        public string TownOrCity { get; set; }
        public string CountyOrState { get; set; }
        public string Country { get; set; }
        public string PostcodeOrZipcode { get; set; }

        /// <summary>
        /// Starts from Line1 as given and appends each later part in declaration order, with ", "
        /// before it, only when that part is non-empty; Line1 "1 High St", TownOrCity "Leeds" and
        /// an empty Country give "1 High St, Leeds". If Line1 is null and every other part is
        /// empty, the result is null.
        /// </summary>
        public override string ToString()
        {
            var addressString = Line1;

            if (!string.IsNullOrEmpty(Line2))
                addressString += ", " + Line2;

            if (!string.IsNullOrEmpty(TownOrCity))
                addressString += ", " + TownOrCity;

            if (!string.IsNullOrEmpty(CountyOrState))
                addressString += ", " + CountyOrState;

            if (!string.IsNullOrEmpty(Country))
                addressString += ", " + Country;

            if (!string.IsNullOrEmpty(PostcodeOrZipcode))
                addressString += ", " + PostcodeOrZipcode;

            return addressString;
        }
    }
}
