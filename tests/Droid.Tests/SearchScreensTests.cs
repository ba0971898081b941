/*
 * Tests that open what the Search tab finds and check the resulting charity, crowdfunding and
 * no-result screens, plus the local search index the home screen fills. OpenFromSearchAsync
 * submits a query, polls the result rows for a given text, taps that row and waits until a
 * fragment of the requested type is the newest one on the home's fragment stack. The tests then
 * wait on list child counts, visibility or index contents.
 */
using System.Linq;
using System.Threading.Tasks;
using Android.Views;
using Android.Widget;
using Droid.Tests.Harness;
using MvvmCross.Platform;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Droid;
using VELDAZA.Mobile.Droid.Services;
using VELDAZA.Mobile.Droid.Views;
using Xunit;

namespace Droid.Tests
{
    /// <summary>What the Search tab finds opens, and the home fills the device's search index.</summary>
    public class SearchScreensTests
    {
        /// <summary>Signed in as Jane: the Search tab, the query submitted, the result named tapped; returns the fragment opened.</summary>
        private static async Task<T> OpenFromSearchAsync<T>(DroidHarness app, string query, string name) where T : Android.Support.V4.App.Fragment
        {
            var home = await app.WaitFor<TabbedHomeView>();
            app.Click(Resource.Id.menuSearch);
            VELDAZA.Mobile.Droid.SearchView search = null;
            // The search screen counts as shown once it is the last fragment the home's fragment
            // manager holds.
            await DroidHarness.WaitUntil(() => (search = home.SupportFragmentManager.Fragments.LastOrDefault() as VELDAZA.Mobile.Droid.SearchView) != null);
            // Passing true submits the query as well as setting it.
            search.View.FindViewById<Android.Widget.SearchView>(Resource.Id.search_input).SetQuery(query, true);
            var results = search.View.FindViewById<ListView>(Resource.Id.search_results);
            var row = -1;
            // The search uses -1 to mean not found, and it only scans the rows the list has laid
            // out as children. The wait ends once a row's texts contain the name.
            await DroidHarness.WaitUntil(() => (row = Enumerable.Range(0, results.ChildCount).FirstOrDefault(i => DroidHarness.Texts(results.GetChildAt(i)).Contains(name), -1)) >= 0);
            // The tapped row's position is passed as both the position and the id.
            results.PerformItemClick(results.GetChildAt(row), row, row);
            T opened = null;
            // The opened screen counts as shown once the newest fragment has the requested type,
            // so an earlier fragment is not returned.
            await DroidHarness.WaitUntil(() => (opened = home.SupportFragmentManager.Fragments.LastOrDefault() as T) != null);
            return opened;
        }

        [Fact]
        public async Task TheCharitysMyDonationsTabListsOnlyTheUsersOwnDonations()
        {
            using var app = DroidHarness.Start(DroidHarness.Email, DroidHarness.Password);
            var charity = await OpenFromSearchAsync<CharityProfileView>(app, "Riverside", "Riverside Animal Rescue");
            var latest = charity.View.FindViewById<ListView>(Resource.Id.charity_latest_donations);
            var mine = charity.View.FindViewById<ListView>(Resource.Id.charity_my_donations);
            // The charity's latest donations hold three rows before the tab is switched; the other
            // tab is expected to hold only one of them.
            await DroidHarness.WaitUntil(() => latest.ChildCount == 3);

            charity.View.FindViewById(Resource.Id.lbl_my_donations).PerformClick();

            await DroidHarness.WaitUntil(() => mine.ChildCount == 1);
            // Switching tabs shows one list and hides the other, rather than refilling a single
            // list.
            Assert.Equal(ViewStates.Visible, mine.Visibility);
            Assert.Equal(ViewStates.Gone, latest.Visibility);
        }

        [Fact]
        public async Task ACrowdfundingProjectHidesItsLoadingViewOnceLoaded()
        {
            using var app = DroidHarness.Start(DroidHarness.Email, DroidHarness.Password);
            var project = await OpenFromSearchAsync<CrowdfundingView>(app, "garden", "Raising funds to build a vegetable garden");
            var loading = project.View.FindViewById(Resource.Id.loadingContainer);
            await DroidHarness.WaitUntil(() => loading.Visibility == ViewStates.Gone);
        }

        [Fact]
        public async Task ASearchWithNoResultsShowsTheNoResultsText()
        {
            using var app = DroidHarness.Start(DroidHarness.Email, DroidHarness.Password);
            var home = await app.WaitFor<TabbedHomeView>();
            app.Click(Resource.Id.menuSearch);
            VELDAZA.Mobile.Droid.SearchView search = null;
            await DroidHarness.WaitUntil(() => (search = home.SupportFragmentManager.Fragments.LastOrDefault() as VELDAZA.Mobile.Droid.SearchView) != null);
            search.View.FindViewById<Android.Widget.SearchView>(Resource.Id.search_input).SetQuery("zzzz no such thing", true);
            await DroidHarness.WaitUntil(() => DroidHarness.Texts(search.View).Contains("No results found"));
        }

        [Fact]
        public async Task TheHomeFillsTheDeviceSearchIndexWithTheUsersFeedPagesAndDonations()
        {
            using var app = DroidHarness.Start(DroidHarness.Email, DroidHarness.Password);
            await app.WaitFor<TabbedHomeView>();
            // The concrete service is resolved so its Items can be read.
            var index = (LocalSearchIndexerService)Mvx.Resolve<ILocalSearchIndexerService>();
            // The wait ends only when every one of the three domains has at least one item; a
            // single domain filled early does not end it.
            await DroidHarness.WaitUntil(() => new[] { LocalSearchIndexDomains.FeedItems, LocalSearchIndexDomains.MyPagesItems, LocalSearchIndexDomains.MyFundaisingDonations }
                .All(domain => index.Items.Any(i => i.IndexDomain == domain)));
            Assert.Contains(index.Items, i => i.Title == "Jane runs London");
        }
    }
}
