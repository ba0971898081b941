/*
 * Plain data holder for one story section: its title, its detail text and whether it is shown
 * collapsed.
 */
namespace VELDAZA.Mobile.Core.ViewModels.Crowdfunding
{
    public class CrowdfundingPageStoryDetailViewModel
    {
        public string Title { get; set; }
        public bool IsCollapsed { get; set; }
        public string Details { get; set; }
    }
}
