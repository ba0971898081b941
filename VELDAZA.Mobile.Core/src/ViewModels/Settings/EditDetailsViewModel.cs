/*
 * Backs two settings screens that load the signed-in user's Account and send edits back through
 * IAccountService. Each Init shows the locally stored account first, then replaces it with the
 * server copy when GetAccountAsync succeeds, and publishes any exception to the messenger instead
 * of throwing. EditDetailsViewModel opens modal editors; for the email address it subscribes to
 * EditDetailFinishedMessage, applies the returned value and saves it. EditProfileViewModel edits
 * names and the profile image, and its successful saves and uploads publish ProfileUpdatedMessage,
 * which EditDetailsViewModel answers by reloading the account. Failed saves publish
 * ErrorRaisedMessage and reload the server copy.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Messages.UI;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Models.Responses;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.ViewModels.Settings
{
    public class EditDetailsViewModel : BaseViewModel, IEditDetailsViewModel
    {
        /// <summary>
        /// Which field the open modal editor is changing; a command sets it before the editor
        /// opens, the finish handler reads it, and it is reset to None once an edited value is
        /// saved.
        /// </summary>
        EditingDetail _editingDetail;
        /// <summary>
        /// Token for the EditDetailFinishedMessage subscription made when the email editor opens;
        /// the finish handler passes it to Unsubscribe.
        /// </summary>
        MvxSubscriptionToken _editDetailFinishedMessageSubscriptionToken;

        readonly IUserInteraction _userInteraction;
        readonly IAccountService _accountService;
        readonly ITokenService _tokenService;
        /// <summary>
        /// Kept in a field because MvvmCross messenger subscriptions are weak by default and end
        /// once their token is collected.
        /// </summary>
        MvxSubscriptionToken _profileUpdatedToken;

        public EditDetailsViewModel(
            ITokenService tokenService,
            IUserInteraction userInteraction,
            IAccountService accountService,
            IUserService userService,
            IMvxMessenger messenger,
            INetworkReachabilityService networkService)
            : base(messenger, userService, networkService)
        {
            _userInteraction = userInteraction;
            _accountService = accountService;
            _tokenService = tokenService;
            _profileUpdatedToken = messenger.Subscribe<ProfileUpdatedMessage>(HandleProfileUpdated);
            // Placeholder with a non-null Address so the bound view has values to show until Init
            // assigns a loaded account.
            Account = new Account { Email = " ", Address = new Address { Line1 = " " } };
        }

        /// <summary>
        /// Any ProfileUpdatedMessage, including those EditProfileViewModel publishes, triggers a
        /// fresh read from the API; async void because it is a messenger callback.
        /// </summary>
        private async void HandleProfileUpdated(ProfileUpdatedMessage msg)
        {
            await GetAccountFromAPI();
        }

        Account _account;
        public Account Account
        {
            get { return _account; }
            set
            {
                _account = value;
                RaisePropertyChanged(() => Account);
            }
        }

        public string ChangePasswordItemName { get { return Strings.Edit_Profile_Change_Password; } }
        public string AddressItemName { get { return Strings.Edit_Profile_Address; } }
        public string Title { get { return "Edit my details"; } }
        public string EmailAddressItemName { get { return Strings.Edit_Profile_Email; } }
        public string EditEmailAddressItemName { get { return Strings.Edit_Profile_Edit_Email; } }

        public bool IsFacebookUser { get; set; }

        public async Task Init()
        {
            var token = _tokenService.GetToken();
            IsFacebookUser = token.FacebookCredentials != null;
            try
            {
                // The stored copy is shown first so the screen fills without waiting on the
                // network; the API result replaces it only when Success is true.
                var account = await _accountService.GetAccountFromDBAsync();
                if (account != null) Account = account;
                var response = await _accountService.GetAccountAsync();
                if (response.Success)
                    Account = response.Data;
                // When no country is set, the whole Address is replaced by one holding only
                // Country "United Kingdom", so Line1 and any other address fields of the loaded
                // account are dropped.
                if (string.IsNullOrWhiteSpace(Account?.Address.Country)) Account.Address = new Address { Country = "United Kingdom" };
            }
            catch (Exception e)
            {
                // Failures are reported through the messenger and leave Account as last assigned,
                // which may still be the placeholder.
                Messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, e));
            }
        }

        /// <summary>
        /// Each read of the property builds a new command. It records EmailAddress as the detail
        /// being edited and subscribes for the finish message before navigating, so the editor's
        /// reply reaches EditDetailFinishedMessageReceived.
        /// </summary>
        public ICommand EditEmailAddressCommand
        {
            get
            {
                return new MvxCommand(() =>
                                      {
                                          var analyticsEvent = new AnalyticsEventMessage(this, AnalyticsEvent.Edit_EmailAddress_Tapped);
                                          Messenger.Publish(analyticsEvent);

                                          _editingDetail = EditingDetail.EmailAddress;
                                          _editDetailFinishedMessageSubscriptionToken = Messenger.Subscribe<EditDetailFinishedMessage>(EditDetailFinishedMessageReceived);
                                          var modalNavigationBundle = new MvxBundle(new Dictionary<string, string> { { "PUSH_ONTO_MODAL_NAV", string.Empty } });
                                          // The current email, the email regex as a string and its
                                          // error text are passed to EditDetailViewModel as
                                          // navigation parameters.
                                          ShowViewModel<EditDetailViewModel>(new { title = EditEmailAddressItemName, detail = Account.Email, validationRegex = Regexes.Email.ToString(), validationErrorMessage = Strings.InvalidEmailAddress }, modalNavigationBundle);
                                      });
            }
        }

        /// <summary>
        /// Unlike the email command, the address and password editors are opened without
        /// subscribing to any finish message, so this class neither applies nor saves their
        /// results.
        /// </summary>
        public ICommand EditAddressCommand
        {
            get
            {
                return new MvxCommand(() =>
                                      {
                                          var analyticsEvent = new AnalyticsEventMessage(this, AnalyticsEvent.Edit_Address_Tapped);
                                          Messenger.Publish(analyticsEvent);
                                          var modalNavigationBundle = new MvxBundle(new Dictionary<string, string> { { "PUSH_ONTO_MODAL_NAV", string.Empty } });
                                          ShowViewModel<EditAddressViewModel>(null, modalNavigationBundle);
                                      });
            }
        }

        public ICommand ChangePasswordCommand
        {
            get
            {
                return new MvxCommand(() =>
                                      {
                                          var analyticsEvent = new AnalyticsEventMessage(this, AnalyticsEvent.Change_Password_Tapped);
                                          Messenger.Publish(analyticsEvent);
                                          var modalNavigationBundle = new MvxBundle(new Dictionary<string, string> { { "PUSH_ONTO_MODAL_NAV", string.Empty } });
                                          ShowViewModel<ChangePasswordViewModel>(null, modalNavigationBundle);
                                      });
            }
        }

        private async void EditDetailFinishedMessageReceived(EditDetailFinishedMessage editDetailFinishedMessage)
        {
            // With no network and an edited value it returns before unsubscribing, so the
            // subscription stays and a later finish message is still handled; a cancelled edit
            // passes this check even offline.
            if (!IsNetworkAvailable && editDetailFinishedMessage.Edited)
            {
                Messenger.Publish(new NoNetworkErrorMessage(this, "Please make sure you're connected before trying again."));
                return;
            }

            // Unsubscribing here means one finish message is handled per editor session; the next
            // email edit subscribes again.
            Messenger.Unsubscribe<EditDetailFinishedMessage>(_editDetailFinishedMessageSubscriptionToken);
            if (editDetailFinishedMessage.Edited)
            {
                if (_editingDetail != EditingDetail.None)
                {
                    AnalyticsEventMessage analyticsEventMessage = null;
                    switch (_editingDetail)
                    {
                        case EditingDetail.EmailAddress:
                            // Account is changed in place before the save, so if the update fails
                            // the local copy holds the unsaved email until GetAccountFromAPI
                            // replaces it.
                            Account.Email = editDetailFinishedMessage.NewValue;
                            analyticsEventMessage = new AnalyticsEventMessage(this, AnalyticsEvent.Edit_EmailAddress_Saved);
                            break;
                    }
                    _editingDetail = EditingDetail.None;

                    ServiceResponse<Account> response = null;
                    var cancellationTokenSource = new CancellationTokenSource();
                    // The indicator gets the token, and Cancel is called once the update has
                    // either finished or thrown, on both paths.
                    _userInteraction.ActivityIndicator(cancellationTokenSource.Token, Strings.Saving_Changes);
                    try
                    {
                        response = await _accountService.UpdateAccountAsync(Account);
                    }
                    catch (Exception e)
                    {
                        Messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, e));
                    }
                    cancellationTokenSource.Cancel();

                    // A null response means the update threw; on success Account becomes the copy
                    // the server returned, and the Saved analytics event is published only then.
                    if (response != null && response.Success)
                    {
                        Account = response.Data;
                        if (analyticsEventMessage != null)
                            Messenger.Publish(analyticsEventMessage);
                    }
                    else
                    {
                        Messenger.Publish(new ErrorRaisedMessage(this));
                        // Reloading from the API overwrites the locally changed email with what
                        // the server holds.
                        await GetAccountFromAPI();
                    }
                }
            }
            else
            {
                // Editor closed without a change: only the matching Canceled event is published,
                // Account is untouched, and _editingDetail keeps its value until the next email
                // edit sets it.
                AnalyticsEventMessage analyticsEventMessage = null;
                switch (_editingDetail)
                {
                    case EditingDetail.EmailAddress:
                        analyticsEventMessage = new AnalyticsEventMessage(this, AnalyticsEvent.Edit_EmailAddress_Canceled);
                        break;
                }

                if (analyticsEventMessage != null)
                    Messenger.Publish(analyticsEventMessage);
            }

        }

        /// <summary>
        /// Does nothing when offline. Online, Account is replaced only by a successful response
        /// with non-null Data; a thrown call or a failed response publishes ErrorRaisedMessage and
        /// keeps the current Account.
        /// </summary>
        private async Task GetAccountFromAPI()
        {
            if (IsNetworkAvailable)
            {
                ServiceResponse<Account> accountServiceResponse = null;
                try
                {
                    accountServiceResponse = await _accountService.GetAccountAsync();
                }
                catch (Exception e)
                {
                    Messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, e));
                }
                if (accountServiceResponse != null && accountServiceResponse.Data != null && accountServiceResponse.Success)
                    Account = accountServiceResponse.Data;
                else
                    Messenger.Publish(new ErrorRaisedMessage(this));
            }
        }
    }

    /// <summary>
    /// Edits first and last name and the profile image. FirstName and LastName are edit buffers
    /// kept apart from Account, which only receives them when SaveChangesCommand runs.
    /// </summary>
    public class EditProfileViewModel : BaseViewModel, IEditProfileViewModel
    {
        MvxSubscriptionToken _editDetailFinishedMessageSubscriptionToken;

        IAccountService _accountService;
        IUserInteraction _userInteraction;
        IImageService _imageService;

        /// <summary>
        /// Raised after a successful image removal, once the account refresh has been attempted.
        /// </summary>
        public event EventHandler ProfileImageRemoved;
        /// <summary>
        /// Raised when saving finds an empty name; the args report each name's result separately.
        /// </summary>
        public event EventHandler<NamesValidationEventArgs> ValidationFailed;

        Account _account;

        public Account Account
        {
            get { return _account; }
            set
            {
                _account = value;
                RaisePropertyChanged(() => Account);
            }
        }
        string _firstName;
        public string FirstName
        {
            get { return _firstName; }
            set
            {
                _firstName = value;
                RaisePropertyChanged(() => FirstName);
                // Save is enabled while either buffer differs from Account. Example: Account holds
                // "Ann" and "Lee"; typing "Anne" gives true, typing "Ann" again gives false.
                // Reassigning Account does not recompute this.
                CanSaveChanges = (Account.FirstName != _firstName) || (Account.LastName != _lastName);
            }
        }

        string _lastName;

        public string LastName
        {
            get { return _lastName; }
            set
            {
                _lastName = value;
                RaisePropertyChanged(() => LastName);
                CanSaveChanges = (Account.FirstName != _firstName) || (Account.LastName != _lastName);
            }
        }

        bool _imageUploading;
        public bool ImageUploading
        {
            get { return _imageUploading; }
            set
            {
                _imageUploading = value;
                RaisePropertyChanged(() => ImageUploading);
            }
        }

        public EditProfileViewModel(IMvxMessenger messenger,
            IUserService userService,
            INetworkReachabilityService networkReachabilityService,
            IAccountService accountService,
            IUserInteraction userInteraction,
            IImageService imageService)
            : base(messenger, userService, networkReachabilityService)
        {
            _accountService = accountService;
            _userInteraction = userInteraction;
            _imageService = imageService;
            // Gives the name setters a non-null Account to compare against before Init runs.
            Account = new Account { FirstName = " ", LastName = " " };
            CanSaveChanges = false;
        }

        public async Task Init()
        {
            try
            {
                var account = await _accountService.GetAccountFromDBAsync();
                if (account != null)
                {
                    // Account is assigned before the names because each name setter compares
                    // against it; after FirstName is set, CanSaveChanges can be true until
                    // LastName is set to match.
                    Account = account;
                    FirstName = account.FirstName;
                    LastName = account.LastName;
                }
                var response = await _accountService.GetAccountAsync();
                if (response.Success)
                {
                    // The server copy, when Success is true, overwrites Account and both buffers,
                    // discarding anything typed before it arrived.
                    Account = response.Data;
                    FirstName = response.Data.FirstName;
                    LastName = response.Data.LastName;
                }
            }
            catch (Exception e)
            {
                Messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, e));
            }

        }

        public string Title
        {
            get { return "Edit my profile"; }
        }

        public string Profile { get { return Strings.Settings_Profile; } }
        public string ProfilePictureItemName { get { return Strings.Edit_Profile_ProfilePicture; } }
        public string FirstNameItemName { get { return Strings.Edit_Profile_FirstName; } }
        public string LastNameItemName { get { return Strings.Edit_Profile_LastName; } }
        bool _canSaveChanges;

        public bool CanSaveChanges
        {
            get { return _canSaveChanges; }
            set
            {
                _canSaveChanges = value;
                RaisePropertyChanged(() => CanSaveChanges);
            }
        }

        public ICommand UploadProfileImageCommand
        {
            get
            {
                // Takes the image bytes as the command parameter. After the upload, whether it
                // succeeded or threw, the account is reloaded and then ImageUploading is cleared.
                return new MvxCommand<byte[]>(async imageBytes =>
                {
                    if (!IsNetworkAvailable)
                    {
                        Messenger.Publish(new NoNetworkErrorMessage(this, "Please make sure you're connected before trying again."));
                        return;
                    }
                    ImageUploading = true;

                    try
                    {
                        await _accountService.UploadProfileImageAsync(imageBytes);
                        Messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.New_Profile_Image_Uploaded));
                        // Published only when the upload did not throw; EditDetailsViewModel also
                        // reloads its account on this message.
                        Messenger.Publish(new ProfileUpdatedMessage(this, false));

                    }
                    catch (Exception e)
                    {
                        Messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, e));
                    }
                    await GetAccountFromAPI();
                    ImageUploading = false;
                });
            }
        }

        public ICommand RemoveProfileImageCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    if (!IsNetworkAvailable)
                    {
                        Messenger.Publish(new NoNetworkErrorMessage(this, "Please make sure you're connected before trying again."));
                        return;
                    }
                    ImageUploading = true;
                    // The removal event is published before the request, whatever its outcome.
                    var analyticsEventMessage = new AnalyticsEventMessage(this, AnalyticsEvent.Profile_Image_Removed);
                    Messenger.Publish(analyticsEventMessage);
                    ServiceResponse<bool> response = null;
                    var cancellationTokenSource = new CancellationTokenSource();
                    _userInteraction.ActivityIndicator(cancellationTokenSource.Token, "Removing");
                    try
                    {
                        response = await _accountService.RemoveProfileImageAsync();

                    }
                    catch (Exception e)
                    {
                        Messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, e));
                        Messenger.Publish(new ErrorRaisedMessage(this, "Remove profile picture", "There was an error removing your profile picture."));
                    }
                    if (response != null && response.Success)
                    {
                        // On success, a failure to refresh is logged but does not stop
                        // ProfileUpdatedMessage and ProfileImageRemoved from being raised.
                        try
                        {
                            await GetAccountFromAPI();
                        }
                        catch (Exception e)
                        {
                            LogException(e);
                        }
                        Messenger.Publish(new ProfileUpdatedMessage(this, true));
                        ProfileImageRemoved?.Invoke(this, EventArgs.Empty);
                    }
                    else
                    {
                        Messenger.Publish(new ErrorRaisedMessage(this, "Remove profile picture", "There was an error removing your profile picture."));
                    }
                    // The indicator token is cancelled and ImageUploading cleared on both
                    // branches.
                    cancellationTokenSource.Cancel();
                    ImageUploading = false;
                });
            }
        }

        public ICommand SaveChangesCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    /* Validation */
                    bool firstNameValid = !string.IsNullOrEmpty(FirstName);
                    // The empty-name check runs before the network check, so validation feedback
                    // appears offline too. Whitespace-only names pass, since only null or empty is
                    // rejected. Example: FirstName "" and LastName "Lee" raise ValidationFailed
                    // with (false, true) and nothing is saved.
                    bool lastNameValid = !string.IsNullOrEmpty(LastName);
                    if (string.IsNullOrEmpty(FirstName) || string.IsNullOrEmpty(LastName))
                    {
                        ValidationFailed?.Invoke(this, new NamesValidationEventArgs(firstNameValid, lastNameValid));
                        return;
                    }
                    /* End validation */

                    if (!IsNetworkAvailable)
                    {
                        Messenger.Publish(new NoNetworkErrorMessage(this, "Please make sure you're connected before trying again."));
                        return;
                    }

                    // The buffers are copied into Account before the request, so on failure
                    // Account holds the unsaved names until the reload replaces it.
                    Account.FirstName = FirstName;
                    Account.LastName = LastName;

                    ServiceResponse<Account> response = null;
                    var cancellationTokenSource = new CancellationTokenSource();
                    _userInteraction.ActivityIndicator(cancellationTokenSource.Token, Strings.Saving_Changes);
                    try
                    {
                        response = await _accountService.UpdateAccountAsync(Account);
                    }
                    catch (Exception e)
                    {
                        Messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, e));
                    }
                    cancellationTokenSource.Cancel();

                    if (response != null && response.Success)
                    {
                        Account = response.Data;
                        var firstNameAndOrLastNameChanged = new AnalyticsEventMessage(this, AnalyticsEvent.FirstName_And_Or_LastName_Saved);
                        Messenger.Publish(firstNameAndOrLastNameChanged);
                        Messenger.Publish(new ProfileUpdatedMessage(this, false));
                        // The screen closes only after a successful save; on failure it stays open
                        // with the buffers as typed.
                        Close(this);
                    }
                    else
                    {
                        Messenger.Publish(new ErrorRaisedMessage(this));
                        try
                        {
                            await GetAccountFromAPI();
                        }
                        catch (Exception e)
                        {
                            LogException(e);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Same rules as the other GetAccountFromAPI, but it also passes the profile image URL to
        /// IImageService inside the same try. An exception there is reported, and Account is still
        /// updated when the response itself succeeded.
        /// </summary>
        private async Task GetAccountFromAPI()
        {
            ServiceResponse<Account> response = null;
            if (IsNetworkAvailable)
            {
                try
                {
                    response = await _accountService.GetAccountAsync();
                    _imageService.SaveCurrentUserProfilePhoto(response.Data.PrimaryProfileImageUrl);
                }
                catch (Exception e)
                {
                    Messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, e));
                }
                if (response != null && response.Data != null && response.Success)
                    Account = response.Data;
                else
                    Messenger.Publish(new ErrorRaisedMessage(this));
            }
        }
    }

    /// <summary>
    /// Carries which of the two names passed the non-empty check; both values are fixed at
    /// construction.
    /// </summary>
    public class NamesValidationEventArgs
    {
        public bool FirstNameValid { get; private set; }
        public bool LastNameValid { get; private set; }

        public NamesValidationEventArgs(bool firstNameValid, bool lastNameValid)
        {
            FirstNameValid = firstNameValid;
            LastNameValid = lastNameValid;
        }
    }
}
