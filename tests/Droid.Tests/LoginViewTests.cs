using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Droid.Tests.Harness;
using MvvmCross.Platform;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VELDAZA.Mobile.Core.Services.Interfaces;
using VELDAZA.Mobile.Droid;
using VELDAZA.Mobile.Droid.Controls;
using VELDAZA.Mobile.Droid.Views;
using Xunit;

namespace Droid.Tests
{
    /// <summary>LoginView from the start: an unknown e-mail leads to sign-up, a wrong password says why, Enter signs in once, a sign-up subscribes the new account, a refused session logs out once.</summary>
    public class LoginViewTests
    {
        [Fact]
        public async Task AnUnknownEmailShowsTheSignUpFieldsInsteadOfThePassword()
        {
            using var app = DroidHarness.Start();
            await app.WaitFor<GetStartedView>();
            app.Click(Resource.Id.getStartedLoginButton);
            var login = await app.WaitFor<LoginView>();
            var email = login.FindViewById<EditText>(Resource.Id.loginEmailField);
            email.Text = "new.person@example.com";
            // Next on the e-mail field starts the lookup that decides whether the password field
            // or the sign-up fields are shown.
            email.OnEditorAction(ImeAction.Next);

            var signUp = login.FindViewById(Resource.Id.loginSignupView);
            await DroidHarness.WaitUntil(() => signUp.Visibility == ViewStates.Visible);
            // NotEqual rather than Gone, so Invisible passes too.
            Assert.NotEqual(ViewStates.Visible, login.FindViewById(Resource.Id.loginPasswordField).Visibility);
        }

        [Fact]
        public async Task AWrongPasswordShowsWhy()
        {
            using var app = DroidHarness.Start();
            await app.WaitFor<GetStartedView>();
            await app.SignInAsync(DroidHarness.Email, "not-the-password");
            // The cast holds only because a refused sign-in leaves the app on LoginView.
            var login = (LoginView)app.Current;

            var validation = login.FindViewById(Resource.Id.loginPasswordValidationMessageView);
            await DroidHarness.WaitUntil(() => validation.Visibility == ViewStates.Visible);
            var message = login.FindViewById<TextView>(Resource.Id.loginPasswordValidationMessageLabel);
            Assert.Equal(ViewStates.Visible, message.Visibility);
            Assert.False(string.IsNullOrWhiteSpace(message.Text));
            // The same instance: a refused sign-in must neither navigate away nor recreate the
            // screen.
            Assert.Same(login, app.Current);
        }

        [Fact]
        public async Task OnePressOfEnterInThePasswordFieldSignsInOnce()
        {
            using var app = DroidHarness.Start();
            await app.WaitFor<GetStartedView>();
            app.Click(Resource.Id.getStartedLoginButton);
            var login = await app.WaitFor<LoginView>();
            var email = login.FindViewById<EditText>(Resource.Id.loginEmailField);
            email.Text = DroidHarness.Email;
            email.OnEditorAction(ImeAction.Next);
            var password = login.FindViewById<EditText>(Resource.Id.loginPasswordField);
            await DroidHarness.WaitUntil(() => password.Visibility == ViewStates.Visible);
            password.Text = DroidHarness.Password;
            // Down and Up are sent as two events, as a real key press would be. If the app acted
            // on both, there would be two validate calls, and the count below catches that.
            password.DispatchKeyEvent(new KeyEvent(KeyEventActions.Down, Keycode.Enter));
            password.DispatchKeyEvent(new KeyEvent(KeyEventActions.Up, Keycode.Enter));

            await app.WaitFor<TabbedHomeView>();
            // Quiet lets any late request finish, so a second validate call would still be
            // counted.
            await app.Quiet();
            Assert.Single(app.Answered, a => a.StartsWith("GET /v1/account/validate"));
        }

        [Fact]
        public async Task ASignUpEndsOnTheHomeWithTheNewAccountSubscribed()
        {
            const string email = "new.person@example.com", password = "secret1";
            using var app = DroidHarness.Start();
            await app.WaitFor<GetStartedView>();
            app.Click(Resource.Id.getStartedLoginButton);
            var login = await app.WaitFor<LoginView>();
            var emailField = login.FindViewById<EditText>(Resource.Id.loginEmailField);
            emailField.Text = email;
            emailField.OnEditorAction(ImeAction.Next);
            await DroidHarness.WaitUntil(() => login.FindViewById(Resource.Id.loginSignupView).Visibility == ViewStates.Visible);
            login.FindViewById<EditText>(Resource.Id.loginFirstNameField).Text = "New";
            login.FindViewById<EditText>(Resource.Id.loginLastNameField).Text = "Person";
            var passwordField = login.FindViewById<EditText>(Resource.Id.loginSignupPasswordField);
            passwordField.Text = password;
            // Done on the last sign-up field submits the form.
            passwordField.OnEditorAction(ImeAction.Done);

            await app.WaitFor<TabbedHomeView>();
            using var http = DroidHarness.Client(email, password);
            var account = JObject.Parse(await http.GetStringAsync(app.ServerUrl + "/v1/account"));
            // Both id lists are sorted, so the comparison ignores the server's order. Assert.Equal
            // compares the two sequences element by element.
            var categories = JArray.Parse(await http.GetStringAsync(app.ServerUrl + "/v1/notifications/categories")).Select(c => (long)c["Id"]).OrderBy(id => id);
            var subscriptions = app.ServerUrl + "/v1/notifications/subscriptions/" + account["UserId"];
            // The subscription record may appear after the home does, so the test polls until it
            // answers 200.
            await DroidHarness.WaitUntil(() => http.GetAsync(subscriptions).Result.StatusCode == HttpStatusCode.OK);
            var held = JObject.Parse(await http.GetStringAsync(subscriptions))["NotificationCategoryIds"].Select(id => (long)id).OrderBy(id => id);
            Assert.Equal(categories, held);

            // Once things are quiet, no later navigation or error toast may have happened.
            await app.Quiet();
            Assert.IsType<TabbedHomeView>(app.Current);
            Assert.Empty(AndroidHost.Toasts);
        }

        [Fact]
        public async Task ARefusedSessionLogsOutOnce()
        {
            using var app = DroidHarness.Start(DroidHarness.Email, DroidHarness.Password);
            var tabs = await app.WaitFor<TabbedHomeView>();
            await DroidHarness.WaitUntil(() => tabs.SupportFragmentManager.Fragments.OfType<HomeView>().Any());
            // Startup requests finish with the old password first, so only the refresh below meets
            // the refused credentials.
            await app.Quiet();

            // The password is changed elsewhere: the app's credentials are no longer good.
            using (var http = DroidHarness.Client(DroidHarness.Email, DroidHarness.Password))
            {
                var change = JsonConvert.SerializeObject(new { Email = DroidHarness.Email, CurrentPassword = DroidHarness.Password, NewPassword = "Changed1!" });
                var answer = await http.PutAsync(app.ServerUrl + "/v1/account/password", new StringContent(change, Encoding.UTF8, "application/json"));
                Assert.True(answer.IsSuccessStatusCode);
            }
            var home = tabs.SupportFragmentManager.Fragments.OfType<HomeView>().Single();
            // The refresh sends a request with credentials that are no longer good.
            home.View.FindViewById<JgSwipeRefreshLayout>(Resource.Id.pullToRefresh).PullToRefresh();

            await app.WaitFor<GetStartedView>();
            await app.Quiet();
            // Several refused requests may arrive, but there must be exactly one get-started
            // screen and one toast, meaning one logout.
            Assert.Single(AndroidHost.Screens, "GetStartedView");
            Assert.Single(AndroidHost.Toasts, "Please log in to continue");
            Assert.IsType<GetStartedView>(app.Current);
            Assert.Null(Mvx.Resolve<ITokenService>().GetToken());
        }
    }
}
