using System;
using VELDAZA.Mobile.Core.Services;
using MvvmCross.Core.ViewModels;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Services.Interfaces;
using VELDAZA.Mobile.Core.Messages;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Configuration;

namespace VELDAZA.Mobile.Core.ViewModels.Feed
{
	/// <summary>
	/// Card model for one donation in a donation list; it is not a BaseViewModel and raises no
	/// change notifications.
	/// </summary>
	public class DonationActivityViewModel
	{
		private readonly ICurrencyService _currencyService;
		private readonly Guid _currentUserGuid;

		public DonationActivityViewModel(ICurrencyService currencyService, FeedDonation donation, Guid currentUserGuid)
		{
			Donation = donation;
			_currencyService = currencyService;
			_currentUserGuid = currentUserGuid;
		}

		/// <summary>
		/// Leaves Donation unset and the user Guid empty, so Amount, DonorName and
		/// AnonymousDonationDisclaimer need Donation assigned before they are read. JSON (the
		/// donations handed to the donations screen) builds the card through this one, with the
		/// app's currency service.
		/// </summary>
		[Newtonsoft.Json.JsonConstructor]
		public DonationActivityViewModel(ICurrencyService currencyService)
		{
			_currencyService = currencyService ?? Mvx.Resolve<ICurrencyService>();
		}

		public FeedDonation Donation { get; set; }

		public string Amount
		{
			get
			{
				return ActivityViewModel.GetDonationAmount(Donation, _currencyService);
			}
		}

		public string DonorName
		{
			get
			{
				return string.Format("{0} {1}", Donation.Donator.FirstName, Donation.Donator.LastName);
			}
		}

		/// <summary>
		/// Non-empty only when privacy settings exist, the donation belongs to the current user and
		/// it is marked anonymous; otherwise an empty string.
		/// </summary>
		public string AnonymousDonationDisclaimer
		{
			get
			{
				return Donation.DonationPrivacySettings != null && Donation.IsOwnDonation(_currentUserGuid) && Donation.DonationPrivacySettings.DonationIsAnonymous ? "Anonymous donation – your details are hidden" : string.Empty;
			}
		}
	}
}
