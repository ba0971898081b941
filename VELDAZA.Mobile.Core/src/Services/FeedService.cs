/*
 * Fetches the activity feed from the API in fixed 30-item server pages and removes currency-event
 * and direct-donation activities. It keeps reading the following server pages while the last page
 * read was full and the kept total is still short of it. The merged list is numbered and flagged
 * where the given user created the activity's page or project. When page 1 was requested it is
 * saved under the current user's email, and pagination details are added. GetFeedFromDB reads that
 * saved copy back without an API call.
 */
using VELDAZA.Mobile.Core.Extensions;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Models.Feed;
using VELDAZA.Mobile.Core.Models.Responses;
using VELDAZA.Mobile.Core.Services.DataAccess;
using VELDAZA.Mobile.Core.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Services
{
	public class FeedService : IFeedService
	{
        private readonly IJGApiClient _client;
		private readonly IStorageRepository _storage;
		private readonly IUserService _userService;
        private readonly MvvmCross.Plugins.Messenger.IMvxMessenger _messenger;
	    private readonly IAccountService _accountService;
	    private const int feedPageSize = 30;

        public FeedService(IUserService userService,
            IStorageRepository storage,
            IJGApiClient client,
            MvvmCross.Plugins.Messenger.IMvxMessenger messenger,
            IAccountService accountService)
        {
            _userService = userService;
            _storage = storage;
            _client = client;
            _messenger = messenger;
            _accountService = accountService;
        }

	    /// <summary>
	    /// retrieves the activity feed for the current user
	    /// </summary>
	    /// <returns>
	    /// collection of all of the activities that comprise the feed
	    /// available for this user
	    /// </returns>
	    public async Task<ServiceResponse<Feed>> GetFeed(int page, Guid userId)
	    {
	        int loadingPage = page;
	        int itemsPerPage = feedPageSize;
	        // The second argument is (page - 1) * 30, so page 1 passes 0 and page 3 passes 60.
	        var response = await _client.GetFeedAsync(feedPageSize, ((loadingPage - 1)*feedPageSize));
	        if (response.Success)
	        {
	            var feed = response.Data;

	            // A successful response with no data is still returned as success, carrying a null
	            // feed.
	            if (feed == null) return new ServiceResponse<Models.Feed.Feed>(null);

	            int feedItemsCount = feed.Activities.Count;

	            int totalCount = feedItemsCount;
             
	            feed.Activities.RemoveAll(x =>
	                x.ActivityType == FeedActivityType.CurrencyEvent
	                || x.ActivityType == FeedActivityType.DirectDonation);

	            // This is the same object as feed, not a copy. The loop later points feed at each
	            // new page and appends that page's kept activities here.
	            var feedExcludingUnwanteditems = feed;
	            int feedItemsCountExcludingUnwanted = feedExcludingUnwanteditems.Activities.Count;

	            // The loop runs while the last raw page held 30 items and fewer than 30 have been
	            // kept in total. For example, page 1 has 30 items with 10 removed, leaving 20, so
	            // the next page is read. If that page has 30 items with 5 removed, 25 are added
	            // for 45, and the loop stops. A failed response or a null page also ends the loop,
	            // and what was gathered is still returned as success.
	            while (feedItemsCount > 0 && feedItemsCount == itemsPerPage && feedItemsCountExcludingUnwanted < feedItemsCount && response.Success && feed != null)
	            {
	                response = await _client.GetFeedAsync(feedPageSize, ((++loadingPage - 1)*feedPageSize));
	                if (response.Success)
	                {
	                    feed = response.Data;
	                    if (feed != null)
	                    {
	                        feedItemsCount = feed.Activities.Count;
	                        totalCount += feedItemsCount;
	                        feed.Activities.RemoveAll(x =>
	                            x.ActivityType == FeedActivityType.CurrencyEvent
	                            || x.ActivityType == FeedActivityType.DirectDonation);
	                        // Only the filtered activities of later pages are added. Their other
	                        // Feed fields are dropped.
	                        feedExcludingUnwanteditems.Activities.AddRange(feed.Activities);

	                        feedItemsCountExcludingUnwanted = feedExcludingUnwanteditems.Activities.Count;
	                    }
	                }
	            }

	            // Numbering starts from the requested page's offset even when extra server pages
	            // were merged in. For example, page 2 numbers its items from 31.
	            int indexCount = (page - 1)*itemsPerPage;

                foreach (var activity in feedExcludingUnwanteditems.Activities)
	            {
	                var item = activity;
	                item.Index = ++indexCount;
	                // The flag is set when the user created either the activity's page or its
	                // project. Neither check sets it back to false.
	                if(activity.Page != null && activity.Page.Creator != null && userId == activity.Page.Creator.UserGuid)
	                {
                        activity.IsActivityCreatedByUser = true;
	                }

                    if (activity.Project != null && activity.Project.Creator != null && userId == activity.Project.Creator.UserGuid)
                    {
                        activity.IsActivityCreatedByUser = true;
                    }
	            }

	            // Only the first page is stored, and that stored copy is what GetFeedFromDB reads.
	            // The save is not awaited.
	            if (page == 1)
	            {
	                var user = await _userService.GetCurrentUser();
	                if (user != null && feedExcludingUnwanteditems != null)
	                {
	                    _storage.SaveAsync(user.Email, feedExcludingUnwanteditems).LogIfFailed();
	                }
	            }

	            // PageNumber is the last server page actually read, which may be past the
	            // requested page; TotalPages rounds up, so 65 results give 3.
	            feedExcludingUnwanteditems.Pagination = new Pagination()
	            {
	                PageNumber = loadingPage,
	                PageSizeRequested = feedPageSize,
	                PageSizeReturned = feedItemsCountExcludingUnwanted,
	                TotalPages = ((feedExcludingUnwanteditems.TotalCount + feedPageSize - 1)/feedPageSize),
	                TotalResults = feedExcludingUnwanteditems.TotalCount
	            };

	            return new ServiceResponse<Models.Feed.Feed>(feedExcludingUnwanteditems);
	        }

	        // An API failure gives an error response tagged "Feed" with the API's error text.
	        // Exceptions from the client are not caught here.
	        return new ServiceResponse<Models.Feed.Feed>("Feed", response.ErrorText);
	    }

	    /// <summary>
		/// Returns a feed from the database if it has been saved locally
		/// without making and API calls
		/// </summary>
		/// <returns>
		/// collection of activities if present in local database
		/// otherwise returns empty collection
		/// </returns>
		public async Task<Feed> GetFeedFromDB()
        {
			// The key is the current user's email, the same key GetFeed uses. With no current user
			// the result is null.
			var user = await _userService.GetCurrentUser();
			if (user != null)
			{
				var feed = await _storage.GetAsync<Feed>(user.Email);
			    // Unknown activities are dropped on read. The currency and direct-donation
			    // filtering was already done before saving.
			    if (feed != null && feed.Activities != null) feed.Activities.RemoveAll(x => x.ActivityType == FeedActivityType.Unknown);
			    return feed;
			}
			return null;
		}
    }
}
