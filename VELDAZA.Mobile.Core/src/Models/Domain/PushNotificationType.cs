/*
 * Push notification kinds. None is an alias of Unknown, so both share the zero value and compare
 * equal.
 */
namespace VELDAZA.Mobile.Core.Models.Domain
{
    public enum PushNotificationType
    {
        Unknown,
        FundraisingDonation,
        CrowdfundingDonation,
        Fundraising,
        Crowdfunding,
        Campaign,
        OwnFundraising,
        OwnCrowdfunding,
        None = Unknown
    }
}
