using System.Linq;
using System.Threading.Tasks;
using Core.Tests.Harness;
using VELDAZA.Mobile.Core.Models.Domain;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.ViewModels;
using VELDAZA.Mobile.Core.ViewModels.Fundraising;
using Xunit;

namespace Core.Tests
{
    /// <summary>A push notification opens the page or campaign it names.</summary>
    public class PushTests
    {
        [Fact]
        public async Task ADonationPushReceivedInTheAppAsksThenOpensThePageAtItsDonations()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var payload = new NotificationPayload(5001, "jane-runs-london", "You have a new donation", null, null, null, null, false, false, false);

            h.Resolve<IPushNotificationsService>().ReceivedRemoteNotification(payload, true);

            Assert.Contains("Your page has received a donation.", h.Ui.Confirms);
            var page = (FundraisingViewModel)h.Load(h.Dispatcher.Shown.Last());
            Assert.Equal("jane-runs-london", page.PageShortName);
            Assert.True(page.ShowDonationsImmediately);
        }

        [Fact]
        public async Task ACampaignPushOpensTheCampaignOfACharityNamedWithTheWordCharityAndReportsOneThatIsNotFound()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var payload = new NotificationPayload(0, null, "Help us", null, "kind-charity", "winter-appeal", null, false, false, false);

            h.Resolve<IPushNotificationsService>().ReceivedRemoteNotification(payload, false);

            var campaign = (CampaignViewModel)h.Load(h.Dispatcher.Shown.Last());
            Assert.EndsWith("/charity/kind-charity/winter-appeal", campaign.CampaignPageUrl);
            await CoreHarness.WaitUntil(() => h.Ui.Alerts.Count == 1);
        }
    }
}
