/*
 * Kinds of content that can be shared, including a vote; CharityPage is zero.
 */
namespace VELDAZA.Mobile.Core.Models
{
	public enum ShareType
	{
		CharityPage,
		OwnFundraisingPage,
		SupportedFundraisingPage,
		CampaignPage,
		CrowdFundingPage,
		Vote
	}
}
