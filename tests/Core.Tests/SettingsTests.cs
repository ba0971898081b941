using System.Linq;
using System.Threading.Tasks;
using Core.Tests.Harness;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;
using VELDAZA.Mobile.Core.ViewModels;
using VELDAZA.Mobile.Core.ViewModels.Feed;
using VELDAZA.Mobile.Core.ViewModels.Fundraising;
using VELDAZA.Mobile.Core.ViewModels.Settings;
using Xunit;

namespace Core.Tests
{
    /// <summary>The settings screen, the web pages it opens, and the notification choices.</summary>
    public class SettingsTests
    {
        private static async Task<long[]> ServerSubscriptions(CoreHarness h)
        {
            var user = await h.Resolve<IUserService>().GetCurrentUser();
            var response = await h.Resolve<IJGApiClient>().GetUserNotificationCategorySubscriptions(user.UserGuid);
            return response.Success ? response.Data.NotificationCategoryIds.OrderBy(id => id).ToArray() : new long[0];
        }

        /// <summary>For WaitUntil: asks the server without blocking the test's context.</summary>
        private static bool Holds(System.Func<Task<bool>> check) => Task.Run(check).Result;

        [Fact]
        public async Task SettingsShowTheAccountAndOpenTheTermsAndPrivacyPagesInTheWebView()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var settings = h.Load<SettingsViewModel>();
            await CoreHarness.WaitUntil(() => settings.Account != null);
            Assert.Equal(CoreHarness.Email, settings.Account.Email);

            var terms = Fundraising.Follow<JGWebViewModel>(h, () => settings.ShowTermsAndConditionsCommand.Execute(null));
            var privacy = Fundraising.Follow<JGWebViewModel>(h, () => settings.ShowPrivacyPolicyCommand.Execute(null));

            Assert.EndsWith("info/terms-of-service-app", terms.Url);
            Assert.EndsWith("info/privacy-app", privacy.Url);
            Assert.True(terms.RequiresCloseButton);
            terms.Close.Execute(null);
            Assert.Same(terms, Assert.IsType<MvvmCross.Core.ViewModels.MvxClosePresentationHint>(h.Dispatcher.Closed.Single()).ViewModelToClose);
        }

        [Fact]
        public async Task AChosenNotificationCategoryIsSavedOnTheServer()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var settings = h.Load<SettingsViewModel>();
            var vm = Fundraising.Follow<NotificationsViewModel>(h, () => settings.ShowNotificationsCommand.Execute(null));
            await CoreHarness.WaitUntil(() => vm.NotificationCategories != null && !vm.IsLoading);
            Assert.Equal(new long[] { 2, 3 }, vm.NotificationCategories.Select(c => c.Id));

            vm.SetNotificationCategorySubscription(3, true);

            Assert.True(vm.GetNotificationCategorySubscription(3));
            Assert.False(vm.GetNotificationCategorySubscription(2));
            await CoreHarness.WaitUntil(() => Holds(async () => (await ServerSubscriptions(h)).Length == 2));
            Assert.Equal(new long[] { 1, 3 }, await ServerSubscriptions(h));
        }

        [Fact]
        public async Task APagesEmailPreferencesAreSavedOnTheServer()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var page = await Fundraising.OpenAsync(h, "jane-runs-london");
            var options = Fundraising.Follow<FundraisingPageOptionsViewModel>(h, () => page.ShowPageOptionsCommand.Execute(null));
            await CoreHarness.WaitUntil(() => options.NotificationPreferences != null);

            options.NotificationPreferences.FundraisingTips = true;
            options.UpdateNotificationPreferences.Execute(options.NotificationPreferences);

            await CoreHarness.WaitUntil(() => Holds(async () => (await h.Resolve<IFundraisingService>().GetNotificationPreferences("jane-runs-london")).Data.FundraisingTips));
        }

        [Fact]
        public async Task ThePromptSubscribesToEveryCategoryAndIsNotOfferedAgainOnceDismissed()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var push = h.Resolve<IPushNotificationsService>();
            var prompt = h.Load<SubscribeNotificationsViewModel>();
            Assert.True(await push.CanPromptSubscribeNotifications());

            prompt.SubscribeNotificationsCommand.Execute("feed");
            await CoreHarness.WaitUntil(() => Holds(async () => (await ServerSubscriptions(h)).Length == 3));
            prompt.DismissSubscribeNotificationsPromptCommand.Execute("feed");

            await CoreHarness.WaitUntil(() => Holds(async () => !await push.CanPromptSubscribeNotifications()));
        }
    }
}
