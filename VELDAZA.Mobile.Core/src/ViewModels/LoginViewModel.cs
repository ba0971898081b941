/*
 * Runs sign-in and sign-up from one screen. CheckEmailCommand validates the e-mail format locally
 * and asks the authentication service whether an account exists. It exposes the answer through
 * EmailExists and IsBraneNoAccount, so the view can show either log-in or registration fields.
 * LoginCommand and RegisterAccount re-check their inputs, publish analytics and success messages,
 * and on success move to TabbedHomeViewModel with the stack cleared. ForgotPasswordCommand
 * requests a reset link and opens ForgotPasswordViewModel. The name and password setters keep
 * their validity flags current. Errors go out as messenger messages, and only a failed
 * registration also invokes RegistrationFailed.
 */
using System;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Messages.UI;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;
using VELDAZA.Mobile.Core.ViewModels.Settings;

namespace VELDAZA.Mobile.Core.ViewModels
{
    /// <summary>
    /// Sign-in and sign-up on one screen: the e-mail is checked first, then an existing account
    /// logs in with its password and an unknown one registers with names and a password.
    /// </summary>
    public class LoginViewModel : LoginBaseViewModel, ILoginViewModel
    {
        /// <summary>
        /// True while the availability, log-in and registration calls run. The forgot-password call
        /// uses the activity indicator instead.
        /// </summary>
        private bool _networkActivity;
        private bool _checkingEmail;
        private bool _isEmailValid;
        private string _title;
        private string _email;
        private string _password;
        /// <summary>
        /// Null until a log-in attempt. Set true for bad input or rejected credentials and false
        /// after success. A service error leaves it as it was.
        /// </summary>
        private bool? _passwordInvalid;
        /// <summary>
        /// Null until an availability check succeeds. A failed or skipped check leaves the previous
        /// answer in place.
        /// </summary>
        private bool? _emailExists;
        private string _firstName;
        private string _lastName;
        private string _registrationPassword;
        private bool _isBraneNoAccount;
        private bool _isFirstNameValid;
        private bool _isLastNameValid;
        private bool _isRegistrationPasswordValid;
        private readonly IAccountService _accountService;

        public LoginViewModel(IMvxMessenger messenger,
                              IUserService userService,
                              INetworkReachabilityService networkReachabilityService,
                              IAnalyticsService analyticsService,
                              IFacebookService facebookService,
                              IAuthenticationService authenticationService,
                              IAccountService accountService)
            : base(messenger, userService, networkReachabilityService, analyticsService, facebookService, authenticationService)
        {
            _accountService = accountService;
            Title = Strings.LoginButtonTitle;
        }

        /// <summary>
        /// Invoked only when the registration itself is refused or throws. A failure to read the
        /// new account's details does not invoke it.
        /// </summary>
        public Action RegistrationFailed { get; set; }

        public bool NetworkActivity
        {
            get { return _networkActivity; }
            set { _networkActivity = value; RaisePropertyChanged(() => NetworkActivity); }
        }

        public bool CheckingEmail
        {
            get { return _checkingEmail; }
            set { _checkingEmail = value; RaisePropertyChanged(() => CheckingEmail); }
        }

        public bool IsEmailValid
        {
            get { return _isEmailValid; }
            set { _isEmailValid = value; RaisePropertyChanged(() => IsEmailValid); }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; RaisePropertyChanged(() => Title); }
        }

        public string Email
        {
            get { return _email; }
            set { _email = value; RaisePropertyChanged(() => Email); }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; RaisePropertyChanged(() => Password); }
        }

        public bool? PasswordInvalid
        {
            get { return _passwordInvalid; }
            set { _passwordInvalid = value; RaisePropertyChanged(() => PasswordInvalid); }
        }

        public bool? EmailExists
        {
            get { return _emailExists; }
            private set { _emailExists = value; RaisePropertyChanged(() => EmailExists); }
        }

        public bool IsBraneNoAccount
        {
            get { return _isBraneNoAccount; }
            set { _isBraneNoAccount = value; RaisePropertyChanged(() => IsBraneNoAccount); }
        }

        public string FirstName
        {
            get { return _firstName; }
            set
            {
                _firstName = value;
                RaisePropertyChanged(() => FirstName);
                // Recomputed on every assignment, so a value such as "  " marks the first name
                // invalid at once.
                IsFirstNameValid = !string.IsNullOrWhiteSpace(_firstName);
            }
        }

        public string LastName
        {
            get { return _lastName; }
            set
            {
                _lastName = value;
                RaisePropertyChanged(() => LastName);
                IsLastNameValid = !string.IsNullOrWhiteSpace(_lastName);
            }
        }

        public string RegistrationPassword
        {
            get { return _registrationPassword; }
            set
            {
                _registrationPassword = value;
                RaisePropertyChanged(() => RegistrationPassword);
                // The only rule is a minimum length taken from ChangePasswordViewModel. Null is
                // invalid, and whitespace counts toward the length.
                IsRegistrationPasswordValid = _registrationPassword != null && _registrationPassword.Length >= ChangePasswordViewModel.MinimumPasswordLength;
            }
        }

        public bool IsFirstNameValid
        {
            get { return _isFirstNameValid; }
            private set { _isFirstNameValid = value; RaisePropertyChanged(() => IsFirstNameValid); }
        }

        public bool IsLastNameValid
        {
            get { return _isLastNameValid; }
            private set { _isLastNameValid = value; RaisePropertyChanged(() => IsLastNameValid); }
        }

        public bool IsRegistrationPasswordValid
        {
            get { return _isRegistrationPasswordValid; }
            private set { _isRegistrationPasswordValid = value; RaisePropertyChanged(() => IsRegistrationPasswordValid); }
        }

        /// <summary>
        /// IsEmailValid is set before the first await, because the view reads it straight after
        /// running the command. IsBraneNoAccount is set before EmailExists, which the view reacts to.
        /// </summary>
        public ICommand CheckEmailCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    IsEmailValid = CheckEmail();
                    if (!IsEmailValid)
                        return;

                    // Checked after the format check, so a malformed e-mail never reaches the
                    // no-network message.
                    if (!IsNetworkAvailable)
                    {
                        Messenger.Publish(new NoNetworkErrorMessage(this));
                        return;
                    }

                    CheckingEmail = true;
                    NetworkActivity = true;
                    try
                    {
                        var response = await _authenticationService.CheckAccountAvailabilityAsync(Email);
                        // Cleared before EmailExists: the view locks the e-mail field when
                        // EmailExists changes, and clearing CheckingEmail after would unlock it.
                        CheckingEmail = false;
                        // A successful response with null Data is treated like a failure.
                        if (response.Success && response.Data != null)
                        {
                            IsBraneNoAccount = response.Data.IsBraneNoAccount;
                            EmailExists = response.Data.AccountExists;
                        }
                        else
                            PublishStandardErrorMessage();
                    }
                    catch (Exception e)
                    {
                        LogException(e);
                        PublishStandardErrorMessage();
                    }
                    // Cleared again here because the exception path skips the earlier clear.
                    CheckingEmail = false;
                    NetworkActivity = false;
                });
            }
        }

        public ICommand LoginCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    // A malformed e-mail and an empty password both surface as an invalid
                    // password, and no call is made.
                    if (!CheckEmail() || string.IsNullOrEmpty(Password))
                    {
                        PasswordInvalid = true;
                        return;
                    }

                    if (!IsNetworkAvailable)
                    {
                        Messenger.Publish(new NoNetworkErrorMessage(this));
                        return;
                    }

                    NetworkActivity = true;
                    try
                    {
                        var response = await _authenticationService.AuthenticateAsync(Email, Password);
                        // A service-level error shows the service's title with a fallback text and
                        // leaves PasswordInvalid unchanged.
                        if (!response.Success)
                            Messenger.Publish(new ErrorRaisedMessage(this, response.ErrorTitle, response.ErrorText ?? Strings.DefaultErrorMessageText));
                        else if (!response.Data.Authorized)
                        {
                            // Credentials the service rejected are recorded without the e-mail and
                            // shown as an invalid password.
                            Messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.User_Submitted_Invalid_Login_Credentials));
                            PasswordInvalid = true;
                        }
                        else
                        {
                            PasswordInvalid = false;
                            _analyticsService.SetUserIdentity(Email, IdentityContext.Login);
                            Messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.Login_Successful));
                            Messenger.Publish(new SuccessfullyLoggedInMessage(this));
                            ClearStackAndShowViewModel<TabbedHomeViewModel>();
                        }
                    }
                    catch (Exception e)
                    {
                        LogException(e);
                        PublishStandardErrorMessage();
                    }
                    // Reached on every path after the network check, including an exception.
                    NetworkActivity = false;
                });
            }
        }

        /// <summary>
        /// The view checks the names and password before running this; they are checked again here
        /// so nothing is sent that the service would refuse. SuccessfullySignedUpMessage waits for
        /// the new account's details, as log-in's message waits for its sign-in: its handler
        /// subscribes the account by its user id, which only the details bring.
        /// </summary>
        public ICommand RegisterAccount
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    if (!CheckEmail() || !IsFirstNameValid || !IsLastNameValid || !IsRegistrationPasswordValid)
                        return;

                    if (!IsNetworkAvailable)
                    {
                        Messenger.Publish(new NoNetworkErrorMessage(this));
                        return;
                    }

                    NetworkActivity = true;
                    // Tracked apart from accountKnown, so an exception from GetAccountAsync after
                    // the account was created is logged without undoing the sign-up. For example,
                    // a successful registration followed by a throwing account call gives
                    // registered true and accountKnown false. Analytics are then published and the
                    // home screen shown, but no SuccessfullySignedUpMessage is sent.
                    var registered = false;
                    var accountKnown = false;
                    try
                    {
                        var response = await _authenticationService.RegisterAccount(Email, RegistrationPassword, FirstName, LastName);
                        registered = response.Success;
                        if (!registered)
                            Messenger.Publish(new ErrorRaisedMessage(this, Strings.SignUpButtonTitle, response.ErrorText ?? Strings.DefaultErrorMessageText));
                        else
                        {
                            // Stores the account's user id on the local user.
                            var account = await _accountService.GetAccountAsync();
                            // A refused details call is logged, and registration still counts as
                            // done.
                            accountKnown = account.Success;
                            if (!accountKnown)
                                LogException(new Exception("Signed up, but the new account's details could not be read: " + account.ErrorText));
                        }
                    }
                    catch (Exception e)
                    {
                        LogException(e);
                        // The standard error is shown only when the registration call itself
                        // threw. A throw from the details call stays silent.
                        if (!registered)
                            PublishStandardErrorMessage();
                    }
                    NetworkActivity = false;

                    // Runs after NetworkActivity is cleared, for both a refused and a thrown
                    // registration.
                    if (!registered)
                    {
                        RegistrationFailed?.Invoke();
                        return;
                    }

                    // Identity and the sign-up event are published whether or not the account
                    // details were read.
                    _analyticsService.SetUserIdentity(Email, IdentityContext.Registration);
                    Messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.SignUp_Successful));
                    if (accountKnown)
                        Messenger.Publish(new SuccessfullySignedUpMessage(this));
                    ClearStackAndShowViewModel<TabbedHomeViewModel>();
                });
            }
        }

        /// <summary>
        /// The view shows an activity indicator before running this, so every path hides it.
        /// </summary>
        public ICommand ForgotPasswordCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    // A malformed e-mail just hides the indicator the view showed. No message
                    // explains why.
                    if (!CheckEmail())
                    {
                        HideActivityIndicator();
                        return;
                    }

                    // Recorded before the request, so the tap is counted even when sending the
                    // link fails.
                    Messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.Reset_Password_Tapped));
                    try
                    {
                        var response = await _authenticationService.SendResetPasswordLinkAsync(Email);
                        // Hidden before navigating or publishing the error, so the indicator never
                        // sits over the next screen or the error.
                        HideActivityIndicator();
                        if (response.Success)
                            ShowViewModel<ForgotPasswordViewModel>(new { email = Email });
                        else
                            Messenger.Publish(new ErrorRaisedMessage(this, response.ErrorTitle, response.ErrorText ?? Strings.DefaultErrorMessageText));
                    }
                    catch (Exception e)
                    {
                        HideActivityIndicator();
                        LogException(e);
                        PublishStandardErrorMessage();
                    }
                });
            }
        }

        /// <summary>
        /// Shared by all four commands. A null or empty e-mail fails before Regexes.Email is tried.
        /// </summary>
        private bool CheckEmail()
        {
            return !string.IsNullOrEmpty(Email) && Regexes.Email.IsMatch(Email);
        }
    }
}
