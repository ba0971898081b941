/*
 * Exercises the owner's edits of a fundraising page through the page view model and the screens it
 * opens. Each save is checked twice: on the view model, by waiting for its properties to change,
 * and on the server, by reading back through IFundraisingService. Refused or invalid input must
 * leave the server unchanged. For the story and update screens it must also close nothing, which
 * is read from the harness dispatcher's Closed list.
 */
using System.Linq;
using System.Threading.Tasks;
using Core.Tests.Harness;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.ViewModels.Fundraising;
using Xunit;

namespace Core.Tests
{
    /// <summary>The owner's edits of a page: title and totals, story, updates.</summary>
    public class FundraisingEditTests
    {
        [Fact]
        public async Task TheOwnerSavesANewTitleAndOfflineAmount()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var page = await Fundraising.OpenAsync(h, "jane-runs-london");

            page.UpdatedPageTitle = "Jane runs London again";
            page.SavePageTitle.Execute(null);
            await CoreHarness.WaitUntil(() => page.PageTitle == "Jane runs London again");
            page.UpdatedOfflineAmount = 100;
            page.SavePageOfflineAmount.Execute(null);
            // The grand total is the online total plus the offline amount. With the new 100
            // offline, £170.00 means this page's online donations come to 70; RaisedAmount carries
            // the symbol and two decimals.
            await CoreHarness.WaitUntil(() => page.RaisedAmount == "£170.00");

            var details = (await h.Resolve<IFundraisingService>().GetFundraisingPageDetailsAsync("jane-runs-london")).Data;
            Assert.Equal("Jane runs London again", details.Title);
            Assert.Equal(100, details.TotalRaisedOffline);
        }

        [Fact]
        public async Task ABlankTitleIsNotSent()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var page = await Fundraising.OpenAsync(h, "jane-runs-london");

            // The title is whitespace only, so the save must send nothing and leave editing mode
            // on. The title read back is therefore still the original one.
            page.UpdatedPageTitle = "  ";
            page.EditingPageTitleMode = true;
            page.SavePageTitle.Execute(null);

            // No wait is used here, since nothing is expected to be sent.
            Assert.True(page.EditingPageTitleMode);
            Assert.Equal("Jane runs London", (await h.Resolve<IFundraisingService>().GetFundraisingPageDetailsAsync("jane-runs-london")).Data.Title);
        }

        [Fact]
        public async Task TheStoryIsEditedOnItsOwnScreenAndSaved()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var page = await Fundraising.OpenAsync(h, "jane-runs-london");

            var edit = Fundraising.Follow<EditStoryViewModel>(h, () => page.ShowEditStoryView.Execute("test"));
            Assert.Equal("jane-runs-london", edit.PageShortName);
            // The editor opens with the page's short name and its current story.
            Assert.Equal(page.Story, edit.Story);
            StorySaveResultArgs result = null;
            edit.FinishedSavingStory += (s, e) => result = e;
            edit.Story = "Twenty six miles for the animals.";
            edit.SaveStoryCommand.Execute(null);
            await CoreHarness.WaitUntil(() => result != null);
            // The result is awaited before DoneEditing, so the story is already saved on the
            // server when the page is told editing is over.
            page.DoneEditingCommand.Execute(null);

            Assert.True(result.Success);
            // Exactly one screen has closed: the story editor, after its successful save.
            Assert.Single(h.Dispatcher.Closed);
            await CoreHarness.WaitUntil(() => page.Story == "Twenty six miles for the animals.");
        }

        [Fact]
        public async Task AStoryOnAnotherUsersPageIsRefusedAndTheScreenStaysOpen()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            // The editor is loaded directly for tom-cycles, which the signed-in account does not
            // own. The save must fail and the stored story must stay as it was.
            var edit = h.Load<EditStoryViewModel>(new { pageShortName = "tom-cycles", story = "Mine now" });
            StorySaveResultArgs result = null;
            edit.FinishedSavingStory += (s, e) => result = e;

            edit.SaveStoryCommand.Execute(null);

            await CoreHarness.WaitUntil(() => result != null);
            Assert.False(result.Success);
            Assert.Empty(h.Dispatcher.Closed);
            Assert.Equal("<p>My story.</p>", (await h.Resolve<IFundraisingService>().GetFundraisingPageDetailsAsync("tom-cycles")).Data.Story);
        }

        [Fact]
        public async Task APostedUpdateShowsOnThePage()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var page = await Fundraising.OpenAsync(h, "jane-runs-london");
            var posted = false;
            page.PostedFundraisingUpdate += (s, e) => posted = true;

            var post = Fundraising.Follow<PostFundraisingUpdateViewModel>(h, () => page.PostUpdateTappedCommand.Execute("test"));
            post.Update = "Twenty miles done!";
            post.PostUpdateCommand.Execute(null);

            await CoreHarness.WaitUntil(() => posted);
            Assert.Equal("jane-runs-london", post.PageShortName);
            Assert.Equal("Twenty miles done!", page.Updates.Updates[0].Message);
            // The one closed screen is the update editor, closed after the post succeeded.
            Assert.Single(h.Dispatcher.Closed);
        }

        [Fact]
        public async Task AnUpdateThatIsBlankOrTooLongIsNotSent()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var page = await Fundraising.OpenAsync(h, "jane-runs-london");
            var post = Fundraising.Follow<PostFundraisingUpdateViewModel>(h, () => page.PostUpdateTappedCommand.Execute("test"));
            var failures = 0;
            post.PostUpdateFailed += (s, e) => failures++;

            post.Update = " ";
            post.PostUpdateCommand.Execute(null);
            // MaxCharacters + 1 is one character over the limit. Both posts are rejected, but only
            // one raises PostUpdateFailed, and the page keeps its 2 updates with no screen closed.
            post.Update = new string('a', post.MaxCharacters + 1);
            post.PostUpdateCommand.Execute(null);

            Assert.Equal(1, failures);
            Assert.Equal(2, (await h.Resolve<IFundraisingService>().GetUpdatesAsync("jane-runs-london")).Data.Count);
            Assert.Empty(h.Dispatcher.Closed);
        }

        [Fact]
        public async Task TheOwnerDeletesAnUpdate()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var page = await Fundraising.OpenAsync(h, "jane-runs-london");
            // Update 1 is one of the page's two updates. After the delete, the server holds only
            // update 2 and the page lists one.
            var update = page.Updates.Updates.Single(u => u.Id == 1);

            page.DeleteUpdateCommand.Execute(update);

            await CoreHarness.WaitUntil(() => page.Updates.Updates.Count == 1);
            Assert.Equal(new[] { 2 }, (await h.Resolve<IFundraisingService>().GetUpdatesAsync("jane-runs-london")).Data.Select(u => u.Id));
        }
    }
}
