using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Widget;
using Droid.Tests.Harness;
using VELDAZA.Mobile.Core.ViewModels.Fundraising;
using VELDAZA.Mobile.Droid;
using VELDAZA.Mobile.Droid.Controls;
using VELDAZA.Mobile.Droid.Views;
using Xunit;

namespace Droid.Tests
{
    /// <summary>Page creation on the screens: the feed's get-started card opens page creation, and the website's new-page address opens that page.</summary>
    public class PageCreationTests
    {
        [Fact]
        public async Task TheNewPageAddressInTheCreationWebViewOpensTheNewPage()
        {
            using var app = DroidHarness.Start();
            await app.WaitFor<GetStartedView>();
            await app.SignInAsync(DroidHarness.Email, DroidHarness.Password);
            var home = await app.WaitFor<TabbedHomeView>();
            Button start = null;
            await DroidHarness.WaitUntil(() => (start = (Button)home.FindViewById(Resource.Id.feed_start_fundraising)) != null);
            start.PerformClick();

            var creation = await app.WaitFor<CreateFundraisingPageView>();
            // The creation view's own address: the home screen's hidden sign-on may record a URL after it.
            var webView = creation.FindViewById<BraneNoWebView>(Resource.Id.webview_page_creation);
            Assert.EndsWith("/startfundraising", webView.Url);
            webView.WebView.Navigate(app.ServerUrl + "/jane-bakes?newpage=true");

            await DroidHarness.WaitUntil(() => AndroidHost.Screens.Last() == "TabbedHomeView > FundraisingView");
            var page = (FundraisingViewModel)((TabbedHomeView)app.Current).SupportFragmentManager.Fragments.OfType<FundraisingView>().Last().ViewModel;
            Assert.Equal("jane-bakes", page.PageShortName);
            await DroidHarness.WaitUntil(() => page.FundraisingPage != null && page.Donations != null);
        }
    }
}
