/*
 * Feed-side record of one donation, holding the donor, the amounts, the privacy settings and the
 * donor's message.
 */
using System;
using System.Collections.Generic;
using VELDAZA.Mobile.Core.Models.Feed;

namespace VELDAZA.Mobile.Core
{
    public class FeedDonation
    {
        public string DonationDate { get; set; }
        public string DonatorPrivacy { get; set; }
        public DonationPrivacySettings DonationPrivacySettings { get; set; }
        /// <summary>
        /// Compares the donor's Guid with the given one. Donator must be set, since a null Donator
        /// throws here.
        /// </summary>
        public bool IsOwnDonation(Guid currentUserGuid)
        {
            return Donator.UserGuid.Equals(currentUserGuid);
        }
        public Donator Donator { get; set; }
        public List<DonationAmount> DonationAmount { get; set; }
        public string DonorMessage { get; set; }

        /// <summary>
        /// Wraps a non-empty message in double quotes, so Go on! becomes "Go on!". It yields null,
        /// not an empty string, when there is no message.
        /// </summary>
        public string QuotedDonorMessage
        {
            get { 
                if (!String.IsNullOrEmpty(DonorMessage)) return "\"" + DonorMessage + "\""; else return null;
            }
        }

        public decimal? GiftAidAmount { get; set; }
        public decimal? TotalAmountWithGiftAid { get; set; }
    }
}
