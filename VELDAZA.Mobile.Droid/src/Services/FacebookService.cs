/*
 * Signs the user in through the Facebook SDK and reports the outcome in two steps.
 * OpenFacebookLogin stores a completion handler, clears any earlier result and starts the SDK
 * login on the activity currently held by UserInteraction. The SDK then calls one of OnSuccess,
 * OnCancel or OnError, since the constructor registered this object with LoginManager. Each of
 * these goes through Finish, which stores the result and runs the handler once. Callers then read
 * the outcome with CheckFacebookLoginResult and may fetch the profile with GetUserProfile, which
 * uses the token the SDK keeps as current.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using MvvmCross.Platform;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;
using Xamarin.Facebook;
using Xamarin.Facebook.Login;
using Xamarin.Facebook.Share.Model;
using Xamarin.Facebook.Share.Widget;

namespace VELDAZA.Mobile.Droid.Services
{
    /// <summary>
    /// Facebook login through the Facebook SDK: the login result is kept until
    /// CheckFacebookLoginResult reads it, and the profile comes from the "me" request. App invites
    /// go through the SDK's app-invite dialog.
    /// </summary>
    public class FacebookService : IFacebookService, IFacebookCallback
    {
        private readonly Context _context;
        private FacebookLoginResult _loginResult;
        private Action _completionHandler;

        public FacebookService(Context context)
        {
            _context = context;
            // Registering here is what routes every later login outcome to the three callbacks
            // below, so one instance must outlive the login it starts.
            LoginManager.Instance.RegisterCallback(this);
        }

        public Task OpenFacebookLoginAsync(Action completionHandler = null)
        {
            OpenFacebookLogin(completionHandler);
            // The task completes at once and does not wait for the login; the outcome arrives only
            // through the completion handler.
            return Task.CompletedTask;
        }

        public void OpenFacebookLogin(Action completionHandler = null)
        {
            _completionHandler = completionHandler;
            // Clearing the result keeps an earlier attempt's outcome from being reported, so until
            // a callback arrives CheckFacebookLoginResult reports "cancelled". With no
            // UserInteraction activity, null is passed as the activity.
            _loginResult = null;
            LoginManager.Instance.LogInWithReadPermissions(Mvx.Resolve<IUserInteraction>() is UserInteraction ui ? ui.CurrentActivity as Activity : null, new[] { "public_profile", "email" });
        }

        public FacebookLoginResult CheckFacebookLoginResult()
        {
            // This fallback covers a check made before any callback has run, for example when the
            // login screen was left without an answer.
            return _loginResult ?? new FacebookLoginResult(false, "cancelled", "Facebook login was not completed", "cancelled");
        }

        public void GetUserProfile(Action<FacebookProfile> completionHandler)
        {
            // A null field set gives the handler a null profile, so the handler must accept null.
            GraphRequest.ExecuteMeRequest(AccessToken.CurrentAccessToken, fields =>
                completionHandler(fields == null ? null : new FacebookProfile { UserId = fields["id"], Email = fields["email"] }));
        }

        public void Logout()
        {
            LoginManager.Instance.LogOut();
        }

        public void LogEvent(string eventName)
        {
            AppEvents.LogEvent(_context, eventName);
        }

        /// <summary>
        /// Shows Facebook's app-invite dialog with the app's store page as the app link and hands
        /// back what the dialog answered.
        /// </summary>
        public void SendAppInvite(Action<FacebookAppInviteResult> completion)
        {
            var dialog = new AppInviteDialog(Mvx.Resolve<IUserInteraction>() is UserInteraction ui ? ui.CurrentActivity as Activity : null);
            // The dialog reports back only through this callback, which turns the SDK's three
            // outcomes into one FacebookAppInviteResult.
            dialog.RegisterCallback(new AppInviteCallback(completion));
            dialog.Show(new AppInviteContent.Builder().SetApplinkUrl("https://play.google.com/store/apps/details?id=" + Mvx.Resolve<IAppPlatformConfigurationSettings>().PackageName).Build());
        }

        /// <summary>
        /// This derives from Java.Lang.Object because the Java SDK holds it as a Java callback
        /// object.
        /// </summary>
        private class AppInviteCallback : Java.Lang.Object, IFacebookCallback<AppInviteDialog.Result>
        {
            private readonly Action<FacebookAppInviteResult> _completion;

            public AppInviteCallback(Action<FacebookAppInviteResult> completion)
            {
                _completion = completion;
            }

            public void OnSuccess(AppInviteDialog.Result result) => Answer(FacebookAppInviteResult.FacebookAppInviteResultType.Success, null);

            public void OnCancel() => Answer(FacebookAppInviteResult.FacebookAppInviteResultType.Cancelled, null);

            public void OnError(FacebookException error) => Answer(FacebookAppInviteResult.FacebookAppInviteResultType.Failed, error.Message);

            /// <summary>
            /// The completion may be null, in which case the dialog's answer is dropped.
            /// </summary>
            private void Answer(FacebookAppInviteResult.FacebookAppInviteResultType type, string error) => _completion?.Invoke(new FacebookAppInviteResult(type, error));
        }

        public void OnSuccess(LoginResult result)
        {
            Finish(new FacebookLoginResult(true, result.AccessToken.Token));
        }

        public void OnCancel()
        {
            Finish(new FacebookLoginResult(false, "cancelled", "Facebook login was cancelled", "cancelled"));
        }

        public void OnError(FacebookException error)
        {
            Finish(new FacebookLoginResult(false, "error", error.Message, "error"));
        }

        private void Finish(FacebookLoginResult result)
        {
            _loginResult = result;
            // The handler is taken and cleared before it runs, so it runs at most once. A handler
            // that starts another login keeps the new handler that OpenFacebookLogin stores.
            var handler = _completionHandler;
            _completionHandler = null;
            handler?.Invoke();
        }
    }
}
