/*
 * Holds only a settable reference to the parent CrowdfundingViewModel for a header item, with no
 * logic of its own.
 */
using VELDAZA.Mobile.Core.Models;
using MvvmCross.Core.ViewModels;
using Newtonsoft.Json;

namespace VELDAZA.Mobile.Core.ViewModels.Crowdfunding
{
    public class CrowdfundingHeaderItemViewModel : MvxViewModel
    {
        public CrowdfundingViewModel CrowdfundingViewModel { get; set; }
    }
}
