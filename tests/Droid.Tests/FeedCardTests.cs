using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;
using Droid.Tests.Harness;
using VELDAZA.Mobile.Core.ViewModels.Fundraising;
using VELDAZA.Mobile.Droid;
using VELDAZA.Mobile.Droid.Views;
using Xunit;

namespace Droid.Tests
{
    /// <summary>A supporter-donation card's donors line lists those donations; the rest of the card opens the page at its donations.</summary>
    public class FeedCardTests
    {
        [Fact]
        public async Task TheDonorsLineListsTheCardsDonationsAndTheCardOpensThePage()
        {
            using var app = DroidHarness.Start();
            await app.WaitFor<GetStartedView>();
            await app.SignInAsync(DroidHarness.Email, DroidHarness.Password);
            var home = await app.WaitFor<TabbedHomeView>();
            TextView donors = null;
            await DroidHarness.WaitUntil(() => (donors = Views(home.FindViewById(Resource.Id.feed_list)).OfType<TextView>().FirstOrDefault(t => t.Text == "Sam and 1 other friend donated")) != null);
            var feed = home.FindViewById(Resource.Id.feed_list);

            donors.PerformClick();
            await DroidHarness.WaitUntil(() => AndroidHost.Screens.Last() == "TabbedHomeView > DonationsForActivityView");
            var list = home.FindViewById(Resource.Id.donations_for_activity_list);
            Assert.Equal(new[] { "Sam Lee", "£50.00", "\"Good luck\"", "", "Tom Smith", "£20.00", "\"Go Jane!\"", "" }, Views(list).OfType<TextView>().Select(t => t.Text));

            home.OnBackPressed();
            Assert.Empty(home.SupportFragmentManager.Fragments.OfType<DonationsForActivityView>());
            var card = (View)Views(feed).OfType<TextView>().First(t => t.Text == "Jane runs London").Parent;
            card.PerformClick();
            await DroidHarness.WaitUntil(() => AndroidHost.Screens.Last() == "TabbedHomeView > FundraisingView");
            var page = (FundraisingViewModel)home.SupportFragmentManager.Fragments.OfType<FundraisingView>().Last().ViewModel;
            Assert.Equal("jane-runs-london", page.PageShortName);
            Assert.True(page.ShowDonationsImmediately);
        }

        private static IEnumerable<View> Views(View view)
        {
            yield return view;
            if (view is ViewGroup group)
                for (var i = 0; i < group.ChildCount; i++)
                    foreach (var child in Views(group.GetChildAt(i)))
                        yield return child;
        }
    }
}
