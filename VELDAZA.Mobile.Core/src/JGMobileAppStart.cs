/*
 * Chooses the first screen at launch and can open a fundraising page for a signed-in user. Start
 * begins a currency fetch and checks the stored token through IsLoggedIn. It then either shows the
 * tabbed home screen and sets the analytics identity and diagnostic info, or shows the get-started
 * screen. ShowFundraisingPageIfLoggedIn uses the same check, logs an analytics event, then
 * dispatches a request for the page. Caught errors are reported by publishing an exception
 * message.
 */
using System;
using System.Collections.Generic;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;
using VELDAZA.Mobile.Core.ViewModels;
using VELDAZA.Mobile.Core.ViewModels.Onboarding;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Extensions;

namespace VELDAZA.Mobile.Core
{
    public class JGMobileAppStart : MvxNavigatingObject, IJGAppStart
    {
        public async void Start(object hints = null)
        {
            try
            {
                var currencyService = Mvx.Resolve<ICurrencyService>();
                // The returned task is not awaited, so the fetch runs alongside the rest of
                // startup.
                currencyService.GetCurrenciesAsync();
            }
            catch (Exception ex)
            {
                LogException(ex);
            }

            var startupHints = hints as Dictionary<string, object>;
            var messenger = Mvx.Resolve<IMvxMessenger>();

            bool loggedIn = IsLoggedIn(out string email);

            if (loggedIn)
            {


                // The home screen is shown before the analytics and user calls are awaited, so it
                // does not wait on them.
                ShowViewModel<TabbedHomeViewModel>();

                // A NullReferenceException from these calls is swallowed without being reported;
                // any other exception is logged.
                try
                {
                    IAnalyticsService analyticsService = Mvx.Resolve<IAnalyticsService>();

                    analyticsService.SetUserIdentity(email, IdentityContext.Login);
                    await analyticsService.SetUserPropertiesAsync();
                }
                catch (NullReferenceException)
                {
                }
                catch (Exception ex)
                {
                    LogException(ex);
                }

                var userService = Mvx.Resolve<IUserService>();
                var user = await userService.GetCurrentUser();
                // The ConsumerId is published for diagnostics only when a current user comes back.
                if (user != null)
                    messenger.Publish(new PopulateDiagnosticInfoMessage(this, user.ConsumerId));
            }
            else
            {
                ShowViewModel<GetStartedViewModel>();
            }


        }

        /// <summary>
        /// Returns true with the account email when the stored token has a non-empty password.
        /// Otherwise it returns true with the Facebook email when the Facebook credentials carry a
        /// non-empty access token. A missing token, or neither case, gives false and an empty
        /// email. The password login takes precedence when both are present.
        /// </summary>
        public bool IsLoggedIn(out string email)
        {
            var tokenService = Mvx.Resolve<ITokenService>();

            var securityToken = tokenService.GetToken();

            var returnValue = false;

            email = "";

            if (securityToken == null)
            {
                returnValue = false;
            }
            else if (!securityToken.Credentials.Password.IsNullOrEmpty())
            {
                email = securityToken.Credentials.Email;
                returnValue = true;
            }
            else
                if (securityToken.FacebookCredentials != null && !securityToken.FacebookCredentials.JGAccessToken.IsNullOrEmpty())
            {
                email = securityToken.FacebookCredentials.Email;
                returnValue = true;
            }
            return returnValue;
        }

        public void ShowFundraisingPageIfLoggedIn(string pageShortName, int donationId)
        {
            // Does nothing when no user is signed in, so no event is logged and no page opens.
            if (!IsLoggedIn(out string _))
                return;

            var analyticsEventMessage = new AnalyticsEventMessage(this, AnalyticsEvent.Fundraising_Page_Viewed);
            analyticsEventMessage.EventProperties.Add("source", "App start");
            analyticsEventMessage.EventProperties.Add("pageShortName", pageShortName);
            Mvx.Resolve<IMvxMessenger>().Publish(analyticsEventMessage);

            // Example: donationId 57 scrolls to the donations section, while 0 or any negative id
            // gives None.
            var scrollToSection = donationId > 0 ? FundraisingPageScrollToSection.Donations : FundraisingPageScrollToSection.None;
            var viewDispatcher = Mvx.Resolve<IMvxViewDispatcher>();
            var request = MvxViewModelRequestFactory.GetFundraisingRequest(pageShortName, scrollToSection,
                SelectedTab.Feed, LoaderOptions.Show, false);
            viewDispatcher.ShowViewModel(request);
        }

        private void LogException(Exception ex) => Mvx.Resolve<IMvxMessenger>()?.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
    }
}
