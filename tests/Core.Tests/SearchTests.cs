using System.Linq;
using System.Threading.Tasks;
using Core.Tests.Harness;
using VELDAZA.Mobile.Core.Messages.UI;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.ViewModels;
using VELDAZA.Mobile.Core.ViewModels.Tabs;
using Xunit;

namespace Core.Tests
{
    /// <summary>The search tab, as the tab host loads it and as the home screen hands it a term.</summary>
    public class SearchTests
    {
        [Fact]
        public async Task ASearchForASeededCharityFindsItAndOpensIt()
        {
            using var h = await CoreHarness.StartAsync();
            var vm = h.Load<SearchViewModel>();
            SearchCompletedEventArgs completed = null;
            vm.SearchCompleted += (s, e) => completed = e;

            vm.SearchTerm = "riverside";
            vm.SearchCommand.Execute("searchView");
            await CoreHarness.WaitUntil(() => completed != null);

            Assert.True(completed.Successful && completed.ResultsFound);
            var charity = vm.SearchGroups.Single(g => g.GroupType == SearchGroupType.Charity).Results.Single();
            Assert.Equal("Riverside Animal Rescue", charity.Name);
            Assert.Equal("We rescue animals to give every one a home", charity.Description);

            vm.ShowDetails.Execute(new ShowSearchItemDetails { Id = charity.Id.ToString(), Link = charity.PageLinkName, ItemType = SearchGroupType.Charity });
            var profile = (CharityProfileViewModel)h.Load(h.Dispatcher.Shown.Single());
            Assert.Equal(charity.Id, profile.CharityId);
        }

        [Fact]
        public async Task ACampaignResultOpensTheCampaign()
        {
            using var h = await CoreHarness.StartAsync();
            var vm = h.Load<SearchViewModel>(new { searchTerm = "winter" });
            await CoreHarness.WaitUntil(() => vm.SearchGroups.Any());
            var campaign = vm.SearchGroups.Single(g => g.GroupType == SearchGroupType.Campaign).Results.Single();

            vm.ShowDetails.Execute(new ShowSearchItemDetails { Id = campaign.Id.ToString(), Link = campaign.PageLinkName, ItemType = SearchGroupType.Campaign });

            var page = (CampaignViewModel)h.Load(h.Dispatcher.Shown.Single());
            Assert.EndsWith("/charity/riverside-rescue/winter-shelter", page.CampaignPageUrl);
        }

        [Fact]
        public async Task AGroupOpensOnItsOwnWithAllItsResults()
        {
            using var h = await CoreHarness.StartAsync();
            var vm = h.Load<SearchViewModel>(new { searchTerm = "a" });
            await CoreHarness.WaitUntil(() => vm.SearchGroups.Any());
            var fundraisers = vm.SearchGroups.Single(g => g.GroupType == SearchGroupType.Fundraising);

            vm.ShowAllResultsForGroup.Execute(fundraisers);
            await CoreHarness.WaitUntil(() => vm.SpecificSearchGroup != null);

            Assert.Equal(fundraisers.Total, vm.SpecificSearchGroup.Results.Count);
            Assert.Equal(0, vm.SpecificSearchGroup.Remaining);
            Assert.All(vm.SpecificSearchGroup.Results, r => Assert.Contains(r.PageLinkName, new[] { "jane-runs-london", "tom-cycles" }));
        }

        [Fact]
        public async Task TheHomeScreensTermAndResultsReachTheSearchTab()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var home = h.Load<HomeViewModel>();
            var shownBefore = h.Dispatcher.Shown.Count;

            home.SearchCommand.Execute("hope");
            var searchByTerm = (SearchViewModel)h.Load(h.Dispatcher.Shown.Last());
            await CoreHarness.WaitUntil(() => searchByTerm.SearchGroups.Any());
            Assert.Equal("hope", searchByTerm.SearchTerm);

            home.EmptyProfileCallToAction.Execute(null);
            await CoreHarness.WaitUntil(() => h.Dispatcher.Shown.Count == shownBefore + 2);
            var searchByResults = (SearchViewModel)h.Load(h.Dispatcher.Shown.Last());
            Assert.Contains(searchByResults.SearchGroups, g => g.GroupType == SearchGroupType.Charity && g.Results.Count == 2);
        }
    }
}
