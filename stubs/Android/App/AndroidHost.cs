// Stand-in for the Android platform: the device and the host that Android would be.
//
// AndroidHost.Start() does what Android does when the app is launched:
//   - loads the assemblies the app references and calls each one's
//     Java.Interop.__TypeRegistrations.RegisterPackages(), as the Xamarin runtime does;
//   - creates the Application subclass ([Application]) through its (IntPtr, JniHandleOwnership)
//     constructor and calls OnCreate;
//   - starts the main-launcher activity ([Activity(MainLauncher = true)]).
// Starting an activity creates it, gives it its Intent and runs OnCreate, OnStart, OnResume;
// Finish returns to the one before (with OnActivityResult when it was started for a result).
// Each screen shown is printed ("screen: LoginView", "screen: TabbedHomeView > HomeView") and
// raised as ScreenShown; toasts, dialogs and URLs opened (web views, ACTION_VIEW intents) are
// printed and kept in Toasts, Dialogs and Urls. CurrentActivity is the activity on top.
// Intents that name no activity (camera, file picker, share sheet) are printed, and answered only as
// a test's own AnswerNextIntent says. DataDirectory is
// the app's data folder (shared preferences, files).
// A push message reaches the app's GcmListenerService only through a test's own DeliverPushMessage;
// notifications posted are printed and kept in Notifications. PressHome sends the app to the
// background (the top activity paused and stopped).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Widget;

namespace Android.App
{
	public static class AndroidHost
	{
		static readonly List<Activity> stack = new List<Activity> ();
		static string dataDirectory;

		public static Application Application { get; private set; }
		public static Activity CurrentActivity { get { lock (stack) return stack.LastOrDefault (); } }
		public static IReadOnlyList<Activity> Activities { get { lock (stack) return stack.ToList (); } }
		static readonly List<string> screens = new List<string> ();
		static readonly List<string> toasts = new List<string> ();
		static readonly List<AlertDialog> dialogs = new List<AlertDialog> ();
		static readonly List<string> urls = new List<string> ();
		static readonly List<Notification> notifications = new List<Notification> ();
		// Copies, as the app's background work may record while a caller reads.
		public static IReadOnlyList<string> Screens { get { lock (screens) return screens.ToList (); } }
		public static IReadOnlyList<string> Toasts { get { lock (toasts) return toasts.ToList (); } }
		public static IReadOnlyList<AlertDialog> Dialogs { get { lock (dialogs) return dialogs.ToList (); } }
		public static IReadOnlyList<string> Urls { get { lock (urls) return urls.ToList (); } }
		public static IReadOnlyList<Notification> Notifications { get { lock (notifications) return notifications.ToList (); } }
		public static event EventHandler<string> ScreenShown;

		public static string DataDirectory {
			get => dataDirectory ??= Path.Combine (AppContext.BaseDirectory, "appdata");
			set => dataDirectory = value;
		}

		public static string PackageName { get; set; } = "com.braneno.app";

		/// <summary>Launches the app (afresh: no activities, nothing recorded): registrations, Application.OnCreate, then the main-launcher activity.</summary>
		public static Application Start ()
		{
			lock (stack)
				stack.Clear ();
			nextAnswer = null;
			foreach (var list in new System.Collections.IList [] { screens, toasts, dialogs, urls, notifications })
				lock (list)
					list.Clear ();
			var assemblies = LoadAll ();
			foreach (var asm in assemblies)
				asm.GetType ("Java.Interop.__TypeRegistrations")?.GetMethod ("RegisterPackages", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)?.Invoke (null, null);
			var types = assemblies.SelectMany (Types).ToList ();
			var appType = types.FirstOrDefault (t => t.IsSubclassOf (typeof (Application)) && t.GetCustomAttribute<ApplicationAttribute> () != null)
				?? types.FirstOrDefault (t => t.IsSubclassOf (typeof (Application)) && !t.IsAbstract) ?? typeof (Application);
			Application = (Application) Activator.CreateInstance (appType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object [] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer }, null);
			Application.OnCreate ();
			var launcher = types.FirstOrDefault (t => t.IsSubclassOf (typeof (Activity)) && t.GetCustomAttribute<ActivityAttribute> ()?.MainLauncher == true)
				?? throw new InvalidOperationException ("No [Activity(MainLauncher = true)] among the loaded assemblies");
			Start (Application, new Intent (Application, launcher).AddFlags (ActivityFlags.NewTask), -1);
			return Application;
		}

		static IEnumerable<Type> Types (Assembly asm)
		{
			try { return asm.GetTypes (); } catch (ReflectionTypeLoadException e) { return e.Types.Where (t => t != null); }
		}

		internal static List<Assembly> LoadAll ()
		{
			var seen = new HashSet<string> ();
			var queue = new Queue<Assembly> (AppDomain.CurrentDomain.GetAssemblies ());
			var all = new List<Assembly> ();
			while (queue.Count > 0) {
				var asm = queue.Dequeue ();
				if (!seen.Add (asm.FullName))
					continue;
				all.Add (asm);
				foreach (var name in asm.GetReferencedAssemblies ())
					if (!seen.Contains (name.FullName) && File.Exists (Path.Combine (AppContext.BaseDirectory, name.Name + ".dll")))
						try { queue.Enqueue (Assembly.Load (name)); } catch (IOException) { }
			}
			return all;
		}

		static void Print (string line) => Console.WriteLine (line);

		internal static void ShowScreen (string name)
		{
			lock (screens)
				screens.Add (name);
			Print ("screen: " + name);
			ScreenShown?.Invoke (null, name);
		}

		internal static void Record (Toast toast)
		{
			var text = toast.Text;
			lock (toasts)
				toasts.Add (text);
			Print ("toast: " + text);
		}

		internal static void Record (AlertDialog dialog)
		{
			lock (dialogs)
				dialogs.Add (dialog);
			Print ("dialog: " + dialog);
		}

		internal static void Record (Notification notification)
		{
			lock (notifications)
				notifications.Add (notification);
			Print ("notification: " + notification);
		}

		/// <summary>A test's own call: Google Cloud Messaging hands a push message to the app's GcmListenerService (OnMessageReceived, on the caller's thread). No message arrives otherwise.</summary>
		public static void DeliverPushMessage (string from, Bundle data)
		{
			var type = LoadAll ().SelectMany (Types).First (t => t.IsSubclassOf (typeof (Android.Gms.Gcm.GcmListenerService)) && !t.IsAbstract);
			var service = (Android.Gms.Gcm.GcmListenerService) Activator.CreateInstance (type, true);
			service.OnCreate ();
			service.OnMessageReceived (from, data);
			service.OnDestroy ();
		}

		/// <summary>The user presses Home: the activity on top is paused and stopped, the app is in the background.</summary>
		public static void PressHome ()
		{
			var top = CurrentActivity;
			if (top != null && top.resumed) {
				top.resumed = false;
				top.OnPause ();
			}
			if (top != null)
				Stop (top);
		}

		internal static void OpenUrl (string url)
		{
			lock (urls)
				urls.Add (url);
			Print ("url: " + url);
		}

		internal static ComponentName StartService (Context context, Intent intent)
		{
			var type = intent.Component?.Type;
			if (type == null || !type.IsSubclassOf (typeof (Service)))
				return null;
			var service = (Service) Activator.CreateInstance (type, true);
			service.OnCreate ();
			service.OnStartCommand (intent, 0, 1);
			return intent.Component;
		}

		static Tuple<Result, Intent, byte[]> nextAnswer;

		/// <summary>A test's own call: the next intent that no activity of the app handles (camera, picker), started for a result, is answered with this result code and data; a picture given is first written to the intent's output file, as the camera does. Otherwise such an intent stays unanswered.</summary>
		public static void AnswerNextIntent (Result resultCode, Intent data = null, byte[] picture = null) => nextAnswer = Tuple.Create (resultCode, data, picture);

		/// <summary>What startActivity does: an activity intent starts that activity; other intents are printed.</summary>
		internal static void Start (Context from, Intent intent, int requestCode)
		{
			var caller = from as Activity;
			var type = intent.Component?.Type;
			if (type == null || !type.IsSubclassOf (typeof (Activity))) {
				if (intent.Action == Intent.ActionView && intent.Data != null)
					OpenUrl (intent.Data.ToString ());
				else
					Print ("intent: " + intent);
				var answer = System.Threading.Interlocked.Exchange (ref nextAnswer, null);
				if (answer != null && requestCode >= 0 && caller != null) {
					if (answer.Item3 != null && intent.Extras?.Get (Android.Provider.MediaStore.ExtraOutput) is Android.Net.Uri output)
						File.WriteAllBytes (output.Path, answer.Item3);
					caller.OnActivityResult (requestCode, answer.Item1, answer.Item2);
				}
				return;
			}
			var activity = (Activity) Activator.CreateInstance (type, true);
			activity.Intent = intent;
			activity.caller = requestCode >= 0 ? caller : null;
			activity.requestCode = requestCode;
			Activity previous;
			List<Activity> cleared;
			lock (stack) {
				previous = stack.LastOrDefault ();
				var clearTask = (intent.Flags & ActivityFlags.ClearTask) != 0 && (intent.Flags & ActivityFlags.NewTask) != 0;
				var top = (intent.Flags & ActivityFlags.ClearTop) != 0 ? stack.FindLastIndex (a => a.GetType () == type) : -1;
				cleared = clearTask ? stack.ToList () : top >= 0 ? stack.Skip (top).ToList () : new List<Activity> ();
				if (previous != null && previous.GetType ().GetCustomAttribute<ActivityAttribute> ()?.NoHistory == true && !cleared.Contains (previous))
					cleared.Add (previous);
				stack.Add (activity);
			}
			if (previous != null && previous.resumed) {
				previous.resumed = false;
				previous.OnPause ();
			}
			activity.OnCreate (null);
			activity.created = true;
			if (activity.IsFinishing) {
				Stop (activity);
				activity.OnDestroy ();
				return;
			}
			activity.OnStart ();
			Resume (activity);
			if (previous != null)
				Stop (previous);
			foreach (var a in cleared)
				a.Finish ();
		}

		static void Stop (Activity activity)
		{
			if (activity.stopped)
				return;
			activity.stopped = true;
			activity.OnStop ();
		}

		static void Resume (Activity activity)
		{
			activity.resumed = true;
			ShowScreen (activity.GetType ().Name);
			(activity as Android.Support.V4.App.FragmentActivity)?.ShowFragments ();
			activity.OnResume ();
		}

		internal static void Finish (Activity activity)
		{
			Activity next;
			lock (stack) {
				var wasTop = stack.LastOrDefault () == activity;
				stack.Remove (activity);
				next = wasTop ? stack.LastOrDefault () : null;
			}
			if (activity.resumed) {
				activity.resumed = false;
				activity.OnPause ();
			}
			if (next != null && activity.caller == next)
				next.OnActivityResult (activity.requestCode, activity.resultCode, activity.resultData);
			if (next != null && !next.resumed) {
				next.stopped = false;
				next.OnRestart ();
				next.OnStart ();
				Resume (next);
			}
			if (activity.created) {
				Stop (activity);
				activity.OnDestroy ();
			}
			activity.IsDestroyed = true;
		}
	}
}
