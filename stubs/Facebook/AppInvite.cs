// Plain stand-in for the Facebook Android SDK binding's app-invite dialog (Xamarin.Facebook.Share):
// no Facebook, nothing is sent. Each invite the dialog is shown is kept in AppInviteDialog.Shown.
// With nobody signed in to Facebook on this "device" the dialog is cancelled, as a login without a
// user is; with the user a test's own call set (FacebookSdk.SetDeviceUser) the invite is sent.
using System.Collections.Generic;
using Android.App;
using Xamarin.Facebook.Share.Model;

namespace Xamarin.Facebook
{
	/// <summary>The SDK's FacebookCallback&lt;RESULT&gt; for a dialog's result.</summary>
	public interface IFacebookCallback<TResult>
	{
		void OnSuccess (TResult result);
		void OnCancel ();
		void OnError (FacebookException error);
	}
}

namespace Xamarin.Facebook.Share.Model
{
	public sealed class AppInviteContent : Java.Lang.Object
	{
		AppInviteContent (string applinkUrl) { ApplinkUrl = applinkUrl; }

		public string ApplinkUrl { get; }

		public sealed class Builder : Java.Lang.Object
		{
			string applinkUrl;

			public Builder SetApplinkUrl (string applinkUrl)
			{
				this.applinkUrl = applinkUrl;
				return this;
			}

			public AppInviteContent Build () => new AppInviteContent (applinkUrl);
		}
	}
}

namespace Xamarin.Facebook.Share.Widget
{
	public sealed class AppInviteDialog : Java.Lang.Object
	{
		/// <summary>Test hook: the invites the dialog was shown, in order.</summary>
		public static List<AppInviteContent> Shown { get; } = new List<AppInviteContent> ();

		IFacebookCallback<Result> callback;

		public AppInviteDialog (Activity activity) { }

		public void RegisterCallback (IFacebookCallback<Result> callback) => this.callback = callback;

		public void Show (AppInviteContent content)
		{
			lock (Shown)
				Shown.Add (content);
			if (FacebookSdk.DeviceUser == null)
				callback?.OnCancel ();
			else
				callback?.OnSuccess (new Result ());
		}

		public sealed class Result : Java.Lang.Object
		{
			internal Result () { }
		}
	}
}
