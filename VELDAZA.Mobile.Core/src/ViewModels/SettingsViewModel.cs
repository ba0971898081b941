/*
 * Backs the settings screen. Labels come from localized strings or fixed text, and Version and
 * Account raise change notifications for bound views. Most commands publish an analytics message
 * and then navigate, call a service or raise an event for the view. Init must be awaited to fill
 * the screen: it sets the version, loads the account stored on the device, then refreshes it from
 * the server when the network is reachable. A bound view can therefore show the stored account
 * first and the server copy after. The edit and notification screens are opened with a bundle
 * carrying a modal-navigation key.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Models.Responses;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;
using VELDAZA.Mobile.Core.Messages.UI;
using VELDAZA.Mobile.Core.Models;

namespace VELDAZA.Mobile.Core.ViewModels
{
    public class SettingsViewModel : BaseViewModel, ISettingsViewModel
    {
        
        private readonly IRateAppService _rateAppService;
        private readonly IAppInfoService _appInfoService;
        private readonly IAuthenticationService _authenticationService;
        private readonly IAccountService _accountService;
        private IUserInteraction _userInteraction;
        private readonly IFacebookService _facebookService;
        private string _version;
        private Models.Account _account;

        public event EventHandler<string> SendRequestFinished;
        /// <summary>
        /// Raised by ShowHelpCenterCommand so the platform view can open the help centre itself.
        /// With no subscriber, the tap only records analytics.
        /// </summary>
        public event EventHandler ShowHelpCenterFinished;

        public SettingsViewModel(IMvxMessenger messenger,
            IUserService userService,
            INetworkReachabilityService networkReachabilityService,
            IAuthenticationService authenticationService,
            IRateAppService rateAppService,
            IAppInfoService versionInfoService,
            IAccountService accountService,
            IUserInteraction userInteraction,
            IFacebookService facebookService)
            : base(messenger, userService, networkReachabilityService)
        {
            _facebookService = facebookService;
            _userInteraction = userInteraction;
            _accountService = accountService;
            _rateAppService = rateAppService;
            _appInfoService = versionInfoService;
            _authenticationService = authenticationService;
        }

        /// <summary>
        /// Set by Init from the app info service's full version string.
        /// </summary>
        public string Version
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
                RaisePropertyChanged(() => Version);
            }
        }

        /// <summary>
        /// Fixed English text, as is DonationNotifications, unlike most labels here, which come
        /// from localized Strings.
        /// </summary>
        public string Notifications
        {
            get { return "Notifications"; }
        }

        public string About
        {
            get { return Strings.Settings_About; }
        }

        public string Support
        {
            get { return Strings.Settings_Support; }
        }


        /// <summary>
        /// Init can set this twice, first from the device database and then from the server. The
        /// server copy replaces the stored one only when that request succeeds.
        /// </summary>
        public Models.Account Account
        {
            get
            {
                return _account;
            }
            set
            {
                _account = value;
                RaisePropertyChanged(() => Account);
            }
        }

        public string EditProfile
        {
            get { return Strings.Settings_EditProfile; }
        }

        public string EditDetails
        {
            get { return Strings.Settings_EditDetails; }
        }

        public string DonationNotifications
        {
            get { return "Donations"; }
        }

        public string TermsConditions
        {
            get { return Strings.Settings_TermsOfService; }
        }

        public string PrivacyPolicy
        {
            get { return Strings.Settings_PrivacyPolicy; }
        }

        public string RateApp
        {
            get { return Strings.Settings_RateApp; }
        }

        public string InviteFriends
        {
            get { return Strings.Settings_InviteFriends; }
        }



        public string ShowHelpCenter
        {
            get { return Strings.Support_ShowHelpCenter; }
        }

        public string Settings
        {
            get { return Strings.Settings; }
        }


        public ICommand DismissSettingsCommand
        {
            get
            {
                // Like every command here, a new instance is built on each read of the property.
                // This one records the dismissal and then closes this view model.
                return new MvxCommand(() =>
                {
                    Messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.Settings_Dismissed));
                    Close(this);
                });
            }
        }

        public string Logout
        {
            get { return Strings.Settings_Logout; }
        }

        public ICommand RateAppCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    Messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.Rate_App_Tapped));
                    _rateAppService.RedirectToRateApp();
                });
            }
        }

        public ICommand ShowTermsAndConditionsCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    var analyticsEventMessage = new AnalyticsEventMessage(this, AnalyticsEvent.Show_Terms_Tapped);
                    // The source property marks the tap as coming from settings; the privacy
                    // policy command tags its event the same way.
                    analyticsEventMessage.EventProperties.Add("source", "settings");

                    Messenger.Publish(analyticsEventMessage);
                    // The address comes from the app info service and reaches the in-app web view
                    // model as its url parameter.
                    ShowViewModel<JGWebViewModel>(new
                    {
                        url = _appInfoService.GetTermsOfServiceUrl()
                    });
                });
            }
        }

        public ICommand ShowPrivacyPolicyCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    var analyticsEventMessage = new AnalyticsEventMessage(this, AnalyticsEvent.Show_Privacy_Policy_Tapped);
                    analyticsEventMessage.EventProperties.Add("source", "settings");

                    Messenger.Publish(analyticsEventMessage);
                    ShowViewModel<JGWebViewModel>(new
                    {
                        url = _appInfoService.GetPrivacyPolicyUrl()
                    });
                   
                });
            }
        }

        public ICommand LogoutCommand
        {
            get
            {
                // The lambda is async, so the command returns at the first await and the rest of
                // the logout runs afterwards.
                return new MvxCommand(async () =>
                {
                    Messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.Logout_Confirmed));

                    try
                    {
                        ShowActivityIndicator("Logging out...");
                        // The flag is set before the logout call starts and is not cleared here,
                        // even when the call throws.
                        _authenticationService.UserIsLoggingOut = true;
                        await _authenticationService.LogOutCurrentUserAsync();
                    }
                    catch (Exception ex)
                    {
                        // Failures are only logged, not shown to the user, and the flow still
                        // continues to the start screen.
                        LogException(ex);
                    }
                    finally
                    {
                        // The activity indicator is hidden whether logout succeeded or threw.
                        HideActivityIndicator();
                    }

                    // Runs after the finally block in every case, clearing the navigation stack
                    // and showing the onboarding start view model.
                    ClearStackAndShowViewModel<Onboarding.GetStartedViewModel>();
                });
            }
        }

        public ICommand ShowHelpCenterCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    Messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.Show_Help_center_Tapped));
                    if (ShowHelpCenterFinished != null)
                        ShowHelpCenterFinished(this, System.EventArgs.Empty);
                });
            }
        }

        public ICommand InviteFriendsCommand
        {
            get
            {
                return new MvxCommand(() =>
                    {
                        Messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.Invite_Friends_Tapped));
                        // The callback reports the outcome. Success and cancellation each get
                        // their own analytics event, and any other result type counts as failure,
                        // with its error description attached.
                        _facebookService.SendAppInvite(result =>
                            {
                                if(result.Type == FacebookAppInviteResult.FacebookAppInviteResultType.Success)
                                    Messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.Invite_Friends_Succeeded));
                                else if(result.Type == FacebookAppInviteResult.FacebookAppInviteResultType.Cancelled)
                                    Messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.Invite_Friends_Cancelled));
                                else
                                {
                                    var analyticsEvent = new AnalyticsEventMessage(this, AnalyticsEvent.Invite_Friends_Failed);
                                    analyticsEvent.EventProperties.Add("error", result.ErrorDescription);
                                    Messenger.Publish(analyticsEvent);
                                }
                            });
                    });
            }
        }

        public ICommand ShowEditProfileCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // The bundle carries the key with an empty value, so only the key's presence
                    // is set. The same bundle is built for the edit details and notifications
                    // screens.
                    var modalBundle = new MvxBundle(new Dictionary<string, string>()
						{
							{ "PUSH_ONTO_MODAL_NAV", string.Empty }
						});
                    // No parameter object is passed; the bundle is the only data the edit screen
                    // receives.
                    ShowViewModel<Settings.EditProfileViewModel>(null, modalBundle);
                });
            }
        }

        public ICommand ShowEditDetailsCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    var modalBundle = new MvxBundle(new Dictionary<string, string>()
						{
							{ "PUSH_ONTO_MODAL_NAV", string.Empty }
						});
                    ShowViewModel<Settings.EditDetailsViewModel>(null, modalBundle);
                });
            }
        }

        public ICommand ShowNotificationsCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    var modalBundle = new MvxBundle(new Dictionary<string, string>()
						{
							{ "PUSH_ONTO_MODAL_NAV", string.Empty }
						});
                    ShowViewModel<Settings.NotificationsViewModel>(null, modalBundle);
                });
            }
        }

        public async Task Init()
        {
            // Version is set before any await, so it appears even if both account loads fail.
            Version = _appInfoService.GetFullVersionString();

            try
            {
                // A null result leaves Account unchanged. A thrown exception is reported through
                // the messenger and does not stop the server refresh that follows.
                var accountResponse = await _accountService.GetAccountFromDBAsync();

                if (accountResponse != null)
                {
                    Account = accountResponse;
                }
            }
            catch (Exception ex)
            {
                Messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
            }

            // Awaited last, so Init completes only after the server attempt, whatever happened
            // with the stored account.
            await GetAccountFromAPI();
        }

        private async Task GetAccountFromAPI()
        {
            ServiceResponse<Account> accountServiceResponse = null;

            // With no network, nothing is requested and no error is raised; any stored account
            // stays.
            if (IsNetworkAvailable)
            {
                try
                {
                    accountServiceResponse = await _accountService.GetAccountAsync();
                }
                catch (Exception ex)
                {
                    Messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
                }

                // Only a non-null response that reports Success and has Data replaces Account. A
                // thrown exception leaves the response null, so it also takes the error branch,
                // which publishes ErrorRaisedMessage while any stored account stays in place.
                if (accountServiceResponse != null && accountServiceResponse.Data != null && accountServiceResponse.Success)
                {
                    Account = accountServiceResponse.Data;
                }
                else
                {
                    Messenger.Publish(new ErrorRaisedMessage(this));
                }
            }
        }
    }
}
