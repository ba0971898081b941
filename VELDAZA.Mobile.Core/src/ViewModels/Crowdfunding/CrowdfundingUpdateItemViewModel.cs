/*
 * Wraps a single CrowdfundingActivity so an update row has one object to bind to.
 */
using VELDAZA.Mobile.Core.Models;
using MvvmCross.Core.ViewModels;

namespace VELDAZA.Mobile.Core.ViewModels.Crowdfunding
{
    public class CrowdfundingUpdateItemViewModel : MvxViewModel
    {
        public CrowdfundingActivity CrowdfundingActivity { get; set; }
    }
}
