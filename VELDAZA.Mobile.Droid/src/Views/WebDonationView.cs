using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using MvvmCross.Platform;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.ViewModels;
using VELDAZA.Mobile.Droid.Controls;
using VELDAZA.Mobile.Droid.Services;

namespace VELDAZA.Mobile.Droid.Views
{
    /// <summary>
    /// The website's donation page in the app, started for a result by BrowserService. When the
    /// page goes to the exit URL (the dismissal URL), it finishes with Result.Ok and the extras
    /// TabbedHomeView reads to open the page or charity again; Back or dismiss gives no result.
    /// </summary>
    [Activity(Label = "BraneNo", ScreenOrientation = ScreenOrientation.Portrait)]
    public class WebDonationView : BaseView
    {
        public WebDonationView()
        {
            ResourceId = Resource.Layout.web_donation_page;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            FindViewById<BraneNoWebView>(Resource.Id.web_donation_webview).WebViewClient.PageLoadingStarted = PageLoadingStarted;
        }

        void PageLoadingStarted(string url)
        {
            var dismissalUrl = (ViewModel as WebDonationViewModel)?.DismissalUrl;
            if (dismissalUrl == null || !url.StartsWith(dismissalUrl, StringComparison.OrdinalIgnoreCase))
                return;
            var browserService = (BrowserService)Mvx.Resolve<IBrowserService>();
            SetResult(Result.Ok, new Intent()
                .PutExtra("pageshortname", browserService.PageShortName)
                .PutExtra("charityid", browserService.CharityId)
                .PutExtra("crowdfundingpagename", browserService.CrowdfundingPageName));
            Finish();
        }
    }
}
