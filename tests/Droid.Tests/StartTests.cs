using System.Threading.Tasks;
using Droid.Tests.Harness;
using VELDAZA.Mobile.Droid.Views;
using Xunit;

namespace Droid.Tests
{
    public class StartTests
    {
        [Fact]
        public async Task SignedOutStartEndsOnGetStarted()
        {
            using var app = DroidHarness.Start();
            await app.WaitFor<GetStartedView>();
        }

        [Fact]
        public async Task StoredTokenStartEndsOnTabbedHome()
        {
            using var app = DroidHarness.Start(DroidHarness.Email, DroidHarness.Password);
            await app.WaitFor<TabbedHomeView>();
        }
    }
}
