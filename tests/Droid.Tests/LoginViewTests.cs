using System.Threading.Tasks;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Droid.Tests.Harness;
using VELDAZA.Mobile.Droid;
using VELDAZA.Mobile.Droid.Views;
using Xunit;

namespace Droid.Tests
{
    /// <summary>LoginView's own rule: the e-mail step leads to the sign-up step for an unknown address (J4, J7).</summary>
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
            email.OnEditorAction(ImeAction.Next);

            var signUp = login.FindViewById(Resource.Id.loginSignupView);
            await DroidHarness.WaitUntil(() => signUp.Visibility == ViewStates.Visible);
            Assert.NotEqual(ViewStates.Visible, login.FindViewById(Resource.Id.loginPasswordField).Visibility);
        }
    }
}
