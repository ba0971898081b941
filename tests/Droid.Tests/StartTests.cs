/*
 * Drives the Android app through its start, log-in and log-out flows and checks which screens,
 * toasts and stored token result. Each test launches the app through DroidHarness, either signed
 * out or with the harness's email and password. It waits for a view, acts through clicks, a device
 * Facebook user or a view model command, then asserts. AndroidHost records the screens, toasts and
 * activities shown, and Mvx resolves the token service the app itself uses.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;
using Droid.Tests.Harness;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using VELDAZA.Mobile.Core;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;
using VELDAZA.Mobile.Core.ViewModels;
using VELDAZA.Mobile.Droid;
using VELDAZA.Mobile.Droid.Views;
using Xamarin.Facebook;
using Xunit;

namespace Droid.Tests
{
    /// <summary>The start, get started, log in with Facebook and log out.</summary>
    public class StartTests
    {
        [Fact]
        public async Task SignedOutStartEndsOnGetStarted()
        {
            using var app = DroidHarness.Start();
            await app.WaitFor<GetStartedView>();
            // The comparison is exact, so any other recorded screen, or a different order, fails
            // the test.
            Assert.Equal(new[] { "SplashScreen", "GetStartedView" }, AndroidHost.Screens);
        }

        [Fact]
        public async Task SignedInStartEndsOnTheTabbedHomeWithTheServersFeed()
        {
            using var app = DroidHarness.Start(DroidHarness.Email, DroidHarness.Password);
            var home = await app.WaitFor<TabbedHomeView>();
            // Single() throws if the tabbed home holds no HomeView fragment or more than one.
            var feed = home.SupportFragmentManager.Fragments.OfType<HomeView>().Single().View.FindViewById<ListView>(Resource.Id.feed_list);
            // Tom's page and Jane's page with Sam's and Tom's donations, the seed's feed cards.
            await DroidHarness.WaitUntil(() => new[] { "Tom cycles to Paris", "Jane runs London", "Sam and 1 other friend donated" }.All(DroidHarness.Texts(feed).Contains));
        }

        [Fact]
        public async Task GetStartedLeadsToLogIn()
        {
            using var app = DroidHarness.Start();
            await app.WaitFor<GetStartedView>();
            app.Click(Resource.Id.getStartedLoginButton);
            await app.WaitFor<LoginView>();
        }

        [Fact]
        public async Task FacebookLoginOfALinkedAccountEndsOnTheTabbedHome()
        {
            using var app = DroidHarness.Start();
            await app.WaitFor<GetStartedView>();
            // The Facebook user id decides the outcome: "10001" reaches the home here, while
            // "20002" in the next test is refused.
            FacebookSdk.SetDeviceUser("10001", "sam.lee@example.com");
            app.Click(Resource.Id.getStartedFacebookButton);
            await app.WaitFor<TabbedHomeView>();
            // A stored access token shows that the Facebook login completed the sign-in.
            Assert.NotNull(Mvx.Resolve<ITokenService>().GetToken().FacebookCredentials.JGAccessToken);
        }

        [Fact]
        public async Task FacebookLoginLinkedToAnotherAccountIsRefused()
        {
            using var app = DroidHarness.Start();
            var getStarted = await app.WaitFor<GetStartedView>();
            FacebookSdk.SetDeviceUser("20002", "sam.lee@example.com");
            app.Click(Resource.Id.getStartedFacebookButton);
            // The refusal shows only as a toast with the default error text, so the test also
            // checks that the same get-started activity stays current and no token is stored.
            await DroidHarness.WaitUntil(() => AndroidHost.Toasts.Contains(Strings.DefaultErrorMessageText));
            Assert.Same(getStarted, app.Current);
            Assert.Null(Mvx.Resolve<ITokenService>().GetToken());
        }

        [Fact]
        public async Task LogOutReturnsToGetStarted()
        {
            using var app = DroidHarness.Start(DroidHarness.Email, DroidHarness.Password);
            await app.WaitFor<TabbedHomeView>();
            // The home has loaded: a request of its own answered 401 after the sign-out would clear the stack to get started once more.
            await app.Quiet();
            // The settings view model is loaded directly through the MvvmCross loader, so
            // LogoutCommand runs without opening the settings screen.
            var settings = (SettingsViewModel)Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(new MvxViewModelRequest(typeof(SettingsViewModel), null, null, MvxRequestedBy.UserAction), null);
            settings.LogoutCommand.Execute(null);
            await app.WaitFor<GetStartedView>();
            // Waiting for a single activity confirms that the home's activity has finished.
            await DroidHarness.WaitUntil(() => AndroidHost.Activities.Count == 1);
            Assert.Null(Mvx.Resolve<ITokenService>().GetToken());
            // Messages to the user show on the get-started screen.
            Assert.Same(app.Current, ((UserInteraction)Mvx.Resolve<IUserInteraction>()).CurrentActivity);
        }
    }
}
