/*
 * Drives Facebook sign-in. ProceedToFacebookLogin records analytics and asks the Facebook service
 * to open login, passing HandleFacebookLoginResult as the callback. The callback checks the
 * Facebook result, fetches the user profile, and sends the email, access token and Facebook user
 * id to the authentication service. On success it sets the analytics identity, publishes login
 * messages and resets navigation to the tabbed home screen. Failures inside the callback go
 * through SendErrorMessages, which shows a contact-support error, records analytics and logs the
 * user out, while AuthenticatingWithFacebook serves as the busy flag across these steps.
 */
using VELDAZA.Mobile.Core.Extensions;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Messages.UI;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using System;

namespace VELDAZA.Mobile.Core.ViewModels
{
    public class LoginBaseViewModel : BaseViewModel, ILoginBaseViewModel
    {
        private MvxSubscriptionToken _facebookLoginToken;
        protected readonly IAnalyticsService _analyticsService;
        protected readonly IFacebookService _facebookService;
        protected readonly IAuthenticationService _authenticationService;
        /// <summary>
        /// Holds the same messenger that is passed to the base class; only the command's catch
        /// block publishes through this field.
        /// </summary>
        protected readonly IMvxMessenger _messanger;

        public LoginBaseViewModel(IMvxMessenger messenger,
                                    IUserService userService,
                                    INetworkReachabilityService networkReachabilityService,
                                    IAnalyticsService analyticsService,
                                    IFacebookService facebookService,
                                    IAuthenticationService authenticationService)

            : base(messenger, userService, networkReachabilityService)
        {
		    _facebookService = facebookService;
            _analyticsService = analyticsService;
            _authenticationService = authenticationService;
            _messanger = messenger;
        }

        public IFacebookService FacebookService { get { return _facebookService; } }

        private bool _authenticatingWithFacebook;
        /// <summary>
        /// Set to true when the login callback starts and cleared on each path through the profile
        /// callback and the error handling, so views can show progress meanwhile.
        /// </summary>
        public bool AuthenticatingWithFacebook
        {
            get
            {
                return _authenticatingWithFacebook;
            }
            set
            {
                _authenticatingWithFacebook = value;
                        RaisePropertyChanged(() => AuthenticatingWithFacebook);
            }
        }

        private MvxCommand<bool> _proceedToFacebookLogin;
        public MvxCommand<bool> ProceedToFacebookLogin
        {
            get
            {
                // The command is built on first read and cached, so bindings always get the same
                // instance. Its bool argument only chooses which analytics event is recorded: the
                // one for the Facebook app or the one for the browser.
                _proceedToFacebookLogin = _proceedToFacebookLogin ?? new MvxCommand<bool>(async (canOpenFBApp) =>
                {
                    Messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.Facebook_Login_Tapped));

                    if (canOpenFBApp)
                        Messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.Facebook_Opened_For_Facebook_Login));
                    else
                        Messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.Safari_Opened_For_Facebook_Login));

                    try
                    {
                        // The login outcome is not returned here; HandleFacebookLoginResult is
                        // handed to the service and reads the outcome itself through
                        // CheckFacebookLoginResult.
                        await _facebookService.OpenFacebookLoginAsync(HandleFacebookLoginResult);
                    }
                    catch(Exception e)
                    {
                        // If opening login throws, the exception is logged, a generic error
                        // message is published and the Facebook session is logged out.
                        LogException(e);
                        _messanger.Publish(new ErrorRaisedMessage(this));
                        this._facebookService.Logout();
                    }
                });

                return _proceedToFacebookLogin;
            }
        }

        /// <summary>
        /// Runs as the Facebook service's login callback and receives no arguments, so the result
        /// has to be fetched from the service.
        /// </summary>
        private void HandleFacebookLoginResult()
        {
            _facebookLoginToken = null;
            AuthenticatingWithFacebook = true;
            var facebookLoginResult = _facebookService.CheckFacebookLoginResult();
            if (facebookLoginResult.Success)
            {
                try
                {
                    _facebookService.GetUserProfile(async (profile) =>
                    {
                        // auth stays null unless the service call runs, so a missing profile,
                        // email or user id falls through to the failure branch below.
                        var auth = default(VELDAZA.Mobile.Core.Models.Responses.ServiceResponse<VELDAZA.Mobile.Core.Models.Responses.LoginWithFacebookResponse>);
                        var email = "";
                        var facebookUserId = "";

                        try
                        {
                            if (profile != null)
                            {
                                email = profile.Email;
                                facebookUserId = profile.UserId;
                            }

                            // The authentication service is called only when both email and
                            // Facebook user id are non-empty; for example, a profile with an empty
                            // Email skips the call and leaves auth null. Because of
                            // ConfigureAwait(false), the code after the call may continue on a
                            // thread-pool thread.
                            if (!email.IsNullOrEmpty() && !facebookUserId.IsNullOrEmpty())
                                auth = await _authenticationService.LoginWithFacebookAsync(email, facebookLoginResult.AccessToken, facebookUserId).ConfigureAwait(false);
                        }
                        catch (Exception ex)
                        {
                            // An exception from the authentication service ends the callback here.
                            // The flag is reset directly and again inside SendErrorMessages.
                            this.SendErrorMessages(ex, email);
                            AuthenticatingWithFacebook = false;
                            return;
                        }

                        AuthenticatingWithFacebook = false;

                        // The checks below run in order and pick the most specific message:
                        // missing profile, no linked account (ErrorText equal to "Not Found" in
                        // any case), missing email permission, then missing user id. Anything else
                        // becomes a generic failure that carries the auth details in the
                        // exception's Data.
                        if (auth == null || false == auth.Success)
                        {
                            if (profile == null)
                            {
                                var ex = new Exception("Unable to parse Facebook user profile");
                                this.SendErrorMessages(ex, email);
                                return;
                            }

                            // auth can still be null here when the service was never called, hence
                            // the null-conditional access.
                            if (auth?.ErrorText != null && auth.ErrorText.Equals("Not Found", StringComparison.OrdinalIgnoreCase))
                            {
                                var ex = new Exception("Facebook user not found on VELDAZA");
                                this.SendErrorMessages(ex, email, title: "Facebook login error", message: "Sorry! We could not find an account on BraneNo linked to your Facebook acount");
                                return;
                            }

                            // profile is non-null from here on, because the null case returned
                            // above.
                            if (string.IsNullOrWhiteSpace(profile.Email))
                            {
                                var ex = new Exception("Unable to parse email for Facebook user: permission denied");
                                this.SendErrorMessages(ex, email, title: "Facebook login error", message: "We need permission to get your email address from Facebook.");
                                return;
                            }

                            if (string.IsNullOrWhiteSpace(profile.UserId))
                            {
                                var ex = new Exception("Unable to parse UserId from Facebook access token");
                                ex.Data.Add("fb_email", email ?? "unknown");
                                this.SendErrorMessages(ex, email);
                                return;
                            }

                            // Reached when the profile had both email and user id but the service
                            // returned null or Success false. For example, an ErrorText of "Server
                            // Error" ends up here.
                            var errorDetails = new Exception("Login with Facebook failed. Authentication service failed");
                            errorDetails.Data.Add("fb_email", email ?? "unknown");
                            errorDetails.Data.Add("auth.Success", auth?.Success ?? false);
                            errorDetails.Data.Add("auth.ErrorTitle", auth?.ErrorTitle ?? "unknown");
                            errorDetails.Data.Add("auth.ErrorText", auth?.ErrorText ?? "unknown");
                            this.SendErrorMessages(errorDetails, email);
                            return;
                        }

                        MvvmCross.Platform.Mvx.Trace("Successfully logged into facebook");

                        // The analytics identity is the Facebook email, and the Facebook user id
                        // is added alongside it as a common property.
                        _analyticsService.SetUserIdentity(email, IdentityContext.Login);
                        _analyticsService.AddCommonProperty("fbUserId", facebookUserId, true);
                            
                        var fbLogin = new AnalyticsEventMessage(this, AnalyticsEvent.Facebook_Login_Succeeded);
                        fbLogin.EventProperties.Add("social_email", email);
                        Messenger.Publish(fbLogin);

                        // The device-token and logged-in messages go out before the navigation
                        // stack is cleared and the tabbed home view model is shown.
                        Messenger.Publish(new UpdateDeviceTokenAndSubscriptionsMessage(this));
                        Messenger.Publish(new SuccessfullyLoggedInMessage(this));

                        this.ClearStackAndShowViewModel<TabbedHomeViewModel>();

                        return;
                    });
                }
                catch (Exception e)
                {
                    // Covers exceptions thrown while starting the profile request; the failure is
                    // reported with an empty email because no profile is available.
                    this.SendErrorMessages(e, "");
                    AuthenticatingWithFacebook = false;
                }
            }
            else
            {
                // A failed Facebook result is reported with its ErrorDescription as the exception
                // message and an empty email.
                this.SendErrorMessages(new Exception(facebookLoginResult.ErrorDescription), "");
                AuthenticatingWithFacebook = false;
            }
        }

        /// <summary>
        /// Shows a two-button error whose support action opens ContactUsViewModel with the email
        /// pre-filled. It then records a failure analytics event containing the full exception
        /// text, publishes the exception for error reporting, logs the user out and finally clears
        /// the busy flag.
        /// </summary>
        private async void SendErrorMessages(Exception ex, string email, string title = null, string message = null)
        {
            // Only message decides which variant is used: with no message the default texts
            // appear, and any title passed without a message is ignored.
            if (message.IsNullOrEmpty())
                Messenger.Publish(new ErrorRaisedWithActionMessage(this, Strings.Support_SendRequest, Strings.Close,
                (() =>
                {
                    ShowViewModel<ContactUsViewModel>(new { email = email });

                })));
            else
                Messenger.Publish(new ErrorRaisedWithActionMessage(this, title, message, Strings.Support_SendRequest, Strings.Close,
                (() =>
                {
                    ShowViewModel<ContactUsViewModel>(new { email = email });

                })));

            var fbLoginFailed = new AnalyticsEventMessage(this, AnalyticsEvent.Facebook_Login_Failed);
            fbLoginFailed.EventProperties.Add("fb-email", email);
            fbLoginFailed.EventProperties.Add("exception", ex.ToString());
            Messenger.Publish(fbLoginFailed);

            Messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));

            // Logout is awaited before the flag is cleared, so the busy state lasts until logout
            // finishes.
            await _authenticationService.LogOutCurrentUserAsync();
            AuthenticatingWithFacebook = false;
        }
    }
}
