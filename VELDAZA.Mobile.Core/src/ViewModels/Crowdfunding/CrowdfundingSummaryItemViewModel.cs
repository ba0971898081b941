/*
 * Holds only a settable reference to the parent CrowdfundingViewModel for a summary item.
 */
using MvvmCross.Core.ViewModels;

namespace VELDAZA.Mobile.Core.ViewModels.Crowdfunding
{
    public class CrowdfundingSummaryItemViewModel : MvxViewModel
    {
        public CrowdfundingViewModel CrowdfundingViewModel { get; set; }
    }
}
