/*
 * Fetches crowdfunding data through the API client and writes each successful result to the
 * storage repository; the matching FromDB methods read those stored copies back. The page list is
 * stored under the current user's email. Page details and activities are each stored under the
 * project short name. Each network method turns a failed API response into an error
 * ServiceResponse and stores nothing. The storage writes are started but not awaited, so a method
 * can return before its write completes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Extensions;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Models.Responses;
using VELDAZA.Mobile.Core.Services.DataAccess;
using VELDAZA.Mobile.Core.Services.Interfaces;
using VELDAZA.Mobile.Core.ThreadsafeCollections;
using MvvmCross.Platform;
using MvvmCross.Platform.Platform;
using Newtonsoft.Json;

namespace VELDAZA.Mobile.Core.Services
{
	/// <summary>
	/// Deserialisation shape for the page-list response, whose JSON holds the pages under a
	/// "CrowdfundingPages" property.
	/// </summary>
	public class CrowdfundingPages
	{
		[JsonProperty("CrowdfundingPages")]
		public List<CrowdfundingPage> CrowdfundingPageList { get; set; }
	}

	public class CrowdfundingService : ICrowdfundingService
    {
		private readonly IJGApiClient _apiClient;
		private readonly IStorageRepository _storageRepository;
		private readonly IUserService _userService;

        public CrowdfundingService(IJGApiClient apiClient, IUserService userService, IStorageRepository storageRepository)
        {
			_apiClient = apiClient;
			_storageRepository = storageRepository;
			_userService = userService;
        }

		public async Task<ThreadSafeList<CrowdfundingPage>> GetCrowdfundingPagesFromDBAsync(string email)
		{
			// Reads the list that GetCrowdfundingPagesAsync stored under the user's email.
			var pages = await _storageRepository.GetAsync<List<CrowdfundingPage>> (email).ConfigureAwait (false);
			// Returns null instead of an empty list when nothing has been stored for that email.
			return pages?.ToThreadSafeList ();
		}

        public async Task<ServiceResponse<ThreadSafeList<CrowdfundingPage>>> GetCrowdfundingPagesAsync()
        {
			var response = await _apiClient.GetCrowdfundingPagesAsync().ConfigureAwait(false);
			if (!response.Success)
				return new ServiceResponse<ThreadSafeList<CrowdfundingPage>>("Crowdfunding pages", response.ErrorText);

            // A successful call with no data is reported as a parse error, not as an empty list.
            if (response.Data == null)
                return new ServiceResponse<ThreadSafeList<CrowdfundingPage>>("Crowdfunding pages", "Error while parsing the response");

			// Keeps only pages whose status is Active, FullyFunded, TargetNotReached or
			// ReportGenerated; a page with any other status is left out of both the stored list
			// and the returned list.
			var activePages = response.Data.CrowdfundingPageList.Where(page => page.Status == CrowdfundingPageStatus.Active ||
				page.Status == CrowdfundingPageStatus.FullyFunded ||
                page.Status == CrowdfundingPageStatus.TargetNotReached ||
                page.Status == CrowdfundingPageStatus.ReportGenerated).ToThreadSafeList();

            // The list is stored under the user's email, which is the key
            // GetCrowdfundingPagesFromDBAsync reads. With no current user, nothing is stored but
            // the pages are still returned.
            var user = await _userService.GetCurrentUser();
            if (user != null)
                _storageRepository.SaveAsync(user.Email, activePages).LogIfFailed();

			return new ServiceResponse<ThreadSafeList<CrowdfundingPage>>(activePages);
        }

		public async Task<CrowdfundingPageDetails> GetCrowdfundingPageFromDBAsync(string projectShortName)
		{
			return await _storageRepository.GetAsync<CrowdfundingPageDetails>(projectShortName).ConfigureAwait(false);
		}

		public async Task<ServiceResponse<CrowdfundingPageDetails>> GetCrowdfundingPageAsync(string projectShortName)
		{
			var response = await _apiClient.GetCrowdfundingPageAsync(projectShortName).ConfigureAwait(false);
			if (!response.Success)
				return new ServiceResponse<CrowdfundingPageDetails>("Crowdfunding page", response.ErrorText);

			// Stored under the project short name, which GetCrowdfundingPageFromDBAsync reads
			// back; the save is not awaited.
			_storageRepository.SaveAsync(projectShortName, response.Data);
			return new ServiceResponse<CrowdfundingPageDetails>(response.Data);
		}

		public async Task<CrowdfundingActivities> GetCrowdfundingActivitiesFromDBAsync(string projectShortName)
		{
			return await _storageRepository.GetAsync<CrowdfundingActivities>(projectShortName).ConfigureAwait (false);
		}

		public async Task<ServiceResponse<CrowdfundingActivities>> GetCrowdfundingActivitiesAsync(string projectShortName, int pageIndex = 1)
		{
			var response = await _apiClient.GetCrowdfundingActivitiesAsync(projectShortName, pageIndex).ConfigureAwait(false);
			if (!response.Success)
				return new ServiceResponse<CrowdfundingActivities>("Crowdfunding page activities", response.ErrorText);

			// Only the first page of activities is stored. For example, a call with pageIndex 3
			// returns that page but leaves the stored copy from page 1 unchanged.
			if (pageIndex == 1)
				_storageRepository.SaveAsync(projectShortName, response.Data);
			return new ServiceResponse<CrowdfundingActivities>(response.Data);
		}
    }
}
