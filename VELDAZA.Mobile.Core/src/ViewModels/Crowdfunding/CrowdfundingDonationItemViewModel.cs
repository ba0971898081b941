/*
 * Wraps a single CrowdfundingActivity so a donation row has one object to bind to.
 */
using VELDAZA.Mobile.Core.Models;
using MvvmCross.Core.ViewModels;

namespace VELDAZA.Mobile.Core.ViewModels.Crowdfunding
{
    public class CrowdfundingDonationItemViewModel : MvxViewModel
    {
        public CrowdfundingActivity CrowdfundingActivity { get; set; }
    }
}
