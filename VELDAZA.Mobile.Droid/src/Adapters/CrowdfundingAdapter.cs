/*
 * Fills a list view with a crowdfunding page built from nine kinds of row view model.
 * GetItemViewType maps each row model's runtime type to a view type id, and GetBindableView runs
 * the same type tests to pick a Setup method. Each Setup method inflates or reuses a row layout,
 * binds the model as the row's data context, then sets the controls the bindings do not reach.
 * Rows with a view holder cache their child controls in the row view's Tag, so a recycled row
 * skips inflation and lookups. The story row's read-more button uses one shared click handler to
 * switch the text between a 6-line and a 100-line limit.
 */
using System;
using Android.Content;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using VELDAZA.Mobile.Core.ViewModels;
using VELDAZA.Mobile.Core.ViewModels.Crowdfunding;
using VELDAZA.Mobile.Droid.Controls;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Binding.BindingContext;
using Android.Animation;
using Android.Text;

namespace VELDAZA.Mobile.Droid.Adapters
{
    public class CrowdfundingAdapter : MvxAdapter
    {
        /// <summary>
        /// View type ids must lie in 0 to ViewTypeCount - 1 because the list keeps one recycle pool
        /// per type; these nine ids, 0 to 8, match ViewTypeCount of 9.
        /// </summary>
        private const int CrowdfundingHeaderViewType = 0;
        private const int CrowdfundingSummaryViewType = 1;
        private const int CrowdfundingStoryViewType = 2;
        private const int CrowdfundingDonationHeaderViewType = 3;
        private const int CrowdfundingDonationViewType = 4;
        private const int CrowdfundingUpdateViewType = 5;
        private const int CrowdfundingShowMoreActivitiesViewType = 6;
        private const int CrowdfundingFooterViewType = 7;
        private const int CrowdfundingDonationsLoadingMaskViewType = 8;

        public CrowdfundingAdapter(Context context, MvvmCross.Binding.Droid.BindingContext.IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
        {

        }

        /// <summary>
        /// Picks the recycle pool for a row from its model's runtime type, so the list only hands
        /// GetBindableView a convertView that was built for the same kind of row.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            var dataContext = GetRawItem(position);

            if (dataContext is CrowdfundingHeaderItemViewModel)
            {
                return CrowdfundingHeaderViewType;
            }
            else if (dataContext is CrowdfundingSummaryItemViewModel)
            {
                return CrowdfundingSummaryViewType;
            }
            else if (dataContext is CrowdfundingStoryItemViewModel)
            {
                return CrowdfundingStoryViewType;
            }
            else if (dataContext is CrowdfundingDonationHeaderItemViewModel)
            {
                return CrowdfundingDonationHeaderViewType;
            }
            else if (dataContext is CrowdfundingDonationItemViewModel)
            {
                return CrowdfundingDonationViewType;
            }
            else if (dataContext is CrowdfundingUpdateItemViewModel)
            {
                return CrowdfundingUpdateViewType;
            }
            else if (dataContext is CrowdfundingShowMoreActivitiesItemViewModel)
            {
                return CrowdfundingShowMoreActivitiesViewType;
            }
            else if (dataContext is CrowdfundingFooterItemViewModel)
            {
                return CrowdfundingFooterViewType;
            }
            else if (dataContext is CrowdfundingDonationsLoadingMaskItemViewModel)
            {
                return CrowdfundingDonationsLoadingMaskViewType;
            }

            // -1 is Android's ignore value, so a row model of any other type never gets a recycled
            // view.
            return -1;
        }

        public override long GetItemId(int position)
        {
            // Ids are positions, so they change when rows are inserted or removed and are not
            // stable.
            return position;
        }

        /// <summary>
        /// Must equal the number of distinct ids GetItemViewType returns; a new row type needs a
        /// new constant, a branch in both methods and a higher count.
        /// </summary>
        public override int ViewTypeCount { get { return 9; } }

        #region === Cells ===

        /// <summary>
        /// templateId is not used; each Setup method passes its own layout id. A model of any other
        /// type gets convertView back unchanged, which may be null.
        /// </summary>
        protected override View GetBindableView(View convertView, Object dataContext, int templateId)
        {
            var view = convertView;

            if (dataContext is CrowdfundingHeaderItemViewModel)
            {
                view = SetupHeaderView(view, (CrowdfundingHeaderItemViewModel)dataContext);
                return view;
            }
            else if (dataContext is CrowdfundingSummaryItemViewModel)
            {
                view = SetupSummaryView(view, (CrowdfundingSummaryItemViewModel)dataContext);
                return view;
            }
            else if (dataContext is CrowdfundingStoryItemViewModel)
            {
                view = SetupStoryView(view, (CrowdfundingStoryItemViewModel)dataContext);
                return view;
            }
            else if (dataContext is CrowdfundingDonationHeaderItemViewModel)
            {
                view = SetupDonationHeaderView(view, (CrowdfundingDonationHeaderItemViewModel)dataContext);
                return view;
            }
            else if (dataContext is CrowdfundingDonationItemViewModel)
            {
                view = SetupDonationView(view, (CrowdfundingDonationItemViewModel)dataContext);
                return view;
            }
            else if (dataContext is CrowdfundingUpdateItemViewModel)
            {
                view = SetupUpdateView(view, (CrowdfundingUpdateItemViewModel)dataContext);
                return view;
            }
            else if (dataContext is CrowdfundingShowMoreActivitiesItemViewModel)
            {
                view = SetupShowMoreActiviesView(view, (CrowdfundingShowMoreActivitiesItemViewModel)dataContext);
                return view;
            }
            else if (dataContext is CrowdfundingFooterItemViewModel)
            {
                view = SetupFooterView(view, (CrowdfundingFooterItemViewModel)dataContext);
                return view;
            }
            else if (dataContext is CrowdfundingDonationsLoadingMaskItemViewModel)
            {
                view = SetupDonationsLoadingMaskView(view, (CrowdfundingDonationsLoadingMaskItemViewModel)dataContext);
                return view;
            }

            return view;
        }

        /// <summary>
        /// Holds the header controls found at inflation. It derives from Java.Lang.Object because
        /// View.Tag holds Java objects.
        /// </summary>
        class CrowdfundingHeaderViewHolder : Java.Lang.Object
        {
            public JgImageView ProfileImage { get; set; }
            public JgThermometerProgressBar ProgressBar { get; set; }
            public TextView PageTitle { get; set; }
            public JgImageView PageTitleEdit { get; set; }
            public JgImageView PageTargetEdit { get; set; }
            public TextView TargetAmount { get; set; }
        }

        /// <summary>
        /// Empty on purpose: its type in Tag is the only thing that marks a recycled view as a
        /// summary row, so the row is not inflated again.
        /// </summary>
        class CrowdfundingSummaryViewHolder : Java.Lang.Object
        {

        }

        class CrowdfundingStoryViewHolder : Java.Lang.Object
        {
            public TextView StoryHeading { get; set; }
            public TextView StoryText { get; set; }
        }

        class CrowdfundingDonationViewHolder : Java.Lang.Object
        {
            public JgImageView ProfileImage { get; set; }
        }

        class CrowdfundingShowMoreActiviesViewHolder : Java.Lang.Object
        {
            public Button SeeMoreDonations { get; set; }
        }

        class CrowdfundingUpdateViewHolder : Java.Lang.Object
        {
            public JgImageView ProfileImage { get; set; }
        }

        private View SetupHeaderView(View view, CrowdfundingHeaderItemViewModel viewModel)
        {
            const int layoutId = Resource.Layout.view_listitem_crowdfundingheader;
            CrowdfundingHeaderViewHolder holder = null;

            if (view != null)
            {
                // A convertView built for another row type carries a different holder type, so the
                // cast gives null and the code below builds a fresh layout.
                holder = view.Tag as CrowdfundingHeaderViewHolder;
            }

            if (holder == null)
            {
                holder = new CrowdfundingHeaderViewHolder();

                // Holder fields are filled only on this path; a recycled row reuses the controls
                // already cached in its Tag.
                view = base.GetBindableView(view, viewModel, layoutId);

                //Declare The Variables
                holder.ProfileImage = view.FindViewById<JgImageView>(Resource.Id.view_crowdfundingheader_img_profile);
                holder.ProgressBar = view.FindViewById<JgThermometerProgressBar>(Resource.Id.view_crowdfundingheader_progressbar_thermometer);
                holder.PageTitle = view.FindViewById<TextView>(Resource.Id.view_crowdfundingheader_txt_pagetitle);
               
                view.Tag = holder;
            }

            // Sets this item as the row's binding context, so the XML bindings show the current
            // item even on a recycled row.
            BindBindableView(viewModel, view as IMvxListItemView);

            holder.ProfileImage.Circle = true;
            // Given in dp; JgImageView converts it to pixels, so 1 becomes 3 on a density-3.0
            // screen.
            holder.ProfileImage.CircleBorder = 1;
            // A null page gives a null URL, and JgImageView then falls back to its default image.
            holder.ProfileImage.ImageUrl = viewModel?.CrowdfundingViewModel.CrowdfundingPage?.Owner.ProfileImageUrls.Size150x150Face;

            //// Setup & create bindings
            (view as IMvxBindingContextOwner).CreateBinding(holder.ProgressBar).For("Percent").To("CrowdfundingViewModel.CrowdfundingPage.TotalRaisedPercentageOfCrowdfundingTarget").Apply();

            return view;
        }

        private View SetupSummaryView(View view, CrowdfundingSummaryItemViewModel viewModel)
        {
            const int layoutId = Resource.Layout.view_listitem_crowdfundingsummary;
            CrowdfundingSummaryViewHolder holder = null;

            if (view != null)
            {
                holder = view.Tag as CrowdfundingSummaryViewHolder;
            }

            if (holder == null)
            {
                holder = new CrowdfundingSummaryViewHolder();

                view = base.GetBindableView(view, viewModel, layoutId);

                // Only the holder type matters here. It lets the next call recognise this view as
                // a summary row.
                view.Tag = holder;
            }

            BindBindableView(viewModel, view as IMvxListItemView);

            return view;
        }

        private View SetupFooterView(View view, CrowdfundingFooterItemViewModel viewModel)
        {
            const int layoutId = Resource.Layout.view_listitem_crowdfundingfooter;

            // No holder is used because the footer has no controls to set up, so
            // base.GetBindableView is called on every request.
            view = base.GetBindableView(view, viewModel, layoutId);

            BindBindableView(viewModel, view as IMvxListItemView);

            return view;
        }

        private View SetupStoryView(View view, CrowdfundingStoryItemViewModel viewModel)
        {
            const int layoutId = Resource.Layout.view_listitem_crowdfundingstory;
            CrowdfundingStoryViewHolder holder = null;

            if (view != null)
            {
                holder = view.Tag as CrowdfundingStoryViewHolder;
            }

            if (holder == null)
            {
                holder = new CrowdfundingStoryViewHolder();

                view = base.GetBindableView(view, viewModel, layoutId);

                //Declare The Variables
                holder.StoryHeading = view.FindViewById<TextView>(Resource.Id.view_crowdfundingstory_txt_heading);
                holder.StoryText = view.FindViewById<TextView>(Resource.Id.view_crowdfundingstory_txt_story);

                view.Tag = holder;
            }

            BindBindableView(viewModel, view as IMvxListItemView);

            // Looked up on every bind instead of being cached in the holder.
            var readMoreButton = view.FindViewById<Button>(Resource.Id.view_crowdfundingstory_button_readmore);
            // Clearing the transformation method shows the label as written, not transformed to
            // capitals by the theme.
            readMoreButton.TransformationMethod = null;
            // Removing the handler before adding it leaves exactly one handler on the button,
            // however often a recycled row is bound. The handler is a single shared method, so it
            // finds its own row through the button's parent.
            readMoreButton.Click -= ReadMoreButton_Click;
            readMoreButton.Click += ReadMoreButton_Click;
            
            // Posted so that it runs after layout, when LineCount reflects the new text; before
            // layout the count can still read 0.
            holder.StoryText.Post(() =>
            {
                const int numOfLines = 6;
                var lineCount = holder.StoryText.LineCount;

                // Empty text or 6 or more lines gives "Read more", and fewer lines give "Read
                // less". For example, 9 lines gives "Read more" and the next step cuts the text to
                // 6 lines.
                readMoreButton.Text = (string.IsNullOrEmpty(holder.StoryText.Text) || lineCount >= numOfLines) ? "Read more" : "Read less";

                // Every bind collapses the story to 6 lines, so a recycled row never keeps another
                // item's expanded state.
                holder.StoryText.SetMaxLines(numOfLines);
            });

            return view;
        }

        /// <summary>
        /// The button label also holds the state: "Read more" means collapsed. The literals here
        /// and in SetupStoryView must stay identical, or the toggle stops matching the text.
        /// </summary>
        private void ReadMoreButton_Click(object sender, EventArgs e) {
            var button = sender as Button;
            // The story text is searched under the button's parent, so the layout must keep the
            // button and the story text in the same container.
            var listItemView = button?.Parent as View;
             if (listItemView == null) return;

            var storyText = listItemView.FindViewById<TextView>(Resource.Id.view_crowdfundingstory_txt_story);
            storyText.Post(() =>
            {
                const int numOfLines = 6;

                // 100 lines serves as an effectively open height when expanding; collapsing goes
                // back to the same 6 lines as SetupStoryView.
                var targetLines = button.Text == "Read more" ? 100 : numOfLines;

                // ObjectAnimator drives the TextView's setMaxLines from its current limit to the
                // target over 400 ms, so the height changes step by step and does not jump.
                var animation =ObjectAnimator.OfInt(storyText, "MaxLines", targetLines);
                animation.SetDuration(400);
                animation.Start();

                // The label flips as soon as the animation starts, so it already names the next
                // action while the text resizes.
                button.Text = button.Text == "Read more" ? "Read less" : "Read more";
            });  
        }

        private View SetupDonationHeaderView(Android.Views.View view, CrowdfundingDonationHeaderItemViewModel viewModel)
        {
            const int layoutId = Resource.Layout.view_listitem_crowdfundingdonationheader;

            // No holder is used here, as in the footer: the layout is requested from the base
            // adapter on every call and then bound.
            view = base.GetBindableView(view, viewModel, layoutId);

            BindBindableView(viewModel, view as IMvxListItemView);

            return view;
        }

        private View SetupDonationsLoadingMaskView(View view, CrowdfundingDonationsLoadingMaskItemViewModel viewModel)
        {
            const int layoutId = Resource.Layout.view_listitem_crowdfundingdonationsloadingmask;

            // Inflates only when there is no convertView; a view passed in is bound as it is, on
            // the basis that the list reuses only loading-mask views for this type.
            if (view == null)
            {
                view = base.GetBindableView(view, viewModel, layoutId);
            }

            BindBindableView(viewModel, view as IMvxListItemView);

            return view;
        }

        private View SetupDonationView(Android.Views.View view, CrowdfundingDonationItemViewModel viewModel)
        {
            const int layoutId = Resource.Layout.view_listitem_crowdfundingdonation;
            CrowdfundingDonationViewHolder holder = null;

            if (view != null)
            {
                holder = view.Tag as CrowdfundingDonationViewHolder;
            }

            if (holder == null)
            {
                holder = new CrowdfundingDonationViewHolder();

                view = base.GetBindableView(view, viewModel, layoutId);

                //Declare The Variables
                holder.ProfileImage = view.FindViewById<JgImageView>(Resource.Id.view_crowdfundingdonation_img_profile);
                // These image settings are applied once, at inflation, and stay on the cached
                // control across recycling.
                holder.ProfileImage.Circle = true;
                holder.ProfileImage.MaxWidth = 100;

                view.Tag = holder;
            }

            BindBindableView(viewModel, view as IMvxListItemView);

            //// Setup controls
            if (string.IsNullOrWhiteSpace(viewModel?.CrowdfundingActivity?.ProfileImage))
            {
                // Clearing the URL before setting the default makes a recycled row show the
                // default picture and not the previous item's picture.
                holder.ProfileImage.ImageUrl = null;
                holder.ProfileImage.DefaultImageResourceId = Resource.Drawable.image_profile;
            }
            else
            {
                // A non-blank value is passed to JgImageView unchanged as the image URL.
                holder.ProfileImage.ImageUrl = viewModel.CrowdfundingActivity.ProfileImage;
            }

            return view;
        }

        private View SetupShowMoreActiviesView(View view, CrowdfundingShowMoreActivitiesItemViewModel viewModel)
        {
            const int layoutId = Resource.Layout.view_listitem_crowdfundingseemore;
            CrowdfundingShowMoreActiviesViewHolder holder = null;

            if (view != null)
            {
                holder = view.Tag as CrowdfundingShowMoreActiviesViewHolder;
            }

            if (holder == null)
            {
                holder = new CrowdfundingShowMoreActiviesViewHolder();

                view = base.GetBindableView(view, viewModel, layoutId);

                //Declare The Variables
                holder.SeeMoreDonations = view.FindViewById<Button>(Resource.Id.view_crowdfundingdonationheader_button_seemore);
                // As with the read-more button, clearing the transformation method keeps the label
                // from being shown in capitals.
                holder.SeeMoreDonations.TransformationMethod = null;

                view.Tag = holder;
            }

            BindBindableView(viewModel, view as IMvxListItemView);

            return view;
        }

        private View SetupUpdateView(View view, CrowdfundingUpdateItemViewModel viewModel)
        {
            const int layoutId = Resource.Layout.view_listitem_crowdfundingupdate;
            CrowdfundingUpdateViewHolder holder = null;

            if (view != null)
            {
                holder = view.Tag as CrowdfundingUpdateViewHolder;
            }

            if (holder == null)
            {
                holder = new CrowdfundingUpdateViewHolder();

                view = base.GetBindableView(view, viewModel, layoutId);

                //Declare The Variables
                holder.ProfileImage = view.FindViewById<JgImageView>(Resource.Id.view_crowdfundingupdate_img_profile);
                holder.ProfileImage.Circle = true;
                // The same one-time image setup as donation rows; recycled rows keep it through
                // the holder.
                holder.ProfileImage.MaxWidth = 100;

                view.Tag = holder;
            }

            BindBindableView(viewModel, view as IMvxListItemView);

            //// Setup controls
            if (string.IsNullOrWhiteSpace(viewModel?.CrowdfundingActivity?.ProfileImage))
            {
                // Follows the same rule as SetupDonationView: a blank activity image resets to the
                // default profile drawable, and any other value loads from the URL.
                holder.ProfileImage.ImageUrl = null;
                holder.ProfileImage.DefaultImageResourceId = Resource.Drawable.image_profile;
            }
            else
            {
                holder.ProfileImage.ImageUrl = viewModel.CrowdfundingActivity.ProfileImage;
            }

            return view;
        }

        #endregion
    }
}
