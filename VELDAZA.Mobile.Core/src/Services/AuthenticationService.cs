/*
 * Handles sign-in, Facebook login, registration, password reset, account availability checks and
 * logout by calling the API client and turning each result into a ServiceResponse. A successful
 * login saves a credential token through the token service and stores the consumer id against the
 * email in the local user repository. Facebook login reads that id out of the returned access
 * token, and registration signs in straight afterwards with the same credentials. Logout clears
 * push subscriptions, the token, analytics identity, API headers and the Facebook and web
 * sessions. It runs on request and also whenever a CurrentUserUnauthorisedMessage is published.
 */
using System;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Messages.Api;
using VELDAZA.Mobile.Core.Messages.UI;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Models.Responses;
using VELDAZA.Mobile.Core.Services.DataAccess;
using VELDAZA.Mobile.Core.Services.Interfaces;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Models.Domain;
using Portable.Text;

namespace VELDAZA.Mobile.Core.Services
{
    public class AuthenticationService : IAuthenticationService
    {
        private readonly IMvxMessenger _messenger;
        private readonly IJGApiClient _jgApiClient;
        private readonly ITokenService _tokenService;
        private readonly ISecureStorageService _secureStorageService;
        private readonly IStorageRepository _storageRepository;
        private readonly IUserService _userService;
        private readonly IPushNotificationsService _pushNotificationsService;
        private readonly IAnalyticsService _analyticsService;
        private readonly IFacebookService _facebookService;
        private readonly IWebAuthenticationService _webAuthenticationService;
        private readonly MvxSubscriptionToken currentUserUnauthorisedMessageToken;

        public AuthenticationService(
            IMvxMessenger messenger,
            IJGApiClient jgApiClient,
            ITokenService tokenService,
            ISecureStorageService secureStorageService,
            IStorageRepository storageRepository,
            IUserService userService,
            IPushNotificationsService pushNotificationsSerivce,
            IAnalyticsService analyticsService,
            IFacebookService facebookService,
            IWebAuthenticationService webAuthService)
        {
            _facebookService = facebookService;
            _messenger = messenger;
            _jgApiClient = jgApiClient;
            _tokenService = tokenService;
            _secureStorageService = secureStorageService;
            _storageRepository = storageRepository;
            _userService = userService;
            _analyticsService = analyticsService;
            _facebookService = facebookService;
            _webAuthenticationService = webAuthService;
            _pushNotificationsService = pushNotificationsSerivce;
            
            // Keeping the returned token in a field keeps the subscription alive, because the
            // MvvmCross messenger drops a subscription once its token is garbage collected. Any
            // unauthorised message from elsewhere in the app then triggers a full logout without
            // awaiting it.
            currentUserUnauthorisedMessageToken = _messenger.Subscribe<CurrentUserUnauthorisedMessage>(msg => LogOutCurrentUserAsync());
        }

        public  bool UserIsLoggingOut { get; set; }

        public async Task<ServiceResponse<Authentication>> AuthenticateAsync(string email, string password)
        {                        
            // The busy indicator is shown before the network call, and the hide message is
            // published only after the awaited call returns.
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            var response = await _jgApiClient.AuthenticateAsync(email, password).ConfigureAwait(false);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));

            if (!response.Success)
            {                
                // A 401 is not reported as an error. It comes back as a successful response with
                // Authorized false, so callers can tell bad credentials apart from other failures,
                // which carry a title and error text.
                if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    return new ServiceResponse<Authentication>(new Authentication { Authorized = false });
                
                return new ServiceResponse<Authentication>("Authentication", response.ErrorText);
            }

            if (response.Success && response.Data.IsValid == false)
                return new ServiceResponse<Authentication>("Authentication", response.ErrorText);
                        
            // The token is saved before the consumer id, and both happen only after the API has
            // confirmed that the credentials are valid.
            _tokenService.CreateAndSaveToken(new Models.Credentials(email, password));
            await SaveConsumerId(email, response.Data.ConsumerId).ConfigureAwait(false);
            
            return new ServiceResponse<Authentication>(new Authentication
            {
                ConsumerId = response.Data.ConsumerId,
                Authorized = true
            });
        }

        public async Task<ServiceResponse<LoginWithFacebookResponse>> LoginWithFacebookAsync(string email, string accessToken, string facebookUserId)
        {
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            var response = await _jgApiClient.LoginWithFacebookAsync(email, accessToken, facebookUserId)
                .ConfigureAwait(false);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));

            if (!response.Success)
            {
                return new ServiceResponse<LoginWithFacebookResponse>("Facebook login error", response.ErrorText);
            }
            
            // The API's access token is base64 text. Its ASCII decoding is split on spaces, and
            // the first part is read as the consumer id. For example, a decoded value of "123 xyz"
            // gives 123. Convert throws if the token is not valid base64 or the first part is not
            // an integer, and neither exception is caught here.
            var decodedBytes = Convert.FromBase64String(response.Data.JGAccessToken);
            var decoded = Encoding.ASCII.GetString(decodedBytes);

            var consumerId = Convert.ToInt32(decoded.Split(' ').First());
            await SaveConsumerId(email, consumerId).ConfigureAwait(false);

            // The Facebook credentials are saved with the API token, so later requests can
            // authenticate without asking the user again.
            _tokenService.CreateAndSaveToken(email, new FacebookCredentials
            {
                Email = email,
                FacebookAccessToken = accessToken,
                FacebookUserId = facebookUserId,
                JGAccessToken = response.Data.JGAccessToken
            }); 

            // refresh the devicetoken + subscriptions
            await _pushNotificationsService.UpdateDeviceTokenAndSubscriptions().ConfigureAwait(false);
                
            // The API's response data is passed straight through to the caller.
            return new ServiceResponse<LoginWithFacebookResponse>(response.Data); 
        }

        public async Task<ServiceResponse<bool>> SendResetPasswordLinkAsync(string email)
        {
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            var response = await _jgApiClient.SendResetPasswordLinkAsync(email).ConfigureAwait(false);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));

            if (!response.Success)
            {
                return new ServiceResponse<bool>(Strings.ResetPasswordTitle, response.ErrorText);
            }
            return new ServiceResponse<bool>(response.Success);
        }

        public async Task<ServiceResponse<EmailAccountInfo>> CheckAccountAvailabilityAsync(string email)
        {
            var response = await _jgApiClient.AccountAvailabilityCheckAsync(email).ConfigureAwait(false);

            if (!response.Success)
            {
                // No error title is supplied here, so only the API's error text describes the
                // failure.
                return new ServiceResponse<EmailAccountInfo>((string)null, response.ErrorText);
            }
            return new ServiceResponse<EmailAccountInfo>(response.Data);
        }

        public async Task<ServiceResponse> RegisterAccount(string email, string password, string firstName, string lastName)
        {
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            var response = await _jgApiClient.RegisterAccount(email, firstName, lastName, password).ConfigureAwait(false);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));

            if (response.Success)
            {
                // Registration signs the new account in with the same email and password. This
                // stores the token and consumer id, and if sign-in fails its error title and text
                // are returned instead of a success.
                var auth = await AuthenticateAsync(email, password);
                if (auth.Success)
                    return new ServiceResponse();
                else
                    return new ServiceResponse(auth.ErrorTitle, auth.ErrorText);
            }
            // A failed registration uses an empty title and passes on only the API's error text.
            return new ServiceResponse(string.Empty, response.ErrorText);
        }

        public async Task SaveConsumerId(string email, long consumerId)
        {
            // Diagnostic info is given the consumer id before the user record is stored.
            _messenger.Publish(new PopulateDiagnosticInfoMessage(this,consumerId));

            // An existing stored user for this email is reused. Otherwise a new user is built with
            // default settings and an empty NotificationSettings.
            var user = await _storageRepository.GetUserAsync(email).ConfigureAwait(false) ?? new Models.User
            {
                Email = email,
                ConsumerId = consumerId,
                Settings = new UserSettings { NotificationSettings = new NotificationSettings() }
            };

            // The id is assigned again so that an existing user record gets the new consumer id,
            // not just a newly created one.
            user.ConsumerId = consumerId;
            await _storageRepository.SaveUserAsync(user).ConfigureAwait(false);
        }

        public async Task<ServiceResponse> LogOutCurrentUserAsync()
        {
            // Push unsubscription is awaited first, while the token and API headers are still set.
            // The clearing steps after it are synchronous.
            await _pushNotificationsService.UnsubscribeBecauseLoggingOut();
            
            _tokenService.RemoveToken();
            _analyticsService.ClearUserIdentity();
            _jgApiClient.ClearAuthenticationHeaders();
            _facebookService.Logout();
            _webAuthenticationService.LogOut();      
            
            // Listeners get a profile photo change so they can refresh the photo they show. The
            // method always returns an empty success response.
            _messenger.Publish(new CurrentUserProfilePhotoChangedMessage(this));
            return new ServiceResponse();
        }
    }
}
