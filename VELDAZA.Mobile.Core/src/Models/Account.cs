/*
 * Holds a user's account profile and donation and raising totals, plus a small key/value type for
 * profile image links. The constructor gives a non-null address and an empty list of account
 * types, and the primary image link is picked from the image list by key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VELDAZA.Mobile.Core.Models
{
    public class Account
    {
        public Account()
        {
            Address = new Address();
            AccountTypes = new string[0];
        }
        public string Email { get; set; }

        public int ActivePageCount { get; set; }

        public int CompletedPagesCount { get; set; }

        public decimal TotalDonated { get; set; }

        public decimal TotalRaised { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// Always joins with one space, so a missing part leaves a stray space, e.g. FirstName
        /// "Ann" and a null LastName give "Ann ".
        /// </summary>
        public string FullName { get { return string.Format("{0} {1}", FirstName, LastName); } }

        public Address Address { get; set; }

        public DateTime? JoinDate { get; set; }

        public Guid UserId { get; set; }

        public long AccountId { get; set; }

        public IEnumerable<string> AccountTypes { get; set; }

        public string PrimaryProfileImageUrl
        {
            get
            {
                // A null image list gives an empty string, but a list without the face-size entry
                // gives null, so callers can get either empty result.
                if (ProfileImageUrls == null) return string.Empty;
                // Only the first entry whose key equals "Size150x150Face" exactly, case included,
                // is used.
                var primaryImage = ProfileImageUrls.FirstOrDefault(pic => pic.Key == "Size150x150Face");
                if (primaryImage != null) return primaryImage.Value;
                return null;
            }
        }

        public byte[] PrimaryProfileImageBytes { get; set; }

        public List<ProfileImageUrl> ProfileImageUrls { get; set; }

        public AmountWithCurrency TotalDonatedWithCurrency { get; set; }
        public AmountWithCurrency TotalRaisedWithCurrency { get; set; }

        public List<AmountWithCurrency> DonationTotalsInSupportedCurrencies { get; set; }

        public List<AmountWithCurrency> RaisedTotalsInSupportedCurrencies { get; set; }
    }

    public class ProfileImageUrl
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
