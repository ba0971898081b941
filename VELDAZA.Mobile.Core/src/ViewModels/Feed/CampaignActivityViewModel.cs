/*
 * Builds a feed card for a campaign activity. The constructor reads the activity's campaign and
 * cause once. It turns protocol-relative image addresses into http ones and picks an image
 * template by device resolution. ShowCampaign publishes a card-click event and a
 * campaign-page-viewed event, then navigates to CampaignViewModel, passing the card's values as
 * navigation parameters.
 */
using System;
using System.Windows.Input;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services.Interfaces;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.ViewModels.Feed
{
	public class CampaignActivityViewModel : ActivityViewModel
	{
		public const string HighResolutionTemplate = "CampaignHeroMediumRetina";
		public const string NormalResolutionTemplate = "CampaignHeroMedium";

		private readonly Activity activity;

		/// <summary>
		/// The activity must not be null, because Campaign is read from it directly. A null
		/// Campaign or Cause only leaves the matching properties unset.
		/// </summary>
		public CampaignActivityViewModel(Activity activity, IMvxMessenger messenger, IEnvironmentConfigurationSettings configurationSettings) 
			: base (null, null, activity, messenger, configurationSettings, Guid.Empty)
		{
			IEnvironmentConfigurationSettings configSettings = Mvx.Resolve<IEnvironmentConfigurationSettings>();

			var appInfoService = Mvx.Resolve<IAppInfoService>();

			this.activity = activity;

			if (activity.Campaign != null)
			{
				if (!string.IsNullOrEmpty(activity.Campaign.HeroImage))
				{
					var url = activity.Campaign.HeroImage.StartsWith("//") ? string.Format("http:{0}", activity.Campaign.HeroImage) : activity.Campaign.HeroImage;
					CampaignImage = 
					url.UpdateUrlQuerystring("template", appInfoService.Resolution == DeviceResolution.Normal ? NormalResolutionTemplate : HighResolutionTemplate);
				}

				CampaginName = activity.Campaign.CampaignName;
				CampaignSummary = activity.Campaign.CampaignSummaryStatement;
			}

			if (activity?.Cause?.LargeLogoUrl != null)
			{
				CharityLogo = activity.Cause.LargeLogoUrl.StartsWith("//") ? string.Format("http:{0}", activity.Cause.LargeLogoUrl) : activity.Cause.LargeLogoUrl;
			}
		}

		/// <summary>
		/// Reads Cause without a null check, so reading this property or running ShowCampaign needs
		/// a non-null Cause, even though the constructor tolerates a missing one.
		/// </summary>
		public string CharityName
		{
			get
			{
				return activity.Cause.Name;
			}
		}

		string _charityLogo;
		public string CharityLogo
		{
			get
			{
				return _charityLogo;
			}
			set
			{
				_charityLogo = value;
				RaisePropertyChanged(() => CharityLogo);
			}
		}

		public string CampaignImage { get; private set; }
		public string CampaginName { get; private set; }
		public string CampaignSummary { get; private set; }

		/// <summary>
		/// Each read builds a new command. Running it needs a non-null Campaign and Cause. The
		/// second event always reports "search" as its source.
		/// </summary>
		public ICommand ShowCampaign
		{
			get
			{
				return new MvxCommand(() =>
				{
					var analyticsEvent = new AnalyticsEventMessage(this, AnalyticsEvent.Card_Click);
					var messenger = Mvx.Resolve<IMvxMessenger>();

					analyticsEvent.EventProperties = this.BuildProperties();
					messenger.Publish<AnalyticsEventMessage>(analyticsEvent);
					var campaignAnalytics = new AnalyticsEventMessage(this, AnalyticsEvent.Campaign_Page_Viewed);
					campaignAnalytics.EventProperties.Add("source", "search");
					campaignAnalytics.EventProperties.Add("page_id", activity.Campaign.CampaignId);
					campaignAnalytics.EventProperties.Add("campaignShortName", activity.Campaign.Url);
					messenger.Publish<AnalyticsEventMessage>(campaignAnalytics);
					ShowViewModel<CampaignViewModel>(new { pageUrl = activity.Campaign.Url, campaignImageUrl = CampaignImage, 
						campaignName = CampaginName, campaignSummary = CampaignSummary, 
						charityName = CharityName, charityUrl = activity.Cause.Url,
						charityId = activity.Cause.CharityId, campaignId = activity.Campaign.CampaignId }
					);
				});
			}
		}
	}
}
