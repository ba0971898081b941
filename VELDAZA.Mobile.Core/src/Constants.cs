/*
 * Declares numeric string identifiers, each named for a tracking case, with no behaviour of its
 * own. As consts, they are copied into any code that uses them, so a changed value reaches another
 * assembly only after that assembly is rebuilt. No two constants share a value, and the values do
 * not follow the order of the names.
 */
namespace VELDAZA.Mobile.Core
{
    public class Constants
    {
        /// <summary>
        /// These are stored as text, so consumers compare them as strings: "6" does not equal "06".
        /// </summary>
        public const string DonationUrlTrackingId = "6";

        /// <summary>
        /// The page-sharing group otherwise lies between 12 and 30, with gaps, but its Facebook
        /// Messenger values 54 to 56 sit apart from it.
        /// </summary>
        public const string SharingSupportedFundraisingPageFacebookTrackingId = "12";
        public const string SharingOwnedFundraisingPageFacebookTrackingId = "13";
        public const string SharingCharityPageFacebookTrackingId = "14";
        public const string SharingSupportedFundraisingPageFacebookMessengerTrackingId = "54";
        public const string SharingOwnedFundraisingPageFacebookMessengerTrackingId = "55";
        public const string SharingCharityPageFacebookMessengerTrackingId = "56";
        public const string SharingSupportedFundraisingPageTwitterTrackingId = "19";
        public const string SharingOwnedFundraisingPageTwitterTrackingId = "20";
        public const string SharingSupportedFundraisingPageMessageTrackingId = "23";
        public const string SharingOwnedFundraisingPageMessageTrackingId = "26";
        public const string SharingSupportedFundraisingPageEmailTrackingId = "22";
        public const string SharingOwnedFundraisingPageEmailTrackingId = "25";
        public const string SharingSupportedFundraisingPageWhatsappTrackingId = "24";
        public const string SharingOwnedFundraisingPageWhatsappTrackingId = "27";
        public const string SharingCharityPageTwitterTrackingId = "18";
        public const string SharingCharityPageMessageTrackingId = "29";
        public const string SharingCharityPageEmailTrackingId = "28";
        public const string SharingCharityPageWhatsappTrackingId = "30";

        /// <summary>
        /// This block is contiguous. It runs 60 to 65 for the owner's page and 66 to 71 for the
        /// supporter's, with the channels in the same order each time.
        /// </summary>
        public const string SharingOwnCrowdFundingPageTwitterTrackingId = "60";
        public const string SharingOwnCrowdFundingPageSmsTrackingId = "61";
        public const string SharingOwnCrowdFundingPageWhatsAppTrackingId = "62";
        public const string SharingOwnCrowdFundingPageEmailTrackingId = "63";
        public const string SharingOwnCrowdFundingPageFacebookMessengerTrackingId = "64";
        public const string SharingOwnCrowdFundingPageFacebookTrackingId = "65";
        public const string SharingSupporterCrowdFundingPageTwitterTrackingId = "66";
        public const string SharingSupporterCrowdFundingPageSmsTrackingId = "67";
        public const string SharingSupporterCrowdFundingPageWhatsAppTrackingId = "68";
        public const string SharingSupporterCrowdFundingPageEmailTrackingId = "69";
        public const string SharingSupporterCrowdFundingPageFacebookMessengerTrackingId = "70";
        public const string SharingSupporterCrowdFundingPageFacebookTrackingId = "71";

        /// <summary>
        /// The donation-sharing groups below use 72 to 87 across four page kinds. Twitter and
        /// WhatsApp take 72 to 79 in pairs, Facebook takes 80 and 82 to 84, and Facebook Messenger
        /// takes 81 and 85 to 87.
        /// </summary>
        public const string SharingFundraisingPageDonationFacebookTrackingId = "80";
        public const string SharingFundraisingPageDonationFacebookMessengerTrackingId = "81";
        public const string SharingFundraisingPageDonationTwitterTrackingId = "72";
        public const string SharingFundraisingPageDonationWhatsappTrackingId = "73";

        public const string SharingCharityPageDonationFacebookTrackingId = "82";
        public const string SharingCharityPageDonationFacebookMessengerTrackingId = "85";
        public const string SharingCharityPageDonationTwitterTrackingId = "74";
        public const string SharingCharityPageDonationWhatsappTrackingId = "75";

        public const string SharingCrowdFundingPageDonationFacebookTrackingId = "83";
        public const string SharingCrowdFundingPageDonationFacebookMessengerTrackingId = "86";
        public const string SharingCrowdFundingPageDonationTwitterTrackingId = "76";
        public const string SharingCrowdFundingPageDonationWhatsAppTrackingId = "77";

        public const string SharingCampaignPageDonationFacebookTrackingId = "84";
        public const string SharingCampaignPageDonationFacebookMessengerTrackingId = "87";
        public const string SharingCampaignPageDonationTwitterTrackingId = "78";
        public const string SharingCampaignPageDonationWhatsappTrackingId = "79";

    }
}
