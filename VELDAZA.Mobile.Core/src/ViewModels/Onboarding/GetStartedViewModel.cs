/*
 * Holds the actions on the screen shown before sign-in. Each command first publishes an analytics
 * event through the inherited Messenger and then navigates. The targets are LoginViewModel with
 * the onboarding flag, or JGWebViewModel showing the terms or privacy URL from the app info
 * service. The login, analytics and Facebook services are only passed on to LoginBaseViewModel.
 */
using System.Collections.Generic;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Core.ViewModels.Onboarding
{
    public class GetStartedViewModel : LoginBaseViewModel, IGetStartedViewModel
    {
        private readonly IAppInfoService _appInfoService;

        public GetStartedViewModel(IMvxMessenger messenger, IUserService userService, INetworkReachabilityService networkReachabilityService, IAnalyticsService analyticsService, IFacebookService facebookService, IAuthenticationService authenticationService, IAppInfoService appInfoService) : base(messenger, userService, networkReachabilityService, analyticsService, facebookService, authenticationService)
        {
            _appInfoService = appInfoService;
        }

        public ICommand GoToLoginCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    Messenger.Publish(new AnalyticsEventMessage(this,AnalyticsEvent.Login_Tapped));
                    // The flag is sent as the string "true" in a string dictionary, so the login
                    // screen receives text, not a bool.
                    var parameters = new Dictionary<string, string>
                    {
                        { "isOnboarding", "true" },
                    };

                    ShowViewModel<LoginViewModel>(parameters);
                });
            }
        }      

        public ICommand ShowTermsAndConditionsCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    var analyticsEventMessage = new AnalyticsEventMessage(this,AnalyticsEvent.Show_Terms_Tapped);
                    // Both link commands tag their event with source "login", whichever screen
                    // hosts them.
                    analyticsEventMessage.EventProperties.Add("source", "login");

                    Messenger.Publish(analyticsEventMessage);
                    // The URL is fetched from the app info service on every tap, not cached.
                    var termsOfServiceUrl = _appInfoService.GetTermsOfServiceUrl();
                    ShowViewModel<JGWebViewModel>(new { url = termsOfServiceUrl });
                });
            }
        }

        public ICommand ShowPrivacyPolicyCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    var analyticsEventMessage = new AnalyticsEventMessage(this,AnalyticsEvent.Show_Privacy_Policy_Tapped);
                    analyticsEventMessage.EventProperties.Add("source", "login");

                    Messenger.Publish(analyticsEventMessage);

                    ShowViewModel<JGWebViewModel>(new { url = _appInfoService.GetPrivacyPolicyUrl() });
                });
            }
        }     
    }
}
