/*
 * Value types for donation privacy flags and for result paging metadata.
 */
using System;

namespace VELDAZA.Mobile.Core
{
    public class DonationPrivacySettings
    {
		const string Private = "private";

		public string AnonymousSD { get; set; }
        public string IdentityPrivacy { get; set; }
        public string MessagePrivacy { get; set; }
        public string AmountPrivacy { get; set; }

		/// <summary>
		/// Both flags compare against "private" ignoring case, so "Private" counts. A null value
		/// compares as unequal without throwing, so it reads as false.
		/// </summary>
		public bool DonationIsAnonymous { get { return String.Compare(AnonymousSD, Private, StringComparison.OrdinalIgnoreCase) == 0; } }
		public bool AmountIsPrivate { get { return String.Compare(AmountPrivacy, Private, StringComparison.OrdinalIgnoreCase) == 0; } }
	}

    /// <summary>
    /// Counts are kept exactly as received; nothing here checks that page numbers, sizes and totals
    /// agree.
    /// </summary>
    public class Pagination
    {
        public int PageNumber { get; set; }
        public int PageSizeRequested { get; set; }
        public int PageSizeReturned { get; set; }
        public int TotalPages { get; set; }
        public int TotalResults { get; set; }
    }
}
