// Stand-in for the Android platform (Mono.Android): Android.Content, Android.Content.PM, Android.Content.Res, Java.IO.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Content
{
	[Register ("android/content/Context")]
	public abstract class Context : Java.Lang.Object
	{
		public const string InputMethodService = "input_method";
		public const string LayoutInflaterService = "layout_inflater";
		public const string WindowService = "window";
		public const string NotificationService = "notification";

		protected Context () { }
		protected Context (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public virtual Resources Resources => Resources.App;
		public virtual Context ApplicationContext => (Context) AndroidHost.Application ?? this;
		public virtual string PackageName => AndroidHost.PackageName;
		public virtual ContentResolver ContentResolver { get; } = new ContentResolver ();
		public virtual Java.IO.File FilesDir => new Java.IO.File (Directory.CreateDirectory (System.IO.Path.Combine (AndroidHost.DataDirectory, "files")).FullName);
		public virtual Java.IO.File CacheDir => new Java.IO.File (Directory.CreateDirectory (System.IO.Path.Combine (AndroidHost.DataDirectory, "cache")).FullName);

		public virtual Java.Lang.Object GetSystemService (string name) => name switch {
			InputMethodService => new Views.InputMethods.InputMethodManager (),
			LayoutInflaterService => LayoutInflater.From (this),
			WindowService => new WindowManager (),
			NotificationService => new NotificationManager (),
			_ => null,
		};

		public virtual void StartActivity (Intent intent) => AndroidHost.Start (this, intent, -1);
		public void StartActivity (Type type) => StartActivity (new Intent (this, type));
		public virtual ComponentName StartService (Intent intent) => AndroidHost.StartService (this, intent);
		/// <summary>
		/// The mode is ignored.
		/// </summary>
		public virtual ISharedPreferences GetSharedPreferences (string name, FileCreationMode mode) => SharedPreferences.Open (name);
		/// <summary>
		/// Always Granted, unlike Android, which reports Denied until the user grants a runtime
		/// permission.
		/// </summary>
		public virtual Permission CheckSelfPermission (string permission) => Permission.Granted;
		public string GetString (int resId) => Resources.GetString (resId);

		public TypedArray ObtainStyledAttributes (IAttributeSet set, int[] attrs) => new TypedArray (set, attrs);
	}

	[Register ("android/content/ContextWrapper")]
	public class ContextWrapper : Context
	{
		public ContextWrapper () { }
		protected ContextWrapper (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	public enum FileCreationMode { Private = 0, Append = 32768 }

	[Flags]
	public enum ActivityFlags
	{
		NoHistory = 0x40000000, NewTask = 0x10000000,
		ClearTop = 0x04000000,
		ClearTask = 0x00008000, NewDocument = 0x00080000, ClearWhenTaskReset = 0x00080000,
	}

	public sealed class ComponentName : Java.Lang.Object
	{
		public ComponentName (Context context, Type type) { ClassName = type.FullName; Type = type; }
		public string ClassName { get; }
		internal Type Type { get; }
	}

	public sealed class IntentSender : Java.Lang.Object { }

	[Register ("android/content/Intent")]
	public class Intent : Java.Lang.Object
	{
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionChooser = "android.intent.action.CHOOSER";
		public const string ActionGetContent = "android.intent.action.GET_CONTENT";
		public const string CategoryOpenable = "android.intent.category.OPENABLE";
		public const string ExtraText = "android.intent.extra.TEXT";
		public const string ExtraIntent = "android.intent.extra.INTENT";
		public const string ExtraTitle = "android.intent.extra.TITLE";

		public Intent () { }
		public Intent (string action) { Action = action; }
		public Intent (string action, Android.Net.Uri uri) { Action = action; Data = uri; }
		public Intent (Context packageContext, Type type) { SetClass (packageContext, type); }
		/// <summary>
		/// Categories are not copied, unlike Android's copy constructor, which copies them.
		/// </summary>
		public Intent (Intent o) { Action = o.Action; Data = o.Data; Type = o.Type; Flags = o.Flags; Component = o.Component; if (o.extras != null) extras = new Bundle (o.extras); }

		Bundle extras;
		public string Action { get; set; }
		public Android.Net.Uri Data { get; set; }
		public string Type { get; set; }
		public ActivityFlags Flags { get; set; }
		public ComponentName Component { get; set; }
		public ICollection<string> Categories { get; } = new List<string> ();
		public Bundle Extras => extras;
		Bundle Ensure () => extras ??= new Bundle ();

		public Intent SetClass (Context packageContext, Type type) { Component = new ComponentName (packageContext, type); return this; }
		public Intent SetAction (string action) { Action = action; return this; }
		public Intent SetData (Android.Net.Uri data) { Data = data; return this; }
		public Intent SetType (string type) { Type = type; return this; }
		public Intent AddFlags (ActivityFlags flags) { Flags |= flags; return this; }
		public Intent AddCategory (string category) { Categories.Add (category); return this; }
		public Intent PutExtra (string name, string value) { Ensure ().PutString (name, value); return this; }
		public Intent PutExtra (string name, bool value) { Ensure ().PutBoolean (name, value); return this; }
		public Intent PutExtra (string name, int value) { Ensure ().PutInt (name, value); return this; }
		public Intent PutExtra (string name, long value) { Ensure ().PutLong (name, value); return this; }
		public Intent PutExtra (string name, Bundle value) { Ensure ().PutBundle (name, value); return this; }
		public Intent PutExtra (string name, Java.Lang.Object value) { Ensure ().Put (name, value); return this; }
		public Intent PutExtras (Bundle extras) { Ensure ().PutAll (extras); return this; }
		public bool HasExtra (string name) => extras != null && extras.ContainsKey (name);
		public string GetStringExtra (string name) => extras?.GetString (name);
		public int GetIntExtra (string name, int defaultValue) => extras == null ? defaultValue : extras.GetInt (name, defaultValue);

		public static Intent CreateChooser (Intent target, string title) => CreateChooser (target, title, null);

		/// <summary>
		/// The sender is ignored, unlike Android, which puts it in the chooser so it learns which
		/// app was picked.
		/// </summary>
		public static Intent CreateChooser (Intent target, string title, IntentSender sender)
		{
			var chooser = new Intent (ActionChooser);
			chooser.Ensure ().Put (ExtraIntent, target);
			chooser.PutExtra (ExtraTitle, title);
			return chooser;
		}

		public override string ToString () => "Intent { " + string.Join (" ", new [] { Action, Data?.ToString (), Component?.ClassName, extras?.ToString () }.Where (s => !string.IsNullOrEmpty (s))) + " }";
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs (int which) { Which = which; }
		public int Which { get; }
	}

	public interface IDialogInterface : IJavaObject
	{
		void Cancel ();
		void Dismiss ();
	}

	[Register ("android/content/BroadcastReceiver")]
	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		protected BroadcastReceiver () { }
		protected BroadcastReceiver (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		public abstract void OnReceive (Context context, Intent intent);
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class BroadcastReceiverAttribute : Attribute
	{
		public bool Enabled { get; set; }
		public bool Exported { get; set; }
		public string Name { get; set; }
		public string Label { get; set; }
	}

	public class ContentResolver : Java.Lang.Object
	{
		/// <summary>
		/// Opens the URI's path, or the whole URI text, as a local file, unlike Android, which asks
		/// the content provider behind the URI.
		/// </summary>
		public Stream OpenInputStream (Android.Net.Uri uri) => File.OpenRead (uri.Path ?? uri.ToString ());
	}

	public interface ISharedPreferences : IJavaObject
	{
		IDictionary<string, object> All { get; }
		bool Contains (string key);
		ISharedPreferencesEditor Edit ();
		bool GetBoolean (string key, bool defValue);
		int GetInt (string key, int defValue);
		string GetString (string key, string defValue);
	}

	public interface ISharedPreferencesEditor : IJavaObject
	{
		void Apply ();
		ISharedPreferencesEditor Clear ();
		bool Commit ();
		ISharedPreferencesEditor PutBoolean (string key, bool value);
		ISharedPreferencesEditor PutInt (string key, int value);
		ISharedPreferencesEditor PutLong (string key, long value);
		ISharedPreferencesEditor PutString (string key, string value);
		ISharedPreferencesEditor Remove (string key);
	}

	/// <summary>Shared preferences kept in memory and written to &lt;data folder&gt;/shared_prefs/&lt;name&gt;.json on commit.</summary>
	sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
	{
		static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences> ();
		readonly string file;
		readonly Dictionary<string, object> values = new Dictionary<string, object> ();

		/// <summary>
		/// Android keeps these as XML with typed entries; here JSON is read back by kind, so whole
		/// numbers become int (or long when too big) and other numbers float.
		/// </summary>
		SharedPreferences (string file)
		{
			this.file = file;
			if (File.Exists (file))
				foreach (var p in JsonSerializer.Deserialize<Dictionary<string, JsonElement>> (File.ReadAllText (file)))
					values [p.Key] = p.Value.ValueKind switch {
						JsonValueKind.String => p.Value.GetString (),
						JsonValueKind.True or JsonValueKind.False => p.Value.GetBoolean (),
						JsonValueKind.Number => p.Value.TryGetInt32 (out var i) ? i : p.Value.TryGetInt64 (out var l) ? l : (object) p.Value.GetSingle (),
						_ => null,
					};
		}

		internal static SharedPreferences Open (string name)
		{
			var file = System.IO.Path.Combine (AndroidHost.DataDirectory, "shared_prefs", name + ".json");
			lock (open) {
				if (!open.TryGetValue (file, out var prefs))
					open [file] = prefs = new SharedPreferences (file);
				return prefs;
			}
		}

		public IDictionary<string, object> All { get { lock (values) return new Dictionary<string, object> (values); } }
		public bool Contains (string key) { lock (values) return values.ContainsKey (key); }
		public ISharedPreferencesEditor Edit () => new Editor (this);
		T Get<T> (string key, T defValue) { lock (values) return values.TryGetValue (key, out var v) && v is T t ? t : defValue; }
		public bool GetBoolean (string key, bool defValue) => Get (key, defValue);
		/// <summary>
		/// A float with a whole value is written as a JSON integer and reads back as int after a
		/// reload, so this then gives defValue, unlike Android.
		/// </summary>
		public float GetFloat (string key, float defValue) => Get (key, defValue);
		public int GetInt (string key, int defValue) => Get (key, defValue);
		public long GetLong (string key, long defValue) { lock (values) return values.TryGetValue (key, out var v) && v is int i ? i : Get (key, defValue); }
		public string GetString (string key, string defValue) => Get (key, defValue);

		sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			readonly SharedPreferences prefs;
			readonly List<Action<Dictionary<string, object>>> changes = new List<Action<Dictionary<string, object>>> ();
			public Editor (SharedPreferences prefs) { this.prefs = prefs; }
			ISharedPreferencesEditor Put (string key, object value) { changes.Add (v => v [key] = value); return this; }
			public ISharedPreferencesEditor PutBoolean (string key, bool value) => Put (key, value);
			public ISharedPreferencesEditor PutFloat (string key, float value) => Put (key, value);
			public ISharedPreferencesEditor PutInt (string key, int value) => Put (key, value);
			public ISharedPreferencesEditor PutLong (string key, long value) => Put (key, value);
			public ISharedPreferencesEditor PutString (string key, string value) => value == null ? Remove (key) : Put (key, value);
			public ISharedPreferencesEditor Remove (string key) { changes.Add (v => v.Remove (key)); return this; }
			public ISharedPreferencesEditor Clear () { changes.Insert (0, v => v.Clear ()); return this; }
			/// <summary>
			/// Writes the file at once on the caller's thread, where Android updates memory at once
			/// and writes the file in the background.
			/// </summary>
			public void Apply () => Commit ();

			public bool Commit ()
			{
				lock (prefs.values) {
					foreach (var c in changes)
						c (prefs.values);
					changes.Clear ();
					Directory.CreateDirectory (System.IO.Path.GetDirectoryName (prefs.file));
					File.WriteAllText (prefs.file, JsonSerializer.Serialize (prefs.values));
				}
				return true;
			}
		}
	}
}

namespace Android.Content.PM
{
	public enum Permission { Granted = 0, Denied = -1 }
	public enum ScreenOrientation { Portrait = 1, User = 2 }
}

namespace Android.Content.Res
{
	/// <summary>
	/// The app's resources: ids are those of the generated Resource class (found through
	/// [assembly: ResourceDesigner(..., IsApplication = true)]); layouts, menus and values are read
	/// from the Resources folder copied beside the app (AppContext.BaseDirectory/Resources).
	/// </summary>
	public class Resources : Java.Lang.Object
	{
		internal static readonly Resources App = new Resources ();
		static Type designer;
		Dictionary<string, string> values;

		public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics ();

		internal static string Folder => System.IO.Path.Combine (AppContext.BaseDirectory, "Resources");

		internal static Type Designer {
			get {
				if (designer != null)
					return designer;
				foreach (var asm in AppDomain.CurrentDomain.GetAssemblies ()) {
					var attr = asm.GetCustomAttributes<ResourceDesignerAttribute> ().FirstOrDefault (a => a.IsApplication);
					if (attr != null)
						return designer = asm.GetType (attr.FullName);
				}
				return null;
			}
		}

		static readonly Dictionary<string, string[]> kinds = new Dictionary<string, string[]> {
			["attr"] = new [] { "Attribute", "Attr" }, ["dimen"] = new [] { "Dimension", "Dimen" }, ["anim"] = new [] { "Animation", "Anim" },
			["bool"] = new [] { "Boolean", "Bool" },
		};

		static IEnumerable<FieldInfo> Fields (string defType)
		{
			var names = kinds.TryGetValue (defType, out var n) ? n : new [] { defType };
			var nested = Designer?.GetNestedTypes ().FirstOrDefault (t => names.Any (x => string.Equals (t.Name, x, StringComparison.OrdinalIgnoreCase)));
			return nested == null ? Enumerable.Empty<FieldInfo> () : nested.GetFields (BindingFlags.Public | BindingFlags.Static).Where (f => f.FieldType == typeof (int));
		}

		/// <summary>The id of a resource by name: "x" with defType, or "@type/x", "type/x", "pkg:type/x".</summary>
		public int GetIdentifier (string name, string defType, string defPackage)
		{
			name = name.TrimStart ('@', '+');
			var colon = name.IndexOf (':');
			if (colon >= 0) {
				defPackage = name.Substring (0, colon);
				name = name.Substring (colon + 1);
			}
			var slash = name.IndexOf ('/');
			if (slash >= 0) {
				defType = name.Substring (0, slash);
				name = name.Substring (slash + 1);
			}
			// Framework names (the android package) give 0 here, unlike Android, which returns
			// their ids; other package names are ignored.
			if (defPackage == "android" || defType == null)
				return 0;
			name = name.Replace ('.', '_');
			var fields = Fields (defType).ToList ();
			var f = fields.FirstOrDefault (x => x.Name == name) ?? fields.FirstOrDefault (x => string.Equals (x.Name, name, StringComparison.OrdinalIgnoreCase));
			return f == null ? 0 : (int) f.GetValue (null);
		}

		/// <summary>The name of the resource with this id in the given kind, or null.</summary>
		internal static string NameOf (int id, string defType) => Fields (defType).FirstOrDefault (f => (int) f.GetValue (null) == id)?.Name;

		internal static string FileOf (int id, string defType)
		{
			var name = NameOf (id, defType) ?? throw new Resources.NotFoundException ($"No {defType} resource with id 0x{id:x8}");
			var dir = System.IO.Path.Combine (Folder, defType);
			var path = System.IO.Path.Combine (dir, name + ".xml");
			if (!File.Exists (path) && Directory.Exists (dir))
				path = Directory.GetFiles (dir, "*.xml").FirstOrDefault (p => string.Equals (System.IO.Path.GetFileNameWithoutExtension (p), name, StringComparison.OrdinalIgnoreCase)) ?? path;
			return path;
		}

		// values/*.xml: "color/name", "string/name", "dimen/name", ... → raw value
		string Value (int id, string defType)
		{
			if (values == null) {
				var all = new Dictionary<string, string> ();
				if (Directory.Exists (Folder))
					foreach (var file in Directory.GetDirectories (Folder, "values*").Where (d => System.IO.Path.GetFileName (d) == "values").SelectMany (d => Directory.GetFiles (d, "*.xml")))
						foreach (var e in XDocument.Load (file).Root.Elements ())
							if (e.Attribute ("name") != null)
								all [e.Name.LocalName + "/" + e.Attribute ("name").Value.Replace ('.', '_')] = e.Value.Trim ();
				values = all;
			}
			var name = NameOf (id, defType);
			var v = name != null && values.TryGetValue (defType + "/" + name, out var s) ? s : null;
			return v != null && v.StartsWith ("@") && !v.StartsWith ("@android") ? Value (GetIdentifier (v, defType, null), defType) : v;
		}

		/// <summary>
		/// A missing or non-# value gives Black, unlike Android, which throws
		/// Resources.NotFoundException for an unknown id.
		/// </summary>
		public Color GetColor (int id) => Value (id, "color") is string v && v.StartsWith ("#") ? Color.ParseColor (v) : Color.Black;
		public Color GetColor (int id, Theme theme) => GetColor (id);
		/// <summary>
		/// A missing string gives null, unlike Android, which throws Resources.NotFoundException.
		/// </summary>
		public string GetString (int id) => Value (id, "string");

		/// <summary>
		/// Every unit but px is multiplied by density, unlike Android, which uses the font scale
		/// for sp and the dpi for pt, in and mm; a missing value gives 0, not an exception.
		/// </summary>
		public float GetDimension (int id)
		{
			var v = Value (id, "dimen");
			if (v == null)
				return 0;
			var number = new string (v.TakeWhile (c => char.IsDigit (c) || c == '.' || c == '-').ToArray ());
			float.TryParse (number, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f);
			return v.EndsWith ("px") ? f : f * DisplayMetrics.Density;
		}

		public int GetDimensionPixelSize (int id) => (int) Math.Round (GetDimension (id));
		/// <summary>
		/// Returns a drawable for any id without checking that it exists, unlike Android, which
		/// throws for an unknown id.
		/// </summary>
		public Drawable GetDrawable (int id) => new Drawable { ResourceId = id };

		public sealed class Theme : Java.Lang.Object { }

		public class NotFoundException : Exception
		{
			public NotFoundException (string message) : base (message) { }
		}
	}

	/// <summary>The attributes of one XML element, looked up by the ids in a styleable array.</summary>
	public sealed class TypedArray : Java.Lang.Object
	{
		readonly List<KeyValuePair<int, string>> present = new List<KeyValuePair<int, string>> ();

		internal TypedArray (IAttributeSet set, int[] attrs)
		{
			for (int i = 0; set != null && attrs != null && i < attrs.Length; i++) {
				var name = Resources.NameOf (attrs [i], "attr");
				var value = name == null ? null : set.GetAttributeValue (null, name);
				if (value != null)
					present.Add (new KeyValuePair<int, string> (i, value));
			}
		}

		string Raw (int index) => present.FirstOrDefault (p => p.Key == index).Value;
		public int IndexCount => present.Count;
		public int Length () => present.Count;
		public int GetIndex (int at) => present [at].Key;
		public bool HasValue (int index) => Raw (index) != null;
		public string GetString (int index) => Raw (index);
		public bool GetBoolean (int index, bool defValue) => bool.TryParse (Raw (index), out var b) ? b : defValue;
		public int GetInt (int index, int defValue) => int.TryParse (Raw (index), out var i) ? i : defValue;
		/// <summary>
		/// A negative value gives defValue and a positive one is cut to an int, unlike Android,
		/// which reads both and rounds.
		/// </summary>
		public int GetDimensionPixelSize (int index, int defValue) => Raw (index) is string s && float.TryParse (new string (s.TakeWhile (c => char.IsDigit (c) || c == '.').ToArray ()), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? (int) (s.EndsWith ("px") ? f : f * Resources.App.DisplayMetrics.Density) : defValue;

		public int GetResourceId (int index, int defValue)
		{
			var raw = Raw (index);
			var id = raw != null && raw.StartsWith ("@") ? Resources.App.GetIdentifier (raw, null, null) : 0;
			return id != 0 ? id : defValue;
		}

		public void Recycle () { }
	}
}

namespace Java.IO
{
	[Register ("java/io/File")]
	public class File : Java.Lang.Object
	{
		public File (string path) { Path = path; }
		public File (string dir, string name) : this (System.IO.Path.Combine (dir, name)) { }
		public File (File dir, string name) : this (System.IO.Path.Combine (dir.Path, name)) { }
		public string Path { get; }
		public string AbsolutePath => System.IO.Path.GetFullPath (Path);
		public string Name => System.IO.Path.GetFileName (Path);
		public bool Exists () => System.IO.File.Exists (Path) || Directory.Exists (Path);
		/// <summary>
		/// Directories are left in place and true is returned even when nothing was deleted, unlike
		/// Java, which deletes empty directories and returns false on failure.
		/// </summary>
		public bool Delete () { if (System.IO.File.Exists (Path)) System.IO.File.Delete (Path); return true; }
		public override string ToString () => Path;
	}
}
