/*
 * Crowdfunding data in pairs: each remote method returns a ServiceResponse, and its FromDB twin
 * returns the stored copy unwrapped. Stored pages are found by user email, details by string id,
 * and activities per page, one page index at a time from 1.
 */
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Models.Responses;
using VELDAZA.Mobile.Core.ThreadsafeCollections;

namespace VELDAZA.Mobile.Core.Services
{
    public interface ICrowdfundingService
    {
        Task<ThreadSafeList<CrowdfundingPage>> GetCrowdfundingPagesFromDBAsync(string email);
		Task<ServiceResponse<ThreadSafeList<CrowdfundingPage>>> GetCrowdfundingPagesAsync();
		Task<CrowdfundingPageDetails> GetCrowdfundingPageFromDBAsync(string id);
        Task<ServiceResponse<CrowdfundingPageDetails>> GetCrowdfundingPageAsync(string id);
        Task<CrowdfundingActivities> GetCrowdfundingActivitiesFromDBAsync(string pageId);
        Task<ServiceResponse<CrowdfundingActivities>> GetCrowdfundingActivitiesAsync(string pageId, int pageIndex=1);
	}
}
