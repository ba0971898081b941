/*
 * Two crowdfunding activity kinds; Pledge is zero, so it is the default.
 */
namespace VELDAZA.Mobile.Core.Models
{
	public enum CrowdfundingActivityType
	{
		Pledge,
		Update
	}
}
