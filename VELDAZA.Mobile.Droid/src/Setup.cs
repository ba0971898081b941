/*
 * Bootstraps the MvvmCross Android app. The constructor starts the Facebook SDK, and CreateApp
 * supplies the core App. InitializeIoC, CreateViewPresenter and InitializeFirstChance register the
 * platform services, the app Context and the presenter in the container. InitializeLastChance then
 * subscribes to app-wide messages, hands the analytics providers to the analytics service and
 * publishes the launch event. The message handlers do push-notification subscription, user
 * analytics properties, exception reporting, memory checks and local search index updates, and
 * each one resolves what it needs from the container when it runs.
 */
using MvvmCross.Droid.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Binding.Bindings.Target.Construction;
using VELDAZA.Mobile.Core;
using MvvmCross.Platform;
using MvvmCross.Platform.Platform;
using MvvmCross.Binding;
using MvvmCross.Platform.IoC;
using System.Collections.Generic;

using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Droid.Services;
using MvvmCross.Droid.Views;
using VELDAZA.Mobile.Core.Messages;
using System.Resources;
using VELDAZA.Mobile.Core.Services.Interfaces;
using System;
using VELDAZA.Mobile.Droid.DataAccess;
using System.Threading.Tasks;
using Android.Util;
using VELDAZA.Mobile.Droid.Views;
using Android.Content;
using Newtonsoft.Json;
using Xamarin.Facebook;
using Android.Gms.Analytics;
using VELDAZA.Mobile.Core.AnalyticsProviders;
using System.Threading;
using SQLite.Net.Interop;
using SQLite.Net.Platform.XamarinAndroid;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Droid.Controls;
using VELDAZA.Mobile.Droid.Configuration;
using VELDAZA.Mobile.Core.ViewModels;
using VELDAZA.Mobile.Droid.Messages;
using MvvmCross.Platform.WeakSubscription;
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Droid
{
	public class Setup 
        : MvxAndroidSetup
	{
        /// <summary>
        /// The MvvmCross messenger holds subscriptions weakly by default, so these tokens are kept
        /// in fields to keep the five handlers subscribed for the life of Setup.
        /// </summary>
        private MvxSubscriptionToken _sendExceptionToken, _requestMemoryReleaseToken, _successfullLoginToken, _successfullSignUpToken, _updateLocalSearchIndexToken;

        public Setup(Context applicationContext) : base(applicationContext)
        {
            // Runs in the constructor, so the SDK is initialised with the application context
            // before any later setup stage.
            Xamarin.Facebook.FacebookSdk.SdkInitialize(applicationContext);
        }

		protected override MvvmCross.Core.ViewModels.IMvxApplication CreateApp()
		{ 
			return new Core.App();
		}

        protected override void InitializeIoC()
        {
            base.InitializeIoC();
            // Makes the application Context resolvable, so services can receive it through
            // constructor injection.
            Mvx.RegisterSingleton<Context>(ApplicationContext);
            Mvx.ConstructAndRegisterSingleton<IFragmentTypeLookup, FragmentTypeLookup>();
        }

		protected override IMvxTrace CreateDebugTrace()
		{
            return new MvvmCross.Droid.Platform.MvxDebugTrace();
		}

        protected override IMvxAndroidViewPresenter CreateViewPresenter()
        {
            // IocConstruct fills the presenter's constructor dependencies from the container. The
            // same instance is then registered, so code that resolves IMvxAndroidViewPresenter
            // gets the presenter the framework uses.
            var presenter = Mvx.IocConstruct<CustomDroidPresenter>();
            Mvx.RegisterSingleton<IMvxAndroidViewPresenter>(presenter);
            return presenter;
        }

	    protected override void InitializeFirstChance()
	    {
            base.InitializeFirstChance();
            // Registering here, in the first-chance stage, makes these bindings available to the
            // later setup stages that resolve them.
            CreateIoCBindings();
	    }

        protected override void InitializeLastChance()
        {
            base.InitializeLastChance();

            // Each of the five subscriptions stores its token in the matching field.
            var messenger = Mvx.Resolve<IMvxMessenger>();
            _sendExceptionToken = messenger.Subscribe<SendExceptionToRaygunAndXamarinInsightsMessage>(HandleSendExceptionToRaygunAndXamarinInsightsMessage);
            _requestMemoryReleaseToken = messenger.Subscribe<RequestMemoryReleaseMessage>(HandleRequestMemoryReleaseMessage);
            _successfullLoginToken = messenger.Subscribe<SuccessfullyLoggedInMessage>(HandleSuccessfullyLoggedInMessage);
            _successfullSignUpToken = messenger.Subscribe<SuccessfullySignedUpMessage>(HandleSuccessfullySignedUpMessage);
            _updateLocalSearchIndexToken = messenger.Subscribe<UpdateLocalSearchIndexMessage>(HandleUpdateLocalSearchIndexMessage);

            //Analytics init
            var environmentConfigurationSettings = Mvx.Resolve<IEnvironmentConfigurationSettings>();
            var platformConfigurationSettings = Mvx.Resolve<IAppPlatformConfigurationSettings>();

            var _analyticsService = Mvx.Resolve<IAnalyticsService>();
            // Building the provider resolves the lazily registered wrapper, which constructs it on
            // first use.
            var _miraTraProvider = new MiraTraProvider(Mvx.Resolve<IMiraTraSdkWrapper>());
            var _mixPanelProvider = new MixPanelProvider(platformConfigurationSettings, environmentConfigurationSettings);

            // Only the MixPanel provider needs an explicit Initialize with the application
            // context; the other providers take what they need through their constructors.
            _mixPanelProvider.Initialize(ApplicationContext);
			
            _analyticsService.Initialize(new List<IAnalyticsProvider>
            {
                new GoogleAnalyticsProvider(ApplicationContext, environmentConfigurationSettings),
                _mixPanelProvider,
                _miraTraProvider,
                new Services.RaygunAnalyticsProvider(platformConfigurationSettings),
            });

            // Published only after the providers have been handed to the analytics service.
            messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.AppLaunch));
        }

		private void CreateIoCBindings()
		{
            var facebookService = typeof(FacebookService).Assembly;
            // Scans the assembly that contains FacebookService. Every creatable type whose name
            // ends in "Service" is registered against each interface it implements, as a lazy
            // singleton that is built on first resolve.
            CreatableTypes(facebookService).EndingWith("Service").AsInterfaces().RegisterAsLazySingleton();

            // The factory overload of RegisterSingleton delays creating UserInteraction until it
            // is first resolved, and then keeps that one instance.
            Mvx.RegisterSingleton<IUserInteraction>(() => new UserInteraction());

            // RegisterType gives a new SerializationHelper on every resolve.
            Mvx.RegisterType<ISerializationHelper, SerializationHelper>();
            Mvx.LazyConstructAndRegisterSingleton<IMiraTraSdkWrapper, MiraTraApi>();
            // Unlike the lazy registrations around it, this constructs the SQLite platform object
            // straight away.
            Mvx.ConstructAndRegisterSingleton<ISQLite, SqLiteAndroid>();
            // Each resolve builds a new helper with the image service and messenger resolved at
            // that moment.
            Mvx.RegisterType<IJgImageHelper>(() => { 
                var imageService = Mvx.Resolve<IImageService>();
                var messenger = Mvx.Resolve<IMvxMessenger>();
                return new JgImageHelper(imageService, messenger); 
            });
            Mvx.LazyConstructAndRegisterSingleton<IPlatformWrapper, PlatformWrapper>();
            Mvx.LazyConstructAndRegisterSingleton<IAppPlatformConfigurationSettings, AndroidPlayStoreConfigurationSettings>();
		}

        private static void HandleSendExceptionToRaygunAndXamarinInsightsMessage(SendExceptionToRaygunAndXamarinInsightsMessage msg)
        {
            // The send is queued on the thread pool, so the thread that published the message does
            // not wait on it; Insights gets the report only when it has already been initialised.
            System.Threading.ThreadPool.QueueUserWorkItem((t) =>
            {
                Mindscape.Raygun4Net.RaygunClient.Current.Send(msg.Exception);

                if (Xamarin.Insights.IsInitialized)
                {
                    Xamarin.Insights.Report(msg.Exception, Xamarin.Insights.Severity.Warning);
                }
            });
        }

        private void HandleRequestMemoryReleaseMessage(RequestMemoryReleaseMessage message)
        {
            // TotalMemory is the Java runtime's current heap size, not its maximum. The float cast
            // avoids integer division: with a 64 MB heap and 2 MB free the ratio is 0.03125, which
            // is under 0.05, so a collection is forced.
            var maxMemory = Java.Lang.Runtime.GetRuntime().TotalMemory();
            var freeMemory = Java.Lang.Runtime.GetRuntime().FreeMemory();
            if (((float)freeMemory / maxMemory) < 0.05f)
            {
                System.GC.Collect();
            }
        }

        /// <summary>
        /// An async void handler running two independent steps. Each has its own try, so a failed
        /// push subscription does not stop the user properties from being set. A
        /// NullReferenceException is dropped quietly, and any other exception is republished for
        /// the exception reporting handler above.
        /// </summary>
        private async void HandleSuccessfullyLoggedInMessage(SuccessfullyLoggedInMessage message)
        {
            try
            {
                // ConfigureAwait(false) means the second step may continue off the calling thread.
                await Mvx.Resolve<IPushNotificationsService>().SubscribeToLoginNotificationCategory().ConfigureAwait(false);
            }
            catch (NullReferenceException)
            {
            }
            catch (Exception ex)
            {
                Mvx.Resolve<IMvxMessenger>().Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
            }

            try
            {
                await Mvx.Resolve<IAnalyticsService>().SetUserPropertiesAsync();
            }
            catch (NullReferenceException)
            {
            }
            catch (Exception ex)
            {
                Mvx.Resolve<IMvxMessenger>().Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
            }
        }

        private async void HandleSuccessfullySignedUpMessage(SuccessfullySignedUpMessage message)
        {
            try
            {
                // After sign-up the device subscribes to every push category, whereas login
                // subscribes only to the login category.
                await Mvx.Resolve<IPushNotificationsService>().SubscribeToAllCategories();
            }
            catch (NullReferenceException)
            {
            }
            catch (Exception ex)
            {
                Mvx.Resolve<IMvxMessenger>().Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
            }
        }

        /// <summary>
        /// Brings the device search index up to date with the user's feed, pages and donations;
        /// each update reports its own failures.
        /// </summary>
        private async void HandleUpdateLocalSearchIndexMessage(UpdateLocalSearchIndexMessage message)
        {
            // The four updates are awaited one after another: feed, my pages, crowdfunding pages,
            // then donations; each starts only when the previous one has finished.
            var localSearchIndex = Mvx.Resolve<ILocalSearchIndexService>();
            await localSearchIndex.UpdateFeedItemsAsync();
            await localSearchIndex.UpdateMyPageItemsAsync();
            await localSearchIndex.UpdateMyCrowdfundingPageItemsAsync();
            await localSearchIndex.UpdateMyDonationItemsAsync();
        }
	}
}
