/*
 * Holds only a settable reference to the parent CrowdfundingViewModel for a story item.
 */
using MvvmCross.Core.ViewModels;

namespace VELDAZA.Mobile.Core.ViewModels.Crowdfunding
{
    public class CrowdfundingStoryItemViewModel : MvxViewModel
    {
        public CrowdfundingViewModel CrowdfundingViewModel { get; set; }
    }
}
