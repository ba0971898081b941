/*
 * Operations on fundraising pages, mostly keyed by page short name. These cover reading pages,
 * donations, updates, images and teams, and editing title, story, target, summary, images, offline
 * amount, thank-you message, notification preferences and page lifetime. Most remote calls return
 * a ServiceResponse, and most FromDB methods return stored copies unwrapped. The two sharing
 * methods are synchronous and work on a page that is already loaded.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Models.Responses;
using VELDAZA.Mobile.Core.ThreadsafeCollections;

namespace VELDAZA.Mobile.Core.Services
{
    public interface IFundraisingService
    {
        Task<ServiceResponse<ThreadSafeList<FundraisingPage>>> GetFundraisingPagesAsync();
        Task<ThreadSafeList<FundraisingPage>> GetFundraisingPagesFromDBAsync(string email);
        Task<ServiceResponse<FundraisingPageDetails>> GetFundraisingPageDetailsAsync(string pageShortName);
        Task<FundraisingPageDetails> GetFundraisingPageDetailsFromDBAsync(string pageShortName);
        /// <summary>
        /// Paged by pageNumber from 1, with a default pageSize of 50; the FromDB counterpart takes
        /// no paging arguments.
        /// </summary>
        Task<ServiceResponse<DonationList>> GetDonationListAsync(string pageShortName, int pageNumber = 1, int pageSize = 50);
        /// <summary>
        /// Unlike most FromDB methods, this and GetUpdatesFromDBAsync wrap stored data in a
        /// ServiceResponse, so callers check them like remote results.
        /// </summary>
        Task<ServiceResponse<DonationList>> GetDonationListFromDBAsync(string pageShortName);
        /// <summary>
        /// The same donation lookup is also declared on IAccountService; a FromDB twin appears
        /// further down.
        /// </summary>
        Task<ServiceResponse<Donation>> GetDonationDetailsAsync(int donationId);
        Task<ServiceResponse<List<FundraisingUpdate>>> GetUpdatesAsync(string pageShortName);
        Task<ServiceResponse<List<FundraisingUpdate>>> GetUpdatesFromDBAsync(string pageShortName);
        Task<ServiceResponse> PostUpdateAsync(string pageShortName, string message);
        /// <summary>
        /// The bool marks the upload as the default image; SetDefaultImageAsync does that for an
        /// Image already on the page.
        /// </summary>
        Task<ServiceResponse<ImageUploadResult>> UploadImage(string pageShortName, string caption, byte[] image, bool isDefaultImage);
        /// <summary>
        /// Takes a team short name, not a page short name.
        /// </summary>
        Task<ServiceResponse<Team>> GetTeam(string teamShortName);
        Task<ServiceResponse<List<Image>>> GetFundraisingPageImagesAsync(string pageShortName);
        Task<ServiceResponse<string>> SaveStory(string pageShortName, string story);
        /// <summary>
        /// Each edit defaults to null or false, so one call can carry any mix of title, target,
        /// summary, images and picture removal; the Save methods at the end each take a single
        /// field.
        /// </summary>
        Task<ServiceResponse<FundraisingPageEdits>> PublishFundraisingPageEdits(string pageShortName, string updatedTitle = null, FundraisingTarget target = null, FundraisingPageSummary summary = null, byte[] profileImage = null, byte[] defaultFundraisingImage = null, bool removedPicture = false);
        Task<ServiceResponse<string>> GetThankYouMessage(string pageShortName);
        Task<ServiceResponse<NotificationPreferences>> GetNotificationPreferences(string pageShortName);
        Task<ServiceResponse<NotificationPreferences>> UpdateNotificationPreferences(string pageShortName, NotificationPreferences preferences);
        /// <summary>
        /// Extending and reopening both take a new expiry date and return a DateTime in the
        /// response.
        /// </summary>
        Task<ServiceResponse<DateTime>> ExtendPage(string pageShortName, DateTime expiryDate);
        Task<ServiceResponse<DateTime>> ReopenPage(string pageShortName, DateTime expiryDate);
        Task<ServiceResponse> ClosePage(string pageShortName);
        Task<ServiceResponse> DeletePage(string pageShortName);
        /// <summary>
        /// Returns the amount in the response; SavePageOfflineAmount edits the same field but
        /// returns FundraisingPageEdits.
        /// </summary>
        Task<ServiceResponse<decimal>> UpdateOfflineAmount(string pageShortName, decimal amount);
        Task<ServiceResponse<string>> UpdateThankYouMessage(string pageShortName, string message);
        /// <summary>
        /// Images are identified by Image object here, while updates below are removed by integer
        /// id.
        /// </summary>
        Task<ServiceResponse> SetDefaultImageAsync(string pageShortName, Image image);
        Task<ServiceResponse> DeleteImageAsync(string pageShortName, Image image);
        Task<ServiceResponse> DeleteUpdateAsync(string pageShortName, int updateId);
        /// <summary>
        /// Answers only yes or no; GetShortNameTypeAsync returns a ShortNameResponse for the same
        /// name instead.
        /// </summary>
        Task<ServiceResponse<bool>> IsShortNameTakenAsync(string pageShortName);
		Task<ServiceResponse<ShortNameResponse>> GetShortNameTypeAsync(string pageShortName);
        Task<ServiceResponse<string>> GenerateDonationToken(string pageShortName);
        Task<Donation> GetDonationDetailsFromDBAsync(int donationId);
		/// <summary>
		/// Two synchronous builders of share details: one for the page owner, one for anyone else;
		/// both take an already loaded page and a provider.
		/// </summary>
		SharingDetails GetPageSharingDetailsForPageOwner(FundraisingPageDetails fundraisingPage, SharingProvider sharingProvider);
		SharingDetails GetPageSharingDetails(FundraisingPageDetails fundraisingPage, SharingProvider sharingProvider);
	    /// <summary>
	    /// Single-field edits returning FundraisingPageEdits, like PublishFundraisingPageEdits but
	    /// with one value each.
	    /// </summary>
	    Task<ServiceResponse<FundraisingPageEdits>> SavePageTitle(string pageShortName, string updatedTitle);
	    Task<ServiceResponse<FundraisingPageEdits>> SavePageSummary(string pageShortName, FundraisingPageSummary updatedPageSummary);
	    Task<ServiceResponse<FundraisingPageEdits>> SavePageTarget(string pageShortName, FundraisingTarget updatedTarget);
	    Task<ServiceResponse<FundraisingPageEdits>> SavePageOfflineAmount(string pageShortName, decimal updatedOfflineAmount);
	}
}
