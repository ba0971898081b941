/*
 * Builds the rows of a feed list for an MvvmCross ListView adapter. GetItemViewType maps each item
 * view model to one of six type codes, and ListView uses these codes to hand back only recycled
 * views of the same type. GetBindableView then picks a layout by the item's class or, for activity
 * items, by Activity.ActivityType, and passes the three activity kinds to their setup methods.
 * Those methods cache looked-up child views in a holder stored on the view's Tag and bind the view
 * model. They then fill a heading whose parts use regular and light sans-serif spans, falling back
 * to plain text if building the spans throws.
 */
using System.Diagnostics;
using Android.Content;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.ViewModels.Feed;
using VELDAZA.Mobile.Core.ViewModels.Tabs;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platform;
using VELDAZA.Mobile.Droid.Controls;
using VELDAZA.Mobile.Core;

namespace VELDAZA.Mobile.Droid.Adapters
{
    public class FeedAdapter : MvxAdapter
    {
        private readonly IEnvironmentConfigurationSettings _configuration;

        public FeedAdapter
            (
                Context context,
                IMvxAndroidBindingContext bindingContext
            ) : base(context, bindingContext)
        {
            // Resolved from the MvvmCross container each time an adapter is constructed, so an
            // implementation must be registered before the first feed adapter is built or Resolve
            // throws.
            _configuration = Mvx.Resolve<IEnvironmentConfigurationSettings>();
        }

        #region Header Adapter

        /// <summary>
        /// Caches the header's logo view on the row's Tag so a recycled header skips the inflate
        /// and the FindViewById lookup.
        /// </summary>
        private class FeedHeaderViewHolder : Java.Lang.Object
        {
            public JgImageView JgTitleLogo { get; set; }
        }

        #endregion

        #region Loading Adapter

        private class FeedLoadingViewHolder : Java.Lang.Object
        {
            public ProgressBar Loading { get; set; }
        }

        #endregion

        #region Fundraising

        /// <summary>
        /// Shared by the fundraising, sponsored-donation and crowdfunding cells. Only the sponsored
        /// layout fills DonorProfileImage and DonorsLabel, and the crowdfunding cell leaves
        /// PageTitle unset.
        /// </summary>
        private class FundraisingViewHolder : Java.Lang.Object
        {
            public TextView Heading { get; set; }

            public JgImageView FundraisingImage { get; set; }

            public JgImageView ProfileImage { get; set; }

            public TextView PageTitle { get; set; }

            public TextView PageSummary { get; set; }

            public JgImageView DonorProfileImage { get; set; }

            public TextView DonorsLabel { get; set; }
        }

        #endregion

        /// <summary>
        /// Each code names one layout, and ListView recycles views only within a code, so two codes
        /// must never share a value.
        /// </summary>
        private const int FeedHeaderViewType = 0;
        private const int FeedFundraisingiewType = 1;
        private const int FeedSponsoredDonationViewType = 2;
        private const int FeedCrowdfundingPageViewType = 3;
        private const int FeedGetStartedViewType = 4;
        private const int FeedLoadingViewType = 5;//keep this at the bottom

        /// <summary>
        /// Item classes are tested first. For an ActivityViewModel the code comes from
        /// Activity.ActivityType, and an activity of any other type falls through to -1. These
        /// branches must match those in GetBindableView so that a recycled view always carries the
        /// layout and holder its setup method expects.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            var item = GetRawItem(position);

            if (item is FeedHeaderItemViewModel)
            {
                return FeedHeaderViewType;
            }

            if (item is FeedGetStartedItemViewModel)
            {
                return FeedGetStartedViewType;
            }
            
            if (item is FeedLoadingItemViewModel)
            {
                return FeedLoadingViewType;
            }

            if (item is ActivityViewModel)
            {
                if ((item as ActivityViewModel).Activity.ActivityType == FeedActivityType.Fundraising)
                {
                    return FeedFundraisingiewType;
                }
                else if (
                    (item as ActivityViewModel).Activity.ActivityType == FeedActivityType.SupporterDonation)
                {
                    return FeedSponsoredDonationViewType;
                }
                else if (
                    (item as ActivityViewModel).Activity.ActivityType == FeedActivityType.CrowdFundingActive)
                {
                    return FeedCrowdfundingPageViewType;
                }
            }

            // -1 is Android's ignore code, so views built for unmatched items are not kept for
            // recycling.
            return -1;
        }

        /// <summary>
        /// Using the position as the id means ids shift whenever items are inserted or removed, so
        /// they do not identify an item across data changes.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Must be one more than the highest code, FeedLoadingViewType = 5, so that every code has
        /// its own recycling pool.
        /// </summary>
        public override int ViewTypeCount
        {
            get { return 6; }
        }

        /// <summary>
        /// The templateId argument is not used, because each branch picks its own layout. If the
        /// source matches none of the classes, or is an activity of some other type, convertView is
        /// returned unchanged and may be null.
        /// </summary>
        protected override View GetBindableView(View convertView, object source, int templateId)
        {
            View retView = convertView;

            if (source is ActivityViewModel)
            {
                var viewModel = source as ActivityViewModel;

                if (viewModel.Activity.ActivityType == FeedActivityType.Fundraising)
                {
                    retView = SetupFundraisingView(retView, viewModel);
                }
                else if (viewModel.Activity.ActivityType == FeedActivityType.SupporterDonation)
                {
                    retView = SetupSponsoredDonationFundraisingView(retView, viewModel);
                }
                else if (viewModel.Activity.ActivityType == FeedActivityType.CrowdFundingActive)
                {
                    // The cast assumes every CrowdFundingActive activity is a
                    // CrowdFundingActivityViewModel; any other ActivityViewModel with that type
                    // throws InvalidCastException here.
                    retView = SetupCrowdfundingView(retView, (CrowdFundingActivityViewModel)viewModel);
                }

                return retView;
            }

            if (source is FeedHeaderItemViewModel)
            {
                var templateIdHeader = Resource.Layout.feed_cell_header;

                FeedHeaderViewHolder feedHeaderHolder = null;

                if (convertView != null)
                {
                    feedHeaderHolder = convertView.Tag as FeedHeaderViewHolder;
                }

                // A recycled header already has its holder on Tag, so it is neither reinflated nor
                // rebound. Only a new view or one without a header holder goes through the base
                // call.
                if (feedHeaderHolder == null)
                {
                    feedHeaderHolder = new FeedHeaderViewHolder();

                    retView = base.GetBindableView(convertView, source, templateIdHeader);

                    feedHeaderHolder.JgTitleLogo = retView.FindViewById<JgImageView>(Resource.Id.logo);

                    retView.Tag = feedHeaderHolder;
                }

                // Set on every call, so a recycled header shows the logo as well as a newly built
                // one.
                feedHeaderHolder.JgTitleLogo.SetImageResource(Resource.Drawable.feed_header_logo);

                return retView;
            }

            if (source is FeedGetStartedItemViewModel)
            {
                var templateIdLoading = Resource.Layout.feed_cell_no_content;

                // No holder is kept for this row; the base call inflates or reuses the no-content
                // layout and binds it on each call.
                retView = base.GetBindableView(convertView, source, templateIdLoading);

                return retView;
            }
            
            if (source is FeedLoadingItemViewModel)
            {
                var templateIdLoading = Resource.Layout.feed_cell_loading;

                retView = base.GetBindableView(convertView, source, templateIdLoading);

                return retView;
            }

            return retView;
        }

        /// <summary>
        /// Fills a cell of view type 1. A FundraisingViewHolder on the Tag means the layout is
        /// already inflated and its children already found, so only the per-item values below
        /// change.
        /// </summary>
        private View SetupFundraisingView(View view, ActivityViewModel viewModel)
        {
            var templateId = Resource.Layout.feed_cell_fundraising;

            FundraisingViewHolder fundraisingViewHolder = null;

            if (view != null)
            {
                fundraisingViewHolder = view.Tag as FundraisingViewHolder;
            }

            if (fundraisingViewHolder == null)
            {
                fundraisingViewHolder = new FundraisingViewHolder();

                // The base call inflates the layout and binds it to the item. It runs only when a
                // holder is created, so the BindBindableView call below is what points a recycled
                // row's bindings at this item.
                view = base.GetBindableView(view, viewModel, templateId);

                fundraisingViewHolder.Heading = view.FindViewById<TextView>(Resource.Id.heading);
                fundraisingViewHolder.FundraisingImage = view.FindViewById<JgImageView>(Resource.Id.image);
                fundraisingViewHolder.ProfileImage = view.FindViewById<JgImageView>(Resource.Id.profile_image);
                fundraisingViewHolder.PageTitle = view.FindViewById<TextView>(Resource.Id.funding_description);
                fundraisingViewHolder.PageSummary = view.FindViewById<TextView>(Resource.Id.page_summary);

                view.Tag = fundraisingViewHolder;
            }

            //This will bind the rest of the view
            BindBindableView(viewModel, view as IMvxListItemView);

            var sansSerifTypeface = new TypefaceSpan("sans-serif");
            var sansSerifLightTypeface = new TypefaceSpan("sans-serif-light");

            // Example: with person "Alice", description "is raising money for Kids Aid" and cause
            // "Kids Aid", the text is "Alice is raising money for Kids Aid". The description
            // starts at 6 and the cause at 27, giving regular 0–6 ("Alice "), light 6–27 and
            // regular 27–35.
            var linkText = $"{viewModel.ActivityPersonName} {viewModel.ActivityDescription}";

            // Any exception while building the spans falls back to unstyled text. This covers a
            // null Cause, and a cause name absent from the text, where IndexOf returns -1 and
            // SetSpan rejects the range.
            try
            {
                var spannable = new SpannableString(linkText);

                spannable.SetSpan(sansSerifTypeface, 0,
                    linkText.IndexOf($"{viewModel.ActivityDescription}", System.StringComparison.Ordinal),
                    SpanTypes.InclusiveInclusive);

                // IndexOf takes the first match. If the cause name also occurs in the person name,
                // the light span's end comes before its start and SetSpan throws, which sends the
                // row to the plain-text fallback.
                spannable.SetSpan(sansSerifLightTypeface,
                    linkText.IndexOf($"{viewModel.ActivityDescription}", System.StringComparison.Ordinal),
                    linkText.IndexOf($"{viewModel.Activity.Cause.Name}", System.StringComparison.Ordinal),
                    SpanTypes.InclusiveInclusive);
                spannable.SetSpan(sansSerifTypeface,
                    linkText.IndexOf($"{viewModel.Activity.Cause.Name}", System.StringComparison.Ordinal), linkText.Length,
                    SpanTypes.InclusiveInclusive);

                fundraisingViewHolder.Heading.TextFormatted = spannable;

                // The TextView has already received the text, so the managed wrapper is released
                // right after the assignment.
                spannable.Dispose();
            }
            catch
            {
                fundraisingViewHolder.Heading.Text = linkText;
            }

            // Null-conditional access leaves the image URL and title null when Activity, Page or
            // Creator is missing, instead of throwing.
            fundraisingViewHolder.FundraisingImage.ImageUrl = viewModel.Activity?.Page?.PhotoURL;
            fundraisingViewHolder.ProfileImage.Circle = true;
            fundraisingViewHolder.ProfileImage.ImageUrl = viewModel.Activity?.Page?.Creator?.Photo;
            fundraisingViewHolder.PageTitle.Text = viewModel.Activity?.Page?.Title;
            fundraisingViewHolder.PageSummary.Text = viewModel.PageSummary;

            return view;
        }

        /// <summary>
        /// Same flow as SetupFundraisingView for view type 2, using the sponsored layout and adding
        /// the donor image and donors label. The holder class is shared with fundraising cells,
        /// whose donor fields are null, so this relies on ListView passing only views of this type.
        /// </summary>
        private View SetupSponsoredDonationFundraisingView(View view, ActivityViewModel viewModel)
        {
            var templateId = Resource.Layout.feed_cell_sponsored;

            FundraisingViewHolder fundraisingViewHolder = null;

            if (view != null)
            {
                fundraisingViewHolder = view.Tag as FundraisingViewHolder;
            }

            if (fundraisingViewHolder == null)
            {
                fundraisingViewHolder = new FundraisingViewHolder();

                view = base.GetBindableView(view, viewModel, templateId);

                fundraisingViewHolder.Heading = view.FindViewById<TextView>(Resource.Id.heading);
                fundraisingViewHolder.FundraisingImage = view.FindViewById<JgImageView>(Resource.Id.image);
                fundraisingViewHolder.ProfileImage = view.FindViewById<JgImageView>(Resource.Id.profile_image);
                fundraisingViewHolder.PageTitle = view.FindViewById<TextView>(Resource.Id.funding_description);
                fundraisingViewHolder.PageSummary = view.FindViewById<TextView>(Resource.Id.page_summary);
                fundraisingViewHolder.DonorProfileImage = view.FindViewById<JgImageView>(Resource.Id.donorImage);
                fundraisingViewHolder.DonorsLabel = view.FindViewById<TextView>(Resource.Id.donors);

                view.Tag = fundraisingViewHolder;
            }

            //This will bind the rest of the view
            BindBindableView(viewModel, view as IMvxListItemView);

            var sansSerifTypeface = new TypefaceSpan("sans-serif");
            var sansSerifLightTypeface = new TypefaceSpan("sans-serif-light");

            // The heading spans use the same boundaries and the same plain-text fallback as the
            // fundraising cell.
            var linkText = $"{viewModel.ActivityPersonName} {viewModel.ActivityDescription}";

            try
            {
                var spannable = new SpannableString(linkText);

                spannable.SetSpan(sansSerifTypeface, 0,
                    linkText.IndexOf($"{viewModel.ActivityDescription}", System.StringComparison.Ordinal),
                    SpanTypes.InclusiveInclusive);

                spannable.SetSpan(sansSerifLightTypeface,
                    linkText.IndexOf($"{viewModel.ActivityDescription}", System.StringComparison.Ordinal),
                    linkText.IndexOf($"{viewModel.Activity.Cause.Name}", System.StringComparison.Ordinal),
                    SpanTypes.InclusiveInclusive);
                spannable.SetSpan(sansSerifTypeface,
                    linkText.IndexOf($"{viewModel.Activity.Cause.Name}", System.StringComparison.Ordinal), linkText.Length,
                    SpanTypes.InclusiveInclusive);

                fundraisingViewHolder.Heading.TextFormatted = spannable;

                spannable.Dispose();
            }
            catch
            {
                fundraisingViewHolder.Heading.Text = linkText;
            }

            fundraisingViewHolder.FundraisingImage.ImageUrl = viewModel.Activity?.Page?.PhotoURL;
            fundraisingViewHolder.ProfileImage.Circle = true;
            fundraisingViewHolder.ProfileImage.ImageUrl = viewModel.Activity?.Page?.Creator?.Photo;
            fundraisingViewHolder.DonorProfileImage.Circle = true;
            fundraisingViewHolder.DonorProfileImage.DefaultImageResourceId = Resource.Drawable.placeholder_latest;
            fundraisingViewHolder.PageTitle.Text = viewModel.Activity?.Page?.Title;
            fundraisingViewHolder.PageSummary.Text = viewModel.PageSummary;
            fundraisingViewHolder.DonorsLabel.Text = viewModel.WhoDonated;

            return view;
        }

        /// <summary>
        /// Fills a crowdfunding cell from the CrowdFundingActivityViewModel's own fields rather
        /// than Activity.Page. The heading is mapped to the page_title view, and no PageTitle is
        /// looked up.
        /// </summary>
        private View SetupCrowdfundingView(View view, CrowdFundingActivityViewModel viewModel)
        {
            var templateId = Resource.Layout.feed_cell_crowdfunding;

            FundraisingViewHolder fundraisingViewHolder = null;

            if (view != null)
            {
                view.Tag = fundraisingViewHolder;
            }

            if (fundraisingViewHolder == null)
            {
                fundraisingViewHolder = new FundraisingViewHolder();
                view = base.GetBindableView(view, viewModel, templateId);

                fundraisingViewHolder.ProfileImage = view.FindViewById<JgImageView>(Resource.Id.image_profile);
                fundraisingViewHolder.Heading = view.FindViewById<TextView>(Resource.Id.page_title);
                fundraisingViewHolder.FundraisingImage = view.FindViewById<JgImageView>(Resource.Id.primaryImage);
                fundraisingViewHolder.PageSummary = view.FindViewById<TextView>(Resource.Id.page_summary);
            }

            BindBindableView(viewModel, view as IMvxListItemView);

            var sansSerifTypeface = new TypefaceSpan("sans-serif");
            var sansSerifLightTypeface = new TypefaceSpan("sans-serif-light");

            // Example: owner "Sam" and pitch "build a well" give "Sam is raising money to build a
            // well". " is " starts at 3 and the pitch at 24, so the spans are regular 0–3, light
            // 3–24 and regular 24–36.
            var linkText = $"{viewModel.OwnerName} is raising money to {viewModel.PitchFor}";

            try
            {
                var spannable = new SpannableString(linkText);

                // IndexOf finds the first " is ", so an owner name that contains " is " ends the
                // regular span early, inside the name.
                spannable.SetSpan(sansSerifTypeface, 0,
                    linkText.IndexOf(" is ", System.StringComparison.Ordinal),
                    SpanTypes.InclusiveInclusive);

                spannable.SetSpan(sansSerifLightTypeface,
                    linkText.IndexOf(" is ", System.StringComparison.Ordinal),
                    linkText.IndexOf($"{viewModel.PitchFor}", System.StringComparison.Ordinal),
                    SpanTypes.InclusiveInclusive);
                spannable.SetSpan(sansSerifTypeface,
                    linkText.IndexOf($"{viewModel.PitchFor}", System.StringComparison.Ordinal),
                    linkText.Length,
                    SpanTypes.InclusiveInclusive);

                fundraisingViewHolder.Heading.TextFormatted = spannable;

                spannable.Dispose();
            }
            catch
            {
                fundraisingViewHolder.Heading.Text = linkText;
            }

            // Image URLs come straight from the view model, with no null checks needed because the
            // view model is not dereferenced further.
            fundraisingViewHolder.FundraisingImage.ImageUrl = viewModel.PrimaryImage;
            fundraisingViewHolder.ProfileImage.Circle = true;
            fundraisingViewHolder.ProfileImage.ImageUrl = viewModel.OwnerImage;

            fundraisingViewHolder.PageSummary.Text = viewModel.Summary;

            return view;
        }
    }
}
