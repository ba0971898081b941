/*
 * Holds only a settable reference to the parent CrowdfundingViewModel for a footer item.
 */
using MvvmCross.Core.ViewModels;

namespace VELDAZA.Mobile.Core.ViewModels.Crowdfunding
{
    public class CrowdfundingFooterItemViewModel : MvxViewModel
    {
        public CrowdfundingViewModel CrowdfundingViewModel { get; set; }
    }
}
