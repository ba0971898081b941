/*
 * An activity that hosts a web view for creating a fundraising page and watches each URL the web
 * view starts loading. On the first URL containing "newpage=true" it shows a congratulations
 * alert, which finishes the activity when dismissed. It also asks the view model to show the new
 * page, using the URL path as the page's short name. The activity indicator is hidden on both
 * create and resume.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit; 
using Android.Widget;
using VELDAZA.Mobile.Droid.Controls;

using VELDAZA.Mobile.Core.ViewModels.PageCreation; 
using VELDAZA.Mobile.Core.Messages.Api;

namespace VELDAZA.Mobile.Droid.Views
{
    using VELDAZA.Mobile.Droid.Controls;

    [ActivityAttribute (Label ="BraneNo", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]   
    public class CreateFundraisingPageView : BaseView
    {
        LinearLayout _layout;
        BraneNoWebView _pageCreationWebView;
		bool _handledPageCreated = false;

		public CreateFundraisingPageView()
		{
			// ResourceId is set in the constructor, so it is already in place when OnCreate runs.
			ResourceId = Resource.Layout.page_creation_webview;
		}

        public CreateFundraisingPageViewModel CreateFundraisingPageViewModel
        {
            get { return ViewModel as CreateFundraisingPageViewModel; }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Messenger.Publish(new HideActivityIndicator(this));

            _layout = FindViewById<LinearLayout>(Resource.Id.layout_create_fundraising_page);
            _layout.SetPadding(0, GetStatusBarHeight(), 0, 0);

            _pageCreationWebView = FindViewById<BraneNoWebView>(Resource.Id.webview_page_creation);
            // Each page load the web view starts is passed to PageLoadingStarted.
            _pageCreationWebView.WebViewClient.PageLoadingStarted = PageLoadingStarted;
            _pageCreationWebView.ToolbarVisible = false;
        }

        void PageLoadingStarted(string url)
        {
			// The match ignores case, and _handledPageCreated limits handling to one time even if
			// later loads carry the same query.
			if (url.ToLowerInvariant().Contains("newpage=true") && !_handledPageCreated)
            {
				_handledPageCreated = true;

				UIInteraction.Alert("Congratulations! Your Fundraising Page has been created.", () => Finish());

                var newPageUrl = new Uri(url);
                var newPageShortName = newPageUrl.AbsolutePath.TrimStart('/');

				// The command runs on the UI thread, and the null-conditionals skip it when the
				// view model or command is null.
				RunOnUiThread(() =>
					{
		                CreateFundraisingPageViewModel?.ShowCreatedPage?.Execute(newPageShortName);
					});
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            Messenger.Publish(new HideActivityIndicator(this));
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // A garbage collection is forced after the base teardown.
            GC.Collect();
        }
    }
}
