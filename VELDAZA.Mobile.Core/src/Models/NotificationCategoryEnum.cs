/*
 * Notification categories with fixed values zero to five; All is zero.
 */
namespace VELDAZA.Mobile.Core.Models
{
	public enum NotificationCategoryEnum 
	{
		All  = 0,
		LoggedIn = 1,
		HintsTipsAndNewsFromBraneNo = 2,
		Donations = 3,
		Social_TakePartInAnEvent = 4,
		Milestones = 5
	}
}
