/*
 * Tests that drive the account settings view models after signing in, then confirm each change by
 * reading the account back from the server or by trying a fresh sign-in. Each test starts its own
 * harness in a using declaration, so no state carries from one test to the next. Commands run
 * through Execute; where their result comes later, the test polls with CoreHarness.WaitUntil on an
 * outcome it can see, such as a recorded close, an alert or a changed token, before it asserts.
 */
using System.Linq;
using System.Threading.Tasks;
using Core.Tests.Harness;
using VELDAZA.Mobile.Core;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;
using VELDAZA.Mobile.Core.ViewModels;
using VELDAZA.Mobile.Core.ViewModels.Settings;
using Xunit;

namespace Core.Tests
{
    /// <summary>The settings screens that change the signed-in account.</summary>
    public class AccountSettingsTests
    {
        /// <summary>
        /// Signs in through the authentication service and not through a view model, so it checks
        /// which credentials the server now accepts; a failed call and an answer that is not
        /// authorised both give false.
        /// </summary>
        private static async Task<bool> CanSignIn(CoreHarness h, string email, string password)
        {
            var auth = await h.Resolve<IAuthenticationService>().AuthenticateAsync(email, password);
            return auth.Success && auth.Data.Authorized;
        }

        /// <summary>
        /// Fills the three password fields of a newly loaded view model and runs its save command
        /// once, then returns the view model so a caller can read CanSaveChanges; it does not wait,
        /// so each caller waits on the outcome it expects.
        /// </summary>
        private static ChangePasswordViewModel ChangePassword(CoreHarness h, string oldPassword, string newPassword, string retyped)
        {
            var vm = h.Load<ChangePasswordViewModel>();
            vm.OldPassword = oldPassword;
            vm.NewPassword = newPassword;
            vm.RetypeNewPassword = retyped;
            vm.SaveChangesCommand.Execute(null);
            return vm;
        }

        [Fact]
        public async Task AChangedPasswordWorksAtTheNextLogIn()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();

            ChangePassword(h, CoreHarness.Password, "N3wSecret", "N3wSecret");
            // The change is judged only after the view model has been closed, which is the sign
            // that the save came back.
            await CoreHarness.WaitUntil(() => h.Dispatcher.Closed.Any());

            // The account still loads after the change, so the session keeps working; after that,
            // only the new password signs in.
            Assert.True((await h.Resolve<IAccountService>().GetAccountAsync()).Success);
            Assert.True(await CanSignIn(h, CoreHarness.Email, "N3wSecret"));
            Assert.False(await CanSignIn(h, CoreHarness.Email, CoreHarness.Password));
        }

        [Fact]
        public async Task AWrongOldPasswordIsRefused()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();

            ChangePassword(h, "not it", "N3wSecret", "N3wSecret");
            // A refused old password gives exactly one alert and closes nothing, and the old
            // password still signs in.
            await CoreHarness.WaitUntil(() => h.Ui.Alerts.Any());

            Assert.Equal(Strings.Change_Password_Error_Incorrect_OldPassword, h.Ui.Alerts.Single());
            Assert.Empty(h.Dispatcher.Closed);
            Assert.True(await CanSignIn(h, CoreHarness.Email, CoreHarness.Password));
        }

        [Fact]
        public async Task NewPasswordsThatDifferOrAreShortAreRefusedBeforeSending()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();

            // An empty retyped field leaves CanSaveChanges false.
            Assert.False(ChangePassword(h, CoreHarness.Password, "N3wSecret", "").CanSaveChanges);
            // A difference of one letter's case counts as a mismatch. The alerts asserted below
            // follow the call order: first the mismatch, then the three-letter password.
            ChangePassword(h, CoreHarness.Password, "N3wSecret", "N3wSecreT");
            ChangePassword(h, CoreHarness.Password, "abc", "abc");

            Assert.Equal(new[] { Strings.Change_Password_Error_Different_NewPasswords, Strings.Change_Password_Error_Incorrect_NewPassword }, h.Ui.Alerts);
            // Neither refused attempt changed the password on the server.
            Assert.True(await CanSignIn(h, CoreHarness.Email, CoreHarness.Password));
        }

        [Fact]
        public async Task AnEditedEmailIsSavedAndSignsInFromThen()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var details = h.Load<EditDetailsViewModel>();
            // Waits for the account details to load, so the editor opened next starts from the
            // current email.
            await CoreHarness.WaitUntil(() => details.Account.Email == CoreHarness.Email);

            details.EditEmailAddressCommand.Execute(null);
            // Editing the email shows exactly one page, and loading that request gives an editor
            // already filled with the current email.
            var editor = (EditDetailViewModel)h.Load(h.Dispatcher.Shown.Single());
            Assert.Equal(CoreHarness.Email, editor.Detail);
            editor.Detail = "not an email";
            editor.SaveChangesCommand.Execute(null);
            // The alert is checked without waiting, so an invalid email is refused inside Execute
            // itself.
            Assert.Equal(Strings.InvalidEmailAddress, h.Ui.Alerts.Single());

            editor.Detail = "jane.new@example.com";
            editor.SaveChangesCommand.Execute(null);
            // The save is awaited through the stored token's credentials, which take the new
            // email. The account on the server and a fresh sign-in then confirm it.
            await CoreHarness.WaitUntil(() => h.Resolve<ITokenService>().GetToken().Credentials.Email == "jane.new@example.com");

            Assert.Equal("jane.new@example.com", (await h.Resolve<IAccountService>().GetAccountAsync()).Data.Email);
            Assert.True(await CanSignIn(h, "jane.new@example.com", CoreHarness.Password));
        }

        [Fact]
        public async Task APostcodeGivesAddressesAndThePickedOneIsSaved()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var vm = h.Load<EditAddressViewModel>();
            // The country list loads asynchronously and must be present before the form is used.
            await CoreHarness.WaitUntil(() => vm.Countries != null);
            Assert.Contains("United Kingdom", vm.Countries);

            vm.SearchablePostCode = "sw1a 1aa";
            vm.GetSuggestedAddressesCommand.Execute(null);
            await CoreHarness.WaitUntil(() => vm.AddressSuggestions != null);
            // Index 1 picks the second suggestion. The saved line, town and postcode asserted
            // below are that suggestion's fields, and the saved postcode is upper case although it
            // was typed in lower case.
            vm.SelectedAddressSuggestion = vm.AddressSuggestions[1];
            vm.SaveChangesCommand.Execute(null);
            await CoreHarness.WaitUntil(() => h.Dispatcher.Closed.Any());

            var address = (await h.Resolve<IAccountService>().GetAccountAsync()).Data.Address;
            Assert.Equal("2 High Street", address.Line1);
            Assert.Equal("London", address.TownOrCity);
            Assert.Equal("SW1A 1AA", address.PostcodeOrZipcode);
        }

        [Fact]
        public async Task AnEmptyOrUnknownPostcodeAndAnIncompleteAddressAreRefused()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var vm = h.Load<EditAddressViewModel>();
            await CoreHarness.WaitUntil(() => vm.Countries != null);
            // Keeps the latest validation result, so the checks after the save can read which
            // fields failed.
            EditAddressViewModel.AddressValidationEventArgs failed = null;
            vm.ValidationFailed += (s, e) => failed = e;

            // An empty postcode and an unknown one each give an alert. The wait for exactly two
            // alerts covers both, and no suggestions are set.
            vm.SearchablePostCode = "";
            vm.GetSuggestedAddressesCommand.Execute(null);
            vm.SearchablePostCode = "EC1A 1AA";
            vm.GetSuggestedAddressesCommand.Execute(null);
            await CoreHarness.WaitUntil(() => h.Ui.Alerts.Count == 2);
            Assert.Null(vm.AddressSuggestions);

            // With the town emptied and the postcode changed, the save marks the first line valid
            // but town and postcode invalid; failed is read with no wait, so validation runs
            // inside Execute.
            vm.Account.Address.TownOrCity = "";
            vm.Account.Address.PostcodeOrZipcode = "12345";
            vm.SaveChangesCommand.Execute(null);
            Assert.True(failed.Address1Valid);
            Assert.False(failed.TownValid);
            Assert.False(failed.PostCodeValid);
        }

        [Fact]
        public async Task TheSettingsTermsLinkOpensTheWebViewOnTheTerms()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();

            // The terms link shows exactly one page, whose Url must equal the terms address the
            // app info service gives.
            h.Load<SettingsViewModel>().ShowTermsAndConditionsCommand.Execute(null);

            var web = (JGWebViewModel)h.Load(h.Dispatcher.Shown.Single());
            Assert.Equal(h.Resolve<IAppInfoService>().GetTermsOfServiceUrl(), web.Url);
        }

        [Fact]
        public async Task EditedNamesAreSavedAndBothAreRequired()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var vm = h.Load<EditProfileViewModel>();
            // The first name appearing shows that the profile has loaded.
            await CoreHarness.WaitUntil(() => vm.FirstName == "Jane");
            await h.Quiet(); // the names are loaded from the server too
            NamesValidationEventArgs failed = null;
            vm.ValidationFailed += (s, e) => failed = e;

            // An empty first name fails only that field, and the result is checked with no wait
            // after Execute.
            vm.FirstName = "";
            vm.SaveChangesCommand.Execute(null);
            Assert.False(failed.FirstNameValid);
            Assert.True(failed.LastNameValid);

            // A valid first name is saved, and the full name read back joins the new first name
            // with the unchanged last name.
            vm.FirstName = "Janet";
            vm.SaveChangesCommand.Execute(null);
            await CoreHarness.WaitUntil(() => h.Dispatcher.Closed.Any());
            Assert.Equal("Janet Doe", (await h.Resolve<IAccountService>().GetAccountAsync()).Data.FullName);
        }
    }
}
