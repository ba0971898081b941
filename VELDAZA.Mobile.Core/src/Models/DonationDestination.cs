/*
 * Where a donation goes; Fundraiser is zero, the default value.
 */
namespace VELDAZA.Mobile.Core.Models
{
	public enum DonationDestination
	{
		Fundraiser,
		Charity,
		Campaign,
		Crowdfunding
	}
}
