/*
 * Builds the rows of a profile list: a header with the profile photo and two tabs, donation rows,
 * fundraising and crowdfunding page rows, and a start-fundraising row. GetBindableView picks the
 * layout by the item's class, lets the MvvmCross base inflate and bind it, then adds manual setup
 * for the header, the crowdfunding progress bar and donation amounts. Header tab clicks set
 * ProfileViewModelContext, whose setter runs the ProfileViewModelContextChanged callback. Tapping
 * the photo opens a dialog that starts camera or gallery activities on the hosting Activity.
 * Upload events from the header view model show and hide a progress bar held in _imageLoading.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Android.Views;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Services.Interfaces;
using VELDAZA.Mobile.Core.ViewModels.Profile;
using VELDAZA.Mobile.Core.ViewModels.Tabs;
using Android.Support.V4.Content;
using VELDAZA.Mobile.Droid.Controls;
using MvvmCross.Binding.Droid.Views;

namespace VELDAZA.Mobile.Droid.Adapters
{
    public class ProfileAdapter : MvxAdapter
    {

        /// <summary>
        /// The selected tab; it starts as Mypages and RefreshTabStyle reads it through the
        /// property.
        /// </summary>
        private ProfileViewModelContext _profileViewModelContext;

        /// <summary>
        /// Progress bar of the most recently bound header. The upload handlers act on this view, so
        /// it stays null until a header has been bound.
        /// </summary>
        private JgProgressBar _imageLoading;
        public ProfileViewModelContext ProfileViewModelContext
        {
            get => _profileViewModelContext;
            // The callback runs on every assignment, even when the value does not change. The
            // adapter does not restyle the tabs here.
            set
            {
                _profileViewModelContext = value;
                ProfileViewModelContextChanged?.Invoke();
            }
        }

        /// <summary>
        /// Codes 0–4 match ViewTypeCount = 5. Any other item gets -1, Android's ignore code, so its
        /// view is not recycled.
        /// </summary>
        private const int ProfileHeaderViewType = 0;
        private const int ProfileDonationViewType = 1;
        private const int ProfileFundraisingPageViewType = 2;
        private const int ProfileCrowdfundingPageViewType = 3;
        private const int ProfileStartFundraisingViewType = 4;

        public ProfileAdapter(Context context, IMvxAndroidBindingContext bindingContext)
            : base(context, bindingContext)
        {
            _profileViewModelContext = ProfileViewModelContext.Mypages;
        }

		public Action ProfileViewModelContextChanged { get; set; }

        public override int GetItemViewType(int position)
        {
            var item = GetRawItem(position);

            if (item is ProfileHeaderItemViewModel)
            {
                return ProfileHeaderViewType;
            }

            if (item is DonationItemViewModel)
            {
                return ProfileDonationViewType;
            }

            if (item is FundraisingPageItemViewModel)
            {
                return ProfileFundraisingPageViewType;
            }

            if (item is CrowdfundingPageItemViewModel)
            {
                return ProfileCrowdfundingPageViewType;
            }

            if (item is ProfileStartFundraisingItemViewModel)
            {
                return ProfileStartFundraisingViewType;
            }

            return -1;
        }

        /// <summary>
        /// Ids are positions, so they shift when rows are inserted or removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override int ViewTypeCount
        {
            get { return 5;}
        }

        /// <summary>
        /// Every row goes through the base call, which inflates or reuses the view and binds it to
        /// source. The holders here only cache child views and run one-time setup. For an
        /// unrecognised source, the caller's templateId is passed on unchanged.
        /// </summary>
        protected override View GetBindableView(View convertView, object source, int templateId)
        {
            if (source is ProfileHeaderItemViewModel)
            {
                templateId = Resource.Layout.profile_cell_header;
            }
            else if (source is DonationItemViewModel)
            {
                templateId = Resource.Layout.profile_cell_donation;
            }
            else if (source is FundraisingPageItemViewModel)
            {
                templateId = Resource.Layout.profile_cell_fundraising_page;
            }
            else if (source is CrowdfundingPageItemViewModel)
            {
                templateId = Resource.Layout.profile_cell_crowdfunding_page;
            }
            else if (source is ProfileStartFundraisingItemViewModel)
            {
                templateId = Resource.Layout.profile_cell_start_fundraising_tablet;
            }

            var view = base.GetBindableView(convertView, source, templateId);

            if (source is ProfileHeaderItemViewModel)
            {
                ProfileHeaderViewHolder holder = null;

                if (view != null)
                {
                    holder = view.Tag as ProfileHeaderViewHolder;
                }

                // One-time setup for a newly built header: a round photo limited to 100 pixels
                // wide, the photo tap handler, and a grey tint on the camera icon.
                if (holder == null)
                {
                    holder = new ProfileHeaderViewHolder();
					holder.ProfileImage = view.FindViewById<JgImageView>(Resource.Id.profile);
					holder.ProfileImage.Circle = true;
					holder.ProfileImage.MaxWidth = 100;
					// Removing before adding keeps a single click subscription even if this block
					// runs again for a view that is already subscribed.
					holder.ProfileImage.Click -= ProfileImage_Click;
					holder.ProfileImage.Click += ProfileImage_Click;
                    holder.CameraIcon = view.FindViewById<JgImageView>(Resource.Id.camera);
                    // SrcAtop paints grey_50 only over the icon's opaque pixels, so the icon keeps
                    // its shape.
                    holder.CameraIcon.SetColorFilter(new Color(ContextCompat.GetColor(Context, Resource.Color.grey_50)), PorterDuff.Mode.SrcAtop);

                    view.Tag = holder;
                }

	            // These views are not cached in the holder, so they are looked up on every bind.
	            TextView refreshText = view.FindViewById<TextView>(Resource.Id.refresh_text);
				JgProgressBar imageLoading = view.FindViewById<JgProgressBar>(Resource.Id.profile_image_loading);

				var viewModel = source as ProfileHeaderItemViewModel;

				// A null, empty or whitespace URL falls back to the placeholder drawable, so the
				// photo is set on every bind either way.
				if (!string.IsNullOrWhiteSpace(viewModel?.ProfileViewModel?.ProfileHeaderViewModel?.ProfileImageUrl))
				{
					holder.ProfileImage.ImageUrl = viewModel.ProfileViewModel.ProfileHeaderViewModel.ProfileImageUrl;
				}
				else
				{
					holder.ProfileImage.ImageResourceId = Resource.Drawable.placeholder_latest;
				}

				// Remove then add so each bind of a recycled header keeps a single subscriber to
				// the upload events.
				_imageLoading = imageLoading;
				viewModel.ProfileViewModel.ProfileHeaderViewModel.ProfileImageStartUploading -= ProfileImage_StartUploading;
				viewModel.ProfileViewModel.ProfileHeaderViewModel.ProfileImageStartUploading += ProfileImage_StartUploading;

				viewModel.ProfileViewModel.ProfileHeaderViewModel.ProfileImageFinishUploading -= ProfileImage_FinishUploading;
				viewModel.ProfileViewModel.ProfileHeaderViewModel.ProfileImageFinishUploading += ProfileImage_FinishUploading;

				// The tabs are restyled for the current ProfileViewModelContext each time the
				// header is bound.
				var tabs = view.FindViewById<View>(Resource.Id.tabs);
				RefreshTabStyle(tabs);

				// Removing first keeps one handler per tab view across rebinds of a recycled
				// header.
				refreshText.Click -= MyPages_Click;
				refreshText.Click += MyPages_Click;
				var donationsText = view.FindViewById<TextView>(Resource.Id.donations);
				donationsText.Click -= MyDonations_Click;
				donationsText.Click += MyDonations_Click;
            }

            if (source is CrowdfundingPageItemViewModel)
            {
                var viewModel = source as CrowdfundingPageItemViewModel;
                // The progress bar is found and set on every bind, with Percentage narrowed to
                // float.
                view.FindViewById<JgThermometerProgressBar>(Resource.Id.progress).SetProgress((float)viewModel.Percentage);
            }

            if (source is DonationItemViewModel)
            {
                ProfileDonationViewHolder holder = null;

                if (view != null)
                {
                    holder = view.Tag as ProfileDonationViewHolder;
                }

                if (holder == null)
                {
                    holder = new ProfileDonationViewHolder();
                    holder.ProfileImage = view.FindViewById<JgImageView>(Resource.Id.profile_activity_creator_profile_image);
                    holder.ProfileImage.Circle = true;
                    holder.ProfileImage.CircleBorder = 1;
                    holder.ProfileImage.MaxWidth = 100;
                    holder.Amount = view.FindViewById<TextView>(Resource.Id.amount);

                    view.Tag = holder;
                }

                var viewModel = source as DonationItemViewModel;

                // A URL shows the photo. Manually added, personal-page manually added and other
                // sources show no image, and every remaining source shows the placeholder. Both
                // fallbacks clear ImageUrl before setting the bitmap or resource.
                if (!string.IsNullOrEmpty(viewModel?.ProfileImageUrl))
                {
                    holder.ProfileImage.ImageUrl = viewModel.ProfileImageUrl;
                }
                else if (viewModel.DonationSource == Core.Models.DonationSource.PersonalFundraisingPageManuallyAdded || viewModel.DonationSource == Core.Models.DonationSource.ManuallyAdded || viewModel.DonationSource == Core.Models.DonationSource.Other)
                {
                    holder.ProfileImage.ImageUrl = null;
                    holder.ProfileImage.SetImageBitmap(null);
                }
                else
                {
                    holder.ProfileImage.ImageUrl = null;
                    holder.ProfileImage.ImageResourceId = Resource.Drawable.placeholder_latest;
                }

                // Rows without an amount return early and keep whatever Amount text the recycled
                // view already showed; rows without gift aid show the amount alone.
                if (viewModel?.AmountWithCurrency == null)
                {
                    return view;
                }

                if (viewModel.AmountWithCurrency == null)
                {
                    return view;
                }

                // N2 gives two decimals with group separators in the current culture; symbol "£"
                // and amount 1234.5 give "£1,234.50" under an en-GB culture.
                var baseDonationParsedText = $"{viewModel.AmountWithCurrency.CurrencySymbol}{viewModel.AmountWithCurrency.Amount.ToString("N2")}";

                if (viewModel.GiftAidWithCurrency == null)
                {
                    holder.Amount.Text = baseDonationParsedText;
                    return view;
                }

                var donationGiftAid = $"{viewModel.GiftAidWithCurrency.CurrencySymbol}{viewModel.GiftAidWithCurrency.Amount.ToString("N2")}";

                var finalText = $"{baseDonationParsedText} + {donationGiftAid} gift aid";

                var spannable = new Android.Text.SpannableString(finalText);
                // For "£10.00" plus gift aid "£2.50", the text is "£10.00 + £2.50 gift aid". The
                // span runs from the "+" at index 7 to the end, drawing "+ £2.50 gift aid" at 70%
                // size.
                spannable.SetSpan(new Android.Text.Style.RelativeSizeSpan(0.7f), finalText.IndexOf("+", StringComparison.Ordinal), finalText.Length, Android.Text.SpanTypes.InclusiveInclusive);

                holder.Amount.TextFormatted = spannable;
                spannable.Dispose();
            }

            return view;
        }

	    void MyPages_Click(object sender, EventArgs e)
	    {
			// The My pages tab is the view with id refresh_text.
			ProfileViewModelContext = ProfileViewModelContext.Mypages;
	    }

		void MyDonations_Click(object sender, EventArgs e)
		{
			ProfileViewModelContext = ProfileViewModelContext.MyDonations;
		}

		/// <summary>
		/// The update is marshalled through the hosting Activity's UI thread, so Context must be an
		/// Activity or the cast throws. The visibility check skips a redundant set.
		/// </summary>
		private void ProfileImage_StartUploading(object sender, EventArgs e)
		{
			((Activity)Context).RunOnUiThread(() =>
			{
				if (_imageLoading.Visibility != ViewStates.Visible)
					_imageLoading.Visibility = ViewStates.Visible;
			});
		}

		private void ProfileImage_FinishUploading(object sender, EventArgs e)
		{
			((Activity)Context).RunOnUiThread(() =>
			{
				// Invisible hides the bar but keeps its layout space, so the header does not
				// shift.
				if (_imageLoading.Visibility != ViewStates.Invisible)
					_imageLoading.Visibility = ViewStates.Invisible;
			});
		}

		void ProfileImage_Click(object sender, EventArgs e)
		{
			// Records the photo tap with source "profile" before the dialog opens.
			var analyticsMessage = new AnalyticsEventMessage(this, AnalyticsEvent.ProfileImageSelected);
			analyticsMessage.EventProperties.Add("source", "profile");
			Mvx.Resolve<IMvxMessenger>().Publish(analyticsMessage);

			// Item order fixes args.Which in HandleProfileImageDialog: 0 is camera, 1 is gallery
			// and 2 is cancel. Reordering the items needs the switch changed to match.
			new AlertDialog.Builder(Context)
			.SetTitle("Change profile picture")
			.SetItems(new[] { "Take photo", "Choose existing photo", "Cancel" }, HandleProfileImageDialog)
			.Show();
		}

		void HandleProfileImageDialog(object sender, DialogClickEventArgs args)
		{
			// When CheckPermission returns false, this method starts no activity for that choice.
			var permissionChecker = new PermissionCheckingService();
			switch (args.Which)
			{
			case 0:
				// The same code is used for the permission request and the activity result, so
				// the activity must handle both under this code.
				if (permissionChecker.CheckPermission(Context, (int)IntentRequestCode.RequestCodeProfilePictureCamera))
				{
					// create a chooser as the camera image intent
					Intent intent = IntentFactory.CreateCameraChooserIntent();
					((Activity)Context).StartActivityForResult(intent, (int)IntentRequestCode.RequestCodeProfilePictureCamera);
				}
				break;
			case 1:
				// One code pairs the gallery permission request with the image picker result.
				if (permissionChecker.CheckPermission(Context, (int)IntentRequestCode.RequestCodeProfilePictureChooser))
				{
					// The picker intent is wrapped in a system chooser titled "Select Picture".
					Intent intent = IntentFactory.CreateFileChooserIntent();
					((Activity)Context).StartActivityForResult(Intent.CreateChooser(intent, "Select Picture"), (int)IntentRequestCode.RequestCodeProfilePictureChooser);
				}
				break;
			case 2:
				((Dialog)sender).Dismiss();
				break;
			}
		}

	    /// <summary>
	    /// Moves the slider under the selected tab and gives that tab the primary colour with
	    /// regular sans-serif, and the other tab grey_darker with light sans-serif. It returns
	    /// without changes unless the slider's layout params are RelativeLayout.LayoutParams. A
	    /// context other than the two tabs leaves the styles as they are.
	    /// </summary>
	    public void RefreshTabStyle(View tabView)
		{
		    var refresh = tabView.FindViewById<TextView>(Resource.Id.refresh_text);
		    var donation = tabView.FindViewById<TextView>(Resource.Id.donations);
		    var slider = tabView.FindViewById<View>(Resource.Id.slider);
		    var sliderParams = slider.LayoutParameters as RelativeLayout.LayoutParams;

		    if (sliderParams == null)
		    {
		        return;
		    }

		    var sliderDefaultLeftMargin = sliderParams.LeftMargin;

		    var primary = new Color(ContextCompat.GetColor(Context, Resource.Color.primary));
		    var greyDarker = new Color(ContextCompat.GetColor(Context, Resource.Color.grey_darker));

			if (ProfileViewModelContext == ProfileViewModelContext.Mypages)
		    {
				// GetX is the tab's position within its parent, plus the slider's own left margin.
				// A tab at x 200 with a margin of 16 moves the slider to 216 over 300 ms.
				slider.Animate().SetDuration(300).X(refresh.GetX() + sliderDefaultLeftMargin);
                refresh.SetTextColor(primary);
			    refresh.Typeface = Typeface.Create("sans-serif", TypefaceStyle.Normal);
                donation.SetTextColor(greyDarker);
			    donation.Typeface = Typeface.Create("sans-serif-light", TypefaceStyle.Normal);
			}

			if (ProfileViewModelContext == ProfileViewModelContext.MyDonations)
		    {
				slider.Animate().SetDuration(300).X(donation.GetX() + sliderDefaultLeftMargin);
			    donation.SetTextColor(primary);
			    donation.Typeface = Typeface.Create("sans-serif", TypefaceStyle.Normal);
                refresh.SetTextColor(greyDarker);
			    refresh.Typeface = Typeface.Create("sans-serif-light", TypefaceStyle.Normal);
			}
		}

		/// <summary>
		/// Caches the header's photo and camera icon views on the row's Tag.
		/// </summary>
		private class ProfileHeaderViewHolder : Java.Lang.Object
        {
	        public JgImageView ProfileImage { get; set; }

	        public JgImageView CameraIcon { get; set; }
        }

        /// <summary>
        /// Caches a donation row's photo and amount views on the row's Tag.
        /// </summary>
        private class ProfileDonationViewHolder : Java.Lang.Object
        {
			public JgImageView ProfileImage { get; set; }

			public TextView Amount { get; set; }
        }
    }
}
