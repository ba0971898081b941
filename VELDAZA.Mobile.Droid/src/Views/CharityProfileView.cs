/*
 * A fragment showing a charity's profile, with a donate button, a share action and two donation
 * tabs. OnCreateView inflates the layout and finds the views. OnActivityCreated then binds the
 * Charity property to the view model and points the browser service at this charity's donation.
 * Each non-null Charity set by the binding reveals the donate button and slides it up from the
 * bottom of the screen. The two tab labels update both their own styling through RefreshTabStyle
 * and the view model's CharityProfileContext. The Charity setter uses views found in OnCreateView,
 * so the binding must not be applied before it.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Net;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.Lists;
using MvvmCross.Droid.Support.V7.RecyclerView;

using VELDAZA.Mobile.Core;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.ViewModels;
using VELDAZA.Mobile.Droid.Controls;
using VELDAZA.Mobile.Droid.Services;
using Android.Text.Method;
using MvvmCross.Platform;

namespace VELDAZA.Mobile.Droid.Views
{
    public class CharityProfileView : BaseFragment
    {
        View               _view;
        ViewGroup          _donationDisplayAmountsLayout;
        FrameLayout        _donateButtonContainer;
        Button             _donateButton;
        BrowserService     _browserService;

        /// <summary>
        /// This hides the base ViewModel with a typed view of it; the result is null when the view
        /// model is of another type.
        /// </summary>
        public CharityProfileViewModel ViewModel
        {
            get { return base.ViewModel as CharityProfileViewModel; }
        }

        CharityDetails _charity;
        public CharityDetails Charity
        {
            get
            {
                return _charity;
            }
            // A null charity is stored but leaves the donate button as it was; each non-null value
            // replays the slide-in animation.
            set
            {
                _charity = value;
                if (_charity != null)
                    DisplayDonateButton();
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            _view = this.BindingInflate(Resource.Layout.charity_profile_page, null);
            
            // The same status-bar padding as the other views, applied from KitKat (API 19) onward.
            if ((int)Android.OS.BuildVersionCodes.Kitkat <= (int)Android.OS.Build.VERSION.SdkInt)
                _view.SetPadding(0, GetStatusBarHeight(), 0, 0);
            
            AddToolbar(_view, Resource.Id.toolbar, Resource.Menu.charity_action_bar, Toolbar_MenuItemClick);

            var latestDonationsTextView = _view.FindViewById<TextView>(Resource.Id.lbl_latest_community_donations);
            var myDonationsTextView  = _view.FindViewById<TextView>(Resource.Id.lbl_my_donations);
            latestDonationsTextView.Click += LatestDonations_Click;
            myDonationsTextView.Click  += MyDonations_Click;

            _donateButtonContainer = _view.FindViewById<FrameLayout>(Resource.Id.donate_button_container);
            _donateButton = _view.FindViewById<Button>(Resource.Id.donate_button);
            // Clearing the TransformationMethod shows the button label exactly as written, for
            // example without the theme's upper-casing.
            _donateButton.TransformationMethod = null;

            return _view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // Initial binding
            var bindingSet = this.CreateBindingSet<CharityProfileView, CharityProfileViewModel>();
            bindingSet.Bind (this)
                      .For (v => v.Charity)
                      .To  (vm => vm.Charity);
            bindingSet.Apply ();

            // The concrete BrowserService is used here for its Context and
            // SetupForCharityDonation; it gets the hosting activity as context before setup for
            // this charity id.
            _browserService = ViewModel.BrowserService as BrowserService;
            _browserService.Context = Activity;
            _browserService.SetupForCharityDonation(ViewModel.CharityId);
        }
            
        private void Toolbar_MenuItemClick (object sender, Android.Support.V7.Widget.Toolbar.MenuItemClickEventArgs e)
        {  
            if (e.Item.ItemId == Resource.Id.menu_share)
            {
                var browserService = Mvx.Resolve<IBrowserService>();
                // The view model's sharing URL, asked for with SharingProvider.NA, goes into a
                // UriBuilder so tracking details can be added to its query before the final URI is
                // read.
                var builder = new UriBuilder(ViewModel.GetPageSharingDetails(SharingProvider.NA).Url);

                browserService.AddGATrackingInfoToQueryString(builder, "123");
               
                Intent shareIntent = Android.Support.V4.App.ShareCompat.IntentBuilder.From(Activity)
                    .SetType("text/plain")
                    .SetText(builder.Uri.AbsoluteUri)
                    .Intent;

                // ClearWhenTaskReset removes the chosen share target from this app's task when the
                // task is reset.
                shareIntent.AddFlags(ActivityFlags.ClearWhenTaskReset);

                // Show the Share via sheet.
                if ((int)Android.OS.Build.VERSION.SdkInt >= (int)Android.OS.BuildVersionCodes.LollipopMr1)
                {
                    var extraIntent = new Intent(Activity, typeof(SharedViaAppReceiver));
                    extraIntent.PutExtra ("charityId", ViewModel.CharityId.ToString ());
                    var pendingIntent = PendingIntent.GetBroadcast(Activity, 0, extraIntent, PendingIntentFlags.UpdateCurrent);

                    StartActivity(Intent.CreateChooser (
                        shareIntent, 
                        string.Format ("Share {0} via", ViewModel.Charity.Name), 
                        pendingIntent.IntentSender));
                }
                else
                {
                    // Older versions get a plain chooser with no callback for the chosen app.
                    StartActivity(Intent.CreateChooser (
                        shareIntent, 
                        string.Format ("Share {0} via", ViewModel.Charity.Name)));
                }
            }
        }

        private void LatestDonations_Click (object sender, EventArgs e)
        {
            // The tab styling is refreshed before the view model's context changes.
            RefreshTabStyle (CharityProfileContext.LatestDonations);
            ViewModel.CharityProfileContext = CharityProfileContext.LatestDonations;
        }

        private void MyDonations_Click (object sender, EventArgs e)
        {
            RefreshTabStyle (CharityProfileContext.MyDonations);
            ViewModel.CharityProfileContext = CharityProfileContext.MyDonations;
        }

        /// <summary>
        /// Shows the donation section for the given context and hides the other, then moves the
        /// underline and swaps label colours and typefaces. If the underline's layout params are
        /// not RelativeLayout.LayoutParams, only the visibility changes.
        /// </summary>
        public void RefreshTabStyle (CharityProfileContext context)
        {
            var lblLatestDonations = _view.FindViewById<TextView> (Resource.Id.lbl_latest_community_donations);
            var lblMyDonations     = _view.FindViewById<TextView> (Resource.Id.lbl_my_donations);
            var underline          = _view.FindViewById<View>     (Resource.Id.underline);
            var param              = underline.LayoutParameters as RelativeLayout.LayoutParams;
            // Gone removes the hidden section from layout, and a context other than these two
            // hides both sections.
            _view.FindViewById(Resource.Id.charity_latest_donations).Visibility = context == CharityProfileContext.LatestDonations ? ViewStates.Visible : ViewStates.Gone;
            _view.FindViewById(Resource.Id.charity_my_donations).Visibility = context == CharityProfileContext.MyDonations ? ViewStates.Visible : ViewStates.Gone;

            if (param == null) {
                return;
            }

            // The underline's left margin is reused as its offset from the selected label: for a
            // label at X 100 px and a margin of 72 px, the underline animates to X 172.
            var thirtySixDp        = param.LeftMargin;
            var selectedColor      = new Color(Android.Support.V4.Content.ContextCompat.GetColor(this.Context, Resource.Color.jg_magenta));
            var deselectedColor    = new Color(Android.Support.V4.Content.ContextCompat.GetColor(this.Context, Resource.Color.jg_silver_chalice));

            // The two checks are separate, so any other context leaves colours, typefaces and
            // underline unchanged.
            if (context == CharityProfileContext.LatestDonations)
            {
                underline.Animate().SetDuration(300).X(lblLatestDonations.GetX() + thirtySixDp);

                lblLatestDonations.SetTextColor(selectedColor);
                // The selected label gets regular sans-serif in magenta and the other gets
                // sans-serif-light in silver.
                lblLatestDonations.Typeface = Typeface.Create("sans-serif", TypefaceStyle.Normal);

                lblMyDonations.SetTextColor(deselectedColor);
                lblMyDonations.Typeface = Typeface.Create("sans-serif-light", TypefaceStyle.Normal);

            }

            if (context == CharityProfileContext.MyDonations)
            {
                underline.Animate().SetDuration(300).X(lblMyDonations.GetX() + thirtySixDp);

                lblMyDonations.SetTextColor(selectedColor);
                lblMyDonations.Typeface = Typeface.Create("sans-serif", TypefaceStyle.Normal);

                lblLatestDonations.SetTextColor(deselectedColor);
                lblLatestDonations.Typeface = Typeface.Create("sans-serif-light", TypefaceStyle.Normal);

            }
        }


        public override void OnDestroy()
        {
            base.OnDestroy();
            _view = null;
            // Only the root view reference is dropped before the forced collection.
            GC.Collect();
        }


        private void DisplayDonateButton()
        {
            // The container is made visible first and only then positioned off-screen, inside the
            // UI-thread block.
            _donateButtonContainer.Visibility = ViewStates.Visible;

            int toolbarTop = 0;

            //hack needed because our inheritance is a bit wonky
            var viewPagerFragment = this?.View?.Parent?.Parent as ViewGroup;
            if (viewPagerFragment != null)
            {
                var toolbar = viewPagerFragment.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.CharityProfileToolbar);
                // The toolbar's Top is trusted only once it has a non-zero height and top, which
                // means it has been laid out; otherwise the fallback is the screen height minus
                // 160 px.
                if (toolbar != null && toolbar.Height != 0 && toolbar.Top != 0)
                {
                    toolbarTop = toolbar.Top;
                }
                else
                {
                    toolbarTop = Resources.DisplayMetrics.HeightPixels - 160;
                }
            }


            // The container starts at the bottom edge of the screen and decelerates upward over
            // 700 ms.
            Activity.RunOnUiThread(() => 
                { 
                    var screenHeight = Resources.DisplayMetrics.HeightPixels;
                    _donateButtonContainer.SetY(screenHeight);

                    // Example: toolbarTop 1800 at density 3 gives 1800 - 156 = 1644. With
                    // toolbarTop 0 the result is negative, so for a 1920 px screen the fallback
                    // gives 1760.
                    float moveY = toolbarTop - (52 * Resources.DisplayMetrics.Density);

                    if (moveY <= 0) 
                    {
                        moveY = Resources.DisplayMetrics.HeightPixels - 160;
                    }

                    _donateButtonContainer.Animate().SetInterpolator(new DecelerateInterpolator()).SetDuration(700).Y(moveY);
                }
                    
            );
        }

        private void HandleDataRefreshed()
        {
            var inflater = (LayoutInflater)this.Context.GetSystemService(Context.LayoutInflaterService);
            foreach (var displayAmount in ViewModel.Charity.DonationDisplayAmounts)
            {
                var donationAmountRow = inflater.Inflate(Resource.Layout.charity_donation_amount_row, _donationDisplayAmountsLayout);
                _donationDisplayAmountsLayout.AddView(donationAmountRow);
            }
        }
    }
}
