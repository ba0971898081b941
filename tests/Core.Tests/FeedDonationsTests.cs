/*
 * Signs in, loads the home feed and picks the first activity card that offers more donations. It
 * follows the card's view-donations command to DonationsForActivityViewModel and checks that
 * screen shows the card's donations, comparing the count and the first donation's amount and
 * donor.
 */
using System.Linq;
using System.Threading.Tasks;
using Core.Tests.Harness;
using VELDAZA.Mobile.Core.ViewModels.Feed;
using VELDAZA.Mobile.Core.ViewModels.Tabs;
using Xunit;
namespace Core.Tests
{
    /// <summary>A feed card's donations open on their own screen.</summary>
    public class FeedDonationsTests
    {
        [Fact]
        public async Task ACardsDonationsOpenWithTheirAmountsAndDonors()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var home = h.Load<HomeViewModel>();
            // == true turns a null feed into false, so the wait keeps polling until the feed holds
            // such a card.
            await CoreHarness.WaitUntil(() => home.FeedActivities?.OfType<ActivityViewModel>().Any(a => a.CanViewMoreDonations) == true);
            var card = home.FeedActivities.OfType<ActivityViewModel>().First(a => a.CanViewMoreDonations);
            var vm = Fundraising.Follow<DonationsForActivityViewModel>(h, () => card.ViewDonationsCommand.Execute(null));
            Assert.Equal(card.Donations.Count, vm.Donations.Count);
            Assert.Equal(card.Donations[0].Amount, vm.Donations[0].Amount);
            Assert.Equal(card.Donations[0].DonorName, vm.Donations[0].DonorName);
        }
    }
}
