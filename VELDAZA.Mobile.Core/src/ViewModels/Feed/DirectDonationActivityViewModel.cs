/*
 * Builds a feed card for a direct donation to a charity, handing all of its services to the base
 * class. ImpactStatement derives a short line of text from the cause. ShowCharityViewCommand
 * publishes a card-click event and opens the charity's profile by its id.
 */
using System;
using System.Windows.Input;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.ViewModels.Fundraising;

namespace VELDAZA.Mobile.Core.ViewModels.Feed
{
	public class DirectDonationActivityViewModel: ActivityViewModel, IDirectDonationActivityViewModel
	{
		public DirectDonationActivityViewModel(ICurrencyService currencyService, ISerializationHelper serializationHelper,
			Activity activity, IMvxMessenger messenger, IEnvironmentConfigurationSettings configurationSettings, Guid currentUserGuid) :
			base(currencyService, serializationHelper, activity, messenger, configurationSettings, currentUserGuid)
		{
		}

		public string ImpactStatement
		{
			get
			{
				// When What is not blank and Why is not empty, "plant trees" and "restore forests"
				// give "We plant trees to restore forests". Otherwise Description is cut to its
				// first 80 characters plus "...", at most 83 characters. A non-null Description is
				// needed on that path.
				if (!string.IsNullOrWhiteSpace(Activity.Cause.What) && !string.IsNullOrEmpty(Activity.Cause.Why)) 
				{
					return string.Format ("We {0} to {1}", Activity.Cause.What, Activity.Cause.Why);
				} 
				else if (Activity.Cause.Description.Length > 80)
				{
					return Activity.Cause.Description.Substring (0, 80) + "...";	
				}
				return Activity.Cause.Description;
			}
		}

		public ICommand ShowCharityViewCommand
		{
			get
			{
				return new MvxCommand(() =>
				{
					var analyticsEvent = new AnalyticsEventMessage(this, AnalyticsEvent.Card_Click);
					analyticsEvent.EventProperties = this.BuildProperties();
					Mvx.Resolve<IMvxMessenger>().Publish<AnalyticsEventMessage>(analyticsEvent);
					ShowViewModel<CharityProfileViewModel>(new { charityId = Activity.Cause.CharityId });
				});
			}
		}
	}
}
