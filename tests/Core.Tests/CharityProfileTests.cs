/*
 * Opens CharityProfileViewModel in two ways, from a MvxViewModelRequestFactory request and from
 * parameters. It checks what the view model loads, that donating opens the charity's donate link,
 * and that an unknown id raises the charity profile alert.
 */
using System.Linq;
using System.Threading.Tasks;
using Core.Tests.Harness;
using VELDAZA.Mobile.Core;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.ViewModels;
using Xunit;

namespace Core.Tests
{
    /// <summary>A charity's profile as the request factory opens it, and donating to it.</summary>
    public class CharityProfileTests
    {
        [Fact]
        public async Task TheProfileShowsTheCharityItsDonationsAndMine()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();

            // The request factory takes the id as a string; the other tests pass charityId as a
            // number.
            var vm = (CharityProfileViewModel)h.Load(MvxViewModelRequestFactory.GetCharityRequest("2001"));
            await CoreHarness.WaitUntil(() => vm.OwnDonations != null);

            Assert.Equal("Riverside Animal Rescue", vm.Charity.Name);
            Assert.Equal("£", vm.CurrencySymbol);
            Assert.Equal("Registered charity number 1100001", vm.RegistrationDetails);
            // The amounts are sorted before comparing, so the order they arrive in does not
            // matter.
            Assert.Equal(new[] { 10m, 25m }, vm.Charity.DonationDisplayAmounts.Select(a => a.Amount).OrderBy(a => a));
            Assert.Equal(3, vm.Donations.Donations.Count);
            // The charity has three donations in all, and one of them was made by the signed-in
            // account.
            Assert.Single(vm.OwnDonations.Donations);
            var share = vm.GetPageSharingDetails(SharingProvider.Email);
            Assert.Equal("https://example.org/riverside-rescue", share.Url);
            Assert.Contains(share.Url, share.Content);
        }

        [Fact]
        public async Task DonatingOpensTheCharitysDonationLink()
        {
            using var h = await CoreHarness.StartAsync();
            var vm = h.Load<CharityProfileViewModel>(new { charityId = 2001 });
            await CoreHarness.WaitUntil(() => vm.Charity != null);

            vm.DonateCommand.Execute(null);
            await CoreHarness.WaitUntil(() => h.Platform.OpenedUrls.Any());

            Assert.Contains("v1/charity/donate/charityId/2001", h.Platform.OpenedUrls.Single());
        }

        [Fact]
        public async Task AnUnknownCharityShowsTheProfileError()
        {
            using var h = await CoreHarness.StartAsync();
            // 9999 matches no charity. The view model is left with a null Charity and a single
            // alert carrying Strings.CharityProfileError.
            var vm = h.Load<CharityProfileViewModel>(new { charityId = 9999 });

            await CoreHarness.WaitUntil(() => h.Ui.Alerts.Any());

            Assert.Equal(Strings.CharityProfileError, h.Ui.Alerts.Single());
            Assert.Null(vm.Charity);
        }
    }
}
