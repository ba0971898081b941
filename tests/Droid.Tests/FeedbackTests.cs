using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Widget;
using Droid.Tests.Harness;
using Mixpanel.Android.MpMetrics;
using VELDAZA.Mobile.Droid;
using VELDAZA.Mobile.Droid.Views;
using Xunit;

namespace Droid.Tests
{
    /// <summary>Mixpanel's "Rate the app" notification is shown as a message whose "send us feedback" opens the feedback form.</summary>
    public class FeedbackTests
    {
        [Fact]
        public async Task SendUsFeedbackOpensAFormThatSendsTheRequest()
        {
            MixpanelAPI.OfferNotification(new InAppNotification("Enjoying the app?", "Rate us 5 stars", "Rate the app"));
            using var app = DroidHarness.Start(DroidHarness.Email, DroidHarness.Password);
            await app.WaitFor<TabbedHomeView>();

            var dialog = AndroidHost.Dialogs.Single(d => d.Title == "Enjoying the app?");
            dialog.ListView.PerformItemClick(null, 1, 1);
            var feedback = await app.WaitFor<FeedbackView>();
            feedback.FindViewById<EditText>(Resource.Id.contact_us_email).Text = DroidHarness.Email;
            app.Click(Resource.Id.contact_us_send);

            Assert.Contains(AndroidHost.Urls, u => u.EndsWith("?email=jane.doe%40example.com"));
        }
    }
}
