/*
 * Sets up the core application: Initialize registers services with the MvvmCross container, names
 * the startup object, and then subscribes to the messenger messages that drive user-facing
 * feedback. Each UI handler resolves IUserInteraction only when its message arrives and forwards
 * the message's text to an alert, confirm dialog, toast, banner, activity indicator or network
 * indicator. The donation handler records analytics instead. The messenger is resolved in the
 * constructor, so it must already be registered when App is built.
 */
using System;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Messages.Api;
using VELDAZA.Mobile.Core.Messages.UI;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.DataAccess;
using VELDAZA.Mobile.Core.Services.Interfaces;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.IoC;
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core
{
    public class App : MvxApplication
    {

        /// <summary>
        /// The messenger drops a subscription once its token is garbage collected, so each token is
        /// kept in a field to keep its handler alive.
        /// </summary>
        private MvxSubscriptionToken _startApiCallToken;
        private MvxSubscriptionToken _endApiCallToken;
        private MvxSubscriptionToken _showErrorToken;
        private MvxSubscriptionToken _showErrorWithActionToken;
        private MvxSubscriptionToken _showMessageToken;
        private MvxSubscriptionToken _showBannerToken;
        private MvxSubscriptionToken _hideBannerToken;
        private MvxSubscriptionToken _donationMadeToken;
        private MvxSubscriptionToken _hideActivityIndicatorToken;
        private MvxSubscriptionToken _showActivityIndicatorToken;
        private readonly IMvxMessenger _messenger;
        /// <summary>
        /// This counts the API calls that have started but not yet ended. Because it is static, all
        /// App instances share it, and the network indicator hides only when it drops back to zero.
        /// </summary>
        private static int _callCounter;

        private void SubscribeToShowError()
        {
            // SubscribeOnMainThread delivers on the UI thread, which dialogs need; the plain
            // Subscribe calls below run on the publisher's thread.
            _showErrorToken = _messenger.SubscribeOnMainThread<ErrorRaisedMessage>(msg =>
            {
                IUserInteraction userInteraction = Mvx.Resolve<IUserInteraction>();
                userInteraction.Alert(msg.ErrorMessage, msg.Title, "OK");
            });
        }

        private void SubscribeToShowErrorWithAction()
        {
            _showErrorWithActionToken = _messenger.SubscribeOnMainThread<ErrorRaisedWithActionMessage>(msg =>
            {
                IUserInteraction userInteraction = Mvx.Resolve<IUserInteraction>();
                userInteraction.Confirm(msg.ErrorMessage, msg.Report, msg.Title, msg.OkLabel, msg.CancelLabel);
            });
        }

        private void SubscribeToShowMessage()
        {
            _showMessageToken = _messenger.SubscribeOnMainThread<ShowPopupMessage>(msg =>
            {
                IUserInteraction userInteraction = Mvx.Resolve<IUserInteraction>();
                userInteraction.Toast(msg.Message);
            });
        }

        private void SubscribeToDonationMade()
        {
            _donationMadeToken = _messenger.Subscribe<DonationMadeMessage>(msg =>
            {
                // Analytics failures are caught and republished as an exception message, so they
                // do not escape the handler.
                try
                {
                    IAnalyticsService analyticsService = Mvx.Resolve<IAnalyticsService>();
                    analyticsService.RecordDonationMade(msg.DonationId);
                }
                catch (Exception ex)
                {
                    _messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
                }
            });
        }

        private void SubscribeToHideBanner()
        {
            _hideBannerToken = _messenger.Subscribe<HideBanner>(msg =>
            {
                IUserInteraction userInteraction = Mvx.Resolve<IUserInteraction>();
                userInteraction.HideBanner();

            });
        }

        private void SubscribeToShowBanner()
        {
            _showBannerToken = _messenger.Subscribe<ShowBanner>(msg =>
            {
                IUserInteraction userInteraction = Mvx.Resolve<IUserInteraction>();
                userInteraction.ShowBanner(msg.Message);

            });
        }

        private void SubscribeToHideActivityIndicator()
        {
            _hideActivityIndicatorToken = _messenger.SubscribeOnMainThread<HideActivityIndicator>(msg =>
            {
                IUserInteraction userInteraction = Mvx.Resolve<IUserInteraction>();
                userInteraction.HideActivityIndicator();
            });
        }

        private void SubscribeToShowActivityIndicator()
        {
            _showActivityIndicatorToken = _messenger.SubscribeOnMainThread<ShowActivityIndicator>(msg =>
            {
                var userInteraction = Mvx.Resolve<IUserInteraction>();
                userInteraction.ShowActivityIndicator(msg.Message);
            });
        }

        private void SubscribeToEndApiCall()
        {
            _endApiCallToken = _messenger.Subscribe<HideNetworkActivityIndicatorMessage>(message =>
            {
                // Example: two start messages leave the counter at 2. The first end takes it to 1
                // and the indicator stays; the second takes it to 0 and hides it. An unmatched
                // extra end would reach -1 and is clamped back to 0.
                _callCounter--;
                if (_callCounter <= 0)
                {
                    _callCounter = 0;
                    IUserInteraction userInteraction = Mvx.Resolve<IUserInteraction>();
                    userInteraction.HideNetworkIndicator();
                }

            });
        }

        private void SubscribeToStartApiCall()
        {
            _startApiCallToken = _messenger.Subscribe<ShowNetworkActivityIndicatorMessage>(message =>
            {
                // Every start shows the indicator again, even if an earlier call already made it
                // visible.
                _callCounter++;
                IUserInteraction userInteraction = Mvx.Resolve<IUserInteraction>();
                userInteraction.ShowNetworkIndicator();
            });
        }

        private void Subscriptions()
        {
            SubscribeToStartApiCall();
            SubscribeToEndApiCall();
            SubscribeToShowBanner();
            SubscribeToHideBanner();
            SubscribeToShowError();
            SubscribeToShowMessage();
            SubscribeToShowErrorWithAction();
            SubscribeToShowActivityIndicator();
            SubscribeToHideActivityIndicator();
            SubscribeToDonationMade();
        }

        public override void Initialize()
        {
            // Registers every creatable type in this assembly whose name ends in Service against
            // each interface it implements, built lazily on first resolve.
            CreatableTypes()
                .EndingWith("Service")
                .AsInterfaces()
                .RegisterAsLazySingleton();

            // Types whose names do not end in Service are registered by hand here; each is built
            // when first resolved and then reused.
            Mvx.LazyConstructAndRegisterSingleton<IJGHttpClient, JGHttpClient>();
            Mvx.LazyConstructAndRegisterSingleton<IJGApiClient, JGApiClient>();
            Mvx.LazyConstructAndRegisterSingleton<IGetAddressApiClient, GetAddressApiClient>();
            Mvx.LazyConstructAndRegisterSingleton<IJGNavigator, JGNavigator>();
            Mvx.LazyConstructAndRegisterSingleton<IStorageRepository, StorageRepository>();

            Mvx.LazyConstructAndRegisterSingleton<IEnvironmentConfigurationSettings,
                AppStoreEnvironmentConfigurationSettings>();

            // Names the object whose Start runs at launch and picks the first screen.
            RegisterAppStart(new JGMobileAppStart());


            Subscriptions();
        }

        public App()
        {
            _messenger = Mvx.Resolve<IMvxMessenger>();
        }
    }
}
