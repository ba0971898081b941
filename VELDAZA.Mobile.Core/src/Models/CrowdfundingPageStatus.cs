/*
 * Lifecycle states of a crowdfunding page; Preview is zero, so it is the default.
 */
namespace VELDAZA.Mobile.Core.Models
{
	public enum CrowdfundingPageStatus
	{
		Preview,
		PendingApproval,
		Approved,
		Declined,
		Active,
		FullyFunded,
		TargetNotReached,
		ReportGenerated,
		Abandoned,
		Cancelled,
		Lead,
		AutoApproved
	}
}
