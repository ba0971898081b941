/*
 * Checks how failed calls come back through the app's services, with each test starting its own
 * CoreHarness. A signed-in call made with a changed password publishes
 * CurrentUserUnauthorisedMessage and ends with the token cleared. A wrong password at sign-in is a
 * successful call whose Authorized is false, and nobody is signed out. A refused request keeps the
 * server's text and a title. With no server, a call fails with ServiceUnavailable.
 */
using System.Net;
using System.Threading.Tasks;
using Core.Tests.Harness;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;
using Xunit;

namespace Core.Tests
{
    /// <summary>The error paths every job rests on: JGApiClient against stubs/Server, through the services.</summary>
    public class ApiErrorTests
    {
        [Fact]
        public async Task A401OnASignedInCallSignsTheUserOut()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var unauthorised = 0;
            // The token is kept in a local because the MvvmCross messenger drops a subscription
            // once its token is collected; the counter is read after the call.
            var token = h.Resolve<IMvxMessenger>().Subscribe<CurrentUserUnauthorisedMessage>(m => unauthorised++);
            // Only the client's Basic credentials change, to a password the account does not have,
            // so the next signed-in call no longer names a valid user.
            h.Resolve<IJGApiClient>().UpdateBasicAuthHeader(CoreHarness.Email, "no longer the password");

            var account = await h.Resolve<IAccountService>().GetAccountAsync();

            Assert.False(account.Success);
            Assert.True(unauthorised > 0);
            // The token is cleared by a handler of the message rather than by the call itself, so
            // this polls instead of asserting at once.
            await CoreHarness.WaitUntil(() => h.Resolve<ITokenService>().GetToken() == null);
        }

        [Fact]
        public async Task AWrongPasswordAtSignInIsNotAuthorisedAndSignsNobodyOut()
        {
            using var h = await CoreHarness.StartAsync();
            var unauthorised = 0;
            var token = h.Resolve<IMvxMessenger>().Subscribe<CurrentUserUnauthorisedMessage>(m => unauthorised++);

            var auth = await h.Resolve<IAuthenticationService>().AuthenticateAsync(CoreHarness.Email, "wrong");

            // Success is true because the call itself completed. The refused credentials show only
            // in Authorized being false.
            Assert.True(auth.Success);
            Assert.False(auth.Data.Authorized);
            Assert.Equal(0, unauthorised);
            Assert.Null(h.Resolve<ITokenService>().GetToken());
        }

        [Fact]
        public async Task ARefusedRequestIsAFailedResponseWithTheServersText()
        {
            using var h = await CoreHarness.StartAsync();

            var register = await h.Resolve<IAuthenticationService>().RegisterAccount(CoreHarness.Email, "secret", "Jane", "Doe");
            var charity = await h.Resolve<ICharityService>().GetCharityDetailsAsync(9999);

            Assert.False(register.Success);
            Assert.Equal("An account with this e-mail address already exists.", register.ErrorText);
            Assert.False(charity.Success);
            Assert.Equal("Charity profile", charity.ErrorTitle);
            Assert.Equal("No such charity.", charity.ErrorText);
        }

        [Fact]
        public async Task ARequestThatCannotBeSentIsA503()
        {
            // The client has nothing to reach, so these calls get no response. They are expected
            // to come back as failed results with status 503 rather than as exceptions.
            using var h = await CoreHarness.StartAsync(withServer: false);

            var countries = await h.Resolve<IJGApiClient>().GetCountriesAsync();
            var register = await h.Resolve<IAuthenticationService>().RegisterAccount("new@example.com", "secret", "New", "User");

            Assert.False(countries.Success);
            Assert.Equal(HttpStatusCode.ServiceUnavailable, countries.StatusCode);
            Assert.False(register.Success);
        }
    }
}
