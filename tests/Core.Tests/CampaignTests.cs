using System.Linq;
using System.Threading.Tasks;
using Core.Tests.Harness;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.ViewModels;
using VELDAZA.Mobile.Core.ViewModels.PageCreation;
using Xunit;

namespace Core.Tests
{
    /// <summary>J40, J43: a campaign as a push notification's request opens it, donating to it and fundraising for it.</summary>
    public class CampaignTests
    {
        [Fact]
        public async Task TheCampaignLoadsItsDetailsAndLeadsToDonatingAndFundraising()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var vm = (CampaignViewModel)h.Load(MvxViewModelRequestFactory.GetCampaignRequest("riverside-rescue/winter-shelter", "shelter.png"));
            await CoreHarness.WaitUntil(() => vm.GetPageSharingDetails(SharingProvider.Twitter).Title != null);

            Assert.EndsWith("/charity/riverside-rescue/winter-shelter", vm.CampaignPageUrl);
            Assert.Equal("Winter Shelter Appeal", vm.GetPageSharingDetails(SharingProvider.Facebook).Title);
            vm.DonateCommand.Execute("https://link.example.org/v1/campaign/donate/3001");
            Assert.EndsWith("/v1/campaign/donate/3001?exitUrl=app%3A%2F%2FCampaign&reference=app", h.Platform.OpenedUrls.Single());
            vm.StartFundraising.Execute(null);
            var create = h.Dispatcher.Shown.Last();
            Assert.Equal(typeof(CreateFundraisingPageViewModel), create.ViewModelType);
            Assert.Contains("cid=2001", System.Uri.UnescapeDataString(create.ParameterValues["url"]));
            vm.ShowCharityProfile.Execute(null);
            Assert.Equal("2001", h.Dispatcher.Shown.Last().ParameterValues["charityId"]);
        }
    }
}
