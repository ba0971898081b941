using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Droid.Tests.Harness;
using VELDAZA.Mobile.Core.ViewModels.Tabs;
using VELDAZA.Mobile.Droid;
using VELDAZA.Mobile.Droid.Views;
using Xamarin.Facebook;
using Xunit;

namespace Droid.Tests
{
    /// <summary>The panels the home tab shows beside the feed, and what their buttons do.</summary>
    public class HomePanelTests
    {
        private static async Task<View> PanelShown(TabbedHomeView home, int id)
        {
            View panel = null;
            await DroidHarness.WaitUntil(() => (panel = home.FindViewById(id))?.Visibility == ViewStates.Visible);
            return panel;
        }

        /// <summary>Signs up on the server as a new account (no pages, an empty feed), then logs in as a user would.</summary>
        private static async Task<DroidHarness> StartAsNewAccount()
        {
            var app = DroidHarness.Start();
            await app.WaitFor<GetStartedView>();
            using var http = new HttpClient();
            var account = new StringContent("{\"Email\":\"new@example.com\",\"Password\":\"Newpass1\",\"FirstName\":\"Nia\",\"LastName\":\"New\"}", Encoding.UTF8, "application/json");
            Assert.Equal(HttpStatusCode.Created, (await http.PostAsync(app.ServerUrl + "/v1/account", account)).StatusCode);
            await app.SignInAsync("new@example.com", "Newpass1");
            return app;
        }

        [Fact]
        public async Task TheConnectCardLinksTheFacebookUserUnlessAnotherAccountHasIt()
        {
            using var app = DroidHarness.Start(DroidHarness.Email, DroidHarness.Password);
            var card = await PanelShown(await app.WaitFor<TabbedHomeView>(), Resource.Id.home_connect_facebook);

            FacebookSdk.SetDeviceUser("10001", "sam.lee@example.com"); // Sam's account has this Facebook user
            app.Click(Resource.Id.home_connect_facebook_button);
            await DroidHarness.WaitUntil(() => AndroidHost.Toasts.Any(t => t.Contains("linked to a different")));
            await DroidHarness.WaitUntil(() => card.Visibility == ViewStates.Visible);

            FacebookSdk.SetDeviceUser("20002", "jane.fb@example.com");
            app.Click(Resource.Id.home_connect_facebook_button);

            // A Facebook log-in with that user now finds Jane's account, and the card has gone.
            using var http = new HttpClient();
            var login = "{\"Email\":\"jane.fb@example.com\",\"AccessToken\":\"fb-20002-later\",\"FacebookUserId\":\"20002\"}";
            await DroidHarness.WaitUntil(() => http.PostAsync(app.ServerUrl + "/v1/account/facebook-login", new StringContent(login, Encoding.UTF8, "application/json")).Result.IsSuccessStatusCode);
            Assert.Equal(ViewStates.Gone, card.Visibility);
        }

        [Fact]
        public async Task TheNotificationsCardSubscribesToEveryCategory()
        {
            using var app = DroidHarness.Start(DroidHarness.Email, DroidHarness.Password);
            var card = await PanelShown(await app.WaitFor<TabbedHomeView>(), Resource.Id.home_subscribe_notifications);
            await app.Quiet(); // the start has registered the device that the subscriptions belong to

            app.Click(Resource.Id.home_subscribe_notifications_button);

            await DroidHarness.WaitUntil(() => card.Visibility == ViewStates.Gone);
            using var http = DroidHarness.Client();
            var subscriptions = await http.GetStringAsync(app.ServerUrl + "/v1/notifications/subscriptions/11111111-1111-1111-1111-111111111111");
            Assert.Contains("[1,2,3]", subscriptions);
        }

        [Fact]
        public async Task AnAccountWithNoPagesIsPromptedToCreateOne()
        {
            using var app = await StartAsNewAccount();
            await PanelShown(await app.WaitFor<TabbedHomeView>(), Resource.Id.home_create_page_prompt);

            app.Click(Resource.Id.home_create_page_button);

            await app.WaitFor<CreateFundraisingPageView>();
        }

        [Fact]
        public async Task TheEmptyFeedsButtonShowsSearchResultsOnTheSearchTab()
        {
            using var app = await StartAsNewAccount();
            var home = await app.WaitFor<TabbedHomeView>();
            await PanelShown(home, Resource.Id.home_empty_feed);

            app.Click(Resource.Id.home_empty_feed_button);

            await DroidHarness.WaitUntil(() => AndroidHost.Screens.Last() == "TabbedHomeView > SearchView");
            var search = (SearchViewModel)home.SupportFragmentManager.Fragments.OfType<SearchView>().Last().ViewModel;
            await DroidHarness.WaitUntil(() => search.SearchGroups?.SelectMany(g => g.Results).Any() == true);
        }
    }
}
