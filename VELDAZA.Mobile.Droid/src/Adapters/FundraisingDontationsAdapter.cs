/*
 * Fills a list view with fundraising donations, one row layout per donation. GetBindableView sends
 * each donation model to SetupDonationView. That method reuses the holder in the row's Tag, binds
 * the model, and sets either the donor picture or a default. It also formats the amount so that
 * any part from a '+' onward is drawn smaller.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using VELDAZA.Mobile.Core.ViewModels;
using VELDAZA.Mobile.Core.ViewModels.Fundraising;
using VELDAZA.Mobile.Droid.Controls;
using MvvmCross.Binding.Droid.Views;
using System;

namespace VELDAZA.Mobile.Droid.Adapters
{
	public class FundraisingDontationsAdapter : MvxAdapter
	{
		private const int FundraisingDonationViewType = 0;

		public FundraisingDontationsAdapter(Context context, MvvmCross.Binding.Droid.BindingContext.IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
		{
		}

		/// <summary>
		/// Gives view type 0 to AllFundraisingPageDonationsViewModel items and -1, the ignore
		/// value, to anything else.
		/// </summary>
		public override int GetItemViewType(int position)
		{
			var dataContext = GetRawItem(position);

			if (dataContext is AllFundraisingPageDonationsViewModel)
			{
				return FundraisingDonationViewType;
			}

			return -1;
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		/// <summary>
		/// Only one recycled row type, id 0, is declared.
		/// </summary>
		public override int ViewTypeCount { get { return 1; } }		

		#region === Cells ===

		protected override View GetBindableView(View convertView, Object source, int templateId)
		{
			var view = convertView;

			if (source is FundraisingDonationViewModel)
			{
				view = SetupDonationView(view, (FundraisingDonationViewModel)source);
				return view;
			}

			return view;
		}

		class FundraisingDonationViewHolder : Java.Lang.Object
		{
			public JgImageView ProfileImage { get; set; }
			public TextView DonationAmount { get; set; }
		}

		private View SetupDonationView(View view, FundraisingDonationViewModel viewModel)
		{
			const int layoutId = Resource.Layout.view_listitem_fundraisingdonation;
			FundraisingDonationViewHolder holder = null;

			if(view != null)
			{
				holder = view.Tag as FundraisingDonationViewHolder;
			}

			// A null convertView or a Tag that is not this holder leads to a fresh layout and a
			// new control lookup.
			if (holder == null)
			{
				holder = new FundraisingDonationViewHolder();
			
				view = base.GetBindableView(view, viewModel, layoutId);

				//Declare The Variables				
				holder.ProfileImage = view.FindViewById<JgImageView>(Resource.Id.view_donation_txt_profile_image);
				holder.ProfileImage.Circle = true;
				holder.ProfileImage.MaxWidth = 100;
				holder.DonationAmount = view.FindViewById<TextView>(Resource.Id.view_donation_txt_donationamount);

				view.Tag = holder;
			}
						
			BindBindableView(viewModel, view as IMvxListItemView);
						
			//// Setup controls
			if (string.IsNullOrWhiteSpace(viewModel?.DonorImage))
			{				
				// A blank donor image resets to the default profile drawable, so a recycled row
				// does not show the previous donor.
				holder.ProfileImage.ImageUrl = null;
				holder.ProfileImage.DefaultImageResourceId = Resource.Drawable.image_profile;
			}
			else
			{				
				holder.ProfileImage.ImageUrl = viewModel.DonorImage;
			}

			// Uses the amount's default string form; a null amount gives an empty string.
			var amount = string.Format("{0}", viewModel.DonationAmount);

			if (amount.Contains("+"))
			{
				var spannableString = new Android.Text.SpannableString(amount);
				// Scales the text from the first '+' to the end to 70% size. For example, "50+5"
				// has '+' at index 2, so "+5" is drawn smaller and "50" keeps its full size.
				spannableString.SetSpan(new Android.Text.Style.RelativeSizeSpan(0.7f), amount.IndexOf("+", StringComparison.Ordinal), amount.Length, Android.Text.SpanTypes.InclusiveInclusive);
				holder.DonationAmount.TextFormatted = spannableString;

				// Releases the managed wrapper once the spannable has been handed to the TextView.
				spannableString.Dispose();
			}
			else
			{
				holder.DonationAmount.Text = amount;
			}

			return view;
		}

		#endregion
	}
}
