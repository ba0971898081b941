/*
 * Drives the feed card that links the signed-in account to Facebook. ConnectToFacebookCommand
 * opens the Facebook login, and its callback hides the prompt, shows a busy indicator, reads the
 * login result, fetches the account id and asks the account service to link the access token.
 * Outcomes go out as messenger messages (analytics, standard error, show, hide or dismiss prompt),
 * not as return values. DismissConnectToFacebookCommand stores a dismissal time on the user and
 * dismisses the prompt. The settings-only base constructor leaves the base Activity null.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Messages.UI;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;
using VELDAZA.Mobile.Core.ViewModels.Tabs;

namespace VELDAZA.Mobile.Core.ViewModels.Feed
{
    public class ConnectWithFacebookViewModel : ActivityViewModel, IConnectWithFacebookViewModel
    {
        /// <summary>
        /// This is separate from the base Messenger, which the settings-only base constructor
        /// leaves null, and every publish in this class goes through this field.
        /// </summary>
        private readonly IMvxMessenger _messenger;
        private readonly IUserInteraction _userInteraction;
        private readonly IAccountService _accountService;
        private readonly IFacebookService _facebookService;
        private readonly IUserService _userService;
        
        private bool _isLoadingConnectingWithFacebook;

        public ConnectWithFacebookViewModel
            (IMvxMessenger messenger, 
            IEnvironmentConfigurationSettings configurationSettings,
            IUserInteraction userInteraction,
            IAccountService accountService,
            IFacebookService facebookService,
            IUserService userService) : base(configurationSettings)
        {
            _messenger = messenger;
            _userInteraction = userInteraction;
            _accountService = accountService;
            _facebookService = facebookService;
            _userService = userService;
        }

        /// <summary>
        /// There are two catch layers. The outer one covers opening the login and the inner one
        /// covers HandleFacebookLogin, which runs inside the callback given to the service. Both
        /// log, raise the standard error and log out of Facebook.
        /// </summary>
        private async Task OpenFacebookLogin()
        {
            try
            {
                await _facebookService.OpenFacebookLoginAsync(async () =>
                {
                    try
                    {
                        await HandleFacebookLogin();
                    }
                    catch (Exception ex)
                    {
                        LogException(ex);
                        PublishStandardErrorMessage();
                        _facebookService.Logout();
                    }
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                PublishStandardErrorMessage();
                _facebookService.Logout();
            }
        }

        private async Task HandleFacebookLogin()
        {
            // Keeps its default value when the account call returns no data, and the Guid.Empty
            // check below treats that as failure.
            Guid userId = new Guid();
            var tokenSource = new CancellationTokenSource();
            // The indicator is bound to this token, and every exit path cancels it: the early
            // returns before returning, the other paths at the end of the method.
            _userInteraction.ActivityIndicator(tokenSource.Token, "Connecting with\n Facebook...");

            // The prompt is hidden before the outcome is known. Each failure path republishes
            // ShowConnectWithFacebookPromptMessage, and success publishes the dismiss message.
            _messenger.Publish(new HideConnectWithFacebookPromptMessage(this));

            var fbLoginResult = _facebookService.CheckFacebookLoginResult();

            // A failed or tokenless login only reaches the final cancel below.
            if (fbLoginResult.Success && !string.IsNullOrEmpty(fbLoginResult.AccessToken))
            {
                try
                {
                    var user = await _accountService.GetAccountAsync();

                    if (user?.Data != null)
                    {
                        userId = user.Data.UserId;
                    }

                    if (userId.Equals(Guid.Empty))
                    {
                        tokenSource.Cancel();
                        _messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.FaceBook_Connect_Failed));
                        PublishStandardErrorMessage();
                        _messenger.Publish(new ShowConnectWithFacebookPromptMessage(this));
						return;
                    }

                    var result = await _accountService.ConnectWithFacebookAsync(userId, fbLoginResult.AccessToken);

                    if (result == null || !result.Success)
                    {
						tokenSource.Cancel();
                        // A case-insensitive match on the error text separates an account already
                        // linked elsewhere, which gets an alert and a Facebook logout, from other
                        // failures, which are reported with the result's fields.
                        if (result != null && result.ErrorText.ToLowerInvariant().Contains("has already been linked"))
                        {
                            _userInteraction.Alert("This Facebook account is linked to a different BraneNo account.", "Please check and try again", "Try again");
                            _facebookService.Logout();
                        }
                        else
                        {
                            var errorDetails = new Exception("Connect to facebook failed, Account service failed");
                            // The result's fields go into the exception's Data, so the report
                            // carries them, with "unknown" used when result is null.
                            errorDetails.Data.Add("result.Success", result?.Success ?? false);
                            errorDetails.Data.Add("result.ErrorTitle", result?.ErrorTitle ?? "unknown");
                            errorDetails.Data.Add("result.ErrorText", result?.ErrorText ?? "unknown");
                            _messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, errorDetails));
                            PublishStandardErrorMessage();
                        }
                        _messenger.Publish(new ShowConnectWithFacebookPromptMessage(this));
                        _messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.FaceBook_Connect_Failed));
                        return;
                    }

                    _messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.FaceBook_Connect_Success));
                    _userInteraction.ShowSuccessullActivityCompleted("All sorted!");
                    _messenger.Publish(new DismissConnectWithFacebookPromptMessage(this));

                }
                catch (Exception ex)
                {
                    // An exception from either account call lands here and still falls through to
                    // the final cancel.
                    _messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.FaceBook_Connect_Failed));
                    PublishStandardErrorMessage();
                    _messenger.Publish(new ShowConnectWithFacebookPromptMessage(this));
                    LogException(ex);
                }
            }

			tokenSource.Cancel();
        }

        public ICommand ConnectToFacebookCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    try
                    {
                        await OpenFacebookLogin();                      
                    }
                    catch (Exception ex)
                    {
                        LogException(ex);
                        PublishStandardErrorMessage();
                    }
                });
            }
        }

        public ICommand DismissConnectToFacebookCommand
        {
            get
            {
                // The view supplies source, which is recorded on the dismissal event. The dismiss
                // message and the analytics event are published after the attempt to save the
                // dismissal time, whatever its outcome.
                return new MvxCommand<string>(source =>
                {
                    try
                    {
                        DismissConnectToFacebookPrompt();
                    }
                    catch (Exception ex)
                    {
                        _messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
                    }
                    _messenger.Publish(new DismissConnectWithFacebookPromptMessage(this));

                    var analytics = new AnalyticsEventMessage(this, AnalyticsEvent.Facebook_Connect_Prompt_Dismissed);
                    analytics.EventProperties.Add("source", source);
                    _messenger.Publish(analytics);
                });
            }
        }

        public bool IsLoadingConnectingWithFacebook
        {
            get
            {
                return _isLoadingConnectingWithFacebook;
            }
            set
            {
                // Raises a change notification on every set, even when the value has not changed.
                _isLoadingConnectingWithFacebook = value;
                RaisePropertyChanged(() => IsLoadingConnectingWithFacebook);
            }
        }     

        private void PublishStandardErrorMessage()
        {
            _messenger.Publish(new ErrorRaisedMessage(this));
        }

        private void LogException(Exception ex)
        {
            _messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
        }

        /// <summary>
        /// Writes the current UTC time to the stored user's settings as the prompt dismissal time,
        /// then saves the user.
        /// </summary>
        private async Task DismissConnectToFacebookPrompt()
        {
            var user = await _userService.GetCurrentUser();
            user.Settings.ConnectToFacebookPromptDismissalTime = DateTime.UtcNow;
            await _userService.SaveUser(user);
        }
    }
}
