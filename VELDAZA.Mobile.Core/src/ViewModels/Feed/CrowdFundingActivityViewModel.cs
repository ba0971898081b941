/*
 * Builds a feed card for a crowdfunding project. The constructor copies creator, pitch and media
 * details from activity.Project. Each block is skipped when its part is null, so the matching
 * properties stay null. ShowCrowdfundingPage publishes a card-click event, then navigates to
 * CrowdfundingViewModel with the summary, image, target amount, pitch text and owner name.
 */
using System;
using System.Windows.Input;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services.Interfaces;
using VELDAZA.Mobile.Core.ViewModels.Crowdfunding;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Plugin.Connectivity;

namespace VELDAZA.Mobile.Core.ViewModels.Feed
{
	public class CrowdFundingActivityViewModel : ActivityViewModel
	{
		public const string HighResolutionTemplate = "Size1024x736Face";
		public const string NormalResolutionTemplate = "Size716x358Face";
		const string _profileImageTemplate = "template=Size150x150Face";

		public CrowdFundingActivityViewModel(Activity activity, IMvxMessenger messenger, IEnvironmentConfigurationSettings configurationSettings)
			: base(null, null, activity, messenger, configurationSettings, Guid.Empty)
		{
			IEnvironmentConfigurationSettings configSettings = Mvx.Resolve<IEnvironmentConfigurationSettings>();
			var appInfoService = Mvx.Resolve<IAppInfoService>();

			if (activity.Project != null)
			{
				if (activity.Project.Creator != null)
				{
					if (!string.IsNullOrWhiteSpace(activity.Project.Creator.Photo)) 
						OwnerImage = activity.Project.Creator.Photo;
					
					OwnerName = activity.Project.Creator.FirstName;
					// A null LastName leaves a trailing space, so FirstName "Ann" gives "Ann ".
					OwnerFullName = string.Format("{0} {1}", activity.Project.Creator.FirstName, activity.Project.Creator.LastName ?? string.Empty);
				}

				if (activity.Project.Pitch != null)
				{
					// The "#" custom format rounds to a whole number and adds no currency symbol.
					// For example, 1500.6 becomes "1501", giving "We're raising 1501 to build a
					// school". A zero target formats as an empty string.
					string airTableAmount = activity.Project.Pitch.TargetAmount.ToString("#");
					string pitchFor = activity.Project.Pitch.PitchFor;

					Summary = string.Format("We're raising {0} to {1}", airTableAmount, pitchFor);
					PitchFor = activity.Project.Pitch.PitchFor;
				}

				// Uses the same "//" to "http:" rewrite and resolution-based template choice as
				// the campaign card, but with this class's own size templates.
				if (activity.Project.Media != null && !string.IsNullOrWhiteSpace(activity.Project.Media.InitialImageUrl))
				{
					string url = activity.Project.Media.InitialImageUrl.StartsWith("//") ? "http:" + activity.Project.Media.InitialImageUrl : activity.Project.Media.InitialImageUrl;
					PrimaryImage = url.UpdateUrlQuerystring("template", appInfoService.Resolution == DeviceResolution.Normal ? NormalResolutionTemplate : HighResolutionTemplate);
				}
			}
		}

		public string OwnerImage { get; private set; }
		public string Summary { get; private set; }
		public string Heading { get; private set; }
		public string OwnerName { get; private set; }
		public string PrimaryImage { get; private set; }
		public string PitchFor { get; private set; }
		public string OwnerFullName { get; private set; }

		/// <summary>
		/// Reads the base class's Activity rather than the constructor argument. The target amount
		/// is formatted again here with "#", so it matches the number shown in Summary.
		/// </summary>
		public ICommand ShowCrowdfundingPage
		{
			get
			{
				return new MvxCommand(() =>
				{
					var analyticsEvent = new AnalyticsEventMessage(this, AnalyticsEvent.Card_Click);
					var messenger = Mvx.Resolve<IMvxMessenger>();

					analyticsEvent.EventProperties = this.BuildProperties();
					messenger.Publish<AnalyticsEventMessage>(analyticsEvent);


					// Project must be non-null when the command runs; a missing Pitch gives an
					// empty target amount.
					ShowViewModel<CrowdfundingViewModel>(new { projectShortName = Activity.Project.ProjectShortName, 
						summary = Summary, primaryImage = PrimaryImage, targetAmount = Activity.Project.Pitch != null ? Activity.Project.Pitch.TargetAmount.ToString("#") : string.Empty, pitchFor = PitchFor, ownerFullName = OwnerFullName
					});
				});
			}
		}
	}
}
