// Stand-in for the Android platform (Mono.Android): Android.App and Android.OS.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
	public enum Result { Canceled = 0, Ok = -1 }

	[Flags]
	public enum PendingIntentFlags { OneShot = 0x40000000, UpdateCurrent = 0x08000000, Immutable = 0x04000000 }

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Name { get; set; }
		public string Label { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public bool MainLauncher { get; set; }
		public bool NoHistory { get; set; }
		public bool Exported { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public SoftInput WindowSoftInputMode { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ApplicationAttribute : Attribute
	{
		public string Name { get; set; }
		public string Label { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public bool AllowBackup { get; set; }
		public bool Debuggable { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute
	{
		public string Name { get; set; }
		public bool Exported { get; set; }
	}

	[Register ("android/app/Application")]
	public class Application : ContextWrapper
	{
		public Application () { }
		protected Application (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		public static Context Context => AndroidHost.Application;
		public virtual void OnCreate () { }
		public virtual void OnLowMemory () { }
	}

	[Register ("android/app/Service")]
	public abstract class Service : ContextWrapper
	{
		protected Service () { }
		protected Service (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		public virtual void OnCreate () { }
		public virtual StartCommandResult OnStartCommand (Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
		public virtual void OnDestroy () { }
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute (string[] actions) { Actions = actions; }
		public string[] Actions { get; }
	}

	public enum StartCommandResult { Sticky = 1, NotSticky = 2 }

	[Flags]
	public enum StartCommandFlags { }

	/// <summary>Handles each intent in turn; the stand-in runs it at once, on the caller's thread.</summary>
	[Register ("android/app/IntentService")]
	public abstract class IntentService : Service
	{
		protected IntentService () { }
		protected IntentService (string name) { }
		protected IntentService (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		protected abstract void OnHandleIntent (Intent intent);

		/// <summary>
		/// Each intent is handled and the service destroyed before this returns, unlike Android,
		/// whose IntentService hands intents to a worker thread and stops itself once its queue is
		/// empty.
		/// </summary>
		public override StartCommandResult OnStartCommand (Intent intent, StartCommandFlags flags, int startId)
		{
			OnHandleIntent (intent);
			OnDestroy ();
			return StartCommandResult.NotSticky;
		}
	}

	[Register ("android/app/Activity")]
	public class Activity : ContextWrapper
	{
		Window window;
		LayoutInflater inflater;
		internal Activity caller;
		internal int requestCode = -1;
		internal Result resultCode = Result.Canceled;
		internal Intent resultData;
		internal bool created, resumed, stopped;

		public Activity () { }
		protected Activity (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public Intent Intent { get; set; }
		public Application Application => AndroidHost.Application;
		public bool IsFinishing { get; private set; }
		public bool IsDestroyed { get; internal set; }
		public string Title { get; set; }
		public virtual Window Window => window ??= new Window (this);
		public virtual IWindowManager WindowManager => new WindowManager ();
		public virtual LayoutInflater LayoutInflater => inflater ??= LayoutInflater.From (this);
		public virtual MenuInflater MenuInflater => new MenuInflater (this);

		protected internal virtual void OnCreate (Bundle savedInstanceState) { }
		protected internal virtual void OnStart () { }
		protected internal virtual void OnRestart () { }
		protected internal virtual void OnResume () { }
		protected internal virtual void OnPause () { }
		protected internal virtual void OnStop () { }
		protected internal virtual void OnDestroy () { }
		protected internal virtual void OnActivityResult (int requestCode, Result resultCode, Intent data) { }
		public virtual void OnRequestPermissionsResult (int requestCode, string[] permissions, Permission[] grantResults) { }
		public virtual void OnBackPressed () => Finish ();
		public virtual void OnLowMemory () { }

		public virtual void SetContentView (int layoutResID)
		{
			Window.Content.RemoveAllViews ();
			LayoutInflater.Inflate (layoutResID, Window.Content, true);
		}

		public virtual void SetContentView (View view)
		{
			Window.Content.RemoveAllViews ();
			Window.Content.AddView (view);
		}

		public virtual void AddContentView (View view, ViewGroup.LayoutParams @params) => Window.Content.AddView (view, @params);

		public View FindViewById (int id) => Window.Content.FindViewById (id);
		public T FindViewById<T> (int id) where T : View => Window.Content.FindViewById<T> (id);

		/// <summary>
		/// Runs the action at once on whatever thread calls it, unlike Android, which posts it to
		/// the UI thread when called from another thread.
		/// </summary>
		public void RunOnUiThread (Action action) => action ();
		public virtual void StartActivityForResult (Intent intent, int requestCode) => AndroidHost.Start (this, intent, requestCode);
		public void SetResult (Result resultCode) => SetResult (resultCode, null);
		public void SetResult (Result resultCode, Intent data) { this.resultCode = resultCode; resultData = data; }
		/// <summary>
		/// Every permission is granted and the callback runs before this returns, with no prompt,
		/// unlike Android, which asks the user and answers later.
		/// </summary>
		public void RequestPermissions (string[] permissions, int requestCode) =>
			OnRequestPermissionsResult (requestCode, permissions, permissions.Select (p => Permission.Granted).ToArray ());

		/// <summary>
		/// The host pauses, hands the result to the caller, then stops and destroys before Finish
		/// returns, unlike Android, which does these later on the main thread.
		/// </summary>
		public virtual void Finish ()
		{
			if (IsFinishing)
				return;
			IsFinishing = true;
			AndroidHost.Finish (this);
		}
	}

	[Register ("android/app/Dialog")]
	public class Dialog : Java.Lang.Object, IDialogInterface
	{
		public Dialog (Context context) { Context = context; }
		public Context Context { get; }
		public bool IsShowing { get; private set; }
		public virtual void Show () { IsShowing = true; }
		public void Dismiss () { IsShowing = false; }
		public void Cancel () => Dismiss ();
	}

	/// <summary>A dialog the stand-in prints and records (AndroidHost.Dialogs); a test picks an item or button with Click.</summary>
	[Register ("android/app/AlertDialog")]
	public class AlertDialog : Dialog
	{
		internal string title, message;
		internal string[] items;
		internal EventHandler<DialogClickEventArgs> itemsHandler;
		internal readonly Dictionary<DialogButtonType, KeyValuePair<string, EventHandler<DialogClickEventArgs>>> buttons = new Dictionary<DialogButtonType, KeyValuePair<string, EventHandler<DialogClickEventArgs>>> ();

		protected AlertDialog (Context context) : base (context) { }

		public IReadOnlyList<string> Items => items ?? new string [0];
		public string Title => title;
		public string Message => message;

		public override void Show ()
		{
			base.Show ();
			AndroidHost.Record (this);
		}

		/// <summary>The items as rows: PerformItemClick answers the items' handler with the row's index, then the dialog closes.</summary>
		public Android.Widget.ListView ListView {
			get {
				if (list != null)
					return list;
				list = new Android.Widget.ListView (Context);
				foreach (var item in Items)
					list.AddView (new Android.Widget.TextView (Context) { Text = item });
				list.ItemClick += (s, e) => { itemsHandler?.Invoke (this, new DialogClickEventArgs (e.Position)); Dismiss (); };
				return list;
			}
		}
		Android.Widget.ListView list;

		/// <summary>The button of that kind (DialogButtonType), if set: a tap answers its handler, then the dialog closes.</summary>
		public Android.Widget.Button GetButton (int whichButton)
		{
			if (!buttons.TryGetValue ((DialogButtonType) whichButton, out var b))
				return null;
			var button = new Android.Widget.Button (Context) { Text = b.Key };
			button.Click += (s, e) => { b.Value?.Invoke (this, new DialogClickEventArgs (whichButton)); Dismiss (); };
			return button;
		}

		public override string ToString () => string.Join (": ", new [] { title, message, items == null ? null : string.Join (", ", items) }.Concat (buttons.Values.Select (b => "[" + b.Key + "]")).Where (s => !string.IsNullOrEmpty (s)));

		public class Builder : Java.Lang.Object
		{
			readonly AlertDialog dialog;
			public Builder (Context context) { dialog = new AlertDialog (context); }
			public Builder SetTitle (string title) { dialog.title = title; return this; }
			public Builder SetItems (string[] items, EventHandler<DialogClickEventArgs> handler) { dialog.items = items; dialog.itemsHandler = handler; return this; }
			public Builder SetMessage (string message) { dialog.message = message; return this; }
			public Builder SetPositiveButton (string text, EventHandler<DialogClickEventArgs> handler) { dialog.buttons [DialogButtonType.Positive] = new KeyValuePair<string, EventHandler<DialogClickEventArgs>> (text, handler); return this; }
			public Builder SetNegativeButton (string text, EventHandler<DialogClickEventArgs> handler) { dialog.buttons [DialogButtonType.Negative] = new KeyValuePair<string, EventHandler<DialogClickEventArgs>> (text, handler); return this; }
			public AlertDialog Create () => dialog;
			public AlertDialog Show () { dialog.Show (); return dialog; }
		}
	}

	public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

	[Register ("android/app/PendingIntent")]
	public sealed class PendingIntent : Java.Lang.Object
	{
		readonly Context context;
		PendingIntent (Context context, Intent intent) { this.context = context; Intent = intent; }
		internal Intent Intent { get; }
		public IntentSender IntentSender { get; } = new IntentSender ();
		/// <summary>
		/// Both ignore requestCode and flags and build a new object on each call, unlike Android,
		/// where an equal intent and request code give back the existing PendingIntent and the
		/// flags apply.
		/// </summary>
		public static PendingIntent GetBroadcast (Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent (context, intent);
		public static PendingIntent GetActivity (Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent (context, intent);

		/// <summary>What a tap on a notification does with its content intent: starts the activity it names.</summary>
		public void Send () => AndroidHost.Start (context, Intent, -1);
	}

	/// <summary>A notification the stand-in prints and records (AndroidHost.Notifications); a test taps it with ContentIntent.Send().</summary>
	[Register ("android/app/Notification")]
	public class Notification : Java.Lang.Object
	{
		public string Title { get; private set; }
		public string Text { get; private set; }
		public PendingIntent ContentIntent { get; set; }

		public override string ToString () => Title + ": " + Text;

		public class Builder : Java.Lang.Object
		{
			readonly Notification notification = new Notification ();
			public Builder (Context context) { }
			/// <summary>
			/// The icon and auto-cancel settings are ignored.
			/// </summary>
			public Builder SetSmallIcon (int icon) => this;
			public Builder SetAutoCancel (bool autoCancel) => this;
			public Builder SetContentTitle (string title) { notification.Title = title; return this; }
			public Builder SetContentText (string text) { notification.Text = text; return this; }
			public Builder SetContentIntent (PendingIntent intent) { notification.ContentIntent = intent; return this; }
			public Notification Build () => notification;
		}
	}

	[Register ("android/app/NotificationManager")]
	public class NotificationManager : Java.Lang.Object
	{
		/// <summary>
		/// The id is ignored, so a second Notify with the same id records another notification,
		/// unlike Android, which replaces the one shown.
		/// </summary>
		public void Notify (int id, Notification notification) => AndroidHost.Record (notification);
	}
}

namespace Android.OS
{
	public sealed class Bundle : Java.Lang.Object
	{
		readonly Dictionary<string, object> map = new Dictionary<string, object> ();
		public Bundle () { }
		public Bundle (Bundle b) { PutAll (b); }
		public bool ContainsKey (string key) => map.ContainsKey (key);
		public int Size () => map.Count;
		public void Remove (string key) => map.Remove (key);
		public void Clear () => map.Clear ();
		public void PutAll (Bundle b) { if (b != null) foreach (var p in b.map) map [p.Key] = p.Value; }
		internal void Put (string key, object value) => map [key] = value;
		public Java.Lang.Object Get (string key) => map.TryGetValue (key, out var v) ? v as Java.Lang.Object ?? new JavaValue (v) : null;
		T Get<T> (string key, T defaultValue) => map.TryGetValue (key, out var v) && v is T t ? t : defaultValue;
		public void PutString (string key, string value) => map [key] = value;
		public void PutBoolean (string key, bool value) => map [key] = value;
		public void PutInt (string key, int value) => map [key] = value;
		public void PutLong (string key, long value) => map [key] = value;
		public void PutBundle (string key, Bundle value) => map [key] = value;
		public string GetString (string key) => Get<string> (key, null);
		public string GetString (string key, string defaultValue) => Get (key, defaultValue);
		public bool GetBoolean (string key) => Get (key, false);
		public bool GetBoolean (string key, bool defaultValue) => Get (key, defaultValue);
		public int GetInt (string key) => Get (key, 0);
		public int GetInt (string key, int defaultValue) => Get (key, defaultValue);
		public override string ToString () => "Bundle[" + string.Join (", ", map.Select (p => p.Key + "=" + p.Value)) + "]";

		sealed class JavaValue : Java.Lang.Object
		{
			readonly object value;
			public JavaValue (object value) { this.value = value; }
			public override string ToString () => Convert.ToString (value, System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	public enum BuildVersionCodes { Kitkat = 19, LollipopMr1 = 22, M = 23, N = 24, P = 28 }

	public static class Build
	{
		/// <summary>
		/// Fixed values: every run reports this device and API level 23 (Android 6.0).
		/// </summary>
		public static string Manufacturer => "unknown";
		public static string Model => "Android host";

		public static class VERSION
		{
			public static BuildVersionCodes SdkInt => BuildVersionCodes.M;
			public static string Release => "6.0";
		}
	}

	public interface IBinder : IJavaObject { }

	public class Binder : Java.Lang.Object, IBinder { }

	public sealed class Looper : Java.Lang.Object
	{
		static readonly Looper main = new Looper ();
		public static Looper MainLooper => main;
	}

	/// <summary>Posts run at once on the caller's thread; delayed posts run after their delay.</summary>
	public class Handler : Java.Lang.Object
	{
		public Handler () { }
		public Handler (Looper looper) { }
		public bool Post (Action action) { action (); return true; }
	}

	public static class Environment
	{
		public const string DirectoryPictures = "Pictures";
		public static Java.IO.File ExternalStorageDirectory => new Java.IO.File (System.IO.Directory.CreateDirectory (System.IO.Path.Combine (App.AndroidHost.DataDirectory, "sdcard")).FullName);
		public static Java.IO.File GetExternalStoragePublicDirectory (string type) => new Java.IO.File (System.IO.Directory.CreateDirectory (System.IO.Path.Combine (ExternalStorageDirectory.Path, type)).FullName);
	}
}
