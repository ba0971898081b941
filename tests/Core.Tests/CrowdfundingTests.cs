/*
 * Signs in and opens a crowdfunding project by its short name, then waits for its activities. It
 * checks that the items list holds donation or update entries and that donating opens a donate URL
 * carrying the short name.
 */
using System.Linq;
using System.Threading.Tasks;
using Core.Tests.Harness;
using VELDAZA.Mobile.Core.ViewModels.Crowdfunding;
using Xunit;

namespace Core.Tests
{
    /// <summary>A crowdfunding project through CrowdfundingViewModel, as CrowdfundingView and its adapter use it.</summary>
    public class CrowdfundingTests
    {
        [Fact]
        public async Task TheProjectShowsItsDetailsAndActivitiesAndDonatingOpensItsDonationLink()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var project = h.Load<CrowdfundingViewModel>(new { projectShortName = "school-garden" });
            // While the list is still null, ?.Count > 0 is false, so the wait keeps going through
            // both not loaded and empty.
            await CoreHarness.WaitUntil(() => project.CrowdFundingPageActivities?.Count > 0);

            Assert.True(project.IsActivePage);
            Assert.Contains(project.ItemsSource, i => i is CrowdfundingDonationItemViewModel || i is CrowdfundingUpdateItemViewModel);

            project.DonateCommand.Execute(null);
            await CoreHarness.WaitUntil(() => h.Platform.OpenedUrls.Count > 0);
            Assert.Contains("/v1/crowdfundingpage/donate/pageid/school-garden", h.Platform.OpenedUrls.Last());
        }
    }
}
