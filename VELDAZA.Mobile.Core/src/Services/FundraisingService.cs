/*
 * Wraps a remote fundraising API client and a local storage repository into one service that view
 * models can await. Most network methods publish a show-activity message before the API call and a
 * hide-activity message after it. They then turn the client's response into a ServiceResponse that
 * holds either the data or an error context plus the client's error text. Several read methods
 * also write their result to storage without awaiting it, and matching FromDB methods read that
 * cached copy back by the same key. The remaining code builds sharing text and tracking-tagged
 * URLs for the different share targets.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.ThreadsafeCollections;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Extensions;
using VELDAZA.Mobile.Core.ViewModels;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Messages.Api;
using VELDAZA.Mobile.Core.Services.DataAccess;
using System.Net.Http;
using VELDAZA.Mobile.Core.Models.Responses;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Core.Services
{
    /// <summary>
    /// Holds no mutable state of its own beyond the injected services, so each method is
    /// self-contained; ordering between calls only matters through what the storage repository has
    /// cached.
    /// </summary>
    public class FundraisingService : IFundraisingService
    {
        /// <summary>
        /// Error text returned by GetFundraisingPagesAsync when the API answers 410 Gone, so
        /// callers can compare against this constant instead of parsing server text.
        /// </summary>
        public const string PageCancelledError = "Page cancelled";

        /// <summary>
        /// All dependencies are read-only and set once in the constructor; none are null-checked
        /// here, so a missing registration surfaces later as a NullReferenceException at first use.
        /// </summary>
        private readonly IMvxMessenger _messenger;
        private readonly IJGApiClient _jgApiClient;
        private readonly IStorageRepository _storageRepository;
        private readonly IImageService _imageService;
        private readonly IUserService _userService;
		private readonly IBrowserService _browserService;

        public FundraisingService(IImageService imageService, IStorageRepository storageRepository, IMvxMessenger messenger, IJGApiClient jgApiClient, IUserService userService, IBrowserService browsingService)
        {
            _storageRepository = storageRepository;
            _jgApiClient = jgApiClient;
            _messenger = messenger;
            _imageService = imageService;
            _userService = userService;
			_browserService = browsingService;
        }

        /// <summary>
        /// Returns the API's bool (true when the short name already exists) wrapped in a
        /// ServiceResponse, with the activity indicator shown for the duration of the request.
        /// </summary>
        public async Task<ServiceResponse<bool>> IsShortNameTakenAsync(string pageShortName)
        {
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            IHttpClientResponse<bool> response = await _jgApiClient.FundraisingPageShortNameExistsCheckAsync(pageShortName).ConfigureAwait(false);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));
            // A failed check comes back as an error response rather than a bool value.
            if (!response.Success) return new ServiceResponse<bool>("ShortName check", response.ErrorText);
            return new ServiceResponse<bool>(response.Data);
        }

        /// <summary>
        /// Same request/indicator/wrap pattern as IsShortNameTakenAsync, but passes the API's
        /// ShortNameResponse through unchanged.
        /// </summary>
        public async Task<ServiceResponse<ShortNameResponse>> GetShortNameTypeAsync(string pageShortName)
        {
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            IHttpClientResponse<ShortNameResponse> response = await this._jgApiClient.GetShortNameTypeAsync(pageShortName).ConfigureAwait(false);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));
            if (!response.Success) return new ServiceResponse<ShortNameResponse>("ShortName type", response.ErrorText);
            return new ServiceResponse<ShortNameResponse>(response.Data);
        }

        /// <summary>
        /// Fetches the signed-in user's pages, keeps only Active and Completed ones, caches that
        /// filtered list under the user's email and returns it.
        /// </summary>
        public async Task<ServiceResponse<ThreadSafeList<FundraisingPage>>> GetFundraisingPagesAsync()
        {
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            IHttpClientResponse<List<FundraisingPage>> response = await _jgApiClient.GetFundraisingPagesAsync().ConfigureAwait(false);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));
            if (!response.Success)
            {
                // A 410 Gone status is reported with PageCancelledError; every other failure
                // passes the client's own error text through.
                if (response.StatusCode == System.Net.HttpStatusCode.Gone)
                    return new ServiceResponse<ThreadSafeList<FundraisingPage>>("Fundraising pages", PageCancelledError);
                else
                    return new ServiceResponse<ThreadSafeList<FundraisingPage>>("Fundraising pages", response.ErrorText); // other error
            }
            // Active pages go first and Completed pages are appended after them, each group
            // keeping the API's order; any other status is dropped. Example: API order [Completed
            // A, Active B, Cancelled C, Active D] yields [B, D, A].
            ThreadSafeList<FundraisingPage> activePages = response.Data.Where(page => page.PageStatus == FundraisingPageStatus.Active).ToThreadSafeList();
            activePages.AddRange(response.Data.Where(page => page.PageStatus == FundraisingPageStatus.Completed));
            // The user lookup happens only after the network data is ready and only decides
            // whether to cache; a null user still gets the pages returned, just without saving
            // them.
            var user = await _userService.GetCurrentUser();
            if (user != null)
            {
                // The save is started but not awaited, so the method returns before the write
                // finishes; the task is handed to LogIfFailed rather than observed here.
                // GetFundraisingPagesFromDBAsync reads this list back using the same email key.
                _storageRepository.SaveFundraisingPagesAsync(user.Email, activePages).LogIfFailed();
            }
            return new ServiceResponse<ThreadSafeList<FundraisingPage>>(activePages);
        }

        /// <summary>
        /// Reads the list cached by GetFundraisingPagesAsync for this email; nothing is fetched
        /// from the network, so it is only as fresh as the last successful online call.
        /// </summary>
        public async Task<ThreadSafeList<FundraisingPage>> GetFundraisingPagesFromDBAsync(string email)
        {
            ThreadSafeList<FundraisingPage> pages = await _storageRepository.GetFundraisingPagesAsync(email);
            return pages;
        }

        /// <summary>
        /// Reads the details object cached by GetFundraisingPageDetailsAsync under the page short
        /// name, with no network access.
        /// </summary>
        public async Task<FundraisingPageDetails> GetFundraisingPageDetailsFromDBAsync(string pageShortName)
        {
            FundraisingPageDetails details = await _storageRepository.GetAsync<FundraisingPageDetails>(pageShortName);
            return details;
        }

        /// <summary>
        /// Loads page details and the page's image list, merges the images into the details, caches
        /// the result under the short name and returns it.
        /// </summary>
        public async Task<ServiceResponse<FundraisingPageDetails>> GetFundraisingPageDetailsAsync(string pageShortName)
        {
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            // The image request is started before the details request is awaited, so both run at
            // the same time instead of one after the other.
            var getImagesTask = GetFundraisingPageImagesAsync(pageShortName);
            IHttpClientResponse<FundraisingPageDetails> response = await _jgApiClient.GetFundraisingPageDetailsAsync(pageShortName).ConfigureAwait(false);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));
            if (!response.Success)
                return new ServiceResponse<FundraisingPageDetails>("Page details", response.ErrorText);
            FundraisingPageDetails pageDetails = response.Data;
            // GetFundraisingPageImagesAsync turns exceptions into a successful empty list, so this
            // await does not throw for image failures and the checks below decide whether images
            // are used.
            var getImagesResponse = await getImagesTask;
            // Images replace the ones in the details only when at least one came back; the first
            // image becomes the page's main Image. On an empty or failed image result the API's
            // own Media.Images and Image are kept. The merged details are then saved, not awaited,
            // under the page short name.
            if(getImagesResponse.Success && getImagesResponse.Data != null && getImagesResponse.Data.Count > 0)
            {
                pageDetails.Media.Images = getImagesResponse.Data;
                pageDetails.Image = getImagesResponse.Data[0];
            }
            // DB BEGIN
            _storageRepository.SaveAsync<FundraisingPageDetails>(pageShortName, pageDetails).LogIfFailed();
            // DB END
            return new ServiceResponse<FundraisingPageDetails>(pageDetails);
        }

        /// <summary>
        /// Fetches one page of donations, sorts it newest first and caches it only when it is the
        /// first page. Defaults are page 1 with 40 items.
        /// </summary>
        public async Task<ServiceResponse<DonationList>> GetDonationListAsync(string pageShortName, int pageNumber = 1, int pageSize = 40)
        {
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            IHttpClientResponse<DonationList> response = await _jgApiClient.GetDonationListForPageAsync(pageShortName, pageNumber, pageSize).ConfigureAwait(false);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));
            if (!response.Success)
                return new ServiceResponse<DonationList>("Donations", response.ErrorText);
            DonationList donationList = response.Data;
            // Ordering is by DonationDate descending, with ties broken by higher Id first.
            // Example: two donations on the same date with ids 7 and 9 come out as 9 then 7.
            donationList.Donations = donationList.Donations.OrderByDescending(d => d.DonationDate).ThenByDescending(d => d.Id).ToList();
            // DB BEGIN
            // saving first page with default params only
            if (pageNumber == 1)
            {
                // Only the first page is cached, and it is stored under the bare short name, so
                // GetDonationListFromDBAsync always gets back the most recent first page, never
                // later pages.
                _storageRepository.SaveAsync<DonationList>(pageShortName, donationList).LogIfFailed();
            }
            // DB END
            return new ServiceResponse<DonationList>(donationList);
        }

        public async Task<ServiceResponse<DonationList>> GetDonationListFromDBAsync(string pageShortName)
        {
            // DB BEGIN
            DonationList data = await _storageRepository.GetAsync<DonationList>(pageShortName);
            // Wraps whatever storage returns as a success response, including a null when nothing
            // was cached yet; callers must check Data rather than Success to detect that.
            return new ServiceResponse<DonationList>(data);
            // DB END
        }

        /// <summary>
        /// Fetches a single donation, caches it keyed by its id and returns it.
        /// </summary>
        public async Task<ServiceResponse<Donation>> GetDonationDetailsAsync(int donationId)
        {
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            IHttpClientResponse<Donation> response = await _jgApiClient.GetDonationDetailsAsync(donationId).ConfigureAwait(false);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));
            if (!response.Success)
            {
                return new ServiceResponse<Donation>("Donation", response.ErrorText);
            }
            // DB BEGIN
            string key = $"{donationId}";
            // The cache key is the id formatted as a string, for example 42 becomes "42";
            // GetDonationDetailsFromDBAsync builds the same key to read it back. The save is not
            // awaited.
            _storageRepository.SaveAsync<Donation>(key, response.Data).LogIfFailed();
            // DB END
            return new ServiceResponse<Donation>(response.Data);
        }

        public async Task<Donation> GetDonationDetailsFromDBAsync(int donationId)
        {
            // Must produce the same string key as GetDonationDetailsAsync, or the cached donation
            // will not be found.
            string key = $"{donationId}";
            Donation data = await _storageRepository.GetAsync<Donation>(key);
            return data;
        }

        /// <summary>
        /// Unlike most network methods here, this publishes no activity-indicator messages. On
        /// success the list is saved, not awaited, under the page short name and returned.
        /// </summary>
        public async Task<ServiceResponse<List<FundraisingUpdate>>> GetUpdatesAsync(string pageShortName)
        {
            IHttpClientResponse<List<FundraisingUpdate>> response = await _jgApiClient.GetFundraisingUpdatesAsync(pageShortName).ConfigureAwait(false);
            if (!response.Success)
                return new ServiceResponse<List<FundraisingUpdate>>("Updates", response.ErrorText);
            // DB BEGIN
            _storageRepository.SaveAsync<List<FundraisingUpdate>>(pageShortName, response.Data).LogIfFailed();
            // DB END
            return new ServiceResponse<List<FundraisingUpdate>>(response.Data);
        }

        public async Task<ServiceResponse<List<FundraisingUpdate>>> GetUpdatesFromDBAsync(string pageShortName)
        {
            // DB BEGIN
            List<FundraisingUpdate> data = await _storageRepository.GetAsync<List<FundraisingUpdate>>(pageShortName);
            // A missing cache entry yields a success response with null Data, matching
            // GetDonationListFromDBAsync.
            return new ServiceResponse<List<FundraisingUpdate>>(data);
            // DB END
        }

        /// <summary>
        /// Posts a text update and returns a data-less ServiceResponse; success only means the
        /// client reported success, nothing is cached or refetched here.
        /// </summary>
        public async Task<ServiceResponse> PostUpdateAsync(string pageShortName, string message)
        {
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            IHttpClientResponse response = await _jgApiClient.PostFundraisingUpdateAsync(pageShortName, message).ConfigureAwait(false);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));
            if (!response.Success)
                return new ServiceResponse("Post update", response.ErrorText);
            return new ServiceResponse();
        }

        /// <summary>
        /// Uploads image bytes with a caption; isDefaultImage is passed through to the API
        /// unchanged. On success the returned URL is handed to the image service.
        /// </summary>
        public async Task<ServiceResponse<ImageUploadResult>> UploadImage(string pageShortName, string caption, byte[] image, bool isDefaultImage)
        {
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            IHttpClientResponse<ImageUploadResult> response = await _jgApiClient.UploadFundraisingImage(pageShortName, caption, image, isDefaultImage).ConfigureAwait(false);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));
            if (!response.Success)
            {
                return new ServiceResponse<ImageUploadResult>("Upload image", response.ErrorText);
            }
            //preload image in cache for better efficiency
            _imageService.LoadFromUrl(response.Data.Url);
            return new ServiceResponse<ImageUploadResult>(response.Data);
        }

		/// <summary>
		/// Fetches a team by its own short name rather than a page short name, using the same
		/// indicator and wrap pattern as the other reads.
		/// </summary>
		public async Task<ServiceResponse<Team>> GetTeam(string teamShortName)
		{
			_messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
			IHttpClientResponse<Team> response = await _jgApiClient.GetTeam(teamShortName).ConfigureAwait(false);
			_messenger.Publish(new HideNetworkActivityIndicatorMessage(this));
			if (!response.Success)
			{
				return new ServiceResponse<Team>("Team", response.ErrorText);
			}
			return new ServiceResponse<Team>(response.Data);
		}

        /// <summary>
        /// Fetches the page's images and normalises their URLs; this is also called from
        /// GetFundraisingPageDetailsAsync in parallel with the details request.
        /// </summary>
        public async Task<ServiceResponse<List<Image>>> GetFundraisingPageImagesAsync(string pageShortName)
        {
            // Any exception in the request or URL handling is caught below, so callers never see
            // an exception from this method.
            try
            {
                _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
                IHttpClientResponse<List<Image>> response = await _jgApiClient.GetFundraisingPageImagesAsync(pageShortName).ConfigureAwait(false);
                _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));
                if (!response.Success)
                    return new ServiceResponse<List<Image>>("Images", response.ErrorText);
                // A null Data list is allowed and returned as is; only non-null lists are walked.
                if (response.Data != null) foreach (var image in response.Data)
                    {
                        if (image.Url.StartsWith("//"))
                        {
                            image.Url = $"http:{image.Url}";
                        }
                    }
                return new ServiceResponse<List<Image>>(response.Data);
            }
            catch(Exception ex)
            {
                // The exception is reported through the messenger and the caller receives a
                // success response with an empty list, so failures look like a page without
                // images.
                _messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
                return new ServiceResponse<List<Image>>(new List<Image>());
            }
        }

        /// <summary>
        /// Sends the new story text and returns whatever string the API sends back as Data.
        /// </summary>
        public async Task<ServiceResponse<string>> SaveStory(string pageShortName, string story)
        {
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            IHttpClientResponse<string> response = await _jgApiClient.UpdatePageStoryAsync(pageShortName, story).ConfigureAwait(false);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));
            if (!response.Success)
                return new ServiceResponse<string>("Update page story", response.ErrorText);
            return new ServiceResponse<string>(response.Data);
        }

        /// <summary>
        /// Applies several optional page edits one after another and gathers each result or error
        /// into a single FundraisingPageEdits. Each step runs only when its argument is supplied,
        /// and a failure in one step does not stop the later steps.
        /// </summary>
        public async Task<ServiceResponse<FundraisingPageEdits>> PublishFundraisingPageEdits(string pageShortName, string updatedTitle,
                FundraisingTarget target = null, FundraisingPageSummary summary = null, byte[] profileImage = null, byte[] defaultFundraisingImage = null,
                bool removedPicture = false)
        {
            // The returned ServiceResponse is always a success; callers must inspect the per-field
            // error properties on this object to find which edits failed.
            var edits = new FundraisingPageEdits();

            // A null or empty title skips the title update entirely; whitespace-only titles are
            // still sent, unlike SavePageTitle.
            if (!string.IsNullOrEmpty(updatedTitle))
            {
                _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
                var response = await _jgApiClient.UpdatePageTitleAsync(pageShortName, updatedTitle).ConfigureAwait(false);
                if (!response.Success)
                    edits.PageTitleError = response.ErrorText;
                else
                    edits.PageTitle = response.Data;
            }
            // Target, summary and images are sent sequentially after the title, so total time is
            // the sum of the requests that are made.
            if(target != null)
            {
                var response = await _jgApiClient.UpdatePageTargetAsync(pageShortName, target);
                if (response.Success)
                    edits.Target = response.Data;
                else
                    edits.TargetError = response.ErrorText;
            }
            if(summary != null)
            {
                var response = await _jgApiClient.UpdateFundraisingPageSummaryAsync(pageShortName, summary);
                if (response.Success)
                    edits.Summary = response.Data;
                else
                    edits.SummaryError = response.ErrorText;
            }
            // Uploading a new profile image wins over removedPicture: when both are given, only
            // the upload happens. Removal is requested only when no new image bytes were supplied.
            // Either path records failure in ProfileImageError.
            if (profileImage != null)
            {
                var response = await _jgApiClient.UploadProfileImageAsync(profileImage);
                if(!response.Success)
                    edits.ProfileImageError = response.ErrorText;
            }
            else if(removedPicture)
            {
                var response = await _jgApiClient.RemoveProfileImageAsync();
                if(!response.Success)
                    edits.ProfileImageError = response.ErrorText;
            }
            // The default fundraising image is uploaded with an empty caption and the default flag
            // set, through the same client call UploadImage uses.
            if (defaultFundraisingImage != null)
            {
                var response = await _jgApiClient.UploadFundraisingImage(pageShortName, string.Empty, defaultFundraisingImage, true);
                if(!response.Success)
                    edits.DefaultFundraisingImageError = response.ErrorText;
            }
            // The hide message is published once, after every requested edit has finished.
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));
            return new ServiceResponse<FundraisingPageEdits>(edits);
        }

        #region Individual Elements
        /// <summary>
        /// Updates only the page title and returns a success holding the new title, or a failure
        /// response carrying the client's error text.
        /// </summary>
        public async Task<ServiceResponse<FundraisingPageEdits>> SavePageTitle(string pageShortName, string updatedTitle)
        {
            var edits = new FundraisingPageEdits();
            // Null, empty or whitespace titles return null instead of a ServiceResponse, so
            // callers must null-check the result before reading Success.
            if (string.IsNullOrWhiteSpace(updatedTitle))
            {
                return null;
            }
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            var response = await _jgApiClient.UpdatePageTitleAsync(pageShortName, updatedTitle).ConfigureAwait(false);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));
            if (!response.Success)
            {
                edits.PageTitleError = response.ErrorText;
                return new ServiceResponse<FundraisingPageEdits>("Page Title edit failed", response.ErrorText);
            }
            edits.PageTitle = response.Data;
            return new ServiceResponse<FundraisingPageEdits>(edits);
        }

        /// <summary>
        /// Same shape as SavePageTitle for the page summary: null input returns null, failure
        /// returns an error response, success returns edits with Summary set from the API.
        /// </summary>
        public async Task<ServiceResponse<FundraisingPageEdits>> SavePageSummary(string pageShortName, FundraisingPageSummary updatedPageSummary)
        {
            var edits = new FundraisingPageEdits();
            if (updatedPageSummary == null)
            {
                return null;
            }
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            var response = await _jgApiClient.UpdateFundraisingPageSummaryAsync(pageShortName, updatedPageSummary);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));
            if (!response.Success)
            {
                edits.SummaryError = response.ErrorText;
                return new ServiceResponse<FundraisingPageEdits>("Page Summary edit failed", response.ErrorText);
            }
            edits.Summary = response.Data;
            return new ServiceResponse<FundraisingPageEdits>(edits);
        }

        /// <summary>
        /// Same shape again for the fundraising target: null target returns null, otherwise the
        /// API's returned target is placed in edits.Target.
        /// </summary>
        public async Task<ServiceResponse<FundraisingPageEdits>> SavePageTarget(string pageShortName, FundraisingTarget updatedTarget)
        {
            var edits = new FundraisingPageEdits();
            if (updatedTarget == null)
            {
                return null;
            }
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            var response = await _jgApiClient.UpdatePageTargetAsync(pageShortName, updatedTarget);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));
            if (!response.Success)
            {
                edits.TargetError = response.ErrorText;
                return new ServiceResponse<FundraisingPageEdits>("Page Target edit failed", response.ErrorText);
            }
            edits.Target = response.Data;
            return new ServiceResponse<FundraisingPageEdits>(edits);
        }

    /// <summary>
    /// Sends a new offline amount and reports the amount the API echoes back; there is no
    /// null-input shortcut because decimal cannot be null.
    /// </summary>
    public async Task<ServiceResponse<FundraisingPageEdits>> SavePageOfflineAmount(string pageShortName, decimal updatedOfflineAmount)
    {
        FundraisingPageEdits edits = new FundraisingPageEdits();
        _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
        var response = await _jgApiClient.UpdateFundraisingPageOfflineAmount(pageShortName, updatedOfflineAmount);
        _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));
        if (!response.Success)
        {
            edits.OfflineAmountError = response.ErrorText;
            return new ServiceResponse<FundraisingPageEdits>("Page Offline amount edit failed", response.ErrorText);
        }
        // A successful response without data, or without an amount, is reported as 0.00 instead of
        // throwing.
        edits.OfflineAmount = response?.Data?.Amount ?? 0.00M;
        return new ServiceResponse<FundraisingPageEdits>(edits);

    }

    #region Get
    /// <summary>
    /// Reads the page's thank-you message and unwraps it to the plain ThankYou string. No activity
    /// indicator is published for this call.
    /// </summary>
    public async Task<ServiceResponse<string>> GetThankYouMessage(string pageShortName)
        {
            IHttpClientResponse<ThankYouMessage> response = await _jgApiClient.GetThankYouMessageForFundraisingPage(pageShortName).ConfigureAwait(false);
            if (!response.Success)
            {
                return new ServiceResponse<String>("Thank you message", response.ErrorText);
            }
            return new ServiceResponse<String>(response.Data.ThankYou);
        }

        /// <summary>
        /// Fetches the owner's notification settings for the page and passes the object through
        /// unchanged.
        /// </summary>
        public async Task<ServiceResponse<NotificationPreferences>> GetNotificationPreferences(String pageShortName)
        {
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            IHttpClientResponse<NotificationPreferences> response = await _jgApiClient.GetNotificationPreferencesForFundraisingPageAsync(pageShortName).ConfigureAwait(false);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));
            if (!response.Success)
            {
                return new ServiceResponse<NotificationPreferences>("Notification preferences", response.ErrorText);
            }
            return new ServiceResponse<NotificationPreferences>(response.Data);
        }
        #endregion     

        /// <summary>
        /// Sends the full preferences object and returns the version the API sends back, which
        /// callers should prefer over the object they sent.
        /// </summary>
        public async Task<ServiceResponse<NotificationPreferences>> UpdateNotificationPreferences(String pageShortName, NotificationPreferences preferences)
        {
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            IHttpClientResponse<NotificationPreferences> response = await _jgApiClient.UpdateNotificationPreferencesForFundraisingPageAsync(pageShortName, preferences).ConfigureAwait(false);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));
            if (!response.Success)
            {
                return new ServiceResponse<NotificationPreferences>("Notification preferences", response.ErrorText);
            }
            return new ServiceResponse<NotificationPreferences>(response.Data);
        }

        /// <summary>
        /// Requests a new expiry date and returns the DateTime the API confirms, which may be used
        /// instead of the requested value.
        /// </summary>
        public async Task<ServiceResponse<DateTime>> ExtendPage(string pageShortName, DateTime expiryDate)
        {
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            IHttpClientResponse<DateTime> response = await _jgApiClient.ExtendFundraisingPage(pageShortName, expiryDate).ConfigureAwait(false);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));
            if (!response.Success)
            {
                return new ServiceResponse<DateTime>("Extend page", response.ErrorText);
            }
            return new ServiceResponse<DateTime>(response.Data);
        }

        /// <summary>
        /// Same request/indicator/wrap pattern as ExtendPage, but calls the reopen endpoint.
        /// </summary>
        public async Task<ServiceResponse<DateTime>> ReopenPage(string pageShortName, DateTime expiryDate)
        {
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            IHttpClientResponse<DateTime> response = await _jgApiClient.ReopenFundraisingPage(pageShortName, expiryDate).ConfigureAwait(false);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));
            if (!response.Success)
            {
                return new ServiceResponse<DateTime>("Reopen page", response.ErrorText);
            }
            return new ServiceResponse<DateTime>(response.Data);
        }

        /// <summary>
        /// Closes the page and returns a data-less response; no cached page data is cleared here,
        /// so FromDB reads may still show the page.
        /// </summary>
        public async Task<ServiceResponse> ClosePage(string pageShortName)
        {
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            IHttpClientResponse response = await _jgApiClient.CloseFundraisingPage(pageShortName).ConfigureAwait(false);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));
            if (!response.Success)
            {
                return new ServiceResponse("Close page", response.ErrorText);
            }

            return new ServiceResponse();
        }

        /// <summary>
        /// Deletes the page and returns a data-less response; as with ClosePage, cached entries for
        /// this short name are left in storage.
        /// </summary>
        public async Task<ServiceResponse> DeletePage(string pageShortName)
        {
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            IHttpClientResponse response = await _jgApiClient.DeleteFundraisingPage(pageShortName);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));
            if (!response.Success)
            {
                return new ServiceResponse("Delete page", response.ErrorText);
            }

            return new ServiceResponse();
        }

        /// <summary>
        /// Calls the same offline-amount endpoint as SavePageOfflineAmount but returns the bare
        /// decimal and publishes no activity indicator. A success with null Data would throw here,
        /// unlike SavePageOfflineAmount.
        /// </summary>
        public async Task<ServiceResponse<decimal>> UpdateOfflineAmount(string pageShortName, decimal amount)
        {
            IHttpClientResponse<OfflineAmount> response = await _jgApiClient.UpdateFundraisingPageOfflineAmount(pageShortName, amount).ConfigureAwait(false);
            if (!response.Success)
            {
                return new ServiceResponse<decimal>("Offline amount", response.ErrorText);
            }

            return new ServiceResponse<decimal>(response.Data.Amount);
        }

        /// <summary>
        /// Sends a new thank-you message and returns the ThankYou text from the API's reply.
        /// </summary>
        public async Task<ServiceResponse<string>> UpdateThankYouMessage(string pageShortName, string message)
        {
            IHttpClientResponse<ThankYouMessage> response = await _jgApiClient.UpdateFundraisingPageThankYouMessage(pageShortName, message).ConfigureAwait(false);
            if (!response.Success)
            {
                return new ServiceResponse<String>("Thank you message", response.ErrorText);
            }
            return new ServiceResponse<String>(response.Data.ThankYou);
        }

        /// <summary>
        /// Requests a donation token for the page and unwraps only its Token string.
        /// </summary>
        public async Task<ServiceResponse<string>> GenerateDonationToken(string pageShortName)
        {
            IHttpClientResponse<DonationTokenResponse> response = await _jgApiClient.GenerateDonationToken(pageShortName).ConfigureAwait(false);
            if (!response.Success)
            {
                return new ServiceResponse<string>("Donation token response", response.ErrorText);
            }
            return new ServiceResponse<string>(response.Data.Token);
        }

        /// <summary>
        /// Marks an existing image as the page default, identifying it by a filename built with '/'
        /// between the source-path prefix and the file name.
        /// </summary>
        public async Task<ServiceResponse> SetDefaultImageAsync(string pageShortName, Image image)
        {
            this._messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            // constructFilename can throw for an image whose AbsoluteUrl is not an absolute URI;
            // that exception is thrown after the show message and before the hide message.
            var response = await this._jgApiClient.SetDefaultFundraisingPageImageAsync(pageShortName, this.constructFilename(image, '/')).ConfigureAwait(false);
            this._messenger.Publish(new HideNetworkActivityIndicatorMessage(this));
            if (!response.Success)
            {
                return new ServiceResponse("Set default image", response.ErrorText);
            }

            return new ServiceResponse();
        }

        /// <summary>
        /// Deletes an image; note the filename here is joined with '_' instead of the '/' used for
        /// setting the default image.
        /// </summary>
        public async Task<ServiceResponse> DeleteImageAsync(string pageShortName, Image image)
        {
            // No activity indicator is published for image deletion.
            var response = await this._jgApiClient.DeleteFundraisingPageImageAsync(pageShortName, this.constructFilename(image, '_'));
            if (!response.Success)
            {
                return new ServiceResponse("Delete image", response.ErrorText);
            }
            return new ServiceResponse();
        }

        /// <summary>
        /// Deletes a single update by its numeric id on the given page; no activity indicator, and
        /// cached updates are not refreshed.
        /// </summary>
        public async Task<ServiceResponse> DeleteUpdateAsync(string pageShortName, int updateId)
        {
            var response = await this._jgApiClient.DeleteFundraisingPageUpdateAsync(pageShortName, updateId);
            if (!response.Success)
            {
                return new ServiceResponse("Delete update", response.ErrorText);
            }
            return new ServiceResponse();
        }

        /// <summary>
        /// Builds the server-side filename for an image from its AbsoluteUrl query string and
        /// FileName, joining them with the given separator.
        /// </summary>
        private string constructFilename(Image image, char seperator)
        {
            // AbsoluteUrl must be a valid absolute URI; the Uri constructor throws on null or
            // relative values.
            var uri = new Uri(image.AbsoluteUrl);
            var queryString = StringHelper.ParseQueryString(uri.Query);

            var filename = "";
            // The query-string key is matched case-insensitively, so "sourcepath", "SourcePath"
            // and "SOURCEPATH" all count; with duplicates, the first match is used.
            if (queryString.Any(q => String.Equals(q.Key, "sourcepath", StringComparison.OrdinalIgnoreCase)))
            {
                var sourcePath = queryString.FirstOrDefault(q => string.Equals(q.Key, "sourcepath", StringComparison.OrdinalIgnoreCase));
                // this extra logic is required because the filename must include a prefix defined in sourcepath
                filename = $"{sourcePath.Value}{seperator}{image.FileName}";
            }
            else
            {
                // Without a sourcepath parameter the bare FileName is used and the separator is
                // ignored.
                filename = image.FileName;
            }
            return filename;
        }

        /// <summary>
        /// Public entry for sharing one's own page; delegates to the private overload with the
        /// owner flag set.
        /// </summary>
        public SharingDetails GetPageSharingDetailsForPageOwner(FundraisingPageDetails fundraisingPage, SharingProvider sharingProvider)
        {
            return this.GetPageSharingDetails(fundraisingPage, true, sharingProvider);
        }

        /// <summary>
        /// Public entry for sharing someone else's page; delegates with the owner flag cleared.
        /// </summary>
        public SharingDetails GetPageSharingDetails(FundraisingPageDetails fundraisingPage, SharingProvider sharingProvider)
        {
            return this.GetPageSharingDetails(fundraisingPage, false, sharingProvider);
        }

        /// <summary>
        /// Fills in title, content, URL and image for one share target. Owner and supporter
        /// variants differ in wording and in the tracking ids appended to the URL. A utm_id
        /// parameter is added at the end for every provider.
        /// </summary>
        private SharingDetails GetPageSharingDetails(FundraisingPageDetails fundraisingPage, bool IsPageOwner, SharingProvider sharingProvider)
        {
            // A null page is rejected with a plain Exception before any property access.
            if (fundraisingPage == null) throw new Exception("FundraisingPage shouldn't be null");
            SharingDetails details = new SharingDetails();
            // This title is the default for every provider; only the Default case below replaces
            // it.
            if (IsPageOwner)
                details.Title = Strings.SharingOwnFundraisingPageTitle;
            else // supporter
                details.Title = string.Format(Strings.SharingSupportedFundraisingPageTitle, fundraisingPage.Owner);
            // A provider value with no case here keeps only the title set above, with Content and
            // Url left as SharingDetails initialises them.
            switch (sharingProvider)
            {
                // Default sharing uses the page's own title, summary, bare page URL and main image
                // URL, with no tracking id; a null PageUri gives an empty Url.
                case SharingProvider.Default:
                    details.Title = fundraisingPage.Title;
                    details.Content = fundraisingPage.PageSummary;
                    details.Url = fundraisingPage.PageUri != null ? fundraisingPage.PageUri.ToString() : "";
                    details.ImageUrl = fundraisingPage?.Image?.Url;
                    break;
                // Facebook gets the page summary and a URL carrying an owner or supporter tracking
                // id; a null PageUri leaves Url unset.
                case SharingProvider.Facebook:
                    details.Content = fundraisingPage.PageSummary;
                    if (fundraisingPage.PageUri != null)
                        details.Url = IsPageOwner ? UrlByAppendingTrackingId(fundraisingPage.PageUri.ToString(), "13") : UrlByAppendingTrackingId(fundraisingPage.PageUri.ToString(), "12"); // Work according to Google analytics for fb tracking ids
					// Supporters share as an Open Graph action, so details is replaced by a
					// FacebookSharingDetails copying the fields gathered so far plus extra
					// properties. Owners keep the plain SharingDetails.
					if (!IsPageOwner)
					{
                        // Facebook sharing of page
                        // set Open graph parameters
                        Dictionary<string, string> additionalProperties = new Dictionary<string, string>();
                        additionalProperties.Add("fundraiser", fundraisingPage.Owner);
                        additionalProperties.Add("charity", fundraisingPage.Charity.ProfilePageUrl);
                        additionalProperties.Add("event", fundraisingPage.EventName);
						// Only the supporter path creates FacebookSharingDetails; the later utm_id
						// step applies to this new object because details now refers to it.
						details = new FacebookSharingDetails { Title = details.Title, Content = details.Content, Url = details.Url, ImageUrl = details.ImageUrl, IsOpenGraph = true, AdditionalProperties = additionalProperties, ActionType = "support", ObjectType = "fundraising_page" };
					}
                    break;
                // Messenger sharing mirrors Facebook's content and URL handling but with its own
                // tracking ids and no Open Graph data.
                case SharingProvider.FacebookMessenger:
                    details.Content = fundraisingPage.PageSummary;
                    if (fundraisingPage.PageUri != null)
                        details.Url = IsPageOwner ? UrlByAppendingTrackingId(fundraisingPage.PageUri.ToString(), "55") : UrlByAppendingTrackingId(fundraisingPage.PageUri.ToString(), "54"); // Tracking ids for Messenger
                    break;
                // The charity's Twitter handle is taken from its social network entry named
                // exactly like the provider, "Twitter"; when the list, the networks or that entry
                // is missing, the charity name is used instead.
                case SharingProvider.Twitter:
                    string twitterHandle = fundraisingPage.Charity.SocialNetworkList != null && fundraisingPage.Charity.SocialNetworkList.SocialNetworks != null &&
                        fundraisingPage.Charity.SocialNetworkList.SocialNetworks.FirstOrDefault(s => s.Name == sharingProvider.ToString()) != null ? 
						fundraisingPage.Charity.SocialNetworkList.SocialNetworks.FirstOrDefault(s => s.Name == sharingProvider.ToString()).Value : fundraisingPage.Charity.Name;
                    // The owner tweet uses PageSummaryWhat when present, otherwise a default
                    // sentence from the resource strings.
                    string content = !fundraisingPage.PageSummaryWhat.IsNullOrEmpty() ? fundraisingPage.PageSummaryWhat : Strings.SharingOwnedFundraisingPagePageSummaryDefaultTwitterContent;
                    // Supporter tweets pass the owner name twice, matching the format string's
                    // placeholders; owner tweets pass the content and the handle.
                    details.Content = IsPageOwner ? string.Format(Strings.SharingOwnedFundraisingPageTwitterContent, content, twitterHandle) : string.Format(Strings.SharingSupportedFundraisingPageTwitterContent, fundraisingPage.Owner, twitterHandle, fundraisingPage.Owner);
                    if (fundraisingPage.PageUri != null)
                        details.Url = IsPageOwner ? UrlByAppendingTrackingId(fundraisingPage.PageUri.ToString(), "20") : UrlByAppendingTrackingId(fundraisingPage.PageUri.ToString(), "19"); // Work according to Google analytics for Twitter
                    break;
                // For Message, Email and WhatsApp, the URL is placed inside Content. It is
                // captured before the utm_id step below, so the text carries only the tracking id
                // while details.Url gets utm_id too.
                case SharingProvider.Message:
					if (fundraisingPage.PageUri != null)
						details.Url = IsPageOwner ? UrlByAppendingTrackingId(fundraisingPage.PageUri.ToString(), "26") : UrlByAppendingTrackingId(fundraisingPage.PageUri.ToString(), "23"); // Work according to Google analytics for Message 
					// Owner text also names the charity; supporter text carries only the URL.
					if (IsPageOwner)
						details.Content = string.Format(Strings.SharingOwnedFundraisingPageMessageContent, fundraisingPage.Charity.Name, details.Url);
					else
						details.Content = string.Format(Strings.SharingSupportedFundraisingPageMessageContent, details.Url);
					break;
                // Email follows the Message pattern but uses email-specific strings and tracking
                // ids.
                case SharingProvider.Email:
					if (fundraisingPage.PageUri != null)
						details.Url = IsPageOwner ? UrlByAppendingTrackingId(fundraisingPage.PageUri.ToString(), "25") : UrlByAppendingTrackingId(fundraisingPage.PageUri.ToString(), "22"); // Work according to Google analytics for Email
					if (IsPageOwner)
						details.Content = string.Format(Strings.SharingOwnedFundraisingPageEmailContent, details.Url);
					else
						details.Content = string.Format(Strings.SharingSupportedFundraisingPageEmailContent, details.Url);
                    // Marks the email body as HTML so the platform share code can render the
                    // formatted resource string.
                    details.ContentIsHTML = true;
                    break;
                // WhatsApp follows the Message pattern with its own strings and tracking ids.
                case SharingProvider.Whatsapp:
					if (fundraisingPage.PageUri != null)
						details.Url = IsPageOwner ? UrlByAppendingTrackingId(fundraisingPage.PageUri.ToString(), "27") : UrlByAppendingTrackingId(fundraisingPage.PageUri.ToString(), "24"); // Work according to Google analytics for WhatsApp
					if (IsPageOwner)
						details.Content = string.Format(Strings.SharingOwnedFundraisingPageWhatsappContent, fundraisingPage.Charity.Name, details.Url);
					else
						details.Content = string.Format(Strings.SharingSupportedFundraisingPageWhatsappContent, details.Url);
                    break;
            }
	        // utm_id is applied to every provider, including Default, with one value for owners
	        // and another for supporters; this step runs after the switch so it sees the final
	        // details object.
	        if (IsPageOwner)
				details.Url = _browserService.WithParameter(details.Url, "utm_id", "124");
	        else
				details.Url = _browserService.WithParameter(details.Url, "utm_id", "123");
            return details;
        }

	    /// <summary>
	    /// Adds a tracking id to a URL by letting the browser service edit a UriBuilder's query,
	    /// then returns the rebuilt absolute URL.
	    /// </summary>
	    private string UrlByAppendingTrackingId(string url, string trackingId)
	    {
			// UriBuilder accepts the page URI string produced by the caller; a malformed string
			// would throw UriFormatException here.
			UriBuilder uriBuilder = new UriBuilder(url);
			_browserService.AddGATrackingInfoToQueryString(uriBuilder, trackingId);
		    return uriBuilder.Uri.AbsoluteUri;
	    }

    #endregion
	}
}
