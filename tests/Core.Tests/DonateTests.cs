/*
 * Checks that both donate commands hand the platform a URL. For a fundraising page the URL carries
 * the page id plus an encoded exit URL and a reference; for a crowdfunding project it carries the
 * Id the loaded page reports.
 */
using System.Linq;
using System.Threading.Tasks;
using Core.Tests.Harness;
using VELDAZA.Mobile.Core.ViewModels.Crowdfunding;
using Xunit;

namespace Core.Tests
{
    /// <summary>Donating opens the page's donation link in the browser.</summary>
    public class DonateTests
    {
        [Fact]
        public async Task DonatingToAFundraisingPageOpensItsDonationLink()
        {
            using var h = await CoreHarness.StartAsync();
            var page = await Fundraising.OpenAsync(h, "tom-cycles");

            page.DonateCommand.Execute(null);
            await CoreHarness.WaitUntil(() => h.Platform.OpenedUrls.Any());

            Assert.Contains("/v1/fundraisingpage/donate/pageid/4003?exitUrl=app%3A%2F%2FFundraiser&reference=app", h.Platform.OpenedUrls.Single());
        }

        [Fact]
        public async Task DonatingToACrowdfundingProjectOpensItsDonationLink()
        {
            using var h = await CoreHarness.StartAsync();
            var vm = h.Load<CrowdfundingViewModel>(new { projectShortName = "school-garden" });
            await CoreHarness.WaitUntil(() => vm.CrowdfundingPage != null);

            vm.DonateCommand.Execute(null);
            await CoreHarness.WaitUntil(() => h.Platform.OpenedUrls.Any());

            // CrowdfundingTests checks this path against the short name; here the expected path is
            // built from the page's Id.
            Assert.Contains("/v1/crowdfundingpage/donate/pageid/" + vm.CrowdfundingPage.Id, h.Platform.OpenedUrls.Single());
        }
    }
}
