/*
 * Data for a charity and its suggested donation amounts. LargeLogoUrl normalises when it is read:
 * a value starting with "//" comes back with "http:" in front. Null, empty and other values come
 * back unchanged, and the stored field keeps exactly what was assigned.
 */
using System.Collections.Generic;

namespace VELDAZA.Mobile.Core
{
    public class Cause
    {
	    string _largeLogoUrl;

        public string Name { get; set; }
        public string CharityId { get; set; }
        public string Url { get; set; }
        public string LargeLogoUrl
        {
            get
            {
                if(!string.IsNullOrEmpty(_largeLogoUrl) && this._largeLogoUrl.StartsWith("//"))
                {
                    return string.Format("http:{0}", this._largeLogoUrl);
                }
                return this._largeLogoUrl;
            }
            set
            {
                this._largeLogoUrl = value;
            }
        }
        public string SmallLogoUrl { get; set; }
        public string What { get; set; }
        public string Why { get; set; }
        public string Description { get; set; }
        public List<DonationPrompt> DonationPrompts { get; set; }
    }

    /// <summary>
    /// DonationPrompt is a struct, so an item read from the DonationPrompts list is a copy.
    /// Changing that copy does not change the list entry.
    /// </summary>
    public struct DonationPrompt
    {
        public double Amount { get; set; }
        public string Impact { get; set; }
        public string Segment { get; set; }
    }
}
