/*
 * Tests of the fundraising page view model and the screens it leads to, built on one static helper
 * class. OpenAsync loads a page by short name through the harness and waits until Init has filled
 * every part that Loaded checks. Follow runs a tap, takes the single request the dispatcher
 * recorded after it and loads that view model the way the app's loader would. Tests chain these
 * steps: open a page, follow a command to the next screen, wait for its asynchronous data, then
 * assert on displayed strings, ownership, share details or the server's state.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Core.Tests.Harness;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.ViewModels;
using VELDAZA.Mobile.Core.ViewModels.Feed;
using VELDAZA.Mobile.Core.ViewModels.Fundraising;
using VELDAZA.Mobile.Core.ViewModels.Settings;
using Xunit;

namespace Core.Tests
{
    /// <summary>Opens fundraising pages and follows where they lead, as the app's loader does.</summary>
    internal static class Fundraising
    {
        /// <summary>
        /// The short name travels as an anonymous object, and Load turns its properties into Init
        /// values by name.
        /// </summary>
        public static async Task<FundraisingViewModel> OpenAsync(CoreHarness h, string shortName)
            => await Loaded(h.Load<FundraisingViewModel>(new { pageShortName = shortName }));

        /// <summary>Waits until Init has loaded the page, its ownership, donations, updates and currencies.</summary>
        public static async Task<FundraisingViewModel> Loaded(FundraisingViewModel page)
        {
            // OwnPage is nullable and only counts as loaded once it has a value, so a false for
            // another user's page is not confused with "not yet known".
            await CoreHarness.WaitUntil(() => page.FundraisingPage != null && page.OwnPage.HasValue && page.Donations != null && page.Updates != null && page.Currencies != null);
            return page;
        }

        /// <summary>Runs a tap that shows one view model, and loads that view model from the request.</summary>
        public static T Follow<T>(CoreHarness h, Action tap) where T : IMvxViewModel
        {
            // Counting before the tap means only requests caused by the tap are taken. Single then
            // fails the test when the tap showed none or more than one.
            var shown = h.Dispatcher.Shown.Count;
            tap();
            var request = h.Dispatcher.Shown.Skip(shown).Single();
            // The request type is checked before the cast, so a wrong navigation fails as a type
            // mismatch rather than as an invalid cast.
            Assert.Equal(typeof(T), request.ViewModelType);
            return (T)h.Load(request);
        }
    }

    public class FundraisingPageTests
    {
        [Fact]
        public async Task AFeedCardOpensThePageWithItsTitleTotalsDonationsAndUpdates()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            // The feed card is built by hand from resolved services and a minimal activity that
            // carries only the page's short name and title; the last argument is an empty Guid.
            var card = new SponsorDonationActivityViewModel(h.Resolve<ICurrencyService>(), h.Resolve<ISerializationHelper>(),
                new Activity { Page = new Page { Url = "jane-runs-london", Title = "Jane runs London" } },
                h.Resolve<IMvxMessenger>(), h.Resolve<IEnvironmentConfigurationSettings>(), Guid.Empty);

            // The page is loaded from the request the card showed, so its parameters, including
            // the one to show donations immediately, come from the card.
            var page = await Fundraising.Loaded(Fundraising.Follow<FundraisingViewModel>(h, () => card.ShowDonationsOnFundraisingPage.Execute(null)));

            Assert.True(page.ShowDonationsImmediately);
            Assert.Equal("Jane runs London", page.PageTitle);
            Assert.Equal("£120.00", page.RaisedAmount);
            Assert.True(page.OwnPage);
            Assert.Equal(2, page.NumberOfDonations);
            // Each donation string pairs the amount with Gift Aid at a quarter of it, for example
            // £50.00 with £12.50, in the order the server lists them.
            Assert.Equal(new[] { "£50.00 + £12.50 Gift Aid", "£20.00 + £5.00 Gift Aid" }, page.Donations.Donations.Select(d => d.DonationAmount));
            Assert.Equal("Sam Lee", page.Donations.Donations[0].Donation.DonorDisplayName);
            Assert.Equal("Half way to my target, thank you all.", page.Updates.Updates[0].Message);
        }

        [Fact]
        public async Task RefreshingThePageShowsWhatChangedOnTheServer()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var page = await Fundraising.OpenAsync(h, "jane-runs-london");
            var refreshed = false;
            page.PageRefreshCompleted += (s, e) => refreshed = true;
            // The server state is changed after the page has loaded, so the new total can only
            // appear through the refresh.
            await h.Resolve<IFundraisingService>().UpdateOfflineAmount("jane-runs-london", 150);

            // RefreshPage runs without await and announces the end with PageRefreshCompleted,
            // which is what the test waits on.
            page.RefreshPage.Execute(false);

            await CoreHarness.WaitUntil(() => refreshed);
            Assert.Equal("£220.00", page.RaisedAmount);
        }

        [Fact]
        public async Task AnotherUsersPageIsNotOwnedAndRefusesOwnerActions()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var page = await Fundraising.OpenAsync(h, "tom-cycles");

            Assert.False(page.OwnPage);
            Assert.Equal(ShareType.SupportedFundraisingPage, page.GetShareType());
            // An owner-only command on another user's page throws from Execute synchronously, and
            // no screen is shown.
            Assert.Throws<InvalidOperationException>(() => page.PostUpdateTappedCommand.Execute("test"));
            Assert.Empty(h.Dispatcher.Shown);
        }

        [Fact]
        public async Task SignedOutNobodyOwnsThePage()
        {
            using var h = await CoreHarness.StartAsync();
            // No SignInAsync here, so the page that the signed-in tests own reports OwnPage false.
            var page = await Fundraising.OpenAsync(h, "jane-runs-london");

            Assert.False(page.OwnPage);
            Assert.Equal("Jane Doe hasn’t updated their story yet.", (await Fundraising.OpenAsync(h, "jane-bakes")).Updates.NoUpdatesText);
        }

        [Fact]
        public async Task SharingThePageUsesTheOwnersOrTheSupportersWordingAndTracking()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var own = await Fundraising.OpenAsync(h, "jane-runs-london");
            var supported = await Fundraising.OpenAsync(h, "tom-cycles");

            // The page shares use email and the donation share uses WhatsApp. As the expected URLs
            // show, page shares carry two utm_id tracking values and the donation share one, each
            // appended by TestPlatform.AddGATrackingInfoToQueryString.
            var ownShare = own.GetPageSharingDetails(SharingProvider.Email);
            var supportedShare = supported.GetPageSharingDetails(SharingProvider.Email);
            var donationShare = supported.GetDonationSharingDetails(SharingProvider.Whatsapp);

            Assert.Equal(Strings.SharingOwnFundraisingPageTitle, ownShare.Title);
            Assert.Equal("https://www.example.org/jane-runs-london?utm_id=25&utm_id=124", ownShare.Url);
            Assert.Equal("https://www.example.org/tom-cycles?utm_id=22&utm_id=123", supportedShare.Url);
            Assert.Equal("https://www.example.org/tom-cycles?utm_id=73", donationShare.Url);
            // The expected content is the resource format string filled with the owner's display
            // name and the same tracked URL.
            Assert.Equal(string.Format(Strings.SharingFundraisingPageDonationWhatsappContent, "Tom Smith", donationShare.Url), donationShare.Content);
            Assert.Equal(ShareType.OwnFundraisingPage, own.GetShareType());
        }

        [Fact]
        public async Task TheSecondaryPageShowsTheOwnersStoryAndTeamAndLeadsToTheCharity()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var page = await Fundraising.OpenAsync(h, "jane-runs-london");

            var secondary = Fundraising.Follow<SecondaryFundraisingPageViewModel>(h, () => page.ShowSecondaryFundraisingPage.Execute(null));
            // The team arrives after the secondary page is loaded, so this wait guards both the
            // team check and the following charity command.
            await CoreHarness.WaitUntil(() => secondary.Team != null);
            var charity = Fundraising.Follow<CharityProfileViewModel>(h, () => secondary.ShowCharity.Execute(null));

            Assert.Equal("Jane Doe's story", secondary.Title);
            Assert.Equal("london-runners", secondary.Team.TeamShortName);
            Assert.Equal(2001, charity.CharityId);
        }

        [Fact]
        public async Task TheNotificationsShortcutOpensTheNotificationSettings()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var page = await Fundraising.OpenAsync(h, "jane-runs-london");

            // Only the type of the shown request is checked; the string passed to the command
            // plays no part in the assertion.
            Assert.NotNull(Fundraising.Follow<NotificationsViewModel>(h, () => page.EditNotificationsCommand.Execute("test")));
        }

        [Fact]
        public async Task AllDonationsStartFromThePagesListAndLoadMoreUntilTheLastPage()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var page = await Fundraising.OpenAsync(h, "jane-runs-london");

            // This view model is loaded from the page's own request and so starts with the page's
            // donations.
            var all = Fundraising.Follow<AllFundraisingPageDonationsViewModel>(h, () => page.ShowAllDonationsCommand.Execute(null));
            // Loaded with only the short name, this view model starts with no donations, so its
            // first LoadMore has to fetch the list.
            var empty = h.Load<AllFundraisingPageDonationsViewModel>(new { pageShortName = "jane-runs-london" });
            empty.LoadMoreDonationsCommand.Execute(null);
            // The wait covers both the two seeded donations and the end of loading, so the second
            // call starts only after the first has finished.
            await CoreHarness.WaitUntil(() => empty.Donations.Count == 2 && !empty.LoadingMoreDonations);
            empty.LoadMoreDonationsCommand.Execute(null);
            // Neither this call nor the previous one may add more donations or leave loading set,
            // because each view model already holds the last page of results.
            all.LoadMoreDonationsCommand.Execute(null);

            Assert.Equal(page.FundraisingPage.Image.AbsoluteUrl, all.ImageUrl);
            Assert.Equal(new[] { "£50.00 + £12.50 Gift Aid", "£20.00 + £5.00 Gift Aid" }, all.Donations.Select(d => d.DonationAmount));
            Assert.Equal(all.Donations.Select(d => d.Donation.Id), empty.Donations.Select(d => d.Donation.Id));
            Assert.False(all.LoadingMoreDonations || empty.LoadingMoreDonations);
        }
    }
}
