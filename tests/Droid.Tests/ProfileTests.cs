/*
 * Tests that drive the signed-in app's profile tab and its settings screens through the harness.
 * Each test starts already signed in, opens the tab with OpenProfileAsync, acts on views found by
 * resource id, and polls with WaitUntil until the screen shows the expected result. Some tests
 * change things the app did not change itself: they edit the server directly over HTTP, or answer
 * the camera intent and chooser dialog through AndroidHost. Titles and HeaderPhotoWidth read what
 * the profile currently shows, so WaitUntil can compare against it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Droid.Tests.Harness;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Services.Interfaces;
using VELDAZA.Mobile.Droid;
using VELDAZA.Mobile.Droid.Controls;
using VELDAZA.Mobile.Droid.Views;
using Xamarin.Facebook;
using Xamarin.Facebook.Share.Widget;
using Xunit;
using Strings = VELDAZA.Mobile.Core.Strings;

namespace Droid.Tests
{
    /// <summary>The profile tab: its header's name and photo, pull to refresh, start fundraising; settings' invite friends and a refused password change.</summary>
    public class ProfileTests
    {
        [Fact]
        public async Task ANameSavedInEditProfileShowsInTheProfileHeader()
        {
            using var app = DroidHarness.Start(DroidHarness.Email, DroidHarness.Password);
            var home = await OpenProfileAsync(app);
            // The header must first show the seeded name, so that the later change can only come
            // from the save.
            await DroidHarness.WaitUntil(() => home.FindViewById<TextView>(Resource.Id.profile_name)?.Text == "Jane Doe");
            app.Click(Resource.Id.btnSettings);
            await app.WaitFor<SettingsView>();
            app.Click(Resource.Id.settings_edit_profile);
            var edit = await app.WaitFor<EditProfileView>();
            var firstName = edit.FindViewById<EditText>(Resource.Id.edit_profile_first_name);
            await DroidHarness.WaitUntil(() => firstName.Text == "Jane");
            // Typing before the server's account load finishes could let that load overwrite the
            // new first name.
            await app.Quiet(); // the screen has loaded the account from the server too
            firstName.Text = "Janet";
            app.Click(Resource.Id.edit_profile_save);

            // The same home activity is read again, so the header must update in place: the new
            // first name joined to the unchanged last name.
            await DroidHarness.WaitUntil(() => home.FindViewById<TextView>(Resource.Id.profile_name)?.Text == "Janet Doe");
        }

        [Fact]
        public async Task PullToRefreshShowsAPageRenamedOnTheServer()
        {
            using var app = DroidHarness.Start(DroidHarness.Email, DroidHarness.Password);
            var home = await OpenProfileAsync(app);
            await DroidHarness.WaitUntil(() => Titles(home).Contains("Jane runs London"));
            // Waiting here means a reload that is still running from the first load cannot be what
            // brings in the new title.
            await app.Quiet(); // the profile's own first load has run its course
            // This client changes the title on the server behind the app's back, so only a fresh
            // fetch can show it.
            using var http = DroidHarness.Client();
            (await http.PutAsync(app.ServerUrl + "/v1/fundraising/pages/jane-runs-london/title", new StringContent("{\"Title\":\"Jane runs Paris\"}", Encoding.UTF8, "application/json"))).EnsureSuccessStatusCode();

            // Only the refresh can fetch the renamed title from the server.
            home.FindViewById<JgSwipeRefreshLayout>(Resource.Id.pullToRefresh).PullToRefresh();

            await DroidHarness.WaitUntil(() => Titles(home).Contains("Jane runs Paris"));
        }

        [Fact]
        public async Task ANewPhotoFromTheCameraShowsInTheProfileHeader()
        {
            using var app = DroidHarness.Start(DroidHarness.Email, DroidHarness.Password);
            var home = await OpenProfileAsync(app);
            // The seed's photo is 1 x 1; the camera's picture is a PNG 9 pixels wide.
            var picture = new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 9, 0, 0, 0, 9, 8, 6, 0, 0, 0 };
            // The header must show the seed's photo first, so that a width of 9 can only come from
            // the new picture.
            await DroidHarness.WaitUntil(() => HeaderPhotoWidth(home) == 1);
            home.FindViewById<JgImageView>(Resource.Id.profile).PerformClick();
            // The answer is queued before the chooser's item is picked, so the intent that item
            // starts gets Ok and these bytes.
            AndroidHost.AnswerNextIntent(Result.Ok, null, picture);
            AndroidHost.Dialogs.Last().ListView.PerformItemClick(null, 0, 0);

            await DroidHarness.WaitUntil(() => HeaderPhotoWidth(home) == 9);
        }

        [Fact]
        public async Task StartFundraisingInTheProfileOpensPageCreation()
        {
            using var app = DroidHarness.Start(DroidHarness.Email, DroidHarness.Password);
            var home = await OpenProfileAsync(app);
            Button start = null;
            await DroidHarness.WaitUntil(() => (start = home.FindViewById<Button>(Resource.Id.profile_start_fundraising)) != null);
            start.PerformClick();

            await app.WaitFor<CreateFundraisingPageView>();
        }

        [Fact]
        public async Task InviteFriendsShowsFacebooksInviteWithTheAppLink()
        {
            using var app = DroidHarness.Start(DroidHarness.Email, DroidHarness.Password);
            await OpenProfileAsync(app);
            app.Click(Resource.Id.btnSettings);
            await app.WaitFor<SettingsView>();
            // A device user is set on the SDK before Invite friends is tapped.
            FacebookSdk.SetDeviceUser("10002", DroidHarness.Email);
            var sent = false;
            // A strong reference keeps the handler alive while the test waits, and the using
            // disposes the subscription. Because of |=, sent stays true once the success event has
            // been seen, even if other analytics messages follow.
            using var token = Mvx.Resolve<IMvxMessenger>().Subscribe<AnalyticsEventMessage>(m => sent |= m.Event == AnalyticsEvent.Invite_Friends_Succeeded, MvxReference.Strong);
            app.Click(Resource.Id.settings_invite_friends);

            // This is checked right after the click, with no wait, because the invite dialog is
            // expected to be recorded while the click runs.
            Assert.Equal("https://play.google.com/store/apps/details?id=com.braneno.app", AppInviteDialog.Shown.Last().ApplinkUrl);
            await DroidHarness.WaitUntil(() => sent);
        }

        [Fact]
        public async Task ARefusedPasswordChangeTakesTheSavingOverlayAway()
        {
            using var app = DroidHarness.Start(DroidHarness.Email, DroidHarness.Password);
            await OpenProfileAsync(app);
            app.Click(Resource.Id.btnSettings);
            await app.WaitFor<SettingsView>();
            app.Click(Resource.Id.settings_edit_details);
            await app.WaitFor<EditDetailsView>();
            app.Click(Resource.Id.edit_details_password);
            var change = await app.WaitFor<ChangePasswordView>();
            // The new password and its retype match, so only the old-password check can refuse the
            // change.
            change.FindViewById<EditText>(Resource.Id.change_password_old).Text = "not it";
            change.FindViewById<EditText>(Resource.Id.change_password_new).Text = "N3wSecret";
            change.FindViewById<EditText>(Resource.Id.change_password_retype).Text = "N3wSecret";
            app.Click(Resource.Id.change_password_save);

            await DroidHarness.WaitUntil(() => AndroidHost.Toasts.Contains(Strings.Change_Password_Error_Incorrect_OldPassword));
            await DroidHarness.WaitUntil(() => !DroidHarness.Texts(change.Window.DecorView).Contains(Strings.Saving_Changes));
            // After the refusal the change-password screen stays current, rather than closing as a
            // successful save would.
            Assert.Same(change, app.Current);
        }

        /// <summary>
        /// Returns once the profile tab's header name view exists, so callers can look up profile
        /// views by id.
        /// </summary>
        private static async Task<TabbedHomeView> OpenProfileAsync(DroidHarness app)
        {
            var home = await app.WaitFor<TabbedHomeView>();
            app.Click(Resource.Id.menuProfile);
            await DroidHarness.WaitUntil(() => home.FindViewById<TextView>(Resource.Id.profile_name) != null);
            return home;
        }

        /// <summary>
        /// The titles are the texts found in the profile's event list.
        /// </summary>
        private static List<string> Titles(Activity home) => DroidHarness.Texts(home.FindViewById<ListView>(Resource.Id.profile_event_list_view));

        /// <summary>
        /// The value is null while the view is missing, while its drawable is not a bitmap, or
        /// while it has no bitmap, so a wait for a width stays false until a photo has loaded.
        /// </summary>
        private static int? HeaderPhotoWidth(Activity home) => (home.FindViewById<JgImageView>(Resource.Id.profile)?.Drawable as BitmapDrawable)?.Bitmap?.Width;
    }
}
