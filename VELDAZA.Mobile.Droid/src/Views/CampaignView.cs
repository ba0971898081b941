using System;
using Android.Content;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.Droid.BindingContext;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.ViewModels;
using VELDAZA.Mobile.Droid.Controls;

namespace VELDAZA.Mobile.Droid.Views
{
    /// <summary>
    /// A campaign's web page. Links in it to donate, to start fundraising or to a fundraising page
    /// are handed to the view model; the toolbar shares the campaign.
    /// </summary>
    public class CampaignView : BaseFragment
    {
        View _view;
        BraneNoWebView _webView;

        CampaignViewModel CampaignViewModel
        {
            get { return ViewModel as CampaignViewModel; }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            _view = this.BindingInflate(Resource.Layout.campaign_page, null);
            AddToolbar(_view, Resource.Id.toolbar, Resource.Menu.charity_action_bar, Toolbar_MenuItemClick);

            _webView = _view.FindViewById<BraneNoWebView>(Resource.Id.campaign_webview);
            _webView.ToolbarVisible = false;
            _webView.WebViewClient.PageLoadingStarted = PageLoadingStarted;

            return _view;
        }

        void PageLoadingStarted(string url)
        {
            var campaign = CampaignViewModel;
            if (url == campaign.CampaignPageUrl)
                return;

            // The view model's paths have no scheme, so they are looked for inside the link.
            var path = url.Split('?')[0];
            var fundraisingPagePrefix = campaign.FundraisingPagePath + "/";
            if (path.IndexOf(campaign.StartFundraisingPath, StringComparison.OrdinalIgnoreCase) >= 0)
                campaign.StartFundraising.Execute(null);
            else if (path.IndexOf(fundraisingPagePrefix, StringComparison.OrdinalIgnoreCase) >= 0)
                campaign.ShowFundraisingPage.Execute(path.Substring(path.IndexOf(fundraisingPagePrefix, StringComparison.OrdinalIgnoreCase) + fundraisingPagePrefix.Length).Trim('/'));
            else if (path.IndexOf("donate", StringComparison.OrdinalIgnoreCase) >= 0)
                campaign.DonateCommand.Execute(url);
            else
                return;

            // The link is opened elsewhere, so the web view goes back to the campaign.
            _webView.Url = campaign.CampaignPageUrl;
        }

        void Toolbar_MenuItemClick(object sender, Android.Support.V7.Widget.Toolbar.MenuItemClickEventArgs e)
        {
            if (e.Item.ItemId != Resource.Id.menu_share)
                return;

            var sharingDetails = CampaignViewModel.GetPageSharingDetails(SharingProvider.Default);
            var shareIntent = Android.Support.V4.App.ShareCompat.IntentBuilder.From(Activity)
                .SetType("text/plain")
                .SetText(sharingDetails.Content + sharingDetails.Url)
                .Intent;
            StartActivity(Intent.CreateChooser(shareIntent, "Share via"));
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            _view = null;
            _webView = null;
        }
    }
}
