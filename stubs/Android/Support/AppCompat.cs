// Stand-in for the Android support library v7 (Android.Support.V7.*): AppCompatActivity, Toolbar,
// RecyclerView (one child per item, rebuilt when the adapter's data changes), and for Google Play
// services (Android.Gms.*): analytics trackers that keep the hits sent to them, availability.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V7.App
{
	/// <summary>
	/// Imitates support-library widgets and Play services with managed views and fixed answers:
	/// RecyclerView lays out nothing itself and holds every adapter item's view, and Toolbar turns
	/// inflated menu items into clickable text views.
	/// </summary>
	[Register ("android/support/v7/app/AppCompatActivity")]
	public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
	{
		public AppCompatActivity () { }
		protected AppCompatActivity (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}
}

namespace Android.Support.V7.Widget
{
	[Register ("android/support/v7/widget/LinearLayoutCompat")]
	public class LinearLayoutCompat : ViewGroup
	{
		public LinearLayoutCompat (Context context) : base (context) { }
		public LinearLayoutCompat (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams () => new LayoutParams (LayoutParams.WrapContent, LayoutParams.WrapContent);

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams (int width, int height) : base (width, height) { }
			public float Weight { get; set; }
			public GravityFlags Gravity { get; set; }
		}
	}

	/// <summary>Holds one text view per visible menu item of its toolbar; a tap on one selects that item.</summary>
	[Register ("android/support/v7/widget/ActionMenuView")]
	public class ActionMenuView : LinearLayoutCompat
	{
		public ActionMenuView (Context context) : base (context) { }
		public ActionMenuView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public IMenu Menu { get; internal set; }

		public new class LayoutParams : LinearLayoutCompat.LayoutParams
		{
			public LayoutParams (int width, int height) : base (width, height) { }
		}
	}

	[Register ("android/support/v7/widget/Toolbar")]
	public class Toolbar : ViewGroup
	{
		Android.Views.Menu menu;
		ActionMenuView menuView;

		public Toolbar (Context context) : base (context) { }
		public Toolbar (Context context, IAttributeSet attrs) : base (context, attrs) { Title = attrs?.GetAttributeValue (null, "title"); }
		public Toolbar (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected Toolbar (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
		public event EventHandler<NavigationClickEventArgs> NavigationClick;
		public string Title { get; set; }
		public string Subtitle { get; set; }
		public int TitleTextColor { get; private set; }
		public Drawable NavigationIcon { get; set; }
		public Drawable OverflowIcon { get; set; } = new Drawable ();
		public Drawable Logo { get; set; }

		public IMenu Menu => menu ??= new Android.Views.Menu (Select);

		bool Select (IMenuItem item)
		{
			var e = new MenuItemClickEventArgs (true, item);
			MenuItemClick?.Invoke (this, e);
			return MenuItemClick != null && e.Handled;
		}

		/// <summary>Adds the items of the menu resource, each shown as a view in the toolbar's ActionMenuView.</summary>
		public void InflateMenu (int resId)
		{
			new MenuInflater (Context).Inflate (resId, Menu);
			if (menuView == null) {
				menuView = new ActionMenuView (Context) { Menu = Menu };
				AddView (menuView);
			}
			menuView.RemoveAllViews ();
			foreach (var item in menu.Items.Where (i => i.IsVisible)) {
				var itemView = new TextView (Context) { Id = item.ItemId, Text = item.Title ?? "" };
				var id = item.ItemId;
				itemView.Click += (s, e) => Menu.PerformIdentifierAction (id, 0);
				menuView.AddView (itemView);
			}
		}

		public void SetNavigationIcon (int resId) => NavigationIcon = Resources.GetDrawable (resId);
		public void SetNavigationIcon (Drawable icon) => NavigationIcon = icon;
		public void SetTitleTextColor (int color) => TitleTextColor = color;

		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams () => new LayoutParams (LayoutParams.WrapContent, LayoutParams.WrapContent);

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams (int width, int height) : base (width, height) { }
			public GravityFlags Gravity { get; set; }
		}

		public class MenuItemClickEventArgs : EventArgs
		{
			public MenuItemClickEventArgs (bool handled, IMenuItem item) { Handled = handled; Item = item; }
			public bool Handled { get; set; }
			public IMenuItem Item { get; }
		}

		public class NavigationClickEventArgs : EventArgs
		{
			public NavigationClickEventArgs (View view) { View = view; }
			public View View { get; }
		}
	}

	[Register ("android/support/v7/widget/AppCompatImageView")]
	public class AppCompatImageView : ImageView
	{
		public AppCompatImageView (Context context) : base (context) { }
		public AppCompatImageView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public AppCompatImageView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected AppCompatImageView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	public class LinearLayoutManager : RecyclerView.LayoutManager
	{
		public const int Horizontal = 0;
		public const int Vertical = 1;
		public LinearLayoutManager (Context context) : this (context, Vertical, false) { }
		public LinearLayoutManager (Context context, int orientation, bool reverseLayout) { Orientation = orientation; ReverseLayout = reverseLayout; }
		public int Orientation { get; set; }
		public bool ReverseLayout { get; set; }
	}

	/// <summary>Holds one item view per adapter item, rebuilt when the adapter's data changes.</summary>
	[Register ("android/support/v7/widget/RecyclerView")]
	public class RecyclerView : ViewGroup
	{
		Adapter adapter;
		LayoutManager layout;

		public RecyclerView (Context context) : base (context) { }
		public RecyclerView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public RecyclerView (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle) { }
		protected RecyclerView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		/// <summary>
		/// The layout manager is stored but never used, so orientation and reverse layout have no
		/// effect; in the support library it measures and positions the children.
		/// </summary>
		public void SetLayoutManager (LayoutManager layout) => this.layout = layout;
		public Adapter GetAdapter () => adapter;

		public virtual void SetAdapter (Adapter adapter)
		{
			if (this.adapter != null)
				this.adapter.changed -= Rebuild;
			this.adapter = adapter;
			if (adapter != null)
				adapter.changed += Rebuild;
			Rebuild ();
		}

		/// <summary>
		/// Does nothing; the support library scrolls the list to the given item.
		/// </summary>
		public void SmoothScrollToPosition (int position) { }

		void Rebuild ()
		{
			RemoveAllViews ();
			// Every item gets a freshly created and bound holder, not only the visible ones, and
			// no holder is recycled, unlike the support library.
			for (int i = 0; adapter != null && i < adapter.ItemCount; i++) {
				var holder = adapter.OnCreateViewHolder (this, adapter.GetItemViewType (i));
				holder.AdapterPosition = holder.LayoutPosition = i;
				adapter.OnBindViewHolder (holder, i);
				if (holder.ItemView.Parent is ViewGroup p)
					p.RemoveView (holder.ItemView);
				AddView (holder.ItemView);
			}
		}

		public abstract class LayoutManager : Java.Lang.Object { }

		public abstract class ViewHolder : Java.Lang.Object
		{
			protected ViewHolder (View itemView) { ItemView = itemView; }
			protected ViewHolder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
			public View ItemView { get; }
			public int AdapterPosition { get; internal set; } = -1;
			public int LayoutPosition { get; internal set; } = -1;
		}

		public abstract class Adapter : Java.Lang.Object
		{
			internal event Action changed;
			protected Adapter () { }
			protected Adapter (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
			public abstract int ItemCount { get; }
			public abstract ViewHolder OnCreateViewHolder (ViewGroup parent, int viewType);
			public abstract void OnBindViewHolder (ViewHolder holder, int position);
			public virtual int GetItemViewType (int position) => 0;
			public virtual long GetItemId (int position) => -1;
			public void NotifyDataSetChanged () => changed?.Invoke ();
		}
	}
}

namespace Android.Support.V7.Widget.Helper
{
	public class ItemTouchHelper : Java.Lang.Object
	{
	}
}

namespace Android.Gms.Analytics
{
	public sealed class GoogleAnalytics : Java.Lang.Object
	{
		static readonly GoogleAnalytics instance = new GoogleAnalytics ();
		GoogleAnalytics () { }
		public static GoogleAnalytics GetInstance (Context context) => instance;
		public Tracker NewTracker (string trackingId) => new Tracker (trackingId);
	}

	/// <summary>A tracker keeps its fields; the hits sent to it go nowhere.</summary>
	public sealed class Tracker : Java.Lang.Object
	{
		readonly Dictionary<string, string> fields = new Dictionary<string, string> ();
		internal Tracker (string trackingId) { }
		public void Set (string key, string value) { lock (fields) fields [key] = value; }
		public string Get (string key) { lock (fields) return fields.TryGetValue (key, out var v) ? v : null; }

		public void Send (IDictionary<string, string> @params) { }
	}

	public class HitBuilders : Java.Lang.Object
	{
		public class HitBuilder : Java.Lang.Object
		{
			protected readonly Dictionary<string, string> map = new Dictionary<string, string> ();
			public IDictionary<string, string> Build () => new Dictionary<string, string> (map);
		}

		public class EventBuilder : HitBuilder
		{
			public EventBuilder () { map ["&t"] = "event"; }
			public EventBuilder (string category, string action) : this () { SetCategory (category); SetAction (action); }
			public EventBuilder SetCategory (string category) { map ["&ec"] = category; return this; }
			public EventBuilder SetAction (string action) { map ["&ea"] = action; return this; }
			public EventBuilder SetValue (long value) { map ["&ev"] = value.ToString (); return this; }
		}
	}
}

namespace Android.Gms.Common
{
	public static class ConnectionResult
	{
		public const int Success = 0;
	}

	public class GoogleApiAvailability : Java.Lang.Object
	{
		public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability ();
		/// <summary>
		/// Always reports success; Play services checks whether the device has a usable, current
		/// install of Play services.
		/// </summary>
		public int IsGooglePlayServicesAvailable (Context context) => ConnectionResult.Success;
	}
}
