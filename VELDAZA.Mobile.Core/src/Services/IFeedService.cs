/*
 * Fetches one page of a user's activity feed remotely, or the stored feed, which takes neither
 * user nor page.
 */
using VELDAZA.Mobile.Core.Models.Feed;
using System;
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Models.Responses;

namespace VELDAZA.Mobile.Core.Services
{
    public interface IFeedService
	{
		Task<ServiceResponse<Models.Feed.Feed>> GetFeed(int page, Guid userId);
		Task<Models.Feed.Feed> GetFeedFromDB();
	}
}
