/*
 * Binds a mixed list of fundraising page items (header, story, donations, updates, footer, empty
 * states and a loading mask) to Android list rows through MvvmCross. GetItemViewType and
 * GetBindableView both dispatch on the runtime type of each item, and each Setup method inflates
 * its own layout, caches child views in a holder kept in View.Tag, and refreshes that holder on
 * every bind. Row click handlers reach the page view model either through a captured item or
 * through a wrapper stored in a control's Tag, then run commands or open dialogs and share
 * choosers. The donations/updates tab state lives in FundraisingViewModelContext; setting it
 * raises FundraisingViewModelContextChanged, and RefreshTabStyle reads it to move the tab slider.
 */
using System;
using Android.Content;
using Android.Graphics;
using VELDAZA.Mobile.Core.ViewModels.Fundraising;
using MvvmCross.Binding.Droid.BindingContext;
using Android.Views;
using MvvmCross.Binding.Droid.Views;
using Android.Text;
using Android.Support.V4.Content;
using MvvmCross.Platform;
using Android.Widget;
using Android.Support.V7.Widget;
using VELDAZA.Mobile.Core.Services;
using MvvmCross.Platform.Core;
using Android.Support.V4.App;
using Android.App;
using Android.Webkit;
using Android.Content.PM;
using Android.Content.Res;
using Android.Hardware;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Droid.Controls;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Support.V7.RecyclerView;
using Android.Graphics.Drawables;
using Android.Animation;
using MvvmCross.Binding.BindingContext;
using Java.Lang;
using Android.Text.Method;
using Android.Text.Style;

namespace VELDAZA.Mobile.Droid.Adapters
{
    public class FundraisingAdapter : MvvmCross.Binding.Droid.Views.MvxAdapter
    {
        #region Constants
        /// <summary>
        /// Holder for the header row, derived from Java.Lang.Object so it can be stored in View.Tag
        /// and found again when the row is recycled.
        /// </summary>
        private class FundraisingHeaderViewHolder : Java.Lang.Object
        {
            /// <summary>
            /// Backing field for FundraisingPage, which is set by the MvvmCross binding created in
            /// SetupHeaderView rather than by direct assignment.
            /// </summary>
            private FundraisingPageDetails _fundraisingPage;

            public JgImageView ProfileImage { get; set; }
            public JgThermometerProgressBar ProgressBar { get; set; }
            public TextView PageTitle { get; set; }
            public TextView PageSummary { get; set; }
            public JgImageView PageTitleEdit { get; set; }
            public JgImageView PageSummaryEdit { get; set; }
            public JgImageView PageTargetEdit { get; set; }
            public TextView TargetAmount { get; set; }

            /// <summary>
            /// Stays true once the first non-null page has started the thermometer animation, so
            /// later binds on the same holder set the value directly instead of animating again.
            /// </summary>
            public bool HasProgressBeenAnimated { get; set; }

            /// <summary>
            /// Target of the "FundraisingPage" binding. A null page is stored but leaves the
            /// progress bar untouched.
            /// </summary>
            public FundraisingPageDetails FundraisingPage { 
                get { return _fundraisingPage; } 
                set
                {
                    _fundraisingPage = value;
                    if (_fundraisingPage != null)
                    {
                        if (!HasProgressBeenAnimated)
                        {
                            HasProgressBeenAnimated = true;
                            // The first non-null page animates from the bar's current value to the
                            // raised percentage.
                            ProgressBar.AnimateProgress((float)_fundraisingPage.TotalRaisedPercentageOfFundraisingTarget);
                        }
                        else
                        {
                            // Later pages jump straight to the new percentage, but only when no
                            // animation is running (so a running animation is not cut short) and
                            // only when the percentage is above 0 (so a 0 never resets the bar).
                            if (!ProgressBar.IsAnimating && _fundraisingPage.TotalRaisedPercentageOfFundraisingTarget > 0) ProgressBar.Percent = (float)_fundraisingPage.TotalRaisedPercentageOfFundraisingTarget;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Holder for the footer row, which holds only the "see more donations" button.
        /// </summary>
        private class FundraisingFooterViewHolder : Java.Lang.Object
        {
            public Button SeeMoreDonations { get; set; }
        }

        private class FundraisingNoDonationsViewHolder : Java.Lang.Object
        {
            public TextView Heading { get; set; }

            public TextView SubHeading { get; set; }

            public Button Button { get; set; }
        }

        private class FundraisingNoUpdatesViewHolder : Java.Lang.Object
        {
            public TextView Heading { get; set; }

            public TextView SubHeading { get; set; }

            public Button Button { get; set; }
        }

        /// <summary>
        /// Holder for the story row. The read more button is looked up again on every bind, so it
        /// is not cached here.
        /// </summary>
        private class FundraisingStoryViewHolder : Java.Lang.Object
        {
            public MvxRecyclerView SmallImageGallery { get; set; }

            public TextView StoryHeading { get; set; }

            public TextView StoryText { get; set; }

            public JgImageView EditButton { get; set; }

            public TextView NumberOfDonations { get; set; }
        }

        private class FundraisingDonationViewHolder : Java.Lang.Object
        {
            public JgImageView ProfileImage { get; set; }

            public TextView DonationAmount { get; set; }
        }

        private class FundraisingUpdateViewHolder : Java.Lang.Object
        {
            public JgImageView ProfileImage { get; set; }

            public ImageButton DeleteButton { get; set; }
        }

        /// <summary>
        /// Row type ids returned by GetItemViewType. They must stay in the range 0 to ViewTypeCount
        /// - 1, so adding a row type means raising ViewTypeCount as well.
        /// </summary>
        const int FundraisingHeaderViewType = 0;
        const int FundraisingStoryViewType = 1;
        const int FundraisingDonationViewType = 2;
        const int FundraisingUpdateViewType = 3;
        const int FundraisingFooterViewType = 4;
        const int FundraisingNoDonationsViewType = 5;
        const int FundraisingNoUpdatesViewType = 6;
        const int FundraisingDonationsLoadingMaskViewType = 7;

        #endregion

        #region Fields

        /// <summary>
        /// Backing field for the active tab. The setter below is the only place that raises the
        /// change callback.
        /// </summary>
        private FundraisingViewModelContext _fundraisingViewModelContext;

        #endregion

        #region Properties

        /// <summary>
        /// Page view model used by the share and delete handlers. It must be assigned by the owner
        /// of the adapter; while it is null, a confirmed delete does nothing.
        /// </summary>
        public FundraisingViewModel FundraisingViewModel { get; set; }

        public FundraisingViewModelContext FundraisingViewModelContext
        {
            get
            {
                return _fundraisingViewModelContext;
            }
            // The callback fires on every assignment, including one that repeats the current
            // value, so a tab tap always notifies the owner.
            set
            {
                _fundraisingViewModelContext = value;

                if (FundraisingViewModelContextChanged != null)
                {
                    FundraisingViewModelContextChanged();
                }
            }
        }

        /// <summary>
        /// Raised after FundraisingViewModelContext changes; MyDonations_Click and MyUpdates_Click
        /// trigger it through the setter.
        /// </summary>
        public Action FundraisingViewModelContextChanged { get; set; }

        #endregion

        #region Constructors

        public FundraisingAdapter (Context context, IMvxAndroidBindingContext bindingContext) : base (context, bindingContext)
        {
        }

        #endregion

        /// <summary>
        /// Maps each item's view model type to a row type id, so the list only hands back recycled
        /// rows of the same kind.
        /// </summary>
        public override int GetItemViewType (int position)
        {
            var item = GetRawItem (position);

            if (item is FundraisingHeaderItemViewModel) return FundraisingHeaderViewType;
            if (item is FundraisingStoryItemViewModel) return FundraisingStoryViewType;
            if (item is FundraisingDonationViewModel) return FundraisingDonationViewType;
            if (item is FundraisingUpdateItemViewModel) return FundraisingUpdateViewType;
            if (item is FundraisingFooterItemViewModel) return FundraisingFooterViewType;
            if (item is FundraisingNoDonationsItemViewModel) return FundraisingNoDonationsViewType;
            if (item is FundraisingNoUpdatesItemViewModel) return FundraisingNoUpdatesViewType;
            if (item is FundraisingDonationsLoadingMaskItemViewModel) return FundraisingDonationsLoadingMaskViewType;

            // An unknown item type gets -1, which Android treats as a type that is never recycled.
            return -1;
        }

        /// <summary>
        /// Ids equal positions, so they change whenever items are inserted or removed and cannot
        /// identify an item across updates.
        /// </summary>
        public override long GetItemId (int position)
        {
            return position;
        }

        /// <summary>
        /// Must equal the number of row type constants (0 to 7).
        /// </summary>
        public override int ViewTypeCount
        {
            get { return 8; }
        }

        /// <summary>
        /// Enters title edit mode only when OwnPage is true; null and false both return without
        /// changes.
        /// </summary>
        private void BeginPageTitleEdit(FundraisingViewModel vm)
        {
            if (vm == null || !(vm.OwnPage.HasValue && vm.OwnPage.Value))
                return;
            
            // Copies the current title into the edit value before switching the mode on, so the
            // editor starts from the current title.
            vm.UpdatedPageTitle = vm.PageTitle;
            vm.EditingPageTitleMode = true;
        }

        /// <summary>
        /// Owner-only entry into summary editing; seeds both summary parts from the loaded page,
        /// and each part becomes null if no page is loaded.
        /// </summary>
        private void BeginPageSummaryEdit(FundraisingViewModel vm)
        {
            if (vm == null || !(vm.OwnPage.HasValue && vm.OwnPage.Value))
                return;
            
            vm.UpdatedSummaryWhat = vm?.FundraisingPage?.PageSummaryWhat;
            vm.UpdatedSummaryWhy = vm?.FundraisingPage?.PageSummaryWhy;
            vm.EditingPageSummaryMode = true;
        }

        /// <summary>
        /// Owner-only entry into target editing; reads FundraisingPage without a null check, so it
        /// assumes the page is loaded.
        /// </summary>
        private void BeginPageTargetEdit(FundraisingViewModel vm)
        {
            if (vm == null || !(vm.OwnPage.HasValue && vm.OwnPage.Value))
                return;
            
            vm.UpdatedTargetAmount = vm.FundraisingPage.FundraisingTarget;
            vm.EditingPageTargetMode = true;
        }

        /// <summary>
        /// Dispatches on the item's runtime type. The templateId passed in is not used, because
        /// each Setup method picks its own layout.
        /// </summary>
        protected override View GetBindableView(View view, object source, int templateId)
        {
            View v = view;
            if (source is FundraisingHeaderItemViewModel)
            {
                v = SetupHeaderView(v, (FundraisingHeaderItemViewModel)source);
                return v;
            }

            if (source is FundraisingStoryItemViewModel)
            {
                v = SetupStoryView(v, (FundraisingStoryItemViewModel)source);
                return v;
            }

            if (source is FundraisingDonationViewModel)
            {
                v = SetupDonationView(v, (FundraisingDonationViewModel)source);
                return v;
            }

            if (source is FundraisingUpdateItemViewModel)
            {
                v = SetupUpdateView(v, (FundraisingUpdateItemViewModel)source);
                return v;
            }

            if (source is FundraisingFooterItemViewModel)
            {
                v = SetupFooterView(v, (FundraisingFooterItemViewModel)source);
                return v;
            }
                
            if (source is FundraisingNoDonationsItemViewModel)
            {
                v = SetupNoDonationsView(v, (FundraisingNoDonationsItemViewModel)source);
                return v;
            }

            if (source is FundraisingNoUpdatesItemViewModel)
            {
                v = SetupNoUpdatesView(v, (FundraisingNoUpdatesItemViewModel)source);
                return v;
            }

            if (source is FundraisingDonationsLoadingMaskItemViewModel)
            {
                v = SetupDonationsLoadingMaskView(v, (FundraisingDonationsLoadingMaskItemViewModel)source);
                return v;
            }

            // An item of an unknown type gets the incoming view back unchanged, which may be null.
            return v;
        }

        #region Item View Setup

        /// <summary>
        /// Header row: reuses the cached holder when the view's Tag holds one; otherwise it
        /// inflates Fundraising_Header, finds the controls and attaches the edit click handlers
        /// once. Each later bind sets the image and placeholder and binds the page to the holder.
        /// </summary>
        private View SetupHeaderView(View view, FundraisingHeaderItemViewModel viewModel)
        {
            int templateId = Resource.Layout.Fundraising_Header;

            FundraisingHeaderViewHolder holder = null;
            if (view != null)
            {
                holder = view.Tag as FundraisingHeaderViewHolder;
            }

            // A missing view, or a Tag of another holder type, both lead to a fresh inflate.
            if (holder == null)
            {
                holder = new FundraisingHeaderViewHolder();

                view = base.GetBindableView(view, viewModel, templateId);

                holder.ProfileImage = view.FindViewById<JgImageView>(Resource.Id.fundraising_profile_image);

                //Header Progress Bar
                holder.ProgressBar = view.FindViewById<JgThermometerProgressBar>(Resource.Id.fundraising_header_progress);

                holder.PageTitle = view.FindViewById<TextView>(Resource.Id.fundraising_title_text);
                // The title, summary and target texts and their edit icons each start editing for
                // their own field; the Begin methods then check ownership.
                holder.PageTitle.Click += (sender, e) => {
                    var v = viewModel;
                    this.BeginPageTitleEdit(v.FundraisingViewModel);
                };

                holder.PageTitleEdit = view.FindViewById<JgImageView>(Resource.Id.fundraising_title_edit);
                // Tints the title edit icon white; SrcAtop recolours only the icon's opaque
                // pixels.
                holder.PageTitleEdit.SetColorFilter(Color.White, PorterDuff.Mode.SrcAtop);
                holder.PageTitleEdit.Click += (sender, e) => {
                    var v = viewModel;
                    this.BeginPageTitleEdit(v.FundraisingViewModel); 
                };

                holder.PageSummary = view.FindViewById<TextView>(Resource.Id.fundraising_summary_text);
                holder.PageSummary.Click += (sender, e) => {
                    var v = viewModel; 
                    this.BeginPageSummaryEdit(v.FundraisingViewModel); 
                };

                holder.PageSummaryEdit = view.FindViewById<JgImageView>(Resource.Id.fundraising_summary_edit);
                holder.PageSummaryEdit.SetColorFilter(Color.White, PorterDuff.Mode.SrcAtop);
                holder.PageSummaryEdit.Click += (sender, e) => {
                    var v = viewModel; 
                    this.BeginPageSummaryEdit(v.FundraisingViewModel); 
                };

                holder.TargetAmount = view.FindViewById<TextView>(Resource.Id.fundraising_target_text);
                holder.TargetAmount.Click += (sender, e) => {
                    var v = viewModel; 
                    this.BeginPageTargetEdit(v.FundraisingViewModel); 
                };

                holder.PageTargetEdit = view.FindViewById<JgImageView>(Resource.Id.fundraising_target_edit);
                // The target edit icon is tinted with a colour resource instead of white.
                holder.PageTargetEdit.SetColorFilter(new Color(ContextCompat.GetColor(Context, Resource.Color.mediumgreyy)), PorterDuff.Mode.SrcAtop);
                holder.PageTargetEdit.Click += (sender, e) => {
                    var v = viewModel; 
                    this.BeginPageTargetEdit(v.FundraisingViewModel);
                };

                // Stores the holder on the row so that a recycled row skips the lookups and
                // handler setup above.
                view.Tag = holder;
            }

            // Sets the item as the row's data context before the manual property changes below.
            this.BindBindableView(viewModel, view as IMvxListItemView);

            //Backing view model and model details
            holder.ProfileImage.Circle = true;
            holder.ProfileImage.CircleBorder = 1;
            // Uses the page owner's 150x150 face image; the URL becomes null while no page or
            // image URLs are loaded.
            holder.ProfileImage.ImageUrl = viewModel?.FundraisingViewModel.FundraisingPage?.OwnerProfileImageUrls?.Size150x150Face;

            // Only the owner sees a "..." placeholder in an empty summary, which keeps the
            // tappable summary area from being blank.
            if (viewModel.FundraisingViewModel.OwnPage.HasValue && viewModel.FundraisingViewModel.OwnPage.Value)
            {
                if (string.IsNullOrEmpty(viewModel.FundraisingViewModel?.FundraisingPage?.PageSummary))
                {
                    holder.PageSummary.Text = "...";
                }
            }

            (view as IMvxBindingContextOwner).CreateBinding(holder).For("FundraisingPage").To("FundraisingViewModel.FundraisingPage").Apply();

            // Binding the holder's FundraisingPage goes through its setter, which starts or
            // updates the thermometer.
            return view;
        }

        /// <summary>
        /// Footer row: one cached button whose visibility is recalculated on every bind.
        /// </summary>
        private View SetupFooterView(View view, FundraisingFooterItemViewModel viewModel)
        {
            int templateId = Resource.Layout.Fundraising_Footer;

            FundraisingFooterViewHolder holder = null;
            if (view != null)
            {
                holder = view.Tag as FundraisingFooterViewHolder;
            }

            if (holder == null)
            {
                holder = new FundraisingFooterViewHolder();

                view = base.GetBindableView(view, viewModel, templateId);

                holder.SeeMoreDonations = view.FindViewById<Button>(Resource.Id.fundraising_donations_see_more);
                // Clearing the transformation method removes the button's default all-caps
                // styling, so the label shows as written.
                holder.SeeMoreDonations.TransformationMethod = null;

                view.Tag = holder;
            }

            this.BindBindableView(viewModel, view as IMvxListItemView);

            // The button is shown only on the donations tab, with a loaded donations list that
            // reports more donations; every other case hides it.
            if (viewModel?.FundraisingViewModel?.Donations != null && this.FundraisingViewModelContext == FundraisingViewModelContext.MyDonations)
            {
                holder.SeeMoreDonations.Visibility = viewModel.FundraisingViewModel.Donations.MoreDonationsExist ? ViewStates.Visible : ViewStates.Invisible;
            }
            else
            {
                // Invisible rather than Gone, so the footer keeps its height whether or not the
                // button shows.
                holder.SeeMoreDonations.Visibility = ViewStates.Invisible;
            }

            return view;
        }

        /// <summary>
        /// Empty-donations row: the text and the share button depend on whether the viewer owns the
        /// page.
        /// </summary>
        private View SetupNoDonationsView(View view, FundraisingNoDonationsItemViewModel viewModel)
        {
            int templateId = Resource.Layout.Fundraising_NoDonations;

            FundraisingNoDonationsViewHolder holder = null;
            if (view != null)
            {
                holder = view.Tag as FundraisingNoDonationsViewHolder;
            }

            if (holder == null)
            {
                holder = new FundraisingNoDonationsViewHolder();

                view = base.GetBindableView(view, viewModel, templateId);

                holder.Heading = view.FindViewById<TextView>(Resource.Id.fundraising_no_donations_first_donation_text);
                holder.SubHeading = view.FindViewById<TextView>(Resource.Id.fundraising_no_donations_first_donation_size);
                holder.Button = view.FindViewById<Button>(Resource.Id.fundraising_no_donations_share_button);
                holder.Button.TransformationMethod = null;
				// Removing before adding keeps a single SharePage_Clicked subscription on the
				// button.
				holder.Button.Click -= SharePage_Clicked;
				holder.Button.Click += SharePage_Clicked;

                view.Tag = holder;
            }
            
            // Comparing the nullable OwnPage with true treats null as not the owner.
            if (viewModel?.FundraisingViewModel?.OwnPage == true)
            {
                holder.SubHeading.Text = "Tell your friends what you're doing.";
                holder.Button.Visibility = ViewStates.Visible;
                // The page view model is wrapped so it can sit in the Java Tag of the button.
                holder.Button.Tag = new JavaObjectWrapper<FundraisingViewModel>(viewModel.FundraisingViewModel);
            }
            else
            {
                // Falls back to the word "them" when the owner name is not available.
                holder.SubHeading.Text = string.Format("Get {0} off to a great start and be the very first friend to support them.", viewModel?.FundraisingViewModel?.FundraisingPage?.Owner ?? "them");
                holder.Button.Visibility = ViewStates.Invisible;
            }

            this.BindBindableView(viewModel, view as IMvxListItemView);

            return view;
        }

        /// <summary>
        /// Builds a tracking share link from the email sharing details and opens the Android share
        /// chooser for plain text. It reads the adapter's FundraisingViewModel property, which must
        /// be set before the button is tapped.
        /// </summary>
        private void SharePage_Clicked(object sender, EventArgs args)
        {
            var viewModel = ((Button)sender).Tag as JavaObjectWrapper<FundraisingViewModel>;

            var browserService = Mvx.Resolve<IBrowserService>();
            // UriBuilder lets the tracking query parameters be added before the final absolute URI
            // is read.
            var sharePageTrackingUrl = new UriBuilder(FundraisingViewModel.GetPageSharingDetails(SharingProvider.Email).Url);

            // Owners and visitors get different tracking values in the query string.
            if (FundraisingViewModel.OwnPage.HasValue && FundraisingViewModel.OwnPage.Value)
            {
                browserService.AddGATrackingInfoToQueryString(sharePageTrackingUrl, "121");	
            }
            else
            {
                browserService.AddGATrackingInfoToQueryString(sharePageTrackingUrl, "122");	
            }

            // Casting the context to Activity means the adapter must be created with an Activity
            // context.
            var sendIntentChooser = ShareCompat.IntentBuilder.From((Activity)this.Context).SetType("text/plain").SetText(sharePageTrackingUrl.Uri.AbsoluteUri).Intent;

            sendIntentChooser.AddFlags(ActivityFlags.NewDocument);
            // Builds the chooser title: "your" for the owner, otherwise the owner's possessive
            // name, for example "Share Ann's page link via".
            string heading = FundraisingViewModel.OwnPage.HasValue && FundraisingViewModel.OwnPage.Value ? "your" : PossessiveString(FundraisingViewModel.FundraisingPage.Owner);

			// The chooser overload that reports the picked app through an IntentSender exists only
			// from API level 22.
			if ((int)Build.VERSION.SdkInt >= 22)	
			{	
				// The broadcast carries the page short name and ownership to SharedViaAppReceiver,
				// so the receiver can tell which page was shared and by whom.
				var intent = new Intent(this.Context, typeof(SharedViaAppReceiver));	
                intent.PutExtra("pageShortName", FundraisingViewModel.PageShortName);	
                intent.PutExtra("isPageOwner", FundraisingViewModel.OwnPage.HasValue && FundraisingViewModel.OwnPage.Value);	
				// all apps that handle plain text will appear and the user's choice is reported back
				var pendingIntent = PendingIntent.GetBroadcast(this.Context, 0, intent, PendingIntentFlags.UpdateCurrent);	
				// UpdateCurrent with request code 0 reuses one pending intent and replaces its
				// extras, so the receiver sees the most recent share's values.
				this.Context.StartActivity(Intent.CreateChooser(sendIntentChooser, string.Format("Share {0} page link via", heading), pendingIntent.IntentSender));	
			}	
			else	
			{	
				// all apps that handle plain text will appear. No availability to track user choice.	
				this.Context.StartActivity(Intent.CreateChooser(sendIntentChooser, string.Format("Share {0} page link via", heading)));	
			}
            
        }

        /// <summary>
        /// Forms an English possessive, using an ordinal (case-sensitive) test for a trailing
        /// lower-case s.
        /// </summary>
        private string PossessiveString(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                // Null, empty or whitespace names give an empty string.
                return "";
            }

            if (name.EndsWith("s", StringComparison.Ordinal))
            {
                // "Chris" gives "Chris'", but "CHRIS" ends in an upper-case S and so falls to the
                // branch below, giving "CHRIS's".
                return name + "'";
            }
            else
            {
                return name + "'s";
            }
        }

        /// <summary>
        /// Empty-updates row: same structure as the empty-donations row, with a post-update button
        /// instead of a share button.
        /// </summary>
        private View SetupNoUpdatesView(View view, FundraisingNoUpdatesItemViewModel viewModel)
        {
            int templateId = Resource.Layout.Fundraising_NoUpdates;

            FundraisingNoUpdatesViewHolder holder = null;
            if (view != null)
            {
                holder = view.Tag as FundraisingNoUpdatesViewHolder;
            }

            if (holder == null)
            {
                holder = new FundraisingNoUpdatesViewHolder();

                view = base.GetBindableView(view, viewModel, templateId);

                holder.Heading = view.FindViewById<TextView>(Resource.Id.fundraising_no_updates_post_update_text);
                holder.SubHeading = view.FindViewById<TextView>(Resource.Id.fundraising_no_updates_post_update_size);
                holder.Button = view.FindViewById<Button>(Resource.Id.fundraising_no_updates_post_update_share_button);
                holder.Button.TransformationMethod = null;
				// Removing before adding keeps a single subscription on the button.
				holder.Button.Click -= PostAnUpdateToPage_Clicked;
				holder.Button.Click += PostAnUpdateToPage_Clicked;

                view.Tag = holder;
            }

            // Only the owner sees the button, and only then does its Tag get the wrapped view
            // model that the click handler reads.
            if (viewModel != null && (viewModel.FundraisingViewModel?.OwnPage == true))
            {
                holder.SubHeading.Text = "Tell your friends what you've been up to.";
                holder.Button.Visibility = ViewStates.Visible;
                holder.Button.Tag = new JavaObjectWrapper<FundraisingViewModel>(viewModel.FundraisingViewModel);
            }
            else
            {
                // Falls back to "The page owner" when no owner name is loaded.
                holder.SubHeading.Text = string.Format("{0} hasn't posted any updates yet.", viewModel?.FundraisingViewModel?.FundraisingPage?.Owner ?? "The page owner");
                holder.Button.Visibility = ViewStates.Invisible;
            }

            this.BindBindableView(viewModel, view as IMvxListItemView);

            return view;
        }

        /// <summary>
        /// Runs the post update command with a source string that says which control started it; no
        /// command or value means nothing happens.
        /// </summary>
        private void PostAnUpdateToPage_Clicked (object sender, EventArgs args)
        {
			var viewModel = ((Button)sender).Tag as JavaObjectWrapper<FundraisingViewModel>;

            viewModel.Value?.PostUpdateTappedCommand?.Execute("noUpdatesViewButton");
        }

        /// <summary>
        /// Loading mask row: there is no holder, so a view is inflated only when none is supplied
        /// and a recycled row of this type is reused as it is.
        /// </summary>
        private View SetupDonationsLoadingMaskView (View view, FundraisingDonationsLoadingMaskItemViewModel viewModel)
        {
            int templateId = Resource.Layout.Fundraising_PagedDonationsLoadingMask;

            if (view == null)
            {
                view = base.GetBindableView(view, viewModel, templateId);
            }

            this.BindBindableView (viewModel, view as IMvxListItemView);

            return view;
        }

        /// <summary>
        /// Story row: caches the gallery and text views, then on every bind resets handlers,
        /// bindings, the gallery click command, the read more label and the tab styling.
        /// </summary>
        private View SetupStoryView(View view, FundraisingStoryItemViewModel viewModel)
        {
            int templateId = Resource.Layout.Fundraising_Story;

            FundraisingStoryViewHolder holder = null;
            if (view != null)
            {
                holder = view.Tag as FundraisingStoryViewHolder;
            }

            if (holder == null)
            {
                holder = new FundraisingStoryViewHolder();

                view = base.GetBindableView(view, viewModel, templateId);

                holder.SmallImageGallery = view.FindViewById<MvxRecyclerView>(Resource.Id.fundraising_story_images);
                // The image gallery scrolls horizontally and is not reversed.
                holder.SmallImageGallery.SetLayoutManager(new LinearLayoutManager(this.Context, (int) Orientation.Horizontal, false));

                holder.StoryHeading = view.FindViewById<TextView>(Resource.Id.fundraising_story_heading);
                holder.StoryText = view.FindViewById<TextView>(Resource.Id.fundraising_story_summary_text);
                holder.EditButton = view.FindViewById<JgImageView>(Resource.Id.fundraising_story_title_edit);
                // Tints the story edit icon with the same grey resource as the target edit icon.
                holder.EditButton.SetColorFilter(new Color(ContextCompat.GetColor(Context, Resource.Color.mediumgreyy)), PorterDuff.Mode.SrcAtop);
                holder.NumberOfDonations = view.FindViewById<TextView>(Resource.Id.fundraising_story_no_of_donations);
                
                view.Tag = holder;
            }

            this.BindBindableView(viewModel, view as IMvxListItemView);

            var bindingContextView = view as MvvmCross.Binding.BindingContext.IMvxBindingContextOwner;
            // The read more button is looked up on every bind; removing before adding keeps one
            // handler on a recycled row.
            var readMoreButton = view.FindViewById<Button>(Resource.Id.fundraising_story_read_more);
            readMoreButton.TransformationMethod = null;
            readMoreButton.Click -= ReadMoreButton_Click;
            readMoreButton.Click += ReadMoreButton_Click;

            //Manually bind the story text:
            bindingContextView.CreateBinding(holder.StoryText).For("Text").To("ViewModel.Story").Apply();
            // Shows the donation count through the "NumberToK" converter.
            bindingContextView.CreateBinding(holder.NumberOfDonations).For("Text").To("ViewModel.NumberOfDonations").WithConversion("NumberToK").Apply();

            // The click command is replaced on each bind, so it captures the item currently shown
            // in this row.
            holder.SmallImageGallery.ItemClick = new MvxCommand<GalleryImage>((GalleryImage galleryImage) =>
            {
                // An owner tapping the add-image placeholder (an entry with no image) gets the add
                // picture dialog; every other tap opens the gallery at that image.
                if (viewModel?.ViewModel?.OwnPage == true && galleryImage?.Image == null && galleryImage.AddImagePlaceHolder)
                {
                    new AlertDialog.Builder(Context)
                    .SetTitle("Add a new picture")
                    .SetItems(new string[] { "Take photo", "Choose existing photo", "Cancel" }, HandleFundraisingImageDialog)
                    .Show();
                }
                else
                {
                    // Null-conditional calls make the tap do nothing when the view model or its
                    // command is missing.
                    viewModel?.ViewModel?.ShowGalleryFromImage?.Execute(galleryImage);
                }
            });

            //Determine the read more button text
            holder.StoryText.Post(() =>
            {
                // Six lines is the collapsed height, and ReadMoreButton_Click compares against the
                // same value.
                int LINE_COUNT = 6;
                // LineCount is valid only after layout, which is why this runs in a posted action.
                int lc = holder.StoryText.LineCount;
                // Empty text or six or more lines gives "Read more"; fewer lines gives "Read
                // less". For example, 4 lines yields "Read less".
                readMoreButton.Text = string.IsNullOrEmpty(holder.StoryText.Text) ? "Read more" : lc >= LINE_COUNT ? "Read more" : "Read less";

                // Collapses the text to six lines after the line count has been read.
                holder.StoryText.SetMaxLines(LINE_COUNT);
            });

            var myDonations = view.FindViewById<FrameLayout>(Resource.Id.fundraising_donations_tab);
            View tabView = view.FindViewById<View>(Resource.Id.fundraising_context_view);
            // Restyles the tabs on every bind so the slider and colours match the current context.
            RefreshTabStyle(tabView);

            // Both tabs only change FundraisingViewModelContext; the owner of the adapter reacts
            // through FundraisingViewModelContextChanged.
            myDonations.Click -= MyDonations_Click;
            myDonations.Click += MyDonations_Click;

            var myUpdates = view.FindViewById<TextView>(Resource.Id.fundraising_updates_tab);
            myUpdates.Click -= MyUpdates_Click;
            myUpdates.Click += MyUpdates_Click;

            // Edit handlers and Tags are attached only for the owner; the wrapped view model in
            // each Tag is what the click handlers read.
            if (viewModel.ViewModel.OwnPage == true)
            {
                holder.EditButton.Tag = new JavaObjectWrapper<FundraisingViewModel>(viewModel.ViewModel);
                holder.EditButton.Click -= EditStoryButton_Click;
                holder.EditButton.Click += EditStoryButton_Click;

                holder.StoryHeading.Tag = new JavaObjectWrapper<FundraisingViewModel>(viewModel.ViewModel);
                holder.StoryHeading.Click -= EditStoryLabel_Click;
                holder.StoryHeading.Click += EditStoryLabel_Click;

                holder.StoryText.Tag = new JavaObjectWrapper<FundraisingViewModel>(viewModel.ViewModel);
                holder.StoryText.Click -= EditStoryLabel_Click;
                holder.StoryText.Click += EditStoryLabel_Click;
            }
                
            return view;
        }

        /// <summary>
        /// The positions follow the dialog items: 0 is Take photo, 1 is Choose existing photo, 2 is
        /// Cancel. The request codes RequestCodeFundraisingPictureCamera and
        /// RequestCodeFundraisingPictureChooser are passed both to the permission check and to
        /// StartActivityForResult, so the Activity's result handling must use the same values.
        /// </summary>
        private void HandleFundraisingImageDialog(object sender, DialogClickEventArgs args)
        {
            // A new checker is created for each choice; the camera or file activity is started
            // only when CheckPermission returns true.
            var pcs = new PermissionCheckingService();
            switch (args.Which)
            {
                case 0:   
                    if (pcs.CheckPermission(Context, (int)IntentRequestCode.RequestCodeFundraisingPictureCamera))
                    {
                        // The result is delivered to the hosting Activity's result handler, not to
                        // this adapter.
                        Intent intent = IntentFactory.CreateCameraChooserIntent();
                        ((Activity)this.Context).StartActivityForResult(intent, (int)IntentRequestCode.RequestCodeFundraisingPictureCamera);
                    }
                    break;
                case 1:
                    if (pcs.CheckPermission(Context, (int)IntentRequestCode.RequestCodeFundraisingPictureChooser))
                    {
                        // The file chooser intent is shown inside a system chooser titled "Select
                        // Picture".
                        Intent intent = IntentFactory.CreateFileChooserIntent();
                        ((Activity)this.Context).StartActivityForResult(Intent.CreateChooser (intent, "Select Picture"), (int)IntentRequestCode.RequestCodeFundraisingPictureChooser);
                    }
                    break;
                case 2:
                    // Cancel closes the dialog that raised the event.
                    var dialog = (Dialog)sender;
                    dialog.Dismiss();
                    break;
            }
        }

        /// <summary>
        /// Opens the story editor, passing "editStoryLabel" as the source; a missing Tag, value or
        /// command does nothing.
        /// </summary>
        private void EditStoryLabel_Click(object sender, EventArgs e)
        {
            (((View)sender).Tag as JavaObjectWrapper<FundraisingViewModel>)?.Value?.ShowEditStoryView?.Execute("editStoryLabel");
        }

        /// <summary>
        /// Same as the label handler, but passes "editStoryLabelIcon" as the source.
        /// </summary>
        private void EditStoryButton_Click(object sender, EventArgs e)
        {
            (((View)sender).Tag as JavaObjectWrapper<FundraisingViewModel>)?.Value?.ShowEditStoryView?.Execute("editStoryLabelIcon");
        }

        private void MyDonations_Click(object sender, EventArgs e)
        {
            // Going through the property raises FundraisingViewModelContextChanged.
            this.FundraisingViewModelContext = FundraisingViewModelContext.MyDonations;
        }

        private void MyUpdates_Click(object sender, EventArgs e)
        {
            this.FundraisingViewModelContext = FundraisingViewModelContext.MyUpdates;
        }

        /// <summary>
        /// Toggles the story text between six lines and expanded by animating its max lines, and
        /// flips the button label to match.
        /// </summary>
        private void ReadMoreButton_Click(object sender, EventArgs e)
        {
            var button = sender as Button;
            // The story text is found through the button's parent, so both must share that parent
            // in the layout.
            var tabView = button?.Parent as View;
            if (tabView == null) return;

            TextView storyText = tabView.FindViewById<TextView>(Resource.Id.fundraising_story_summary_text);

            storyText.Post(() =>
            {
                int LINE_COUNT = 6;

                // Matching on the exact "Read more" label ties this handler to the labels set in
                // SetupStoryView; expanding uses a cap of 100 lines.
                int targetLines = button.Text == "Read more" ? 100 : LINE_COUNT;

                // ObjectAnimator calls the "MaxLines" setter repeatedly, moving the line cap step
                // by step to the target over 400 ms.
                ObjectAnimator anim = ObjectAnimator.OfInt((Java.Lang.Object)storyText, "MaxLines", targetLines);
                anim.SetDuration(400);
                anim.Start();

                // The label is flipped at the same time as the animation starts, so the next tap
                // reverses the direction.
                button.Text = button.Text == "Read more" ? "Read less" : "Read more";
            });
        }

        /// <summary>
        /// Donation row: caches the avatar and amount views, then sets the image and a formatted
        /// amount on every bind.
        /// </summary>
        private View SetupDonationView(View view, FundraisingDonationViewModel viewModel)
        {
            int templateId = Resource.Layout.Fundraising_Donation;

            FundraisingDonationViewHolder holder = null;
            if (view != null)
            {
                holder = view.Tag as FundraisingDonationViewHolder;
            }

            if (holder == null)
            {
                holder = new FundraisingDonationViewHolder();

                view = base.GetBindableView(view, viewModel, templateId);

                holder.ProfileImage = view.FindViewById<JgImageView>(Resource.Id.donation_user_profile_image);
                holder.ProfileImage.Circle = true;
                holder.ProfileImage.MaxWidth = 100;

                holder.DonationAmount = view.FindViewById<TextView> (Resource.Id.fundraising_donation_amount);
                
                view.Tag = holder;
            }

            this.BindBindableView (viewModel, view as IMvxListItemView);

            // Clearing ImageUrl stops a recycled row from keeping the previous donor's picture
            // when the new donor has none.
            if (string.IsNullOrWhiteSpace(viewModel?.DonorImage))
            {
                holder.ProfileImage.ImageUrl = null;
                holder.ProfileImage.DefaultImageResourceId = Resource.Drawable.avatar_default;
            }
            else
            {
                holder.ProfileImage.ImageUrl = viewModel.DonorImage;
            }
            
            // Formats DonationAmount to text and reads viewModel without a null check, so the item
            // must not be null.
            string amount = string.Format("{0}", viewModel.DonationAmount);
            // If the amount text contains "+", everything from the first "+" to the end is shown
            // at 70% size. For "20 + 5", the "+ 5" part is smaller.
            if (amount.Contains("+"))
            {
                SpannableString ss = new SpannableString(amount);
                ss.SetSpan(new RelativeSizeSpan(0.7f), amount.IndexOf ("+", StringComparison.Ordinal), amount.Length, SpanTypes.InclusiveInclusive);
                holder.DonationAmount.TextFormatted = ss;
                // Disposes only the managed wrapper, after the text has been handed to the
                // TextView.
                ss.Dispose();
            }
            else
            {
                holder.DonationAmount.Text = amount;
            }

            return view;
        }

        /// <summary>
        /// Update row: shows the page owner's avatar and a delete button that only the owner can
        /// see.
        /// </summary>
        private View SetupUpdateView (View view, FundraisingUpdateItemViewModel viewModel)
        {
            int templateId = Resource.Layout.Fundraising_Update;

            FundraisingUpdateViewHolder holder = null;
            if (view != null)
            {
                holder = view.Tag as FundraisingUpdateViewHolder;
            }

            if (holder == null)
            {
                holder = new FundraisingUpdateViewHolder();

                view = base.GetBindableView(view, viewModel, templateId);

                holder.ProfileImage = view.FindViewById<JgImageView>(Resource.Id.update_user_profile_image);
                holder.ProfileImage.Circle = true;
                holder.ProfileImage.MaxWidth = 100;

                holder.DeleteButton = view.FindViewById<ImageButton>(Resource.Id.fundraising_update_delete_update);
                holder.DeleteButton.SetColorFilter(new Color(ContextCompat.GetColor(Context, Resource.Color.red)), PorterDuff.Mode.SrcAtop);
                holder.DeleteButton.Click -= UpdateDelete_Click;
                holder.DeleteButton.Click += UpdateDelete_Click;

                view.Tag = holder;
            }

            this.BindBindableView(viewModel, view as IMvxListItemView);

            // The avatar comes from the page owner, not from the update itself.
            if (string.IsNullOrWhiteSpace(viewModel?.FundraisingViewModel?.FundraisingPage?.OwnerProfileImageUrls?.Size150x150Face))
            {
                holder.ProfileImage.DefaultImageResourceId = Resource.Drawable.avatar_default;
            }
            else
            {
                holder.ProfileImage.ImageUrl = viewModel.FundraisingViewModel.FundraisingPage.OwnerProfileImageUrls.Size150x150Face;
            }
            
            //Configure delete button:
            holder.DeleteButton.Visibility = viewModel.FundraisingViewModel.OwnPage == true ? ViewStates.Visible : ViewStates.Invisible;
            // The Tag carries this row's update so the shared click handler knows which update to
            // delete.
            holder.DeleteButton.Tag = new JavaObjectWrapper<FundraisingUpdateItemViewModel>(viewModel);

            return view;
        }

        /// <summary>
        /// Asks for confirmation; "Delete this update" runs the page view model's delete command
        /// with the update's inner view model.
        /// </summary>
        private void UpdateDelete_Click (object sender, EventArgs args)
        {
            JavaObjectWrapper<FundraisingUpdateItemViewModel> result = ((sender as ImageButton).Tag) as JavaObjectWrapper<FundraisingUpdateItemViewModel>;
            FundraisingUpdateItemViewModel vm = result.Value;

            new Android.App.AlertDialog.Builder (this.Context)
                .SetTitle("Are you sure you want to delete this update?")
                .SetItems(new string[] { "Delete this update", "Cancel" }, ((s, a) =>
                {
                    switch (a.Which)
                    {
                        case 0:
                            // Uses the adapter's FundraisingViewModel property, so nothing happens
                            // while it is not set.
                            this.FundraisingViewModel?.DeleteUpdateCommand?.Execute(vm?.FundraisingUpdateViewModel);
                            break;
                        case 1:
                            var dialog = (Dialog)s;
                            dialog.Dismiss();
                            break;
                    }
                })).Show();
        }

        /// <summary>
        /// Moves the slider under the active tab over 300 ms, colours the active label orange in
        /// regular sans-serif and the other grey in light sans-serif.
        /// </summary>
        public void RefreshTabStyle(View tabView)
        {
            TextView myDonations = tabView.FindViewById<TextView>(Resource.Id.fundraising_my_donations_text);
            FrameLayout donationsFrame = tabView.FindViewById<FrameLayout>(Resource.Id.fundraising_donations_tab);
            TextView updatesText = tabView.FindViewById<TextView>(Resource.Id.fundraising_updates_tab);
            View slider = tabView.FindViewById<View>(Resource.Id.fundraising_slider);

            RelativeLayout.LayoutParams layoutParams = slider.LayoutParameters as RelativeLayout.LayoutParams;
            // A slider without RelativeLayout parameters leaves the tabs unstyled.
            if (layoutParams == null) return;

            // The slider's left margin is added to the tab's X so the slider lines up with the tab
            // text.
            int marginValue = layoutParams.LeftMargin;

            Color activeTextColor = new Color(ContextCompat.GetColor(Context, Resource.Color.org_s3_common_light_orange));
            Color greyTextColor = new Color(ContextCompat.GetColor(Context, Resource.Color.grey_darker));
            
            // A context that is neither MyDonations nor MyUpdates leaves both tabs as they are.
            if (this.FundraisingViewModelContext == FundraisingViewModelContext.MyDonations)
            {
                slider.Animate().SetDuration(300).X(donationsFrame.GetX() + marginValue);
                myDonations.SetTextColor(activeTextColor);
                myDonations.Typeface = Typeface.Create("sans-serif", TypefaceStyle.Normal);
                updatesText.SetTextColor(greyTextColor);
                updatesText.Typeface =  Typeface.Create("sans-serif-light", TypefaceStyle.Normal);
            }

            if (this.FundraisingViewModelContext == FundraisingViewModelContext.MyUpdates)
            {
                slider.Animate().SetDuration(300).X(updatesText.GetX() + marginValue);
                updatesText.SetTextColor(activeTextColor);
                updatesText.Typeface = Typeface.Create("sans-serif", TypefaceStyle.Normal);
                myDonations.SetTextColor(greyTextColor);
                myDonations.Typeface = Typeface.Create("sans-serif-light", TypefaceStyle.Normal);           
            }
        }

        #endregion
    }
}
