/*
 * Backs a web donation screen. Init stores the donation and dismissal URLs and copies the login
 * endpoints, auth cookie name and Facebook OAuth URL from environment configuration into
 * properties. AuthenticateWithFacebook opens Facebook login with HandleFacebookLoginResult as the
 * callback, which fetches the profile and raises FacebookAuthCompleted with the access token,
 * email and user id. When an exception is caught, it raises the event with Success false instead.
 * GetSecurityToken returns the token service's current token.
 */
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using System;
using System.Windows.Input;

namespace VELDAZA.Mobile.Core.ViewModels
{
    public class WebDonationViewModel : BaseViewModel, IWebDonationViewModel
    {
        private readonly IFacebookService facebookService;
        private readonly ITokenService tokenService;
        private readonly IEnvironmentConfigurationSettings config;
        private MvxSubscriptionToken facebookAuthMessageToken;

        /// <summary>
        /// Payload of FacebookAuthCompleted. On failure only Success is set, so Token, UserId and
        /// Email stay null.
        /// </summary>
        public class FacebookAuthCompletedEventArgs : EventArgs
        {
            public bool Success { get; set; }
            public string Token { get; set; }
            public string UserId { get; set; }
            public string Email { get; set; }
        }

        private string donationUrl;
        public event EventHandler<FacebookAuthCompletedEventArgs> FacebookAuthCompleted;

        public WebDonationViewModel(
            IMvxMessenger messenger
            ,IUserService userService
            ,INetworkReachabilityService networkReachabilityService
            ,IFacebookService facebookService
            ,ITokenService tokenService
            ,IEnvironmentConfigurationSettings config) : base(messenger, userService, networkReachabilityService)
        {
            this.facebookService = facebookService;
            this.tokenService = tokenService;
            this.config = config;
        }

        public string DonationUrl
        {
            get
            {
                return donationUrl;
            }

            set
            {
                donationUrl = value;
                RaisePropertyChanged(() => DonationUrl);
            }
        }

        public string DismissalUrl { get; set; }

        /// <summary>
        /// These configuration-backed properties can only be set by Init, so they read as null
        /// until Init has run.
        /// </summary>
        public string FacebookLoginEndpoint { get; private set; }

        public string EmailLoginEndpoint { get; private set; }

        public string AuthCookieName { get; private set; }

        public string AuthCookieDomain { get { return ".braneno.com"; } }

        public string FacebookOAuthUrl { get; private set; }

        public ICommand DismissCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    this.Close(this);
                });
            }
        }

        public ICommand AuthenticateWithFacebook
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // Uses the non-awaited login call; the outcome is picked up later when the
                    // service invokes the callback.
                    this.facebookService.OpenFacebookLogin(this.HandleFacebookLoginResult);
                });
            }
        }

        public void Init(string donationUrl, 
            string dismissalUrl)
        {
            this.DonationUrl = donationUrl;
            this.DismissalUrl = dismissalUrl;
            this.FacebookLoginEndpoint = this.config.JGWebFacebookLoginEndpoint;
            this.EmailLoginEndpoint = this.config.JGWebEmailLoginEndpoint;
            this.AuthCookieName = this.config.JGWebAuthCookieName;
            this.FacebookOAuthUrl = this.config.FacebookOAuthUrl;
        }

        /// <summary>
        /// Exceptions from the result check or from starting the profile request are logged and
        /// reported to listeners as a failure. A Facebook result whose Success is not true raises
        /// no event at all.
        /// </summary>
        private void HandleFacebookLoginResult()
        {
            try
            {
                var facebookResult = facebookService.CheckFacebookLoginResult();

                if (facebookResult.Success == true)
                {
                    this.facebookService.GetUserProfile(
                        (profile) =>
                        {
                            var email = profile.Email;
                            var userId = profile.UserId;

                            // The event is raised only if a handler is subscribed at the moment
                            // the profile arrives.
                            if (this.FacebookAuthCompleted != null)
                            {
                                var args = new FacebookAuthCompletedEventArgs
                                {
                                    Success = true,
                                    Token = facebookResult.AccessToken,
                                    Email = email,
                                    UserId = userId
                                };
                                this.FacebookAuthCompleted(this, args);
                            }
                        });
                }
            }
            catch(Exception e)
            {
                LogException(e);

                if (this.FacebookAuthCompleted != null)
                {
                    this.FacebookAuthCompleted(this, new FacebookAuthCompletedEventArgs { Success = false });
                }
            }
        }

        /// <summary>
        /// Returns whatever token the token service currently holds; this method does nothing to
        /// refresh it.
        /// </summary>
        public SecurityToken GetSecurityToken()
        {
            return this.tokenService.GetToken();
        }
    }
}
