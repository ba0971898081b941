/*
 * Kinds of deep link target; Unknown is the zero default.
 */
namespace VELDAZA.Mobile.Core.Extensions
{
	public enum DeepLinkType
	{
		Unknown = 0,
		Fundraising,
		Crowdfunding,
		Charity,
		Campaign
	}
}
