/*
 * Checks that a campaign request built from a path that starts with the charity segment opens a
 * campaign view model whose page URL ends with that path. The sharing title comes later from the
 * server, so the test polls until it appears.
 */
using System.Threading.Tasks;
using Core.Tests.Harness;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.ViewModels;
using Xunit;

namespace Core.Tests
{
    /// <summary>A campaign opened from an address in the form that starts with the charity segment.</summary>
    public class CampaignTests
    {
        [Fact]
        public async Task AnAddressThatStartsWithTheCharitySegmentOpensTheCampaign()
        {
            using var h = await CoreHarness.StartAsync();
            var campaign = (CampaignViewModel)h.Load(MvxViewModelRequestFactory.GetCampaignRequest("charity/riverside-rescue/winter-shelter", null));

            Assert.EndsWith("/charity/riverside-rescue/winter-shelter", campaign.CampaignPageUrl);
            await CoreHarness.WaitUntil(() => campaign.GetPageSharingDetails(SharingProvider.Twitter).Title == "Winter Shelter Appeal");
        }
    }
}
