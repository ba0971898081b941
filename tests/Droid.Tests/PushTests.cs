using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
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
    /// <summary>J49, J50: the home screen registers the device for push, and a tapped notification opens the page it names at its donations.</summary>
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

            var notification = new Intent(home, typeof(TabbedHomeView))
                .PutExtra("message", "Your page has received a donation")
                .PutExtra("pageShortName", "jane-runs-london")
                .PutExtra("donationId", "5001");
            home.StartActivity(notification);

            await DroidHarness.WaitUntil(() => AndroidHost.Screens.Last() == "TabbedHomeView > FundraisingView");
            var page = (FundraisingViewModel)((TabbedHomeView)app.Current).SupportFragmentManager.Fragments.OfType<FundraisingView>().Last().ViewModel;
            Assert.Equal("jane-runs-london", page.PageShortName);
            Assert.True(page.ShowDonationsImmediately);
            await DroidHarness.WaitUntil(() => page.FundraisingPage != null && page.Donations != null);

            // The home screen registered the device with the server (J49): the server can remove it.
            var token = InstanceID.GetInstance(home).GetToken(Mvx.Resolve<IAppPlatformConfigurationSettings>().GCSSenderId, GoogleCloudMessaging.InstanceIdScope, null);
            using var http = new HttpClient();
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(DroidHarness.Email + ":" + DroidHarness.Password)));
            var device = app.ServerUrl + "/v1/notifications/devices/11111111-1111-1111-1111-111111111111?token=" + Uri.EscapeDataString(token);
            await DroidHarness.WaitUntil(() => http.DeleteAsync(device).Result.StatusCode == HttpStatusCode.NoContent);
        }
    }
}
