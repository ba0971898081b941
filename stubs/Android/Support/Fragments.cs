// Stand-in for the Android support library v4 (Android.Support.V4.*): fragments and their
// manager, compat helpers, SwipeRefreshLayout. A committed fragment transaction runs at once:
// an added fragment gets OnAttach, OnCreate, OnCreateView (with its container, whose child its
// view becomes), OnViewCreated, OnActivityCreated, OnStart, OnResume; a removed one the reverse.
// Transactions added to the back stack are undone by PopBackStack (and by the back key).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.App
{
	[Register ("android/support/v4/app/Fragment")]
	public class Fragment : Java.Lang.Object
	{
		public Fragment () { }
		protected Fragment (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public FragmentActivity Activity { get; internal set; }
		public Context Context => Activity;
		public FragmentManager FragmentManager { get; internal set; }
		FragmentManager childManager;
		public Resources Resources => Activity?.Resources ?? Resources.App;
		public Bundle Arguments { get; set; }
		public View View { get; internal set; }
		public string Tag { get; internal set; }
		public int Id { get; internal set; }
		public bool IsAdded { get; internal set; }
		public bool IsHidden { get; internal set; }
		public bool IsVisible => IsAdded && !IsHidden && View != null;
		public bool IsResumed { get; internal set; }
		public LayoutInflater LayoutInflater => Activity?.LayoutInflater;
		public string GetString (int resId) => Resources.GetString (resId);

		public virtual void OnAttach (Context context) { }
		public virtual void OnCreate (Bundle savedInstanceState) { }
		public virtual View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
		public virtual void OnViewCreated (View view, Bundle savedInstanceState) { }
		public virtual void OnActivityCreated (Bundle savedInstanceState) { }
		public virtual void OnStart () { }
		public virtual void OnResume () { }
		public virtual void OnPause () { }
		public virtual void OnStop () { }
		public virtual void OnDestroyView () { }
		public virtual void OnDestroy () { }
		public virtual void OnDetach () { }
		public virtual void OnHiddenChanged (bool hidden) { }
		public virtual void OnActivityResult (int requestCode, int resultCode, Intent data) { }
		public virtual void OnRequestPermissionsResult (int requestCode, string[] permissions, Permission[] grantResults) { }

		public void StartActivity (Intent intent) => Activity.StartActivity (intent);
		public void StartActivityForResult (Intent intent, int requestCode) => Activity.StartActivityFromFragment (this, intent, requestCode);
		/// <summary>
		/// Every permission is granted at once, and OnRequestPermissionsResult runs before this
		/// returns. On a device the user is asked and the result arrives later.
		/// </summary>
		public void RequestPermissions (string[] permissions, int requestCode) =>
			OnRequestPermissionsResult (requestCode, permissions, permissions.Select (p => Permission.Granted).ToArray ());
	}

	[Register ("android/support/v4/app/FragmentActivity")]
	public class FragmentActivity : Activity
	{
		FragmentManager manager;
		readonly Dictionary<int, Fragment> forResult = new Dictionary<int, Fragment> ();
		public FragmentActivity () { }
		protected FragmentActivity (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		public FragmentManager SupportFragmentManager => manager ??= new FragmentManager (this, null);
		internal void ShowFragments () => manager?.ShowAll ();

		internal void StartActivityFromFragment (Fragment fragment, Intent intent, int requestCode)
		{
			forResult [requestCode] = fragment;
			StartActivityForResult (intent, requestCode);
		}

		protected internal override void OnActivityResult (int requestCode, Result resultCode, Intent data)
		{
			if (forResult.TryGetValue (requestCode, out var f)) {
				forResult.Remove (requestCode);
				f.OnActivityResult (requestCode, (int) resultCode, data);
			}
		}

		protected internal override void OnResume ()
		{
			foreach (var f in SupportFragmentManager.Fragments.Where (f => f.IsAdded && f.View != null && !f.IsResumed)) {
				f.IsResumed = true;
				f.OnResume ();
			}
		}

		protected internal override void OnPause ()
		{
			foreach (var f in SupportFragmentManager.Fragments.Where (f => f.IsResumed)) {
				f.IsResumed = false;
				f.OnPause ();
			}
		}

		/// <summary>Pops the fragment back stack when it has entries, else finishes.</summary>
		public override void OnBackPressed ()
		{
			if (!SupportFragmentManager.PopBackStackImmediate ())
				base.OnBackPressed ();
		}
	}

	public class FragmentManager : Java.Lang.Object
	{
		public const int PopBackStackInclusive = 1;
		readonly FragmentActivity activity;
		readonly Fragment parent;
		readonly List<Fragment> added = new List<Fragment> ();
		readonly List<FragmentTransaction> backStack = new List<FragmentTransaction> ();

		internal FragmentManager (FragmentActivity activity, Fragment parent) { this.activity = activity; this.parent = parent; }

		public event EventHandler BackStackChanged;
		public IList<Fragment> Fragments => added.ToList ();
		public int BackStackEntryCount => backStack.Count;
		public FragmentTransaction BeginTransaction () => new FragmentTransaction (this);

		public bool PopBackStackImmediate ()
		{
			if (backStack.Count == 0)
				return false;
			var t = backStack [backStack.Count - 1];
			backStack.RemoveAt (backStack.Count - 1);
			t.Undo ();
			BackStackChanged?.Invoke (this, EventArgs.Empty);
			return true;
		}

		public bool PopBackStackImmediate (string name, int flags)
		{
			// a null name pops the top entry, or every entry when inclusive; a name pops the entries above it (and it, when inclusive)
			var index = name == null ? (flags & PopBackStackInclusive) != 0 ? 0 : backStack.Count - 1 : backStack.FindLastIndex (t => t.name == name);
			if (index < 0)
				return false;
			if ((flags & PopBackStackInclusive) == 0 && name != null)
				index++;
			var popped = false;
			while (backStack.Count > index)
				popped |= PopBackStackImmediate ();
			return popped;
		}

		ViewGroup Container (int id) => (parent?.View ?? activity.Window.Content).FindViewById (id) as ViewGroup;

		internal void Add (Fragment f, int containerId, string tag)
		{
			f.Id = containerId;
			f.Tag = tag;
			f.FragmentManager = this;
			f.Activity = activity;
			added.Add (f);
			f.IsAdded = true;
			f.OnAttach (activity);
			f.OnCreate (null);
			CreateView (f);
		}

		void CreateView (Fragment f)
		{
			var container = f.Id == 0 ? null : Container (f.Id);
			var view = f.OnCreateView (activity.LayoutInflater, container, null);
			f.View = view;
			if (view != null) {
				if (view.Parent is ViewGroup p)
					p.RemoveView (view);
				container?.AddView (view);
				f.OnViewCreated (view, null);
			}
			f.OnActivityCreated (null);
			f.OnStart ();
			if (activity.resumed || !activity.created) {
				f.IsResumed = true;
				f.OnResume ();
			}
			if (!f.IsHidden && activity.resumed)
				Show (f);
		}

		internal void Show (Fragment f) => AndroidHost.ShowScreen (activity.GetType ().Name + " > " + f.GetType ().Name);

		internal void ShowAll ()
		{
			foreach (var f in added.Where (f => !f.IsHidden && f.View != null))
				Show (f);
		}

		void DestroyView (Fragment f)
		{
			if (f.IsResumed) {
				f.IsResumed = false;
				f.OnPause ();
			}
			f.OnStop ();
			f.OnDestroyView ();
			if (f.View?.Parent is ViewGroup p)
				p.RemoveView (f.View);
			f.View = null;
		}

		/// <summary>Takes the fragment off; it keeps its state (no OnDestroy) when the back stack may bring it back.</summary>
		internal void Remove (Fragment f, bool keep)
		{
			if (!added.Remove (f))
				return;
			DestroyView (f);
			f.IsAdded = false;
			if (!keep) {
				f.OnDestroy ();
				f.OnDetach ();
			}
		}

		internal void Restore (Fragment f)
		{
			added.Add (f);
			f.IsAdded = true;
			CreateView (f);
		}

		internal void SetHidden (Fragment f, bool hidden)
		{
			if (f.IsHidden == hidden)
				return;
			f.IsHidden = hidden;
			if (f.View != null)
				f.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
			f.OnHiddenChanged (hidden);
			if (!hidden && activity.resumed)
				Show (f);
		}

		internal void Commit (FragmentTransaction t)
		{
			t.Do ();
			if (t.name != null || t.addToBackStack) {
				backStack.Add (t);
				BackStackChanged?.Invoke (this, EventArgs.Empty);
			}
		}

		internal List<Fragment> AddedIn (int containerId) => added.Where (f => f.Id == containerId).ToList ();
	}

	public class FragmentTransaction : Java.Lang.Object
	{
		readonly FragmentManager manager;
		readonly List<Action> ops = new List<Action> ();
		readonly List<Action> undo = new List<Action> ();
		internal string name;
		internal bool addToBackStack;
		bool committed;

		internal FragmentTransaction (FragmentManager manager) { this.manager = manager; }

		public FragmentTransaction Add (int containerViewId, Fragment fragment) => Add (containerViewId, fragment, null);
		public FragmentTransaction Add (Fragment fragment, string tag) => Add (0, fragment, tag);

		public FragmentTransaction Add (int containerViewId, Fragment fragment, string tag)
		{
			ops.Add (() => {
				manager.Add (fragment, containerViewId, tag);
				undo.Insert (0, () => manager.Remove (fragment, false));
			});
			return this;
		}

		public FragmentTransaction Replace (int containerViewId, Fragment fragment) => Replace (containerViewId, fragment, null);

		public FragmentTransaction Replace (int containerViewId, Fragment fragment, string tag)
		{
			ops.Add (() => {
				var old = manager.AddedIn (containerViewId);
				foreach (var f in old)
					manager.Remove (f, addToBackStack);
				manager.Add (fragment, containerViewId, tag);
				undo.Insert (0, () => {
					manager.Remove (fragment, false);
					foreach (var f in old)
						manager.Restore (f);
				});
			});
			return this;
		}

		public FragmentTransaction Remove (Fragment fragment)
		{
			ops.Add (() => {
				manager.Remove (fragment, addToBackStack);
				undo.Insert (0, () => manager.Restore (fragment));
			});
			return this;
		}

		public FragmentTransaction Show (Fragment fragment)
		{
			ops.Add (() => { manager.SetHidden (fragment, false); undo.Insert (0, () => manager.SetHidden (fragment, true)); });
			return this;
		}

		public FragmentTransaction Attach (Fragment fragment) { ops.Add (() => manager.Restore (fragment)); return this; }
		public FragmentTransaction AddToBackStack (string name) { this.name = name; addToBackStack = true; return this; }

		public int Commit ()
		{
			if (committed)
				throw new Java.Lang.IllegalStateException ("commit already called");
			committed = true;
			manager.Commit (this);
			// This always returns 0. The library returns the back stack entry id when the
			// transaction was added to the back stack, and a negative number otherwise.
			return 0;
		}

		internal void Do () { foreach (var op in ops) op (); }
		internal void Undo () { foreach (var op in undo.ToList ()) op (); }
	}

	public class ShareCompat : Java.Lang.Object
	{
		public class IntentBuilder : Java.Lang.Object
		{
			readonly Intent intent = new Intent (Intent.ActionSend);
			IntentBuilder () { }
			/// <summary>
			/// The activity is ignored here. The library's builder also puts the calling package
			/// and activity into the intent.
			/// </summary>
			public static IntentBuilder From (Android.App.Activity launchingActivity) => new IntentBuilder ();
			public Intent Intent => intent;
			public IntentBuilder SetType (string mimeType) { intent.SetType (mimeType); return this; }
			public IntentBuilder SetText (string text) { intent.PutExtra (Intent.ExtraText, text); return this; }
		}
	}

	public class ActivityCompat : Java.Lang.Object
	{
		public static void RequestPermissions (Android.App.Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions (permissions, requestCode);
	}
}

namespace Android.Support.V4.Content
{
	public class ContextCompat : Java.Lang.Object
	{
		public static int GetColor (Context context, int id) => context.Resources.GetColor (id);
		public static Drawable GetDrawable (Context context, int id) => context.Resources.GetDrawable (id);
		public static Permission CheckSelfPermission (Context context, string permission) => context.CheckSelfPermission (permission);
	}
}

namespace Android.Support.V4.Graphics.Drawable
{
	/// <summary>
	/// This class is empty here, while the library class offers static helpers such as Wrap and
	/// SetTint.
	/// </summary>
	public class DrawableCompat : Java.Lang.Object
	{
	}
}

namespace Android.Support.V4.Text
{
	/// <summary>
	/// This class is empty here, while the library class offers static helpers such as
	/// GetLayoutDirectionFromLocale.
	/// </summary>
	public class TextUtilsCompat : Java.Lang.Object
	{
	}
}

namespace Android.Support.V4.Widget
{
	[Register ("android/support/v4/widget/SwipeRefreshLayout")]
	public class SwipeRefreshLayout : ViewGroup
	{
		public SwipeRefreshLayout (Context context) : base (context) { }
		public SwipeRefreshLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected SwipeRefreshLayout (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		public bool Refreshing { get; set; }
		public event EventHandler Refresh;
		/// <summary>
		/// This does nothing here. In the library it moves the refresh spinner's start and end
		/// positions.
		/// </summary>
		public void SetProgressViewOffset (bool scale, int start, int end) { }

		/// <summary>The pull-down gesture: shows the spinner and raises Refresh.</summary>
		public void PullToRefresh ()
		{
			Refreshing = true;
			Refresh?.Invoke (this, EventArgs.Empty);
		}
	}
}
