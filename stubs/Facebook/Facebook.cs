// Plain stand-in for the Facebook Android SDK binding (Xamarin.Facebook): sign-in is not rebuilt.
// No Facebook app, no network. Nobody is signed in to Facebook on this "device" unless a test's own
// call sets one (FacebookSdk.SetDeviceUser); a login then hands back that user's access token
// ("fb-<user id>-<random>", so stubs/Server can tell whose it is, as the back end asks Facebook), and
// the "me" request answers that user's id and e-mail. With no user, a login is cancelled.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace Xamarin.Facebook
{
	public static class FacebookSdk
	{
		public static bool IsInitialized { get; private set; }

		public static void SdkInitialize (Context applicationContext)
		{
			IsInitialized = true;
		}

		internal static AccessToken DeviceUser { get; private set; }

		/// <summary>Test hook: the Facebook account signed in on the device (null: none).</summary>
		public static void SetDeviceUser (string userId, string email)
		{
			DeviceUser = userId == null ? null : new AccessToken ("fb-" + userId + "-" + Guid.NewGuid ().ToString ("N"), userId, email);
		}
	}

	public sealed class AccessToken : Java.Lang.Object
	{
		internal AccessToken (string token, string userId, string email)
		{
			Token = token;
			UserId = userId;
			Email = email;
		}

		public string Token { get; }
		public string UserId { get; }
		internal string Email { get; }

		public static AccessToken CurrentAccessToken { get; internal set; }
	}

	public sealed class FacebookException : Exception
	{
		public FacebookException (string message) : base (message) { }
	}

	public interface IFacebookCallback
	{
		void OnSuccess (Login.LoginResult result);
		void OnCancel ();
		void OnError (FacebookException error);
	}

	/// <summary>The "me" Graph request: the signed-in user's fields, or null without a valid token.</summary>
	public static class GraphRequest
	{
		public static void ExecuteMeRequest (AccessToken token, Action<IDictionary<string, string>> completed)
		{
			var user = FacebookSdk.DeviceUser;
			completed (token == null || user == null || token.UserId != user.UserId ? null
				: new Dictionary<string, string> { { "id", user.UserId }, { "email", user.Email } });
		}
	}

	public static class AppEvents
	{
		public static void LogEvent (Context context, string eventName)
		{
		}
	}
}

namespace Xamarin.Facebook.Login
{
	public sealed class LoginResult
	{
		internal LoginResult (AccessToken accessToken) { AccessToken = accessToken; }
		public AccessToken AccessToken { get; }
	}

	public sealed class LoginManager
	{
		public static LoginManager Instance { get; } = new LoginManager ();

		IFacebookCallback callback;

		public void RegisterCallback (IFacebookCallback facebookCallback)
		{
			callback = facebookCallback;
		}

		/// <summary>Signs in the device's Facebook user, or cancels when there is none.</summary>
		public void LogInWithReadPermissions (Activity activity, ICollection<string> permissions)
		{
			var user = FacebookSdk.DeviceUser;
			AccessToken.CurrentAccessToken = user;
			if (user == null)
				callback?.OnCancel ();
			else
				callback?.OnSuccess (new LoginResult (user));
		}

		public void LogOut ()
		{
			AccessToken.CurrentAccessToken = null;
		}
	}
}
