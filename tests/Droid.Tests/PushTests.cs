using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Droid.Tests.Harness;
using MvvmCross.Platform;
using Android.Gms.Gcm;
using Android.Gms.Gcm.Iid;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.ViewModels.Fundraising;
using VELDAZA.Mobile.Droid.Views;
using Xunit;

namespace Droid.Tests
{
    /// <summary>The home screen registers the device for push; a push message opens the page it names at its donations, from a tapped notification or, in the app, once confirmed.</summary>
    public class PushTests
    {
        [Fact]
        public async Task ATappedDonationNotificationOpensThePageAtItsDonations()
        {
            using var app = DroidHarness.Start();
            await app.WaitFor<GetStartedView>();
            await app.SignInAsync(DroidHarness.Email, DroidHarness.Password);
            var home = await app.WaitFor<TabbedHomeView>();
            await DroidHarness.WaitUntil(() => home.FindViewById(VELDAZA.Mobile.Droid.Resource.Id.feed_start_fundraising) != null);

            // The app in the background: the push message is posted as a notification, and its tap opens the page.
            await app.Quiet();
            AndroidHost.PressHome();
            AndroidHost.DeliverPushMessage("sender", DonationPush());
            Assert.Empty(AndroidHost.Dialogs);
            AndroidHost.Notifications.Single().ContentIntent.Send();

            var page = await ShownPage(app);
            await DroidHarness.WaitUntil(() => page.FundraisingPage != null && page.Donations != null);
            await DroidHarness.WaitUntil(() => app.Answered.Contains("POST /v1/notifications/7/receipt 204"));

            // The home screen registered the device with the server: the server can remove it.
            var token = InstanceID.GetInstance(home).GetToken(Mvx.Resolve<IAppPlatformConfigurationSettings>().GCSSenderId, GoogleCloudMessaging.InstanceIdScope, null);
            using var http = DroidHarness.Client();
            var device = app.ServerUrl + "/v1/notifications/devices/11111111-1111-1111-1111-111111111111?token=" + Uri.EscapeDataString(token);
            await DroidHarness.WaitUntil(() => http.DeleteAsync(device).Result.StatusCode == HttpStatusCode.NoContent);
        }

        [Fact]
        public async Task ADonationPushWhileOnTheHomeAsksFirstThenOpensThePage()
        {
            using var app = DroidHarness.Start(DroidHarness.Email, DroidHarness.Password);
            await app.WaitFor<TabbedHomeView>();

            AndroidHost.DeliverPushMessage("sender", DonationPush());

            Assert.Empty(AndroidHost.Notifications);
            var dialog = AndroidHost.Dialogs.Single(d => d.Title == "Donation!");
            dialog.GetButton((int)DialogButtonType.Positive).PerformClick();
            await ShownPage(app);
        }

        private static Bundle DonationPush()
        {
            var data = new Bundle();
            data.PutString("message", "Your page has received a donation");
            data.PutString("pageShortName", "jane-runs-london");
            data.PutString("donationId", "5001");
            data.PutString("notificationId", "7");
            return data;
        }

        /// <summary>Waits for the donation's page, shown at its donations.</summary>
        private static async Task<FundraisingViewModel> ShownPage(DroidHarness app)
        {
            await DroidHarness.WaitUntil(() => AndroidHost.Screens.Last() == "TabbedHomeView > FundraisingView");
            var page = (FundraisingViewModel)((TabbedHomeView)app.Current).SupportFragmentManager.Fragments.OfType<FundraisingView>().Last().ViewModel;
            Assert.Equal("jane-runs-london", page.PageShortName);
            Assert.True(page.ShowDonationsImmediately);
            return page;
        }
    }
}
