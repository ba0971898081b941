/*
 * Origins of a donation, from sponsorship to manual entry; Unknown is the zero default.
 */
namespace VELDAZA.Mobile.Core.Models
{
	public enum DonationSource
	{
		Unknown,
		SponsorshipDonations,
		SponsoredDonationCampaign,
		Sms,
		DirectDonations,
		DirectDonationCampaign,
		Crowdfunding,
		PersonalFundraisingPageManuallyAdded,
		ManuallyAdded,
		Other
	}
}
