/*
 * Holds the three password fields and enables saving once all of them have text. Saving checks, in
 * order, that the two new entries match, that the new password is long enough and that the network
 * is reachable; the first check that fails publishes its own message and stops. Only then is the
 * server called, with an activity indicator that is ended through a cancellation token whether the
 * call returns or throws. A positive answer closes the screen; any other answer is reported as a
 * wrong old password.
 */
using System;
using System.Threading;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Messages.UI;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Core.ViewModels.Settings
{
    /// <summary>
    /// Changes the password of the signed-in account. Save is enabled once all three fields hold
    /// text; the rules are checked when saving and each failure is told to the user.
    /// </summary>
    public class ChangePasswordViewModel : BaseViewModel, IChangePasswordViewModel
    {
        /// <summary>
        /// The minimum stated in Strings.Change_Password_Error_Incorrect_NewPassword; sign-up
        /// checks the same length.
        /// </summary>
        public const int MinimumPasswordLength = 6;

        /// <summary>
        /// Sends the old and new password to the server.
        /// </summary>
        readonly IAccountService _accountService;
        /// <summary>
        /// Shows the activity indicator while the change is saved.
        /// </summary>
        readonly IUserInteraction _userInteraction;

        string _oldPassword;
        string _newPassword;
        string _retypeNewPassword;

        public ChangePasswordViewModel(IMvxMessenger messenger,
                                       IUserService userService,
                                       INetworkReachabilityService networkReachabilityService,
                                       IAccountService accountService,
                                       IUserInteraction userInteraction)
            : base(messenger, userService, networkReachabilityService)
        {
            _accountService = accountService;
            _userInteraction = userInteraction;
        }

        public string Title { get { return Strings.Change_Password_Title; } }
        public string OldPasswordItemName { get { return Strings.Change_Password_Old_Password; } }
        public string NewPasswordItemName { get { return Strings.Change_Password_New_Password; } }
        public string RetypeNewPasswordItemName { get { return Strings.Change_Password_Retype_New_Password; } }

        /// <summary>
        /// Computed on each read rather than stored, so each password setter raises a change for it
        /// as well as for itself.
        /// </summary>
        public bool CanSaveChanges
        {
            get { return !string.IsNullOrEmpty(OldPassword) && !string.IsNullOrEmpty(NewPassword) && !string.IsNullOrEmpty(RetypeNewPassword); }
        }

        public string OldPassword
        {
            get { return _oldPassword; }
            set { _oldPassword = value; RaisePropertyChanged(() => OldPassword); RaisePropertyChanged(() => CanSaveChanges); }
        }

        public string NewPassword
        {
            get { return _newPassword; }
            set { _newPassword = value; RaisePropertyChanged(() => NewPassword); RaisePropertyChanged(() => CanSaveChanges); }
        }

        public string RetypeNewPassword
        {
            get { return _retypeNewPassword; }
            set { _retypeNewPassword = value; RaisePropertyChanged(() => RetypeNewPassword); RaisePropertyChanged(() => CanSaveChanges); }
        }

        /// <summary>
        /// Closes without saving; nothing typed is kept.
        /// </summary>
        public ICommand DismissChangePasswordCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    Messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.Change_Password_Dismissed));
                    Close(this);
                });
            }
        }

        public ICommand SaveChangesCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    // Checked again here because the command itself has no CanExecute and can run
                    // even when saving is disabled.
                    if (!CanSaveChanges)
                        return;

                    // Runs before the length check, so two short entries that differ show the
                    // mismatch message.
                    if (NewPassword != RetypeNewPassword)
                    {
                        Messenger.Publish(new ErrorRaisedMessage(this, Strings.Change_password_Error_Title, Strings.Change_Password_Error_Different_NewPasswords));
                        return;
                    }

                    // For example "abc12" has 5 characters, fewer than 6, and is refused; "abc123"
                    // passes.
                    if (NewPassword.Length < MinimumPasswordLength)
                    {
                        Messenger.Publish(new ErrorRaisedMessage(this, Strings.Change_password_Error_Title, Strings.Change_Password_Error_Incorrect_NewPassword));
                        return;
                    }

                    // The network is checked only after the local checks, so an offline user still
                    // sees validation messages.
                    if (!IsNetworkAvailable)
                    {
                        Messenger.Publish(new NoNetworkErrorMessage(this));
                        return;
                    }

                    // The indicator watches this token; cancelling it is how the indicator is
                    // ended.
                    var cancellationTokenSource = new CancellationTokenSource();
                    _userInteraction.ActivityIndicator(cancellationTokenSource.Token, Strings.Saving_Changes);
                    try
                    {
                        var response = await _accountService.ChangePasswordAsync(OldPassword, NewPassword);
                        // Cancelled as soon as the call returns, before the answer is examined, so
                        // the indicator is gone before any message or close.
                        cancellationTokenSource.Cancel();

                        // The server answers false, or refuses the call, when the old password is
                        // wrong.
                        if (response != null && response.Success && response.Data)
                        {
                            Messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.Change_Password_PasswordChanged));
                            // The confirmation is shown before the screen is closed.
                            ShowSuccessfullActivityCompleted();
                            Close(this);
                        }
                        else
                            Messenger.Publish(new ErrorRaisedMessage(this, Strings.Change_password_Error_Title, Strings.Change_Password_Error_Incorrect_OldPassword));
                    }
                    catch (Exception e)
                    {
                        // Ends the indicator on the exception path too; otherwise it would be left
                        // showing.
                        cancellationTokenSource.Cancel();
                        LogException(e);
                        // An exception shows the general error rather than the wrong-password
                        // message.
                        PublishStandardErrorMessage();
                    }
                });
            }
        }
    }
}
