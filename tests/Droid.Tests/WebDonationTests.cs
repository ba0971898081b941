/*
 * Tests for donating from the app through the website's donation screen. A signed-in account opens
 * a fundraising page or charity through the view dispatcher, taps Donate, and gets a web view
 * whose URL carries an exitUrl query parameter. The test plays the website's part: it posts the
 * donation to the server over HTTP, then sends the web view to that exit URL. The test then waits
 * for a new fragment instance whose donations include the returned id. Loaded polls the newest
 * fragment on the home's stack until a given condition holds.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Droid.Tests.Harness;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using Newtonsoft.Json.Linq;
using VELDAZA.Mobile.Core.ViewModels;
using VELDAZA.Mobile.Core.ViewModels.Fundraising;
using VELDAZA.Mobile.Droid;
using VELDAZA.Mobile.Droid.Controls;
using VELDAZA.Mobile.Droid.Views;
using Xunit;

namespace Droid.Tests
{
    /// <summary>Donate opens the website's donation page in the app; its exit URL brings the user back to the page or charity with fresh donations.</summary>
    public class WebDonationTests
    {
        /// <summary>
        /// A second seeded account makes the donations, so they land on pages and a charity that it
        /// does not own.
        /// </summary>
        private const string Tom = "tom.smith@example.com", TomPassword = "Secret123";

        [Fact]
        public async Task DonatingOnJanesPageReturnsToThePageWithTheNewDonationAndBackReturnsWithout()
        {
            using var app = DroidHarness.Start(Tom, TomPassword);
            var home = await app.WaitFor<TabbedHomeView>();
            // The page is opened through the dispatcher rather than through search.
            Mvx.Resolve<IMvxViewDispatcher>().ShowViewModel(MvxViewModelRequestFactory.GetFundraisingRequest("jane-runs-london"));
            var page = await Loaded<FundraisingView>(home, f => ((FundraisingViewModel)f.ViewModel).FundraisingPage != null);

            var donation = await Donate(app, page.View, Resource.Id.fundraisingDonateButton);
            // The donation URL carries the page's numeric id, 4001, not its short name.
            Assert.Contains("/v1/fundraisingpage/donate/pageid/4001?", donation.Url);
            app.Current.OnBackPressed();
            // Going back from the donation screen returns to the same home activity and the same
            // page fragment, with no new page opened.
            Assert.Same(home, app.Current);
            Assert.Same(page, home.SupportFragmentManager.Fragments.Last());

            donation = await Donate(app, page.View, Resource.Id.fundraisingDonateButton);
            var id = await DonateOnTheWebsite(app, new JObject { ["PageShortName"] = "jane-runs-london", ["Amount"] = 12, ["Message"] = "Go go Jane" });
            // Following the exit URL plays the end of the website's donation flow.
            donation.WebView.Navigate(ExitUrl(donation.Url));

            // The page opens afresh and, once its donations are fetched, lists the new one.
            var again = await Loaded<FundraisingView>(home, f => f != page && ((FundraisingViewModel)f.ViewModel).Donations?.Donations.Any(d => d.Donation.Id == id) == true);
            Assert.Equal("jane-runs-london", ((FundraisingViewModel)again.ViewModel).PageShortName);
        }

        [Fact]
        public async Task DonatingToACharityReturnsToTheCharityWithTheNewDonation()
        {
            using var app = DroidHarness.Start(Tom, TomPassword);
            var home = await app.WaitFor<TabbedHomeView>();
            Mvx.Resolve<IMvxViewDispatcher>().ShowViewModel(MvxViewModelRequestFactory.GetCharityRequest("2002"));
            var charity = await Loaded<CharityProfileView>(home, f => f.ViewModel?.Donations != null);

            var donation = await Donate(app, charity.View, Resource.Id.donate_button);
            Assert.Contains("/v1/charity/donate/charityId/2002?", donation.Url);
            var id = await DonateOnTheWebsite(app, new JObject { ["CharityId"] = 2002, ["Amount"] = 30 });
            donation.WebView.Navigate(ExitUrl(donation.Url));

            var again = await Loaded<CharityProfileView>(home, f => f != charity && f.ViewModel?.Donations?.Donations.Any(d => d.Donation.Id == id) == true);
            // The reopened charity is the same one, 2002, shown afresh.
            Assert.Equal(2002, again.ViewModel.CharityId);
        }

        private static async Task<T> Loaded<T>(TabbedHomeView home, Func<T, bool> loaded) where T : class
        {
            T fragment = null;
            // The fragment counts as loaded once it is the newest on the stack and the caller's
            // condition holds for it.
            await DroidHarness.WaitUntil(() => (fragment = home.SupportFragmentManager.Fragments.LastOrDefault() as T) != null && loaded(fragment));
            return fragment;
        }

        /// <summary>Taps Donate: the donation page opens in the app's web donation screen.</summary>
        private static async Task<BraneNoWebView> Donate(DroidHarness app, Android.Views.View screen, int button)
        {
            screen.FindViewById(button).PerformClick();
            // The web view is read from the donation screen once that screen becomes current.
            return (await app.WaitFor<WebDonationView>()).FindViewById<BraneNoWebView>(Resource.Id.web_donation_webview);
        }

        /// <summary>What the website does when Tom pays: the donation reaches the server.</summary>
        private static async Task<int> DonateOnTheWebsite(DroidHarness app, JObject donation)
        {
            using var http = DroidHarness.Client(Tom, TomPassword);
            var answer = await http.PostAsync(app.ServerUrl + "/v1/donations", new StringContent(donation.ToString(), Encoding.UTF8, "application/json"));
            // A failed post throws here; otherwise the id comes from the Id field of the JSON
            // reply.
            return (int)JObject.Parse(await answer.EnsureSuccessStatusCode().Content.ReadAsStringAsync())["Id"];
        }

        /// <summary>
        /// The exit URL is read from the donation URL's query string; the result is null if there
        /// is no exitUrl parameter.
        /// </summary>
        private static string ExitUrl(string donationUrl) => System.Web.HttpUtility.ParseQueryString(new Uri(donationUrl).Query)["exitUrl"];
    }
}
