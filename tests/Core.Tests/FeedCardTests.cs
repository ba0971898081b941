/*
 * Signs in, waits until the home feed holds a campaign card, and runs that card's command. It then
 * loads the request the dispatcher showed last and checks the campaign page it opens.
 */
using System.Linq;
using System.Threading.Tasks;
using Core.Tests.Harness;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.ViewModels;
using VELDAZA.Mobile.Core.ViewModels.Feed;
using VELDAZA.Mobile.Core.ViewModels.Tabs;
using Xunit;

namespace Core.Tests
{
    /// <summary>A feed card hands the page it opens the values that page's Init takes.</summary>
    public class FeedCardTests
    {
        [Fact]
        public async Task ACampaignCardOpensItsCampaign()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var home = h.Load<HomeViewModel>();
            await CoreHarness.WaitUntil(() => home.FeedActivities?.OfType<CampaignActivityViewModel>().Any() == true);

            home.FeedActivities.OfType<CampaignActivityViewModel>().First().ShowCampaign.Execute(null);

            var campaign = (CampaignViewModel)h.Load(h.Dispatcher.Shown.Last());
            Assert.EndsWith("/charity/riverside-rescue/winter-shelter", campaign.CampaignPageUrl);
            // The sharing details fill in asynchronously, so the content is checked only once the
            // title is set; it names the campaign and its charity, followed by more text.
            await CoreHarness.WaitUntil(() => campaign.GetPageSharingDetails(SharingProvider.Email).Title != null);
            Assert.Contains("Winter Shelter Appeal by Riverside Animal Rescue on", campaign.GetPageSharingDetails(SharingProvider.Email).Content);
        }
    }
}
