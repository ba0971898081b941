/*
 * Each public method builds a relative path, escaping every string it puts into a path or query
 * through Escape or Page, and passes a lambda that sends the request to Read. Read fills the
 * Authorization default header from the saved token when none is set, sends the request, reads the
 * body as text and turns it into an IHttpClientResponse. The path and body are built inside that
 * lambda, so a null argument or a serialization error throws inside Read's try and comes back as a
 * 503 instead of an exception. The mutable state is the shared client's default headers: the
 * constructor sets the base address and key, UpdateBasicAuthHeader and ChangePasswordAsync replace
 * Authorization, and ClearAuthenticationHeaders empties it until the next call refills it. Only
 * the shortname check skips Read, and it uses just the status of a HEAD request.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Models.Campaign;
using VELDAZA.Mobile.Core.Models.Responses;
using VELDAZA.Mobile.Core.Services.Interfaces;
using MvvmCross.Plugins.Messenger;
using Image = VELDAZA.Mobile.Core.Models.Image;

namespace VELDAZA.Mobile.Core.Services
{
    /// <summary>
    /// Sends every API call through the shared IJGHttpClient. Paths are relative to JGApiUrl, the
    /// app key goes in the x-api-key header, bodies and results are the models' JSON. While a user
    /// is signed in, calls carry Basic email:password, or Bearer with the access token of a
    /// Facebook login, taken from the token service when no header is set. A failed call carries the status code
    /// and the server's text; a call that cannot be sent becomes a 503.
    /// </summary>
    public class JGApiClient : IJGApiClient
    {
        private readonly IMvxMessenger _messenger;
        private readonly ITokenService _tokenService;
        /// <summary>
        /// Its default headers are where the key and the sign-in header live, so they go with every
        /// request sent through this instance; EnsureAuthHeader locks on this object.
        /// </summary>
        private readonly IJGHttpClient _httpClient;
        protected readonly ISerializationHelper _serializer;

        public JGApiClient(IMvxMessenger messenger, IEnvironmentConfigurationSettings configurationSettings, ITokenService tokenService,
            ISerializationHelper serializationHelper, IJGHttpClient httpClient)
        {
            _messenger = messenger;
            _tokenService = tokenService;
            _serializer = serializationHelper;
            _httpClient = httpClient;
            // Every path the methods below pass is relative and is joined to this address.
            _httpClient.BaseAddress = new Uri(configurationSettings.JGApiUrl);
            // DefaultRequestHeaders.Add appends a value rather than replacing one, so without the
            // Remove a second client built on the same http client would send the key header
            // twice.
            _httpClient.DefaultRequestHeaders.Remove("x-api-key");
            _httpClient.DefaultRequestHeaders.Add("x-api-key", configurationSettings.APIKey);
        }

        #region Account

        public Task<IHttpClientResponse<AuthenticateResponse>> AuthenticateAsync(string email, string password)
        {
            // The credentials go on this request alone; a 401 here means a wrong password, not an
            // expired session.
            var request = new HttpRequestMessage(HttpMethod.Get, "account/validate");
            request.Headers.Authorization = BasicHeader(email, password);
            // Read still runs EnsureAuthHeader first, so the default header can be filled from a
            // saved token on this call too.
            return Read<AuthenticateResponse>(() => _httpClient.SendAsyncNoAuthCheck(request));
        }

        public Task<IHttpClientResponse<EmailAccountInfo>> AccountAvailabilityCheckAsync(string email)
        {
            return Read<EmailAccountInfo>(() => _httpClient.GetAsyncNoAuthCheck("account/availability?email=" + Escape(email)));
        }

        public Task<IHttpClientResponse> RegisterAccount(string email, string firstName, string LastName, string password)
        {
            // The bare LastName takes its member name from the parameter, so the body has Email,
            // FirstName, LastName and Password like the other anonymous bodies.
            return Read(() => _httpClient.PostAsyncNoAuthCheck("account", Json(new { Email = email, FirstName = firstName, LastName, Password = password })));
        }

        public Task<IHttpClientResponse<object>> SendResetPasswordLinkAsync(string email)
        {
            return Read<object>(() => _httpClient.PostAsyncNoAuthCheck("account/password-reset", Json(new { Email = email })));
        }

        public Task<IHttpClientResponse<LoginWithFacebookResponse>> LoginWithFacebookAsync(string email, string accessToken, string facebookUserId)
        {
            return Read<LoginWithFacebookResponse>(() => _httpClient.PostAsyncNoAuthCheck("account/facebook-login",
                Json(new { Email = email, AccessToken = accessToken, FacebookUserId = facebookUserId })));
        }

        public Task<IHttpClientResponse<ConnectWithFacebookResponse>> ConnectWithFacebookAsync(Guid userId, string accessToken)
        {
            // The Guid is written in its default hyphenated form, e.g.
            // "account/0f8fad5b-d9cb-469f-a165-70867728950e/facebook".
            return Read<ConnectWithFacebookResponse>(() => _httpClient.PostAsync("account/" + userId + "/facebook", Json(new { AccessToken = accessToken })));
        }

        public Task<IHttpClientResponse<Account>> GetAccountAsync()
        {
            return Read<Account>(() => _httpClient.GetAsync("account"));
        }

        public Task<IHttpClientResponse<Account>> UpdateAccountAsync(Guid userId, Account account)
        {
            return Read<Account>(() => _httpClient.PutAsync("account/" + userId, Json(account)));
        }

        public async Task<IHttpClientResponse<bool>> ChangePasswordAsync(string email, string oldPassword, string newPassword)
        {
            // Data is the body read as bool, so a success whose body is empty or false leaves Data
            // false and the header unchanged; only a success with true switches it.
            var response = await Read<bool>(() => _httpClient.PutAsync("account/password",
                Json(new { Email = email, CurrentPassword = oldPassword, NewPassword = newPassword }))).ConfigureAwait(false);
            // Later calls must carry the new password, or the server would sign the user out.
            if (response.Success && response.Data)
                UpdateBasicAuthHeader(email, newPassword);
            return response;
        }

        public Task<IHttpClientResponse> UploadProfileImageAsync(byte[] image)
        {
            // The image goes as raw bytes labelled image/jpeg by ImageContent, not as JSON, and
            // any result body is dropped.
            return Read(() => _httpClient.PutAsync("account/image", ImageContent(image)));
        }

        public Task<IHttpClientResponse<bool>> RemoveProfileImageAsync()
        {
            return Read<bool>(() => _httpClient.DeleteAsync("account/image"));
        }

        public Task<IHttpClientResponse<DonationList>> GetDonationListForUserAsync(int pageNumber, int? charityId)
        {
            // The charity filter is added only when given: page 2 with charity 15 gives
            // "account/donations?pageNum=2&charityId=15", and with null gives
            // "account/donations?pageNum=2".
            return Read<DonationList>(() => _httpClient.GetAsync("account/donations?pageNum=" + pageNumber + (charityId.HasValue ? "&charityId=" + charityId : "")));
        }

        public Task<IHttpClientResponse<Donation>> GetDonationDetailsAsync(int donationId)
        {
            return Read<Donation>(() => _httpClient.GetAsync("donations/" + donationId));
        }

        #endregion

        #region Fundraising pages

        public Task<IHttpClientResponse<List<FundraisingPage>>> GetFundraisingPagesAsync()
        {
            return Read<List<FundraisingPage>>(() => _httpClient.GetAsync("fundraising/pages"));
        }

        public Task<IHttpClientResponse<FundraisingPageDetails>> GetFundraisingPageDetailsAsync(string pageShortName)
        {
            return Read<FundraisingPageDetails>(() => _httpClient.GetAsync(Page(pageShortName)));
        }

        public async Task<IHttpClientResponse<bool>> FundraisingPageShortNameExistsCheckAsync(string pageShortName)
        {
            try
            {
                // The request goes straight to the client rather than through Read, so
                // EnsureAuthHeader does not run and only a header already set goes along.
                var response = await _httpClient.HeadAsync(Page(pageShortName)).ConfigureAwait(false);
                // A 2xx yields Data true and a 404 yields a success with Data false, since a
                // missing page answers the question; any other status, e.g. 500, is a failure
                // carrying the reason phrase, as no body is read.
                if (response.IsSuccessStatusCode || response.StatusCode == HttpStatusCode.NotFound)
                    return new HttpClientResponse<bool>(response.IsSuccessStatusCode);
                return new HttpClientResponse<bool>(response.StatusCode, response.ReasonPhrase);
            }
            catch (Exception ex)
            {
                // Send errors get the same published message and 503 as calls made through Read.
                return Unsent<bool>(ex);
            }
        }

        public Task<IHttpClientResponse<ShortNameResponse>> GetShortNameTypeAsync(string pageShortName)
        {
            return Read<ShortNameResponse>(() => _httpClient.GetAsync("shortnames/" + Escape(pageShortName)));
        }

        public Task<IHttpClientResponse<List<FundraisingUpdate>>> GetFundraisingUpdatesAsync(string pageShortName)
        {
            // Page escapes the short name, so "my page" becomes
            // "fundraising/pages/my%20page/updates".
            return Read<List<FundraisingUpdate>>(() => _httpClient.GetAsync(Page(pageShortName) + "/updates"));
        }

        public Task<IHttpClientResponse> PostFundraisingUpdateAsync(string pageShortName, string message)
        {
            return Read(() => _httpClient.PostAsync(Page(pageShortName) + "/updates", Json(new { Message = message })));
        }

        public Task<IHttpClientResponse> DeleteFundraisingPageUpdateAsync(string pageShortName, int updateId)
        {
            return Read(() => _httpClient.DeleteAsync(Page(pageShortName) + "/updates/" + updateId));
        }

        public Task<IHttpClientResponse<ImageUploadResult>> UploadFundraisingImage(string pageShortName, string caption, byte[] image, bool isDefaultImage = false)
        {
            // A null caption becomes empty and the bool prints as True or False: caption "Finish
            // line" with a default image gives "images?caption=Finish%20line&isDefault=True".
            return Read<ImageUploadResult>(() => _httpClient.PostAsync(Page(pageShortName) + "/images?caption=" + Escape(caption ?? "") + "&isDefault=" + isDefaultImage, ImageContent(image)));
        }

        public Task<IHttpClientResponse<List<Image>>> GetFundraisingPageImagesAsync(string pageShortName)
        {
            return Read<List<Image>>(() => _httpClient.GetAsync(Page(pageShortName) + "/images"));
        }

        public Task<IHttpClientResponse> SetDefaultFundraisingPageImageAsync(string pageShortName, string imageName)
        {
            return Read(() => _httpClient.PutAsync(Page(pageShortName) + "/images/default", Json(new { ImageName = imageName })));
        }

        public Task<IHttpClientResponse> DeleteFundraisingPageImageAsync(string pageShortName, string imageName)
        {
            // The image name goes escaped in the query here, while
            // SetDefaultFundraisingPageImageAsync sends it in the body.
            return Read(() => _httpClient.DeleteAsync(Page(pageShortName) + "/images?name=" + Escape(imageName)));
        }

        public Task<IHttpClientResponse<DonationList>> GetDonationListForPageAsync(string pageShortName, int pageNumber, int pageSize)
        {
            return Read<DonationList>(() => _httpClient.GetAsync(Page(pageShortName) + "/donations?pageNum=" + pageNumber + "&pageSize=" + pageSize));
        }

        public Task<IHttpClientResponse<string>> UpdatePageStoryAsync(string pageShortName, string story)
        {
            // The response body is deserialized as a string; an empty body gives null.
            return Read<string>(() => _httpClient.PutAsync(Page(pageShortName) + "/story", Json(new { Story = story })));
        }

        public Task<IHttpClientResponse<string>> UpdatePageTitleAsync(string pageShortName, string title)
        {
            return Read<string>(() => _httpClient.PutAsync(Page(pageShortName) + "/title", Json(new { Title = title })));
        }

        public Task<IHttpClientResponse<FundraisingTarget>> UpdatePageTargetAsync(string pageShortName, FundraisingTarget target)
        {
            return Read<FundraisingTarget>(() => _httpClient.PutAsync(Page(pageShortName) + "/target", Json(target)));
        }

        public Task<IHttpClientResponse<FundraisingPageSummary>> UpdateFundraisingPageSummaryAsync(string pageShortName, FundraisingPageSummary summary)
        {
            return Read<FundraisingPageSummary>(() => _httpClient.PutAsync(Page(pageShortName) + "/summary", Json(summary)));
        }

        public Task<IHttpClientResponse<OfflineAmount>> UpdateFundraisingPageOfflineAmount(string pageShortName, decimal amount)
        {
            // The amount is wrapped in the same OfflineAmount model the call returns.
            return Read<OfflineAmount>(() => _httpClient.PutAsync(Page(pageShortName) + "/offline", Json(new OfflineAmount { Amount = amount })));
        }

        public Task<IHttpClientResponse<DateTime>> ExtendFundraisingPage(string pageShortName, DateTime expiryDate)
        {
            // A success with an empty body yields default(DateTime), i.e. DateTime.MinValue, not
            // the date that was sent.
            return Read<DateTime>(() => _httpClient.PutAsync(Page(pageShortName) + "/expiry", Json(new { ExpiryDate = expiryDate })));
        }

        public Task<IHttpClientResponse<DateTime>> ReopenFundraisingPage(string pageShortName, DateTime expiryDate)
        {
            return Read<DateTime>(() => _httpClient.PutAsync(Page(pageShortName) + "/reopen", Json(new { ExpiryDate = expiryDate })));
        }

        public Task<IHttpClientResponse> CloseFundraisingPage(string pageShortName)
        {
            // Closing, the donation token post and the receipt post send an empty anonymous object
            // through Json as their body, not an absent one.
            return Read(() => _httpClient.PutAsync(Page(pageShortName) + "/close", Json(new { })));
        }

        public Task<IHttpClientResponse> DeleteFundraisingPage(string pageShortName)
        {
            return Read(() => _httpClient.DeleteAsync(Page(pageShortName)));
        }

        public Task<IHttpClientResponse<ThankYouMessage>> GetThankYouMessageForFundraisingPage(string pageShortName)
        {
            return Read<ThankYouMessage>(() => _httpClient.GetAsync(Page(pageShortName) + "/thankyou"));
        }

        public Task<IHttpClientResponse<ThankYouMessage>> UpdateFundraisingPageThankYouMessage(string pageShortName, string message)
        {
            return Read<ThankYouMessage>(() => _httpClient.PutAsync(Page(pageShortName) + "/thankyou", Json(new ThankYouMessage { ThankYou = message })));
        }

        public Task<IHttpClientResponse<NotificationPreferences>> GetNotificationPreferencesForFundraisingPageAsync(string pageShortName)
        {
            return Read<NotificationPreferences>(() => _httpClient.GetAsync(Page(pageShortName) + "/notifications"));
        }

        public Task<IHttpClientResponse<NotificationPreferences>> UpdateNotificationPreferencesForFundraisingPageAsync(string pageShortName, NotificationPreferences preferences)
        {
            return Read<NotificationPreferences>(() => _httpClient.PutAsync(Page(pageShortName) + "/notifications", Json(preferences)));
        }

        public Task<IHttpClientResponse<DonationTokenResponse>> GenerateDonationToken(string pageShortName)
        {
            return Read<DonationTokenResponse>(() => _httpClient.PostAsync(Page(pageShortName) + "/donationtoken", Json(new { })));
        }

        public Task<IHttpClientResponse<Team>> GetTeam(string teamShortName)
        {
            return Read<Team>(() => _httpClient.GetAsync("teams/" + Escape(teamShortName)));
        }

        #endregion

        #region Charities, campaigns, crowdfunding, search, feed and lists

        public Task<IHttpClientResponse<CharityDetails>> GetCharityDetailsAsync(int id)
        {
            return Read<CharityDetails>(() => _httpClient.GetAsync("charities/" + id));
        }

        public Task<IHttpClientResponse<SocialNetworkList>> GetCharitySocialNetworksAsync(int id)
        {
            return Read<SocialNetworkList>(() => _httpClient.GetAsync("charities/" + id + "/socialnetworks"));
        }

        public Task<IHttpClientResponse<DonationList>> GetCharityDonationsAsync(int id)
        {
            return Read<DonationList>(() => _httpClient.GetAsync("charities/" + id + "/donations"));
        }

        public Task<IHttpClientResponse<CampaignDetails>> GetCampaignDetails(string charityName, string campaignName)
        {
            return Read<CampaignDetails>(() => _httpClient.GetAsync("campaigns/" + Escape(charityName) + "/" + Escape(campaignName)));
        }

        public Task<IHttpClientResponse<CrowdfundingPages>> GetCrowdfundingPagesAsync()
        {
            return Read<CrowdfundingPages>(() => _httpClient.GetAsync("crowdfunding/pages"));
        }

        public Task<IHttpClientResponse<Models.CrowdfundingPageDetails>> GetCrowdfundingPageAsync(string id)
        {
            return Read<Models.CrowdfundingPageDetails>(() => _httpClient.GetAsync("crowdfunding/pages/" + Escape(id)));
        }

        public Task<IHttpClientResponse<CrowdfundingActivities>> GetCrowdfundingActivitiesAsync(string crowdfundingPageId, int pageIndex)
        {
            return Read<CrowdfundingActivities>(() => _httpClient.GetAsync("crowdfunding/pages/" + Escape(crowdfundingPageId) + "/activities?page=" + pageIndex));
        }

        public Task<IHttpClientResponse<SearchResults>> SearchAsync(string query, int resultsPerGroup, int offset, string specificGroup, string countryCode)
        {
            // Every optional value is turned into an empty string, so its key is still sent:
            // "run", 3, 0, null, "GB" gives "search?q=run&limit=3&offset=0&group=&country=GB".
            return Read<SearchResults>(() => _httpClient.GetAsync("search?q=" + Escape(query ?? "") + "&limit=" + resultsPerGroup + "&offset=" + offset
                + "&group=" + Escape(specificGroup ?? "") + "&country=" + Escape(countryCode ?? "")));
        }

        /// <summary>
        /// Virtual, so a subclass can replace how the feed is fetched; take and skip go into the
        /// query unchecked.
        /// </summary>
        public virtual Task<IHttpClientResponse<Models.Feed.Feed>> GetFeedAsync(int take, int skip)
        {
            return Read<Models.Feed.Feed>(() => _httpClient.GetAsync("feed?take=" + take + "&skip=" + skip));
        }

        public Task<IHttpClientResponse<List<Currency>>> GetSupportedCurrencies()
        {
            return Read<List<Currency>>(() => _httpClient.GetAsync("currencies"));
        }

        public Task<IHttpClientResponse<List<Country>>> GetCountriesAsync()
        {
            return Read<List<Country>>(() => _httpClient.GetAsync("countries"));
        }

        #endregion

        #region Push notifications

        public Task<IHttpClientResponse<IEnumerable<NotificationCategory>>> GetNotificationCategories()
        {
            return Read<IEnumerable<NotificationCategory>>(() => _httpClient.GetAsync("notifications/categories"));
        }

        public Task<IHttpClientResponse<UserNotificationSubscriptions>> GetUserNotificationCategorySubscriptions(Guid userGuid)
        {
            return Read<UserNotificationSubscriptions>(() => _httpClient.GetAsync("notifications/subscriptions/" + userGuid));
        }

        public Task<IHttpClientResponse> UpdateUserNotificationCategorySubscriptions(UserNotificationSubscriptions userNotificationSubscriptions)
        {
            // The Guid in the path comes from the model, which is also the body.
            return Read(() => _httpClient.PutAsync("notifications/subscriptions/" + userNotificationSubscriptions.UserGuid, Json(userNotificationSubscriptions)));
        }

        public Task<IHttpClientResponse> UpdateUserNotificationCategorySubscriptionsNoAuthCheck(UserNotificationSubscriptions userNotificationSubscriptions)
        {
            // The same request as the one above, sent through the client's NoAuthCheck put.
            return Read(() => _httpClient.PutAsyncNoAuthCheck("notifications/subscriptions/" + userNotificationSubscriptions.UserGuid, Json(userNotificationSubscriptions)));
        }

        public Task<IHttpClientResponse> UpdateUserDeviceToken(UserDeviceToken userDeviceToken)
        {
            return Read(() => _httpClient.PutAsync("notifications/devices/" + userDeviceToken.UserGuid, Json(userDeviceToken)));
        }

        public Task<IHttpClientResponse> DeleteDevice(Guid userGuid, string deviceToken)
        {
            // A null token is sent as an empty value, giving a path that ends in "?token=".
            return Read(() => _httpClient.DeleteAsyncNoAuthCheck("notifications/devices/" + userGuid + "?token=" + Escape(deviceToken ?? "")));
        }

        public Task<IHttpClientResponse> AcknowledgePushNotificationReceipt(int notificationId)
        {
            return Read(() => _httpClient.PostAsync("notifications/" + notificationId + "/receipt", Json(new { })));
        }

        public Task<IHttpClientResponse> ResetBadgeCount(Guid userGuid)
        {
            return Read(() => _httpClient.DeleteAsync("notifications/badge/" + userGuid));
        }

        #endregion

        #region Authentication headers

        public void ClearAuthenticationHeaders()
        {
            // Clearing lasts only until the next call: Read runs EnsureAuthHeader, which sets the
            // header again from the saved token while that token exists and has not expired.
            _httpClient.DefaultRequestHeaders.Authorization = null;
        }

        public void UpdateBasicAuthHeader(string email, string password)
        {
            // Replaces the default header for every later call; EnsureAuthHeader and
            // ChangePasswordAsync also set the header through it.
            _httpClient.DefaultRequestHeaders.Authorization = BasicHeader(email, password);
        }

        /// <summary>
        /// Sets the header from the saved token when none is set, so a user signed in by an earlier
        /// run, or by the authentication service, sends credentials without a further step.
        /// </summary>
        private void EnsureAuthHeader()
        {
            // The tabs load at once, so parallel calls may all find no header set.
            lock (_httpClient)
            {
                // A header already set, by sign-in or UpdateBasicAuthHeader, wins over the saved
                // token, which is read only when no header is set.
                if (_httpClient.DefaultRequestHeaders.Authorization != null) return;
                var token = _tokenService.GetToken();
                // No token, or an expired one, leaves the call without an Authorization header.
                if (token == null || token.HasExpired) return;
                // A token with Facebook credentials uses Bearer even when it also holds email
                // credentials.
                if (token.FacebookCredentials != null)
                    _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token.FacebookCredentials.JGAccessToken);
                else if (token.Credentials != null)
                    UpdateBasicAuthHeader(token.Credentials.Email, token.Credentials.Password);
            }
        }

        private static AuthenticationHeaderValue BasicHeader(string email, string password)
        {
            return new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(email + ":" + password)));
        }

        #endregion

        #region Request helpers

        private static string Escape(string value)
        {
            // Throws ArgumentNullException on null; callers put optional values through ?? ""
            // first, and every caller runs this inside a try, where such a throw comes back as a
            // 503.
            return Uri.EscapeDataString(value);
        }

        private static string Page(string pageShortName)
        {
            return "fundraising/pages/" + Escape(pageShortName);
        }

        private HttpContent Json(object body)
        {
            // The body is the serializer helper's text, sent as UTF-8 with content type
            // application/json.
            return new StringContent(_serializer.SerializeObject(body), Encoding.UTF8, "application/json");
        }

        private static HttpContent ImageContent(byte[] image)
        {
            // Throws on a null array; it is called inside Read's lambda, so that also becomes a
            // 503.
            var content = new ByteArrayContent(image);
            content.Headers.ContentType = new MediaTypeHeaderValue("image/jpeg");
            return content;
        }

        private async Task<IHttpClientResponse> Read(Func<Task<HttpResponseMessage>> send)
        {
            // Reuses the typed path with object, so auth, status and error handling stay in one
            // place; the deserialized body is dropped.
            var response = await Read<object>(send).ConfigureAwait(false);
            // Only the status code and error text are kept from a failure.
            return response.Success ? new HttpClientResponse() : new HttpClientResponse(response.StatusCode, response.ErrorText);
        }

        private async Task<IHttpClientResponse<T>> Read<T>(Func<Task<HttpResponseMessage>> send)
        {
            // Runs before the try, so an exception from the token service reaches the caller
            // instead of becoming a 503.
            EnsureAuthHeader();
            try
            {
                // send is first invoked here, so building the path and body throws inside the try;
                // using disposes the response once the body has been read.
                using (var response = await send().ConfigureAwait(false))
                {
                    var body = response.Content == null ? null : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                        return new HttpClientResponse<T>(response.StatusCode, string.IsNullOrEmpty(body) ? response.ReasonPhrase : body);
                    // An empty success body gives default(T): null for lists and models, false for
                    // bool, DateTime.MinValue for dates.
                    return new HttpClientResponse<T>(string.IsNullOrEmpty(body) ? default(T) : _serializer.DeserializeObject<T>(body));
                }
            }
            catch (Exception ex)
            {
                return Unsent<T>(ex);
            }
        }

        private IHttpClientResponse<T> Unsent<T>(Exception ex)
        {
            // The exception is published on the messenger before it becomes a response, so it is
            // not lost when the caller gets only a status.
            _messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
            // A failed send and a real 503 from the server share this status; only the error text,
            // here the exception message, tells them apart.
            return new HttpClientResponse<T>(HttpStatusCode.ServiceUnavailable, ex.Message);
        }

        #endregion
    }
}
