/*
 * Shows a fundraising page inside an MvvmCross fragment: it inflates a bound layout and wires a
 * list and its adapter, a pull-to-refresh control, a header image, a toolbar with edit and share
 * items, and a floating donate button. OnActivityCreated binds four view properties to the view
 * model. The CrowdfundingViewModel and CrowdfundingPage setters then hook the view model's
 * DonationCompleted and DataRefreshComplete callbacks and prepare the browser service, and the
 * page setter slides the donate button in for active pages. Scrolling the list fades the header
 * image and animates the toolbar between transparent and white, and the animation's end handler
 * recolors the title and icons to match.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Graphics.Drawable;
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;
using Android.Util;
using Android.Views;
using Android.Widget;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.ViewModels.Crowdfunding;
using VELDAZA.Mobile.Droid.Adapters;
using VELDAZA.Mobile.Droid.Controls;
using VELDAZA.Mobile.Droid.Services;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Droid.Shared.Attributes;
using MvvmCross.Platform;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace VELDAZA.Mobile.Droid.Views
{
    public class CrowdfundingView : BaseFragment
    {
        /// <summary>
        /// Inflated root view, kept until OnDestroy clears it.
        /// </summary>
        private View _view;
        private JgImageView _primaryImage;
        private JgSwipeRefreshLayout _pullToRefresh;
        private MvvmCross.Droid.Support.V7.AppCompat.Widget.MvxAppCompatListView _listView;
        private CrowdfundingAdapter _listAdapter;
        private FrameLayout _donateButtonContainer;
        private Button _donateButton;
        private BrowserService _browserService;
        private CrowdfundingViewModel _crowdfundingViewModel;
        /// <summary>
        /// Set once the donate button has been animated in; together with the button's Top it keeps
        /// the page setter from repeating the slide-in.
        /// </summary>
        private bool _isDonateButtonDisplayed;
        private CrowdfundingPageDetails _crowdfundingPage;
        private bool _ownPage;
        private bool _showDonationsImmediately;
        /// <summary>
        /// Backing field for TransParentToolbar; starts false, meaning the toolbar is treated as
        /// solid.
        /// </summary>
        private bool _transparentToolbar;

        public CrowdfundingViewModel CrowdfundingViewModel
        {
            // Falls back to the fragment's ViewModel when nothing has been bound yet, so callers
            // work before the binding has fired.
            get { return _crowdfundingViewModel ?? ViewModel as CrowdfundingViewModel; }
            set
            {
                _crowdfundingViewModel = value;
                // Runs on every non-null assignment; the callbacks are assigned rather than added,
                // so a repeat replaces them instead of stacking them.
                if (_crowdfundingViewModel != null) SetupViewModelEvents();
            }
        }

        public CrowdfundingPageDetails CrowdfundingPage
        {
            get { return _crowdfundingPage; }
            set
            {
                _crowdfundingPage = value;

                // The value is stored even when null, but nothing else happens for null.
                if (_crowdfundingPage == null) return;

                //this will be get called more than once, so make sure we only trigger the part that should happen
                //once once we get the page details
                if (!_isDonateButtonDisplayed || _donateButton.Top == 0)
                {
                    // Only active pages get the donate button. SetupViewModelEvents runs either
                    // way so the browser service receives the page name once the page exists. The
                    // block also reruns if the button was shown but still reports Top 0.
                    if(CrowdfundingViewModel.IsActivePage)
                    {
                        DisplayDonateButton();
                        _isDonateButtonDisplayed = true;
                    }

                    SetupViewModelEvents();
                }
            }
        }

        public bool OwnPage
        {
            get { return _ownPage; }
            set
            {
                _ownPage = value;
                // If the toolbar or its menu is not there, nothing happens; otherwise the edit
                // item is visible only on the user's own page.
                Toolbar?.Menu?.FindItem(Resource.Id.CrowdfundingPageEdit)?.SetVisible(_ownPage);
            }
        }

        public bool ShowDonationsImmediately
        {
            get { return _showDonationsImmediately; }
            set { _showDonationsImmediately = value; }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // BindingInflate inflates through MvvmCross so the layout's own bindings, such as the
            // loading container's, take effect.
            _view = this.BindingInflate(Resource.Layout.CrowdfundingView, null);

            // The progress view shows until the page is there (its layout binding).
            var loadingContainer = _view.FindViewById<FrameLayout>(Resource.Id.loadingContainer);
            // The web view with this id is hidden from the start.
            var notifyButtonContainer = _view.FindViewById<BraneNoWebView>(Resource.Id.webView404Page);
            notifyButtonContainer.Visibility = ViewStates.Gone;

            // On API 19 and above the root gets top padding of GetStatusBarHeight's value.
            if ((int) Build.VERSION.SdkInt >= 19)
                _view.SetPadding(0, GetStatusBarHeight(), 0, 0);

            // The toolbar gets the edit/share menu, and its clicks go to Toolbar_MenuItemClick.
            AddToolbar(_view, Resource.Id.toolbar, Resource.Menu.crowdfundingPageEditMenu, Toolbar_MenuItemClick);

            _primaryImage = _view.FindViewById<JgImageView>(Resource.Id.crowdfundingPageImage);
            _pullToRefresh = _view.FindViewById<JgSwipeRefreshLayout>(Resource.Id.pullToRefresh);
            // The spinner's end offset is 110 dp in pixels, e.g. 220 px at density 2.
            _pullToRefresh.SetProgressViewOffset(false, 0, (int) (110f*Resources.DisplayMetrics.Density));
            _listView = _view.FindViewById<MvvmCross.Droid.Support.V7.AppCompat.Widget.MvxAppCompatListView>(Resource.Id.crowdfundingPageListView);

            _listView.Scroll += ListView_Scroll;
            // The adapter shares the fragment's binding context, so row bindings resolve against
            // the same view model.
            _listAdapter = new CrowdfundingAdapter(Context, (IMvxAndroidBindingContext) BindingContext);
            _listView.Adapter = _listAdapter;

            _donateButtonContainer = _view.FindViewById<FrameLayout>(Resource.Id.donateButtonContainer);
            _donateButton = _view.FindViewById<Button>(Resource.Id.donateButton);

            _donateButton.TransformationMethod = null; //this makes it so the text isn't force to ALL CAPS - This is independent of styling

            return _view;
        }

        public override async void OnResume()
        {
            base.OnResume();

          // The flag arrives through binding in OnActivityCreated. The scroll to row 6 waits 2 s,
          // and ConfigureAwait(false) lets the continuation run off the UI thread, so the scroll
          // is posted back with RunOnUiThread.
          if(this.ShowDonationsImmediately)
            {
                try
                {
                    // Checked only before the delay; if Activity is gone afterwards, the resulting
                    // NullReferenceException is caught and the method ends.
                    if (Activity == null || !IsAdded) return;

                    await Task.Delay(2000).ConfigureAwait(false);
                    Activity.RunOnUiThread(() => _listView.SmoothScrollToPosition(6));
                }
                catch (NullReferenceException)
                {
                    return;
                }
            }

        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            //setup binding                   
            var bindingSet = this.CreateBindingSet<CrowdfundingView, CrowdfundingViewModel>();
            // Binding the whole view model to CrowdfundingViewModel triggers its setter and so
            // SetupViewModelEvents. This runs after OnCreateView, so the property setters can use
            // the views created there.
            bindingSet.Bind(this).For(v => v.CrowdfundingViewModel).To(vm => vm);
            bindingSet.Bind(this).For(v => v.OwnPage).To(vm => vm.OwnPage);
            bindingSet.Bind(this).For(v => v.CrowdfundingPage).To(vm => vm.CrowdfundingPage);
            bindingSet.Bind(this).For(v => v.ShowDonationsImmediately).To(vm => vm.ShowDonationsImmediately);
            bindingSet.Apply();
        }

        private void SetupViewModelEvents()
        {
            // Works only with the concrete BrowserService; any other implementation leaves just
            // the two callbacks set.
            _browserService = CrowdfundingViewModel.BrowserService as BrowserService;
            if (_browserService != null && CrowdfundingViewModel.CrowdfundingPage != null)
            {
                _browserService.Context = Activity;
                _browserService.SetupForCrowdfundingDonation(CrowdfundingViewModel.CrowdfundingPage.Name);
            }

            CrowdfundingViewModel.DonationCompleted = DonationCompleted;
            // The view model calls these; each replaces any earlier handler.
            CrowdfundingViewModel.DataRefreshComplete = DataRefreshComplete;
        }

        private void DataRefreshComplete()
        {
            // Guards against a refresh finishing before the list views exist.
            if (_pullToRefresh == null) return;

            _pullToRefresh.Refreshing = false;
        }

        private void DonationCompleted()
        {
            if (Activity == null) return;

            // Posted to the UI thread so the view model can call this from any thread. The spinner
            // stays on until DataRefreshComplete turns it off.
            Activity.RunOnUiThread(() =>
            {
                _pullToRefresh.Refreshing = true;

                _listView.SmoothScrollToPosition(5);
            });
        }

        private void Toolbar_MenuItemClick(object sender, Toolbar.MenuItemClickEventArgs e)
        {
            if (e.Item.ItemId == Resource.Id.CrowdfundingPageEdit)
            {
                // The string argument identifies the toolbar button that issued the command.
                CrowdfundingViewModel?.EditNotificationsCommand?.Execute("editNotificationsBarButton");
            }

            if (e.Item.ItemId == Resource.Id.CrowdfundingPageShare)
            {
                // Resolved from the IoC container instead of using _browserService, so sharing
                // works even when that field is not a BrowserService.
                var browserService = Mvx.Resolve<IBrowserService>();

                // The share URL gets a tracking query value that differs between the owner and
                // other users.
                var uriBuilder = new UriBuilder(CrowdfundingViewModel.GetPageSharingDetails(SharingProvider.Default).Url);
                if (CrowdfundingViewModel.OwnPage)
                {
                    browserService.AddGATrackingInfoToQueryString(uriBuilder, "119");
                }
                else
                {
                    browserService.AddGATrackingInfoToQueryString(uriBuilder, "120");
                }

                // Plain-text share of the absolute URL; ClearWhenTaskReset keeps the chosen app
                // out of this task when it is reset.
                var intent = ShareCompat.IntentBuilder
                                        .From(Activity)
                                        .SetType("text/plain")
                                        .SetText(uriBuilder.Uri.AbsoluteUri)
                                        .Intent;
                intent.AddFlags(ActivityFlags.ClearWhenTaskReset);

                // Chooser title, e.g. "Share your page link via" for the owner or "Share James'
                // page link via" otherwise; a blank owner name leaves a double space.
                var possessiveName = CrowdfundingViewModel.OwnPage
                                         ? "your"
                                         : PossessiveString(CrowdfundingViewModel.CrowdfundingPage.Owner.Name);

                // From API 22 the chooser takes an IntentSender, so SharedViaAppReceiver is
                // broadcast the page name and ownership when a target is picked. Request code 0
                // with UpdateCurrent reuses a single PendingIntent and overwrites its extras each
                // time.
                if((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.LollipopMr1)
                {
                    //Creating the instance of PendingIntent
                    Intent broadcastIntent = new Intent(Activity, typeof(SharedViaAppReceiver));
                    broadcastIntent.PutExtra("crowdfundingPage_name", CrowdfundingViewModel.CrowdfundingPage.Name);
                    broadcastIntent.PutExtra("isPageOwner", CrowdfundingViewModel.OwnPage);
                    PendingIntent pendingIntent = PendingIntent.GetBroadcast(Activity, 0, broadcastIntent, PendingIntentFlags.UpdateCurrent);

                    StartActivity(Intent.CreateChooser(intent, string.Format("Share {0} page link via", possessiveName), pendingIntent.IntentSender));
                }
                else
                {
                    StartActivity(Intent.CreateChooser(intent, string.Format("Share {0} page link via", possessiveName)));
                }

            }
        }

        private string PossessiveString(string name)
        {
            // Blank or null names give an empty string rather than a lone apostrophe.
            if (string.IsNullOrWhiteSpace(name)) return string.Empty;

            // Ordinal and case-sensitive: "James" becomes "James'", "Anna" becomes "Anna's", but
            // "JAMES" becomes "JAMES's".
            return name.EndsWith("s", StringComparison.Ordinal) ? name + "'" : name + "'s";
        }

        private void ListView_Scroll(object sender, AbsListView.ScrollEventArgs e)
        {
            if (e.FirstVisibleItem == 0)
            {
                // The list can report a scroll before it has children; without the check
                // GetChildAt(0).Height would throw.
                if (((ViewGroup) e.View)?.GetChildAt(0) == null) return;

                var listTopHeight = ((ViewGroup) e.View).GetChildAt(0).Height;
                var consumptionTopBottom = ((ViewGroup) e.View).GetChildAt(0).Bottom;
                var primaryImageheight = (int) (300f*Resources.DisplayMetrics.Density);

                // Fades over 300 dp of scroll. At density 2 that is 600 px; a header row 800 px
                // tall with bottom 500 has scrolled 300 px, giving alpha 1 − 300/600 = 0.5. At the
                // top, bottom equals height and alpha is 1.
                var alpha = 1f - (listTopHeight - consumptionTopBottom)/(float) primaryImageheight;
                _primaryImage.Alpha = alpha;

                // Above 0.65 the toolbar turns transparent over the image; at or below it turns
                // solid. In the example above, 0.5 makes it solid.
                TransParentToolbar = alpha <= 0.65 ? false : true;
            }
            else
            {
                // Once the first row is off screen the image is hidden, while the toolbar keeps
                // whatever state it last had.
                _primaryImage.Alpha = 0;
            }
        }

        private bool TransParentToolbar
        {
            get { return _transparentToolbar; }
            set
            {
                // Animates only on a real change, so the stream of scroll events doesn't restart
                // the animation.
                if (value != _transparentToolbar)
                {
                    if (value) MakeToolbarTransparent();
                    else MakeToolbarSolid();
                }
                _transparentToolbar = value;
            }
        }

        private void MakeToolbarTransparent()
        {
            //this hasn't worked with opacity settings - had to use background color
            var toolbarOpacity = Android.Animation.ObjectAnimator.OfInt(Toolbar, "backgroundColor",
                                                                        (int)Android.Graphics.Color.White,
                                                                        (int)Android.Graphics.Color.Transparent);
               
            // ObjectAnimator drives Toolbar.setBackgroundColor; ArgbEvaluator blends each colour
            // channel instead of interpolating the packed int.
            toolbarOpacity.AnimationEnd += Toolbar_AnimationEnd;
            toolbarOpacity.SetDuration(400);
            toolbarOpacity.SetEvaluator(new Android.Animation.ArgbEvaluator());
            toolbarOpacity.Start();
        }

        private void MakeToolbarSolid()
        {
            //this hasn't worked with opacity settings - had to use background color
            var toolbarSolid = Android.Animation.ObjectAnimator.OfInt(Toolbar, "backgroundColor",
                                                                      (int)Android.Graphics.Color.Transparent,
                                                                      (int)Android.Graphics.Color.White);

            // Same 400 ms animation in reverse, from transparent to white; a fresh animator each
            // time gets its own end handler.
            toolbarSolid.AnimationEnd += Toolbar_AnimationEnd;
            toolbarSolid.SetDuration(400);
            toolbarSolid.SetEvaluator(new Android.Animation.ArgbEvaluator());
            toolbarSolid.Start();
        }

        void Toolbar_AnimationEnd(object sender, EventArgs e)
        {
            try
            {
                // The animation can finish after the fragment is detached, when the toolbar's
                // context may be gone.
                if (!this.IsAdded) return;

                // Colours follow the final background: transparent gives white title and icons,
                // opaque gives the resource colours, and any other opacity changes nothing. Any
                // exception is caught and ignored, leaving the colours as they were.
                if (Toolbar.Background.Opacity == (int)Format.Transparent)
                {
                    Toolbar.SetTitleTextColor((int)Color.White);
                    Toolbar.NavigationIcon.SetColorFilter(Android.Graphics.Color.White, PorterDuff.Mode.SrcAtop);
                    Toolbar.Menu.FindItem(Resource.Id.CrowdfundingPageShare).Icon.SetColorFilter(Android.Graphics.Color.White, PorterDuff.Mode.SrcAtop);
                    Toolbar.Menu.FindItem(Resource.Id.CrowdfundingPageEdit).Icon.SetColorFilter(Android.Graphics.Color.White, PorterDuff.Mode.SrcAtop);
                }
                else if (Toolbar.Background.Opacity == (int)Format.Opaque)
                {
                    Toolbar.SetTitleTextColor(new Android.Graphics.Color(Android.Support.V4.Content.ContextCompat.GetColor(this.Context, Resource.Color.jg_primary_dark_green)));
                    Toolbar.NavigationIcon.SetColorFilter(new Android.Graphics.Color(Android.Support.V4.Content.ContextCompat.GetColor(this.Context, Resource.Color.jgHeaderIcon)), PorterDuff.Mode.SrcAtop);
                    Toolbar.Menu.FindItem(Resource.Id.CrowdfundingPageShare).Icon.SetColorFilter(new Android.Graphics.Color(Android.Support.V4.Content.ContextCompat.GetColor(this.Context, Resource.Color.jgHeaderIcon)), PorterDuff.Mode.SrcAtop);
                    Toolbar.Menu.FindItem(Resource.Id.CrowdfundingPageEdit).Icon.SetColorFilter(new Android.Graphics.Color(Android.Support.V4.Content.ContextCompat.GetColor(this.Context, Resource.Color.jgHeaderIcon)), PorterDuff.Mode.SrcAtop);
                }
            }
            catch (Exception) { }

        }

        private void DisplayDonateButton()
        {
            _donateButtonContainer.Visibility = ViewStates.Visible;

            //because the toolbar is a custom id in the fragment container, the toolbar listener doesn't fire as expected, and
            //I wasn't able to figure out how to make it (bubble up eg. to the fragment container parent)...
            //So, we check whether the toolbar is available or from(due to the view pager) - if not then we use the device height to determine the toolbar position
            // this is kind of hacky
            var toolbarTop = 0;
            // Looks two levels up for a toolbar with the same id; without that grandparent
            // toolbarTop stays 0.
            var fragmentContainerParent = this.View?.Parent?.Parent as ViewGroup;
            if (fragmentContainerParent != null)
            {
                var toolbar = fragmentContainerParent.FindViewById<Toolbar>(Resource.Id.toolbar);
                if (toolbar != null && toolbar.Height != 0 && toolbar.Top != 0)
                {
                    toolbarTop = toolbar.Top;
                    // On API 19 and above the status bar height is taken off to match the padding
                    // applied in OnCreateView.
                    if ((int)Build.VERSION.SdkInt >= 19) toolbarTop = toolbarTop - GetStatusBarHeight();
                }
                else
                {
                    // Without a laid-out toolbar, the fallback is the screen height minus 160 px.
                    toolbarTop = Resources.DisplayMetrics.HeightPixels - 160;
                }
            }

            //run on ui thread so the toolbar height can be determined
            Activity.RunOnUiThread(() =>
                                   {
                                       var deviceHeight = Resources.DisplayMetrics.HeightPixels;
                                       // The container starts just below the screen and
                                       // decelerates over 700 ms to 52 dp above toolbarTop. For
                                       // example, toolbarTop 1700 at density 3 gives 1700 − 156 =
                                       // 1544.
                                       _donateButtonContainer.SetY(deviceHeight);

                                       var buttonHeight = toolbarTop - (52 * Resources.DisplayMetrics.Density);
                                       // A toolbarTop of 0 makes the target negative, so it falls
                                       // back to the screen height minus 160 px, e.g. 1760 on a
                                       // 1920 px screen.
                                       if (buttonHeight <= 0) buttonHeight = Resources.DisplayMetrics.HeightPixels - 160;
                                       _donateButtonContainer.Animate().SetInterpolator(new Android.Views.Animations.DecelerateInterpolator()).SetDuration(700).Y(buttonHeight);
                                   });
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            // Drops the root view, detaches the view model from its message subscriptions, then
            // requests a garbage collection.
            _view = null;
            CrowdfundingViewModel?.UnsubscribeFromMessages();
            System.GC.Collect();
        }

    }
}
