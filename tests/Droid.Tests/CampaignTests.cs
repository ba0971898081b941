using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Droid.Tests.Harness;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.ViewModels;
using VELDAZA.Mobile.Core.ViewModels.PageCreation;
using VELDAZA.Mobile.Droid;
using VELDAZA.Mobile.Droid.Controls;
using VELDAZA.Mobile.Droid.Views;
using Xunit;

namespace Droid.Tests
{
    /// <summary>A campaign, as a campaign push's request opens it; the campaign screen hands its page's links on.</summary>
    public class CampaignTests
    {
        [Fact]
        public async Task TheCampaignPagesLinksDonateOpenAFundraisingPageAndStartOneForItsCharity()
        {
            using var app = DroidHarness.Start(DroidHarness.Email, DroidHarness.Password);
            var home = await app.WaitFor<TabbedHomeView>();
            Mvx.Resolve<IMvxViewDispatcher>().ShowViewModel(MvxViewModelRequestFactory.GetCampaignRequest("riverside-rescue/winter-shelter", null));
            CampaignView campaign = null;
            await DroidHarness.WaitUntil(() => (campaign = home.SupportFragmentManager.Fragments.LastOrDefault() as CampaignView) != null);
            var viewModel = (CampaignViewModel)campaign.ViewModel;
            await DroidHarness.WaitUntil(() => viewModel.GetPageSharingDetails(SharingProvider.Twitter).Title != null);
            var page = campaign.View.FindViewById<BraneNoWebView>(Resource.Id.campaign_webview);
            var campaignUrl = page.Url;
            Assert.EndsWith("/charity/riverside-rescue/winter-shelter", campaignUrl);

            page.WebView.Navigate("https://www.giving-platform.example/campaign/donate/3001");
            Assert.Contains(AndroidHost.Urls, u => u.Contains("/campaign/donate/3001?exitUrl="));
            Assert.Equal(campaignUrl, page.Url);

            page.WebView.Navigate("https://www.giving-platform.example/fundraising/jane-runs-london");
            await DroidHarness.WaitUntil(() => home.SupportFragmentManager.Fragments.LastOrDefault() is FundraisingView);
            Assert.Equal("jane-runs-london", ((VELDAZA.Mobile.Core.ViewModels.Fundraising.FundraisingViewModel)((FundraisingView)home.SupportFragmentManager.Fragments.Last()).ViewModel).PageShortName);

            page.WebView.Navigate("https://www.giving-platform.example/fundraising-page/creation/");
            var creation = await app.WaitFor<CreateFundraisingPageView>();
            var creationUrl = new System.Uri(creation.FindViewById<BraneNoWebView>(Resource.Id.webview_page_creation).Url);
            Assert.Equal("/fundraising-page/creation/", creationUrl.AbsolutePath);
            Assert.Equal("?cid=2001", creationUrl.Query);
        }
    }
}
