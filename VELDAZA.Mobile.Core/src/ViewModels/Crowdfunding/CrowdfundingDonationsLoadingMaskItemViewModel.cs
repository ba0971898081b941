/*
 * Holds only a settable reference to the parent CrowdfundingViewModel for the donations
 * loading-mask item.
 */
using MvvmCross.Core.ViewModels;

namespace VELDAZA.Mobile.Core.ViewModels.Crowdfunding
{
    public class CrowdfundingDonationsLoadingMaskItemViewModel : MvxViewModel
    {
        public CrowdfundingViewModel CrowdfundingViewModel { get; set; }
    }
}
