/*
 * Groups for search results; Other is zero, the default group.
 */
namespace VELDAZA.Mobile.Core.Models
{
	public enum SearchGroupType
	{
		Other,
		Charity,
		Fundraising,
		Crowdfunding,
		GlobalProject,
		Campaign
	}
}
