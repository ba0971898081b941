/*
 * Holds only a settable reference to the parent CrowdfundingViewModel for a donation header item.
 */
using MvvmCross.Core.ViewModels;

namespace VELDAZA.Mobile.Core.ViewModels.Crowdfunding
{
    public class CrowdfundingDonationHeaderItemViewModel : MvxViewModel
    {
        public CrowdfundingViewModel CrowdfundingViewModel { get; set; }
    }
}
