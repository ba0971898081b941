using System.Linq;
using System.Threading.Tasks;
using Core.Tests.Harness;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;
using VELDAZA.Mobile.Core.ViewModels;
using Xunit;

namespace Core.Tests
{
    /// <summary>The login screen's view model as GetStartedViewModel opens it.</summary>
    public class LoginTests
    {
        private static async Task<LoginViewModel> CheckedEmail(CoreHarness h, string email)
        {
            var vm = h.Load<LoginViewModel>(new { isOnboarding = "true" });
            vm.Email = email;
            vm.CheckEmailCommand.Execute(null);
            await CoreHarness.WaitUntil(() => vm.EmailExists.HasValue);
            return vm;
        }

        private static int HomesShown(CoreHarness h) => h.Dispatcher.Shown.Count(r => r.ViewModelType == typeof(TabbedHomeViewModel));

        [Fact]
        public async Task AnUnknownEmailLeadsToSignUpAndTheNewAccountCanLogIn()
        {
            using var h = await CoreHarness.StartAsync();
            var signUp = await CheckedEmail(h, "new.person@example.com");
            Assert.False(signUp.EmailExists.Value);

            signUp.FirstName = "New";
            signUp.LastName = "Person";
            signUp.RegistrationPassword = "secret1";
            signUp.RegisterAccount.Execute(null);
            await CoreHarness.WaitUntil(() => HomesShown(h) == 1);
            await h.Resolve<IAuthenticationService>().LogOutCurrentUserAsync();

            var login = await CheckedEmail(h, "new.person@example.com");
            Assert.True(login.EmailExists.Value);
            Assert.True(login.IsBraneNoAccount);
            login.Password = "secret1";
            login.LoginCommand.Execute(null);
            await CoreHarness.WaitUntil(() => HomesShown(h) == 2);
            Assert.False(login.PasswordInvalid.Value);
            Assert.Equal("new.person@example.com", (await h.Resolve<IUserService>().GetCurrentUser()).Email);
        }

        [Fact]
        public async Task AWrongPasswordIsRefused()
        {
            using var h = await CoreHarness.StartAsync();
            var vm = await CheckedEmail(h, CoreHarness.Email);

            vm.Password = "wrong";
            vm.LoginCommand.Execute(null);
            await CoreHarness.WaitUntil(() => vm.PasswordInvalid == true);

            Assert.Equal(0, HomesShown(h));
            Assert.Null(await h.Resolve<IUserService>().GetCurrentUser());
        }

        [Fact]
        public async Task AnAccountWithoutPasswordIsNotOfferedThePasswordField()
        {
            using var h = await CoreHarness.StartAsync();
            var vm = await CheckedEmail(h, "sam.lee@example.com");

            Assert.True(vm.EmailExists.Value);
            Assert.False(vm.IsBraneNoAccount);
        }

        [Fact]
        public async Task ForgotPasswordSendsTheLinkAndShowsTheConfirmation()
        {
            using var h = await CoreHarness.StartAsync();
            var vm = await CheckedEmail(h, CoreHarness.Email);

            vm.ForgotPasswordCommand.Execute(null);
            await CoreHarness.WaitUntil(() => h.Dispatcher.Shown.Any());

            var shown = h.Dispatcher.Shown.Single();
            Assert.Equal(typeof(ForgotPasswordViewModel), shown.ViewModelType);
            Assert.Equal(CoreHarness.Email, ((ForgotPasswordViewModel)h.Load(shown)).Email);
        }

        [Fact]
        public async Task ForgotPasswordForAnUnknownEmailShowsTheServersError()
        {
            using var h = await CoreHarness.StartAsync();
            var vm = h.Load<LoginViewModel>();
            vm.Email = "nobody@example.com";

            vm.ForgotPasswordCommand.Execute(null);
            await CoreHarness.WaitUntil(() => h.Ui.Alerts.Any());

            Assert.Contains("No account was found", h.Ui.Alerts.Single());
            Assert.Empty(h.Dispatcher.Shown);
        }

        [Fact]
        public async Task AnInvalidEmailOrSignUpFormSendsNothing()
        {
            using var h = await CoreHarness.StartAsync();
            var vm = h.Load<LoginViewModel>();

            vm.Email = "not-an-email";
            vm.CheckEmailCommand.Execute(null);
            Assert.False(vm.IsEmailValid);
            Assert.Null(vm.EmailExists);

            vm.Email = "someone.new@example.com";
            vm.FirstName = " ";
            vm.LastName = "Person";
            vm.RegistrationPassword = "12345";
            Assert.False(vm.IsFirstNameValid);
            Assert.True(vm.IsLastNameValid);
            Assert.False(vm.IsRegistrationPasswordValid);
            vm.RegisterAccount.Execute(null);

            vm.RegistrationPassword = "123456";
            Assert.True(vm.IsRegistrationPasswordValid);
            await Task.Delay(200);
            Assert.Empty(h.Dispatcher.Shown);
            var availability = await h.Resolve<IAuthenticationService>().CheckAccountAvailabilityAsync("someone.new@example.com");
            Assert.False(availability.Data.AccountExists);
        }
    }
}
