// Stand-in for the Android platform (Mono.Android): the layout and menu inflaters.
// Layouts are the app's XML files (Resources/layout/<Name>.xml beside the app); each element
// becomes a view through its (Context, IAttributeSet) constructor, after LayoutInflater.Factory2
// has been asked for it. Short tag names are looked up among the Android view types (then any
// view type of that name); dotted names are a managed type's full name, matched ignoring case.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;

namespace Android.Util
{
	public interface IAttributeSet : IJavaObject
	{
		string GetAttributeValue (int index);
		/// <summary>The attribute's value; a null namespace matches any. The app's own namespaces (res-auto, res/&lt;package&gt;) match each other.</summary>
		string GetAttributeValue (string namespaceUri, string name);
	}

	sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
	{
		const string Android = "http://schemas.android.com/apk/res/android";
		readonly XAttribute[] attributes;
		public XmlAttributeSet (XElement element) { attributes = element.Attributes ().Where (a => !a.IsNamespaceDeclaration).ToArray (); }
		public int AttributeCount => attributes.Length;
		public string GetAttributeName (int index) => attributes [index].Name.LocalName;
		public string GetAttributeValue (int index) => attributes [index].Value;

		static bool App (string ns) => ns == "http://schemas.android.com/apk/res-auto" || ns.StartsWith ("http://schemas.android.com/apk/res/") && ns != Android;

		public string GetAttributeValue (string namespaceUri, string name) =>
			attributes.FirstOrDefault (a => a.Name.LocalName == name && (namespaceUri == null || a.Name.NamespaceName == namespaceUri || App (namespaceUri) && App (a.Name.NamespaceName)))?.Value;

		public int GetAttributeResourceValue (string namespaceUri, string attribute, int defaultValue) =>
			GetAttributeValue (namespaceUri, attribute) is string v && v.StartsWith ("@") ? Resources.App.GetIdentifier (v, null, null) : defaultValue;

		public bool GetAttributeBooleanValue (string namespaceUri, string attribute, bool defaultValue) => bool.TryParse (GetAttributeValue (namespaceUri, attribute), out var b) ? b : defaultValue;
		public int GetAttributeIntValue (string namespaceUri, string attribute, int defaultValue) => int.TryParse (GetAttributeValue (namespaceUri, attribute), out var i) ? i : defaultValue;
	}
}

namespace Android.Views
{
	public class InflateException : Exception
	{
		public InflateException (string message) : base (message) { }
		public InflateException (string message, Exception inner) : base (message, inner) { }
	}

	public class LayoutInflater : Java.Lang.Object
	{
		static readonly string[] shortNamespaces = { "Android.Widget", "Android.Views", "Android.Webkit" };
		static Dictionary<string, Type> byFullName, byName;
		static int assemblyCount;

		protected LayoutInflater (Context context) { Context = context; }
		public Context Context { get; }
		public IFactory2 Factory2 { get; set; }
		/// <summary>
		/// Each call makes a new inflater, so a Factory2 set on one is not seen by the next. The
		/// platform returns the context's own inflater service.
		/// </summary>
		public static LayoutInflater From (Context context) => new LayoutInflater (context);

		public View Inflate (int resource, ViewGroup root) => Inflate (resource, root, root != null);

		public View Inflate (int resource, ViewGroup root, bool attachToRoot)
		{
			var path = Resources.FileOf (resource, "layout");
			XElement element;
			try {
				element = XDocument.Load (path).Root;
			} catch (Exception e) {
				throw new InflateException ("Cannot read layout " + path, e);
			}
			if (element.Name.LocalName == "merge") {
				AddChildren (root ?? throw new InflateException ("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true"), element);
				return root;
			}
			var attrs = new XmlAttributeSet (element);
			var view = CreateView (root, element, attrs);
			var lp = root?.GenerateLayoutParams (attrs);
			AddChildren (view, element);
			if (root != null && attachToRoot) {
				root.AddView (view, lp);
				return root;
			}
			if (lp != null)
				view.LayoutParameters = lp;
			return view;
		}

		void AddChildren (View parent, XElement element)
		{
			foreach (var child in element.Elements ()) {
				var name = child.Name.LocalName;
				// The requestFocus tag is skipped. The platform inflater has the enclosing view
				// request focus.
				if (name == "requestFocus")
					continue;
				var group = parent as ViewGroup ?? throw new InflateException (parent.GetType ().Name + " cannot hold <" + name + ">");
				if (name == "include") {
					var layout = child.Attribute ("layout")?.Value;
					var index = group.ChildCount;
					Inflate (Context.Resources.GetIdentifier (layout, "layout", null), group, true);
					// Only the include's android:id reaches the included view. The platform also
					// applies the include's layout_width, layout_height and visibility to it.
					var includeId = child.Attribute (XName.Get ("id", View.AndroidNamespace))?.Value;
					if (includeId != null && group.GetChildAt (index) is View included)
						included.Id = Context.Resources.GetIdentifier (includeId, "id", null);
					continue;
				}
				var attrs = new XmlAttributeSet (child);
				var view = CreateView (parent, child, attrs);
				var lp = group.GenerateLayoutParams (attrs);
				AddChildren (view, child);
				group.AddView (view, lp);
			}
		}

		View CreateView (View parent, XElement element, IAttributeSet attrs)
		{
			var name = element.Name.LocalName;
			if (name == "view")
				name = element.Attribute ("class")?.Value ?? name;
			var view = Factory2?.OnCreateView (parent, name, Context, attrs);
			if (view != null)
				return view;
			var type = FindViewType (name) ?? throw new InflateException ("Binary XML: no view type for <" + name + ">");
			try {
				var ctor = type.GetConstructor (new [] { typeof (Context), typeof (IAttributeSet) });
				// Without a (Context, IAttributeSet) constructor, the (Context) one is used. The
				// platform inflater fails with an InflateException instead.
				return ctor != null ? (View) ctor.Invoke (new object [] { Context, attrs }) : (View) Activator.CreateInstance (type, Context);
			} catch (TargetInvocationException e) {
				throw new InflateException ("Binary XML: error inflating <" + name + ">", e.InnerException);
			}
		}

		/// <summary>The view type a layout tag names, among the loaded assemblies and then those they reference.</summary>
		public static Type FindViewType (string name)
		{
			var type = Find (name);
			if (type != null)
				return type;
			Android.App.AndroidHost.LoadAll ();
			return Find (name);
		}

		static Type Find (string name)
		{
			var assemblies = AppDomain.CurrentDomain.GetAssemblies ();
			lock (shortNamespaces) {
				if (byFullName == null || assemblies.Length != assemblyCount) {
					assemblyCount = assemblies.Length;
					byFullName = new Dictionary<string, Type> (StringComparer.OrdinalIgnoreCase);
					byName = new Dictionary<string, Type> (StringComparer.OrdinalIgnoreCase);
					foreach (var t in assemblies.SelectMany (Types).Where (t => typeof (View).IsAssignableFrom (t) && !t.IsAbstract)) {
						byFullName [t.FullName.Replace ('+', '.')] = t;
						if (!byName.TryGetValue (t.Name, out var known) || shortNamespaces.Contains (t.Namespace) && !shortNamespaces.Contains (known.Namespace))
							byName [t.Name] = t;
					}
				}
				if (!name.Contains ('.'))
					return shortNamespaces.Select (ns => byFullName.TryGetValue (ns + "." + name, out var t) ? t : null).FirstOrDefault (t => t != null)
						?? (byName.TryGetValue (name, out var s) ? s : null);
				return byFullName.TryGetValue (name, out var f) ? f : byName.TryGetValue (name.Substring (name.LastIndexOf ('.') + 1), out var n) ? n : null;
			}
		}

		static IEnumerable<Type> Types (Assembly asm)
		{
			try { return asm.GetTypes (); } catch (ReflectionTypeLoadException e) { return e.Types.Where (t => t != null); }
		}

		public interface IFactory2 : IJavaObject
		{
			View OnCreateView (View parent, string name, Context context, IAttributeSet attrs);
		}
	}

	public interface IMenuItem : IJavaObject
	{
		int ItemId { get; }
		string Title { get; }
		Drawable Icon { get; set; }
		bool IsVisible { get; }
		bool IsEnabled { get; }
		bool IsChecked { get; }
		IMenuItem SetVisible (bool visible);
		IMenuItem SetTitle (string title);
	}

	public interface IMenu : IJavaObject
	{
		IMenuItem Add (string title);
		IMenuItem Add (int groupId, int itemId, int order, string title);
		IMenuItem FindItem (int id);
		IMenuItem GetItem (int index);
		int Size ();
		void Clear ();
		/// <summary>Selects the item with that id, as a tap on it does.</summary>
		bool PerformIdentifierAction (int id, int flags);
	}

	public interface ISubMenu : IMenu { }

	/// <summary>A menu built from a menu XML file or in code; selecting an item calls the owner's handler.</summary>
	public class Menu : Java.Lang.Object, ISubMenu
	{
		readonly List<Item> items = new List<Item> ();
		readonly Func<IMenuItem, bool> selected;

		public Menu (Func<IMenuItem, bool> onItemSelected) { selected = onItemSelected; }

		internal IReadOnlyList<IMenuItem> Items => items;
		public IMenuItem Add (string title) => Add (0, 0, 0, title);

		public IMenuItem Add (int groupId, int itemId, int order, string title)
		{
			var item = new Item (this) { ItemId = itemId, GroupId = groupId, Title = title };
			items.Add (item);
			return item;
		}

		public IMenuItem FindItem (int id) => items.Select (i => i.ItemId == id ? i : i.SubMenu?.FindItem (id)).FirstOrDefault (i => i != null);
		public IMenuItem GetItem (int index) => items [index];
		public int Size () => items.Count;
		public void Clear () => items.Clear ();

		public bool PerformIdentifierAction (int id, int flags)
		{
			var item = FindItem (id);
			return item != null && item.IsEnabled && (((Item) item).Owner.selected?.Invoke (item) ?? false);
		}

		internal void Inflate (XElement menu, Context context)
		{
			const string ns = View.AndroidNamespace;
			var res = context.Resources;
			// Groups are only flattened into their items. The group id is not read, nor are item
			// attributes other than id, title, icon and visible (such as showAsAction, enabled or
			// checkable), unlike the platform menu inflater.
			foreach (var e in menu.Elements ().SelectMany (e => e.Name.LocalName == "group" ? e.Elements () : new [] { e }).Where (e => e.Name.LocalName == "item")) {
				var item = (Item) Add (0, res.GetIdentifier (e.Attribute (XName.Get ("id", ns))?.Value ?? "", "id", null), 0, e.Attribute (XName.Get ("title", ns))?.Value);
				if (e.Attribute (XName.Get ("icon", ns))?.Value is string icon)
					item.Icon = res.GetDrawable (res.GetIdentifier (icon, "drawable", null));
				item.IsVisible = e.Attribute (XName.Get ("visible", ns))?.Value != "false";
				if (e.Element (XName.Get ("menu")) is XElement sub) {
					item.sub = new Menu (selected);
					item.sub.Inflate (sub, context);
				}
			}
		}

		sealed class Item : Java.Lang.Object, IMenuItem
		{
			internal Menu sub;
			public Item (Menu owner) { Owner = owner; }
			public Menu Owner { get; }
			public int ItemId { get; set; }
			public int GroupId { get; set; }
			public string Title { get; set; }
			public Drawable Icon { get; set; }
			public bool IsVisible { get; set; } = true;
			public bool IsEnabled { get; set; } = true;
			public bool IsChecked { get; set; }
			public bool HasSubMenu => sub != null;
			public ISubMenu SubMenu => sub;
			public IMenuItem SetVisible (bool visible) { IsVisible = visible; return this; }
			public IMenuItem SetEnabled (bool enabled) { IsEnabled = enabled; return this; }
			public IMenuItem SetChecked (bool @checked) { IsChecked = @checked; return this; }
			public IMenuItem SetTitle (string title) { Title = title; return this; }
			public IMenuItem SetIcon (int iconRes) { Icon = Resources.App.GetDrawable (iconRes); return this; }
			public IMenuItem SetIcon (Drawable icon) { Icon = icon; return this; }
			/// <summary>
			/// The setting is ignored, since there is no action bar to place the item in.
			/// </summary>
			public IMenuItem SetShowAsAction (ShowAsAction actionEnum) => this;
			public override string ToString () => Title;
		}
	}

	public class MenuInflater : Java.Lang.Object
	{
		readonly Context context;
		public MenuInflater (Context context) { this.context = context; }

		public void Inflate (int menuRes, IMenu menu) =>
			((Menu) menu).Inflate (XDocument.Load (Resources.FileOf (menuRes, "menu")).Root, context);
	}
}
