/*
 * Drives the owner's options screen of a seeded fundraising page through the harness. Each test
 * signs in, opens the page, follows the options command to a loaded options view model, runs a
 * command and then checks the result against the in-process server through IFundraisingService.
 * Commands run without being awaited, so every check after one waits first on an event counter, a
 * flag or a property. The last test uses a closed page and the page view model's own reopen
 * command instead of the options screen.
 */
using System;
using System.Threading.Tasks;
using Core.Tests.Harness;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.ViewModels;
using VELDAZA.Mobile.Core.ViewModels.Fundraising;
using Xunit;

namespace Core.Tests
{
    /// <summary>The owner's page options (expiry, close, cancel, thank-you message) and reopening a closed page.</summary>
    public class FundraisingOptionsTests
    {
        /// <summary>
        /// Follow checks that the tap showed exactly one options request and loads it. The
        /// thank-you message and notification preferences arrive after Init without await, so
        /// reading them before this wait would see null.
        /// </summary>
        private static async Task<FundraisingPageOptionsViewModel> OpenOptions(CoreHarness h, FundraisingViewModel page)
        {
            var options = Fundraising.Follow<FundraisingPageOptionsViewModel>(h, () => page.ShowPageOptionsCommand.Execute(null));
            await CoreHarness.WaitUntil(() => options.ThankYouMessage != null && options.NotificationPreferences != null);
            return options;
        }

        [Fact]
        public async Task TheOwnerExtendsThenClosesThePageAndThePageHearsOfIt()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var page = await Fundraising.OpenAsync(h, "jane-runs-london");
            var options = await OpenOptions(h, page);
            // FinishedExtendingPage is raised both for an extension and for closing, so a counter
            // tells the first command's completion from the second's.
            var finished = 0;
            options.FinishedExtendingPage += (s, e) => finished++;

            options.ExtendPageByPeriod.Execute(ExtensionPeriod.Week);
            await CoreHarness.WaitUntil(() => finished == 1);
            // The new expiry is read from the options view model's own copy of the page, before
            // anything is fetched again from the server.
            Assert.Equal(new DateTime(2027, 5, 7), options.FundraisingPage.ExpiryDate.Date);
            options.ClosePageCommand.Execute(null);
            // Closing raises the same event as extending, so this waits for the count to reach 2
            // rather than for a flag.
            await CoreHarness.WaitUntil(() => finished == 2);
            options.Dismiss.Execute(null);

            // Three views must agree after closing: the options report the page expired, the page
            // view model's copy expires today, and the server marks the page Completed.
            Assert.True(options.IsPageExpired);
            Assert.Equal(DateTime.Today, page.FundraisingPage.ExpiryDate.Date);
            Assert.Equal(FundraisingPageStatus.Completed, (await h.Resolve<IFundraisingService>().GetFundraisingPageDetailsAsync("jane-runs-london")).Data.Status);
        }

        [Fact]
        public async Task AnExpiryBeforeTheEventIsMovedToTheEventDate()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var options = await OpenOptions(h, await Fundraising.OpenAsync(h, "jane-runs-london"));
            var finished = false;
            options.FinishedExtendingPage += (s, e) => finished = true;

            // The requested date lies before the page's event, so the expected stored expiry is
            // the event date rather than the date given.
            options.ExtendPageByDate.Execute(new DateTime(2027, 1, 1));

            await CoreHarness.WaitUntil(() => finished);
            Assert.Equal(new DateTime(2027, 4, 30), (await h.Resolve<IFundraisingService>().GetFundraisingPageDetailsAsync("jane-runs-london")).Data.ExpiryDate.Date);
        }

        [Fact]
        public async Task TheThankYouMessageIsEditedOnItsOwnScreenAndShownInTheOptions()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var options = await OpenOptions(h, await Fundraising.OpenAsync(h, "jane-runs-london"));
            Assert.Equal("Thanks so much for your support!", options.ThankYouMessage);

            // The edit screen is a separate view model loaded from its own request, so its save
            // has to reach back to the options view model to show there.
            var edit = Fundraising.Follow<EditThankYouMessageViewModel>(h, () => options.EditThankYouMessage.Execute(null));
            edit.ThankYouMessage = "You are all wonderful.";
            edit.SaveMessage.Execute(null);

            // The options text changes only once the save has finished asynchronously, so this
            // wait comes before the server's copy is checked.
            await CoreHarness.WaitUntil(() => options.ThankYouMessage == "You are all wonderful.");
            Assert.Equal("You are all wonderful.", (await h.Resolve<IFundraisingService>().GetThankYouMessage("jane-runs-london")).Data);
            var again = Fundraising.Follow<EditThankYouMessageViewModel>(h, () => options.EditThankYouMessage.Execute(null));
            again.ThankYouMessage = "Not saved";
            // Cancel is checked at once with no wait: text typed but cancelled must never reach
            // the options view model.
            again.Cancel.Execute(null);
            Assert.Equal("You are all wonderful.", options.ThankYouMessage);
        }

        [Fact]
        public async Task ACancelledPageIsReportedWhenOpenedAgain()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var page = await Fundraising.OpenAsync(h, "jane-runs-london");
            var deleted = false;
            // PageDeleted is raised on the page view model, not on the options one, so the handler
            // is attached before the options are opened.
            page.PageDeleted += (s, e) => deleted = true;
            var options = await OpenOptions(h, page);

            options.DeletePage.Execute(null);
            await CoreHarness.WaitUntil(() => deleted);
            // A fresh load by the same short name, as the app would make it, rather than reuse of
            // the view model whose page was deleted.
            var again = h.Load<FundraisingViewModel>(new { pageShortName = "jane-runs-london" });
            var cancelled = false;
            again.PageLoadedIsCancelled += (s, e) => cancelled = true;

            await CoreHarness.WaitUntil(() => cancelled);
        }

        [Fact]
        public async Task AClosedPageIsReopenedForAMonthFromToday()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var page = await Fundraising.OpenAsync(h, "jane-bakes");
            // Keeping the event args lets the test both wait for the event and check its Success
            // flag.
            PageReopendEventArgs reopened = null;
            page.PageReopened += (s, e) => reopened = e;

            page.ReopenPageByExtension.Execute(ExtensionPeriod.Month);

            await CoreHarness.WaitUntil(() => reopened != null);
            Assert.True(reopened.Success);
            // The month is counted from today rather than from the old expiry.
            Assert.Equal(DateTime.Today.AddMonths(1), page.FundraisingPage.ExpiryDate.Date);
            Assert.Equal(FundraisingPageStatus.Active, (await h.Resolve<IFundraisingService>().GetFundraisingPageDetailsAsync("jane-bakes")).Data.Status);
        }
    }
}
