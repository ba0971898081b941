/*
 * Holds the list of donation cards for a screen that receives them as one serialized string. Init
 * deserializes that string and stores the result through Donations, which raises a change
 * notification. Null, empty or whitespace input leaves Donations as it was, null when the screen
 * is new.
 */
using System.Collections.Generic;
using MvvmCross.Core.ViewModels;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Services.Interfaces;
using VELDAZA.Mobile.Core.Messages;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using System.Net.Http;
using Plugin.Connectivity;

namespace VELDAZA.Mobile.Core.ViewModels.Feed
{
	public class DonationsForActivityViewModel : BaseViewModel
	{
		/// <summary>
		/// Writing this public field directly skips the change notification, so bound views update
		/// only when the list is assigned through Donations.
		/// </summary>
		public List<DonationActivityViewModel> donations;
		private ISerializationHelper _serializationHelper;

		public DonationsForActivityViewModel(IMvxMessenger messenger, IUserService userService, INetworkReachabilityService networkReachabilityService, ISerializationHelper serializationHelper) : base(messenger, userService, networkReachabilityService)
		{
			_serializationHelper = serializationHelper;
		}

		public List<DonationActivityViewModel> Donations
		{
			get
			{
				return donations;
			}

			set
			{
				donations = value;
				RaisePropertyChanged(() => Donations);
			}
		}

		public void Init(string serializedDonations)
		{
			if (!string.IsNullOrWhiteSpace(serializedDonations))
			{
				Donations = _serializationHelper.DeserializeObject<List<DonationActivityViewModel>>(serializedDonations);
			}
		}
	}
}
