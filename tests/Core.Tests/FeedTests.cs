/*
 * Tests the home feed view model against the harness's server: loading and refreshing the feed,
 * paging through it, the sign-on token it raises, and the commands on its prompt cards.
 * LoadHomeAsync is the shared entry, and it waits for the first page. One test answers the feed
 * request itself through h.Answer, so that it controls the page sizes and makes one request fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Core.Tests.Harness;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.ViewModels.Feed;
using VELDAZA.Mobile.Core.ViewModels.PageCreation;
using VELDAZA.Mobile.Core.ViewModels.Tabs;
using Xunit;

namespace Core.Tests
{
    /// <summary>The home feed through HomeViewModel, as HomeView and TabbedHomeView use it.</summary>
    public class FeedTests
    {
        /// <summary>
        /// Subscribes to HandleLoginToken before the wait, so an event raised during the first load
        /// is not missed. It returns once the feed holds cards and is no longer loading.
        /// </summary>
        private static async Task<HomeViewModel> LoadHomeAsync(CoreHarness h, List<LoginTokenEventArgs> tokens = null)
        {
            var home = h.Load<HomeViewModel>();
            if (tokens != null)
                home.HandleLoginToken += (s, e) => tokens.Add(e);
            await CoreHarness.WaitUntil(() => home.FeedActivities?.Count > 0 && !home.IsLoadingFeed);
            return home;
        }

        [Fact]
        public async Task TheFeedShowsTheServersCardsAndARefreshKeepsThem()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var home = await LoadHomeAsync(h);
            // The count is taken before the refresh to show that a refresh replaces the cards and
            // does not append to them. With every card on the first page, no further page is
            // offered.
            var count = home.ItemsSource.Count;
            Assert.Contains(home.ItemsSource, i => i is FundraisingActivityViewModel);
            Assert.Contains(home.ItemsSource, i => i is CrowdFundingActivityViewModel);

            home.RefreshFeedCommand.Execute(null);
            await CoreHarness.WaitUntil(() => !home.IsLoadingFeed);

            Assert.Equal(count, home.ItemsSource.Count);
            Assert.False(home.AdditionalFeedItemsAvailable);
        }

        [Fact]
        public async Task LoadingMoreShowsTheNextPageInTheListAndAFailedPageIsAskedForAgain()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var skips = new List<int>();
            h.Answer = async context =>
            {
                // Returns false for any other path, and true once it has set the response for the
                // feed.
                if (context.Request.Path != "/v1/feed")
                    return false;
                var skip = int.Parse(context.Request.Query["skip"]);
                // Only requests for a later page are recorded, and the first of them gets a 500 so
                // that the retry can be checked.
                if (skip > 0)
                {
                    skips.Add(skip);
                    // The first request for a further page fails.
                    if (skips.Count == 1)
                    {
                        context.Response.StatusCode = 500;
                        return true;
                    }
                }
                // Serves at most 30 cards, starting at skip, out of 35 in all: skip 0 gives cards
                // 0 to 29 and skip 30 gives cards 30 to 34. Card i is dated i hours ago, so later
                // cards are older.
                var cards = Enumerable.Range(skip, Math.Min(30, 35 - skip)).Select(i => new
                {
                    ActivityType = "FRP", ActivityDate = DateTime.UtcNow.AddHours(-i), CardId = "c" + i,
                    Page = new { PageId = "4003", Title = "Card " + i, Url = "tom-cycles", Images = new string[0], Creator = new { FirstName = "Tom" } },
                    Cause = new { Name = "Hope Cancer Trust", CharityId = "2002" }
                });
                await context.Response.WriteAsync(JsonConvert.SerializeObject(new { Activities = cards, TotalCount = 35 }));
                return true;
            };
            var home = await LoadHomeAsync(h);
            var raised = new List<string>();
            var loads = 0;
            home.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            home.StopAnimatingLoadingMoreActivityIndicator += (s, e) => loads++;

            // Each load-more ends with the stop-animating event, which loads counts. The first
            // load hits the 500 and the second asks again with the same skip of 30, so the
            // recorded skips are 30 twice and the list ends with all 35 cards.
            home.LoadMoreFeedItems.Execute(null);
            await CoreHarness.WaitUntil(() => loads == 1);
            home.LoadMoreFeedItems.Execute(null);
            await CoreHarness.WaitUntil(() => loads == 2);

            Assert.Equal(new[] { 30, 30 }, skips);
            // Adding the page must raise a change for ItemsSource, so that a list bound to it
            // updates.
            Assert.Contains(nameof(home.ItemsSource), raised);
            Assert.Equal(35, home.ItemsSource.OfType<FundraisingActivityViewModel>().Count());
        }

        [Fact]
        public async Task TheHomeTabHandsOnTheWebsitesSignOnToken()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var tokens = new List<LoginTokenEventArgs>();
            await LoadHomeAsync(h, tokens);
            // After the feed loads, exactly one token event is expected, and it carries both a
            // token and the website root.
            await CoreHarness.WaitUntil(() => tokens.Count == 1);
            Assert.False(string.IsNullOrEmpty(tokens[0].Token));
            Assert.False(string.IsNullOrEmpty(tokens[0].JgWebsiteRoot));
        }

        [Fact]
        public async Task TheCreatePagePromptOpensPageCreationOnTheWebsite()
        {
            using var h = await CoreHarness.StartAsync();
            // Signs in with the second seeded account, whose feed offers the create-page prompt.
            await h.SignInAsync("tom.smith@example.com", "Secret123");
            var home = await LoadHomeAsync(h);

            home.PromptToCreatePageViewModel.CreatePageCommand.Execute(null);
            var creation = (CreateFundraisingPageViewModel)h.Load(h.Dispatcher.Shown.Last());
            // Page creation opens at the site's start-fundraising address. Reporting a created
            // page's short name then shows a request with that name as its pageShortName
            // parameter.
            Assert.EndsWith("/startfundraising", creation.PageCreationUrl);

            creation.ShowCreatedPage.Execute("toms-new-page");
            Assert.Equal("toms-new-page", h.Dispatcher.Shown.Last().ParameterValues["pageShortName"]);
        }

        [Fact]
        public async Task TheEmptyFeedsCallToActionShowsSearchResultsOnTheSearchTab()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var home = await LoadHomeAsync(h);

            home.EmptyProfileCallToAction.Execute(null);
            // The call to action navigates asynchronously, so the test waits for a shown request;
            // the search it opens already holds results.
            await CoreHarness.WaitUntil(() => h.Dispatcher.Shown.Count > 0);

            var search = (SearchViewModel)h.Load(h.Dispatcher.Shown.Last());
            Assert.NotEmpty(search.SearchGroups.SelectMany(g => g.Results));
        }

        [Fact]
        public async Task TheFacebookCardLinksTheAccountAndFacebookSignsInFromThen()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync("tom.smith@example.com", "Secret123");
            var home = await LoadHomeAsync(h);
            // The Facebook card appears only when the feed calls for it. Signing in through the
            // harness's Facebook first gives the connect command an identity to link.
            await CoreHarness.WaitUntil(() => home.ShowFacebookConnect);
            h.Facebook.SignIn("tom.smith@example.com", "20002", "tom-facebook-token");

            home.ConnectWithFacebookViewModel.ConnectToFacebookCommand.Execute(null);

            // The success toast marks the link as done, and after it the account's types include
            // Facebook.
            await CoreHarness.WaitUntil(() => h.Ui.Toasts.Contains("All sorted!"));
            var account = await h.Resolve<IAccountService>().GetAccountAsync();
            Assert.Contains("Facebook", account.Data.AccountTypes);
        }
    }
}
