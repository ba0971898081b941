/*
 * Wraps the remote API calls for the account, password, profile image, donations and Facebook
 * connection, and copies successful results into local storage so the matching FromDB methods can
 * read them back later. Most network methods publish a show-indicator message before the API call
 * and a hide message after it, then turn a failed response into a ServiceResponse carrying an
 * operation title and the error text. Writers and readers share storage keys: the account by
 * email, a single donation by its id, and a donation page by "email-page". Fetching and updating
 * the account both finish in ProcessAccount, which works out the display totals, caches the
 * account, publishes diagnostics and stores the profile photo.
 */
using System;
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Messages.Api;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Models.Responses;
using VELDAZA.Mobile.Core.Extensions;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.DataAccess;
using VELDAZA.Mobile.Core.Services.Interfaces;
using MvvmCross.Plugins.Messenger;
using System.Linq;
using VELDAZA.Mobile.Core.Messages;

namespace VELDAZA.Mobile.Core.Services
{
    /// <summary>
    /// Holds no state of its own beyond the injected services, so each call depends only on the
    /// API, the stored user and the token service.
    /// </summary>
    public class AccountService : IAccountService
    {
        private readonly IJGApiClient _jgApiClient;
        private readonly IMvxMessenger _messenger;
        private readonly ICurrencyService _currencyService;
        private readonly IStorageRepository _storageRepository;
        private readonly IUserService _userService;
        private readonly IImageService _imageService;
        private readonly ITokenService _tokenService;

        public AccountService(IImageService imageService, IUserService userService, IStorageRepository storageRepository, ICurrencyService currencyService, IMvxMessenger messenger, IJGApiClient jgApiClient, ITokenService tokenService)
        {
            _tokenService = tokenService;
            _currencyService = currencyService;
            _messenger = messenger;            
            _jgApiClient = jgApiClient;
            _storageRepository = storageRepository;            
            _userService = userService;
            _imageService = imageService;
        }


        public async Task<ServiceResponse<Account>> GetAccountAsync()
        {
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            // Because of ConfigureAwait(false), the rest of this method, including the hide
            // message and the user update, may run off the original synchronization context.
            IHttpClientResponse<Account> response = await _jgApiClient.GetAccountAsync().ConfigureAwait(false);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));

            if (!response.Success)
                return new ServiceResponse<Account>("Get Account Details", response.ErrorText);

            var account = response.Data;

            var user = await _userService.GetCurrentUser();

            // Copies the server's user id onto the locally stored user so later calls that read
            // the current user see the id returned by the API.
            user.UserGuid = account.UserId;
            await _userService.SaveUser(user);

            ProcessAccount(account);
            return new ServiceResponse<Account>(account);
        }

        /// <summary>
        /// Picks one donated total and one raised total to display, preferring a pair in the same
        /// currency. Example: donated GBP 50 and USD 70 give USD 70; raised GBP 100 and USD 20 give
        /// GBP 100; the codes differ and 70 is less than 100, so donated becomes the GBP entry,
        /// giving GBP 50 and GBP 100.
        /// </summary>
        internal void ConstructTotalsInPrimaryCurrency(Account account)
        {
            // With no donation entries above zero, the donated total stays at this GBP 0 default.
            var totalDonated = new AmountWithCurrency { Amount = 0, CurrencyCode = "GBP" };

            foreach (var donated in account.DonationTotalsInSupportedCurrencies)
            {
                if (donated.Amount > totalDonated.Amount)
                    totalDonated = donated;
            }

            // The "XXX" code marks that no raised entry has been taken yet, so the first entry in
            // the loop is always accepted.
            var totalRaised = new AmountWithCurrency { Amount = 0, CurrencyCode = "XXX" };

            foreach (var raised in account.RaisedTotalsInSupportedCurrencies)
            {
                // After the first pick, totalRaised comes from this same list, so the Contains
                // test holds and an entry replaces it only when its amount is strictly larger; on
                // a tie the earlier entry wins.
                if ((raised.Amount > totalRaised.Amount && account.RaisedTotalsInSupportedCurrencies.Select(a=>a.CurrencyCode).Contains(totalRaised.CurrencyCode)) || "XXX" == totalRaised.CurrencyCode)
                    totalRaised = raised;
            }

            // The amounts are compared as raw numbers with no currency conversion, and the larger
            // side keeps its currency. SingleOrDefault throws if the list holds the same currency
            // code twice, and the ?? keeps the current pick when no entry has the wanted currency.
            if (totalDonated.CurrencyCode != totalRaised.CurrencyCode)
            {
                // Are we better off using the one in the other currency
                if (totalDonated.Amount >= totalRaised.Amount)
                    totalRaised = account.RaisedTotalsInSupportedCurrencies.SingleOrDefault(amount => amount.CurrencyCode == totalDonated.CurrencyCode) ?? totalRaised;
                else
                    totalDonated = account.DonationTotalsInSupportedCurrencies.SingleOrDefault(amount => amount.CurrencyCode == totalRaised.CurrencyCode) ?? totalDonated;
            }

            account.TotalDonatedWithCurrency = totalDonated;
            account.TotalRaisedWithCurrency = totalRaised;
        }

        /// <summary>
        /// Returns null when there is no current user or nothing is stored under that user's email,
        /// which is the key ProcessAccount saves under.
        /// </summary>
        public async Task<Account> GetAccountFromDBAsync()
        {
            var user = await _userService.GetCurrentUser();
            if (user == null)
                return null;

            var account = await _storageRepository.GetAsync<Account>(user.Email);
            if (account == null)
                return null;

            // The image bytes are fetched again from the stored URL on each read, not taken from
            // the cached record.
            account.PrimaryProfileImageBytes = await _imageService.LoadFromUrl(account.PrimaryProfileImageUrl);
            return account;
        }

        /// <summary>
        /// Unlike the other methods, returns null rather than an error ServiceResponse when there
        /// is no current user, so callers must check for null.
        /// </summary>
        public async Task<ServiceResponse<bool>> ChangePasswordAsync(string oldPassword, string newPassword)
        {
            var user = await _userService.GetCurrentUser();
            if (user == null)
                return null;

            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            IHttpClientResponse<bool> response = await _jgApiClient.ChangePasswordAsync(user.Email, oldPassword, newPassword).ConfigureAwait(false);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));

            if (!response.Success)
                return new ServiceResponse<bool>("Change password", response.ErrorText);

            // The token is rebuilt only when the server reports the change succeeded, so stored
            // credentials keep the old password otherwise.
            if (response.Data)
                _tokenService.CreateAndSaveToken(new Credentials(user.Email, newPassword));

            return new ServiceResponse<bool>(response.Data);
        }

        public async Task<ServiceResponse<Account>> UpdateAccountAsync(Account account)
        {
            // When both the first address line and the postcode are empty, the account is sent
            // with no address at all.
            if (string.IsNullOrEmpty(account.Address.Line1) && string.IsNullOrEmpty(account.Address.PostcodeOrZipcode))
                account.Address = null;

            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            IHttpClientResponse<Account> response = await _jgApiClient.UpdateAccountAsync(account.UserId, account).ConfigureAwait(false);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));

            if (!response.Success)
                return new ServiceResponse<Account>("Update account", response.ErrorText);

            var user = await _userService.GetCurrentUser();
            user.Email = account.Email;
            // Neither the user save nor the storage save is awaited, so the method goes on before
            // they finish. The request's account, not the response, is stored here under the new
            // email.
            _userService.SaveUser(user);
            _storageRepository.SaveAsync(account.Email, account);

            // Save new auth token for user
            var token = _tokenService.GetToken();
            // Only password-based tokens are rebuilt: the new email is paired with the stored
            // password, and the basic auth header is updated so later API calls use the new email.
            if (token.FacebookCredentials == null)
            {
                var password = _tokenService.GetToken().Credentials.Password;
                _tokenService.CreateAndSaveToken(new Credentials(account.Email, password));
                _jgApiClient.UpdateBasicAuthHeader(account.Email, password);
            }

            ProcessAccount(response.Data);

            return new ServiceResponse<Account>(response.Data);
        }

        public async Task<ServiceResponse> UploadProfileImageAsync(byte[] image)
        {
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            IHttpClientResponse response = await _jgApiClient.UploadProfileImageAsync(image).ConfigureAwait(false);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));

            if (!response.Success)
                return new ServiceResponse("Profile Image Upload", response.ErrorText);
            return new ServiceResponse();
        }

        public async Task<ServiceResponse<Donation>> GetDonationDetailsAsync(int donationId)
        {
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            IHttpClientResponse<Donation> response = await _jgApiClient.GetDonationDetailsAsync(donationId).ConfigureAwait(false);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));

            if (!response.Success)
            {
                return new ServiceResponse<Donation>("Donation", response.ErrorText);
            }

            // The key is just the donation id as text, the same format
            // GetDonationDetailsFromDBAsync reads.
            var key = string.Format("{0}", donationId);
            // The save is not awaited; LogIfFailed is attached to the returned task instead.
            _storageRepository.SaveAsync(key, response.Data).LogIfFailed();

            return new ServiceResponse<Donation>(response.Data);
        }

        public async Task<Donation> GetDonationDetailsFromDBAsync(int donationId)
        {
            var key = string.Format("{0}", donationId);
            return await _storageRepository.GetAsync<Donation>(key);
        }

        public async Task<ServiceResponse<DonationList>> GetDonationListForUserAsync(int pageNumber = 1, int? charityId = null)
        {
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            IHttpClientResponse<DonationList> response = await _jgApiClient.GetDonationListForUserAsync(pageNumber, charityId).ConfigureAwait(false);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));

            if (!response.Success)
                return new ServiceResponse<DonationList>("Get Donations", response.ErrorText);

            var donations = response.Data.Donations;

            // Pages filtered by charity are never cached; only the unfiltered list is stored, for
            // GetDonationsFromDBAsync to read.
            if (!charityId.HasValue)
            {
                var user = await _userService.GetCurrentUser();
                if (user == null)
                {
                    // With no current user, an empty list is returned and the fetched data is
                    // dropped.
                    return new ServiceResponse<DonationList>(new DonationList());
                }

                var key = string.Format("{0}-{1}", user.Email, response.Data.Pagination.PageNumber);
                _storageRepository.SaveAsync(key, response.Data).LogIfFailed();
            }

            var currencyMap = await _currencyService.GetCurrencyMapAsync();

            foreach (var donation in donations)
            {
                if (string.IsNullOrEmpty(donation.Message))
                    donation.Message = "(No message left)";

                // A missing local amount becomes 0, and the currency is looked up by the donor's
                // local currency code.
                donation.AmountWithCurrency = new AmountWithCurrency(donation.DonorLocalAmount ?? 0,
                        currencyMap[donation.DonorLocalCurrencyCode]);

                // A null reclaim compares as false, so gift aid is set only for a positive
                // estimate.
                if (donation.EstimatedTaxReclaim > 0)
                {
                    donation.GiftAidWithCurrency = new AmountWithCurrency(donation.EstimatedTaxReclaim ?? 0,
                        currencyMap[donation.DonorLocalCurrencyCode]);
                }
            }

            return new ServiceResponse<DonationList>(response.Data);
        }

        public async Task<ServiceResponse<bool>> RemoveProfileImageAsync()
        {
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            IHttpClientResponse<bool> response = await _jgApiClient.RemoveProfileImageAsync().ConfigureAwait(false);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));

            if (!response.Success)
                return new ServiceResponse<bool>("Remove profile image", response.ErrorText);

            // Reports true on any successful response, whatever its data holds.
            return new ServiceResponse<bool>(true);
        }

        public async Task<DonationList> GetDonationsFromDBAsync(string email, int pageNumber = 1)
        {
            var key = string.Format("{0}-{1}", email, pageNumber);
            return await _storageRepository.GetAsync<DonationList>(key);
        }

        public async Task<ServiceResponse<ConnectWithFacebookResponse>> ConnectWithFacebookAsync(Guid userId, string accessToken)
        {
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            IHttpClientResponse<ConnectWithFacebookResponse> response = await _jgApiClient.ConnectWithFacebookAsync(userId, accessToken).ConfigureAwait(false);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));

            // Unlike most other methods here, a successful connection is neither cached nor
            // processed further.
            return !response.Success
                ? new ServiceResponse<ConnectWithFacebookResponse>("Facebook connect error", response.ErrorText)
                : new ServiceResponse<ConnectWithFacebookResponse>(response.Data);
        }

        /// <summary>
        /// Totals are computed only when donation totals exist; otherwise the account keeps
        /// whatever totals it already had before it is cached under its email.
        /// </summary>
        private void ProcessAccount(Account account)
        {
            if (account.DonationTotalsInSupportedCurrencies != null)
                ConstructTotalsInPrimaryCurrency(account);

            _storageRepository.SaveAsync(account.Email, account).LogIfFailed();
            _messenger.Publish(new PopulateDiagnosticInfoMessage(this, account.UserId));

            _imageService.SaveCurrentUserProfilePhoto(account.PrimaryProfileImageUrl);
        }
    }
}
