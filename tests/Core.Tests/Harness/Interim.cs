// Until App.cs compiles (it waits for JGMobileAppStart, which waits with the view models of
// issues 4 and 5), CoreHarness boots this instead: App.Initialize's registrations, without the
// app start and the message handlers. PushNotificationsService waits with them, so while it is
// out of the build a quiet stand-in takes its place. Delete this file once both compile.
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.IoC;
using VELDAZA.Mobile.Core;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Models.Domain;
using VELDAZA.Mobile.Core.Models.Responses;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.DataAccess;

namespace Core.Tests.Harness
{
    internal class InterimApp : MvxApplication
    {
        public override void Initialize()
        {
            var core = typeof(JGApiClient).Assembly;
            CreatableTypes(core).EndingWith("Service").AsInterfaces().RegisterAsLazySingleton();
            Mvx.LazyConstructAndRegisterSingleton<IJGHttpClient, JGHttpClient>();
            Mvx.LazyConstructAndRegisterSingleton<IJGApiClient, JGApiClient>();
            Mvx.LazyConstructAndRegisterSingleton<IGetAddressApiClient, GetAddressApiClient>();
            Mvx.LazyConstructAndRegisterSingleton<IJGNavigator, JGNavigator>();
            Mvx.LazyConstructAndRegisterSingleton<IStorageRepository, StorageRepository>();
            Mvx.LazyConstructAndRegisterSingleton<IEnvironmentConfigurationSettings, AppStoreEnvironmentConfigurationSettings>();
            if (core.GetType("VELDAZA.Mobile.Core.Services.PushNotificationsService") == null)
                Mvx.RegisterSingleton<IPushNotificationsService>(new QuietPushNotifications());
        }
    }

    internal class QuietPushNotifications : IPushNotificationsService
    {
        public Task SetUserNotificationSubscriptionsAsync(IEnumerable<long> subscriptions, MobilePlatform mobilePlatform = MobilePlatform.iOS) => Task.CompletedTask;
        public Task UpdateDeviceTokenAsync(string deviceToken, MobilePlatform mobilePlatform = MobilePlatform.iOS) => Task.CompletedTask;
        public Task UpdateDeviceTokenAndSubscriptions() => Task.CompletedTask;
        public void ReceivedRemoteNotification(NotificationPayload payload, bool userInApp) { }
        public Task UnsubscribeBecauseLoggingOut() => Task.CompletedTask;
        public Task<bool> CanPromptSubscribeNotifications() => Task.FromResult(false);
        public Task DismissPromptSubscribeNotifications() => Task.CompletedTask;
        public Task SubscribeToAllCategories() => Task.CompletedTask;
        public Task SubscribeToLoginNotificationCategory() => Task.CompletedTask;
        public Task<ServiceResponse<IEnumerable<NotificationCategory>>> GetAllPushNotificationCategories() => Task.FromResult(new ServiceResponse<IEnumerable<NotificationCategory>>(new List<NotificationCategory>()));
        public Task TrySyncronizeFromServer() => Task.CompletedTask;
        public Task ResetBadgeCount() => Task.CompletedTask;
    }
}
