/*
 * Builds a feed card showing pages trending yesterday, this week and this month. The constructor
 * keeps the page of each period's card and a summary from the base class's GetPageSummary. A
 * period with no card leaves both null. ShowTrendingPage maps a chosen period to its page,
 * publishes a card-click event with the page details, and navigates to FundraisingViewModel using
 * the page's Url as the short name.
 */
using System;
using System.Linq;
using System.Windows.Input;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services.Interfaces;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Core.ViewModels;
using VELDAZA.Mobile.Core.ViewModels.Fundraising;

namespace VELDAZA.Mobile.Core.ViewModels.Feed
{
	public class TrendingActivityViewModel : ActivityViewModel
	{
		private IEnvironmentConfigurationSettings _configurationSettings;
		public TrendingActivityViewModel(Activity trendingActivity,
			IMvxMessenger messenger, IEnvironmentConfigurationSettings configurationSettings)
			: base(null, null, trendingActivity, messenger, configurationSettings, Guid.Empty)
		{
			_configurationSettings = configurationSettings;

			if (trendingActivity != null && trendingActivity.Cards != null)
			{
				// Only the first card of each type is used, and any duplicates are ignored.
				TrendingCard yesterday = trendingActivity.Cards
					.FirstOrDefault(c => c.ActivityType == TrendingActivityType.YesterDay);
				if (yesterday != null)
				{
					TrendingYesterdayPage = yesterday.Page;
					TrendingYesterdaySummary = GetPageSummary(yesterday.Page, yesterday.Cause);
				}

				TrendingCard week = trendingActivity.Cards.FirstOrDefault(c => c.ActivityType == TrendingActivityType.Week);
				if (week != null)
				{
					TrendingWeekPage = week.Page;
					TrendingWeekSummary = GetPageSummary(week.Page, week.Cause);
				}

				TrendingCard month = trendingActivity.Cards.FirstOrDefault(c => c.ActivityType == TrendingActivityType.Month);
				if (month != null)
				{
					TrendingMonthPage = month.Page;
					TrendingMonthSummary = GetPageSummary(month.Page, month.Cause);
				}
			}
		}

		public Page TrendingYesterdayPage { get; private set; }

		public Page TrendingWeekPage { get; private set; }

		public Page TrendingMonthPage { get; private set; }

		public string TrendingYesterdaySummary { get; private set; }

		public string TrendingWeekSummary { get; private set; }

		public string TrendingMonthSummary { get; private set; }

		public ICommand ShowTrendingPage
		{
			get
			{
				return new MvxCommand<TrendingActivityType> (
					(TrendingActivityType activity) => 
				{
					// Despite the names, pageId receives the page's Url and activityId receives
					// its PageId.
					string pageId = null;
					string activityId = string.Empty;
					// The page for the requested period must be non-null, because its Url is read
					// directly. A value outside the three cases leaves pageId null, so nothing
					// happens.
					switch (activity)
					{
						case TrendingActivityType.YesterDay:
							pageId = TrendingYesterdayPage.Url;
							activityId = TrendingYesterdayPage.PageId;
							break;
						case TrendingActivityType.Week:
							pageId = TrendingWeekPage.Url;
							activityId = TrendingWeekPage.PageId;
							break;
						case TrendingActivityType.Month:
							pageId = TrendingMonthPage.Url;
							activityId = TrendingMonthPage.PageId;
							break;
					}

					// An empty or null Url means no event is published and no navigation happens.
					if (!string.IsNullOrEmpty(pageId))
					{
						var url = _configurationSettings.WebsiteRootUrl;
						var analyticsEvent = new AnalyticsEventMessage(this, AnalyticsEvent.Card_Click);
						analyticsEvent.EventProperties = this.BuildProperties();
						// page_id and activity_id both carry the PageId, while pageShortName
						// carries the Url.
						analyticsEvent.EventProperties.Add("page_id", activityId);
						analyticsEvent.EventProperties.Add("pageShortName", pageId);
						analyticsEvent.EventProperties.Add("activity_id", activityId);
						// For example, root "R" and Url "my-page" give "R/my-page".
						analyticsEvent.EventProperties.Add("card_url", string.Format("{0}/{1}", url, pageId));
						Mvx.Resolve<IMvxMessenger>().Publish<AnalyticsEventMessage>(analyticsEvent);
						ShowViewModel<FundraisingViewModel>(new { pageShortName = pageId });
					}
				});
			}
		}
	}
}
