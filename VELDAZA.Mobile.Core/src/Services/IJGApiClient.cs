 /*
  * Declares every typed call the app makes to its fundraising web API: sign-in and Facebook login,
  * fundraising and crowdfunding pages, donations, charities, search, account management,
  * push-notification subscriptions and campaign details. Every member but the two void ones
  * returns a Task of IHttpClientResponse; the generic form is used where a body comes back as a
  * model, the non-generic one where only the outcome is reported. Fundraising pages are addressed
  * by short name, charities by an int id and crowdfunding pages by a string id.
  */
 using System;
 using System.Collections.Generic;
 using System.Net.Http;
 using System.Net.Http.Headers;
 using System.Threading.Tasks;
 using VELDAZA.Mobile.Core.Models;
 using VELDAZA.Mobile.Core.Models.Campaign;
 using VELDAZA.Mobile.Core.Models.Feed;
 using VELDAZA.Mobile.Core.Models.Responses;
 
 namespace VELDAZA.Mobile.Core.Services
 {
 	public interface IJGApiClient
 	{
		Task<IHttpClientResponse<AuthenticateResponse>> AuthenticateAsync(string email, string password);
 
		Task<IHttpClientResponse<bool>> RemoveProfileImageAsync();
 
		Task<IHttpClientResponse<LoginWithFacebookResponse>> LoginWithFacebookAsync(string email, string accessToken, string facebookUserId);
 
		Task<IHttpClientResponse<ConnectWithFacebookResponse>> ConnectWithFacebookAsync(Guid userId, string accessToken);
 
		/// <summary>
		/// Takes no user or email argument, so the caller cannot choose through this call whose
		/// pages come back.
		/// </summary>
		Task<IHttpClientResponse<List<FundraisingPage>>> GetFundraisingPagesAsync();
 
		Task<IHttpClientResponse<FundraisingPageDetails>> GetFundraisingPageDetailsAsync(string pageShortName);
 
		Task<IHttpClientResponse<List<FundraisingUpdate>>> GetFundraisingUpdatesAsync(string pageShortName);
 
		Task<IHttpClientResponse> PostFundraisingUpdateAsync(string pageShortName, string message);
 
		Task<IHttpClientResponse<ImageUploadResult>> UploadFundraisingImage(string pageShortName, string caption, byte[] image, bool isDefaultImage = false);
 
		/// <summary>
		/// pageNumber and pageSize page through one page's donations; the per-user list further
		/// down takes a page number but no page size.
		/// </summary>
		Task<IHttpClientResponse<DonationList>> GetDonationListForPageAsync(string pageShortName, int pageNumber, int pageSize);
 
		Task<IHttpClientResponse<List<Models.Image>>> GetFundraisingPageImagesAsync(string pageShortName);
 
		Task<IHttpClientResponse<object>> SendResetPasswordLinkAsync(string email);
 
		Task<IHttpClientResponse<CharityDetails>> GetCharityDetailsAsync(int id);
 
		Task<IHttpClientResponse<SocialNetworkList>> GetCharitySocialNetworksAsync(int id);
 
		Task<IHttpClientResponse<DonationList>> GetCharityDonationsAsync(int id);
 
		/// <summary>
		/// Takes a countryCode that ISearchService.SearchAsync does not, so the country has to come
		/// from somewhere other than that service's caller.
		/// </summary>
		Task<IHttpClientResponse<SearchResults>> SearchAsync(string query, int resultsPerGroup, int offset, string specificGroup, string countryCode);
 
		Task<IHttpClientResponse<Account>> GetAccountAsync();
 
		Task<IHttpClientResponse<Account>> UpdateAccountAsync(Guid userId, Account account);
 
		Task<IHttpClientResponse<bool>> ChangePasswordAsync(string email, string oldPassword, string newPassword);
 
		Task<IHttpClientResponse<EmailAccountInfo>> AccountAvailabilityCheckAsync(string email);
 
		Task<IHttpClientResponse> RegisterAccount(string email, string firstName, string LastName, string password);
 
		Task<IHttpClientResponse<Team>> GetTeam(string teamShortName);
 
		/// <summary>
		/// take comes before skip here, the reverse of the usual Skip-then-Take order; both are
		/// int, so swapped arguments still compile.
		/// </summary>
		Task<IHttpClientResponse<Models.Feed.Feed>> GetFeedAsync(int take, int skip);
 
		Task<IHttpClientResponse<List<Currency>>> GetSupportedCurrencies();
 
		Task<IHttpClientResponse> UploadProfileImageAsync(byte[] image);
 
		/// <summary>
		/// charityId is nullable, so a caller can ask for the user's donations without naming a
		/// charity.
		/// </summary>
		Task<IHttpClientResponse<DonationList>> GetDonationListForUserAsync(int pageNumber, int? charityId);
 
		Task<IHttpClientResponse<Donation>> GetDonationDetailsAsync(int donationId);
 
		Task<IHttpClientResponse<ThankYouMessage>> GetThankYouMessageForFundraisingPage(string pageShortName);
 
		Task<IHttpClientResponse<NotificationPreferences>> GetNotificationPreferencesForFundraisingPageAsync(string pageShortName);
 
		Task<IHttpClientResponse<List<Country>>> GetCountriesAsync();
 
		Task<IHttpClientResponse<NotificationPreferences>> UpdateNotificationPreferencesForFundraisingPageAsync(string pageShortName, NotificationPreferences preferences);
 
		Task<IHttpClientResponse<string>> UpdatePageStoryAsync(string pageShortName, string story);
 
		Task<IHttpClientResponse<string>> UpdatePageTitleAsync(string pageShortName, string title);
 
		Task<IHttpClientResponse<FundraisingTarget>> UpdatePageTargetAsync(string pageShortName, FundraisingTarget target);
 
		Task<IHttpClientResponse<FundraisingPageSummary>> UpdateFundraisingPageSummaryAsync(string pageShortName, FundraisingPageSummary summary);
 
		/// <summary>
		/// Extend and Reopen both take the new expiry date and answer with a DateTime in the
		/// response.
		/// </summary>
		Task<IHttpClientResponse<DateTime>> ExtendFundraisingPage(string pageShortName, DateTime expiryDate);
 
		Task<IHttpClientResponse<DateTime>> ReopenFundraisingPage(string pageShortName, DateTime expiryDate);
 
		Task<IHttpClientResponse> CloseFundraisingPage(string pageShortName);
 
		Task<IHttpClientResponse> DeleteFundraisingPage(string pageShortName);
 
		/// <summary>
		/// The offline amount is a decimal, so money values are kept exactly rather than as binary
		/// floating-point.
		/// </summary>
		Task<IHttpClientResponse<OfflineAmount>> UpdateFundraisingPageOfflineAmount(string pageShortName, decimal amount);
 
		Task<IHttpClientResponse<ThankYouMessage>> UpdateFundraisingPageThankYouMessage(string pageShortName, string message);
 
		Task<IHttpClientResponse> SetDefaultFundraisingPageImageAsync(string pageShortName, string imageName);
 
		Task<IHttpClientResponse> DeleteFundraisingPageImageAsync(string pageShortName, string imageName);
 
		Task<IHttpClientResponse> DeleteFundraisingPageUpdateAsync(string pageShortName, int updateId);
 
		Task<IHttpClientResponse<CrowdfundingPages>> GetCrowdfundingPagesAsync();
 
		Task<IHttpClientResponse<Models.CrowdfundingPageDetails>> GetCrowdfundingPageAsync(string id);
 
		Task<IHttpClientResponse<CrowdfundingActivities>> GetCrowdfundingActivitiesAsync(string crowdfundingPageId, int pageIndex);
 
	    Task<IHttpClientResponse<bool>> FundraisingPageShortNameExistsCheckAsync(string pageShortName);
 
	    Task<IHttpClientResponse<ShortNameResponse>> GetShortNameTypeAsync(string pageShortName);
 
	    Task<IHttpClientResponse<DonationTokenResponse>> GenerateDonationToken(string pageShortName);
 
		Task<IHttpClientResponse<IEnumerable<NotificationCategory>>> GetNotificationCategories();
 
	    /// <summary>
	    /// The ordinary update, for every call that is not part of log-out.
	    /// </summary>
	    Task<IHttpClientResponse> UpdateUserNotificationCategorySubscriptions(UserNotificationSubscriptions userNotificationSubscriptions);

	    /// <summary>
	    /// The log-out's own update of the subscriptions: it still carries the credentials being
	    /// signed out, so its 401 means nothing and starts no further log-out.
	    /// </summary>
	    Task<IHttpClientResponse> UpdateUserNotificationCategorySubscriptionsNoAuthCheck(UserNotificationSubscriptions userNotificationSubscriptions);
 
	    Task<IHttpClientResponse<UserNotificationSubscriptions>> GetUserNotificationCategorySubscriptions(Guid userGuid);
 
	    Task<IHttpClientResponse> UpdateUserDeviceToken(UserDeviceToken userDeviceToken);
 
	    Task<IHttpClientResponse> AcknowledgePushNotificationReceipt(int notificationId);
 
	    /// <summary>
	    /// Only the log-out removes the device, with the credentials being signed out: its 401
	    /// means nothing and starts no further log-out.
	    /// </summary>
	    Task<IHttpClientResponse> DeleteDevice(Guid userGuid, string deviceToken);
 
	    Task<IHttpClientResponse> ResetBadgeCount(Guid userGuid);
 
		/// <summary>
		/// Same arguments as ICampaignService.GetCampaignDetails, but this returns the raw
		/// IHttpClientResponse rather than a ServiceResponse.
		/// </summary>
		Task<IHttpClientResponse<CampaignDetails>> GetCampaignDetails(string charityName, string campaignName);
 
	    /// <summary>
	    /// These two are the only synchronous members, and no response comes back from them, so a
	    /// failure cannot be read from their result.
	    /// </summary>
	    void ClearAuthenticationHeaders();
 
	    void UpdateBasicAuthHeader(string email, string password);
	}
 }
