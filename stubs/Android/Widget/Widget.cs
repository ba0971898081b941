// Stand-in for the Android platform (Mono.Android): Android.Widget and Android.Webkit.
// Views keep their properties; list views build a row for each item of their adapter (again when
// the adapter's data changes); toasts print and record their text; web views record what they
// are asked to load and hand it to their WebViewClient.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
	public enum ToastLength { Short = 0, Long = 1 }
	public enum Orientation { Horizontal = 0, Vertical = 1 }
	public enum ScrollState { Idle = 0, TouchScroll = 1 }

	public enum LayoutRules
	{
		Above = 2, Below = 3,
		CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15,
	}

	[Register ("android/widget/TextView")]
	public class TextView : View
	{
		string text = "";
		readonly List<IInputFilter> filters = new List<IInputFilter> ();

		public TextView (Context context) : base (context) { }
		public TextView (Context context, IAttributeSet attrs) : this (context, attrs, 0) { }

		public TextView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr)
		{
			if (attrs == null)
				return;
			text = Resolve (attrs.GetAttributeValue (AndroidNamespace, "text")) ?? "";
			Hint = Resolve (attrs.GetAttributeValue (AndroidNamespace, "hint"));
			if (int.TryParse (attrs.GetAttributeValue (AndroidNamespace, "maxLines"), out var maxLines))
				MaxLines = maxLines;
		}

		protected TextView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		string Resolve (string value) => value != null && value.StartsWith ("@string/") ? Resources.GetString (Resources.GetIdentifier (value, null, null)) : value;

		public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
		public event EventHandler<TextChangedEventArgs> TextChanged;
		public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
		public event EventHandler<EditorActionEventArgs> EditorAction;

		/// <summary>Setting the text applies the length filters and raises BeforeTextChanged, TextChanged, AfterTextChanged.</summary>
		public string Text {
			get => text;
			set {
				var next = value ?? "";
				// Only length filters act, and on every set, cutting the text to each filter's
				// Max; any other IInputFilter given to SetFilters is kept but ignored, unlike
				// Android, which runs every filter.
				foreach (var f in filters.OfType<InputFilterLengthFilter> ())
					if (next.Length > f.Max)
						next = next.Substring (0, f.Max);
				var old = text;
				BeforeTextChanged?.Invoke (this, new TextChangedEventArgs (old, 0, old.Length, next.Length));
				text = next;
				TextChanged?.Invoke (this, new TextChangedEventArgs (next, 0, old.Length, next.Length));
				AfterTextChanged?.Invoke (this, new AfterTextChangedEventArgs (new Editable (next)));
			}
		}

		public Java.Lang.ICharSequence TextFormatted {
			get => FormattedText ?? new Java.Lang.String (text);
			set { Text = value?.ToString (); FormattedText = value; }
		}

		Java.Lang.ICharSequence FormattedText { get; set; }
		/// <summary>
		/// The buffer type is ignored here, unlike Android, where Editable makes the text an
		/// editable buffer.
		/// </summary>
		public void SetText (string value, BufferType type) => Text = value;
		public string Hint { get; set; }
		public GravityFlags Gravity { get; set; }
		public ImeAction ImeOptions { get; set; }
		public InputTypes InputType { get; set; }
		public Typeface Typeface { get; set; }
		public ITransformationMethod TransformationMethod { get; set; }
		public int MaxLines { get; set; } = int.MaxValue;
		/// <summary>
		/// Colour and size start from fixed values here (black, 14), unlike Android, where they
		/// come from the theme and TextSize reports pixels.
		/// </summary>
		public int CurrentTextColor { get; private set; } = Color.Black;
		public float TextSize { get; private set; } = 14f;
		public int TextAppearance { get; private set; }

		/// <summary>One line per line of text, at most MaxLines.</summary>
		public int LineCount => text.Length == 0 ? 0 : Math.Min (MaxLines, text.Split ('\n').Length);

		public void SetMaxLines (int maxLines) => MaxLines = maxLines;
		public void SetTextAppearance (int resId) => TextAppearance = resId;
		public void SetTextAppearance (Context context, int resId) => TextAppearance = resId;
		public void SetTextColor (Color color) => CurrentTextColor = color;
		/// <summary>
		/// The unit is ignored and the size stored as given, unlike Android, which converts it to
		/// pixels.
		/// </summary>
		public void SetTextSize (ComplexUnitType unit, float size) => TextSize = size;
		public void SetFilters (IInputFilter[] filters) { this.filters.Clear (); this.filters.AddRange (filters ?? new IInputFilter [0]); }

		/// <summary>The IME's action key (Done, Next, Go...): raises EditorAction.</summary>
		public virtual void OnEditorAction (ImeAction actionCode) =>
			EditorAction?.Invoke (this, new EditorActionEventArgs (false, actionCode, null));

		public enum BufferType { Normal = 0, Editable = 2 }

		public class EditorActionEventArgs : EventArgs
		{
			public EditorActionEventArgs (bool handled, ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
			public bool Handled { get; set; }
			public ImeAction ActionId { get; }
			public KeyEvent Event { get; }
		}
	}

	[Register ("android/widget/EditText")]
	public class EditText : TextView
	{
		public EditText (Context context) : base (context) { }
		public EditText (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public EditText (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected EditText (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		public int SelectionStart { get; private set; }
		/// <summary>
		/// Only the start is recorded and no range check is made, unlike Android, which throws
		/// IndexOutOfBoundsException for an index past the text.
		/// </summary>
		public void SetSelection (int index) => SelectionStart = index;
	}

	[Register ("android/widget/Button")]
	public class Button : TextView
	{
		public Button (Context context) : base (context) { }
		public Button (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public Button (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected Button (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	[Register ("android/widget/ImageView")]
	public class ImageView : View
	{
		public ImageView (Context context) : base (context) { }
		public ImageView (Context context, IAttributeSet attrs) : this (context, attrs, 0) { }

		public ImageView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr)
		{
			if (attrs?.GetAttributeValue (AndroidNamespace, "src") is string src && src.StartsWith ("@"))
				Drawable = Resources.GetDrawable (Resources.GetIdentifier (src, null, null));
		}

		protected ImageView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public Drawable Drawable { get; private set; }
		public ColorFilter ColorFilter { get; private set; }
		public ScaleType ScaleTypeValue { get; private set; }
		public virtual void SetImageResource (int resId) => Drawable = resId == 0 ? null : Resources.GetDrawable (resId);
		public virtual void SetImageBitmap (Bitmap bm) => Drawable = bm == null ? null : new BitmapDrawable (Resources, bm);
		public void SetColorFilter (Color color, PorterDuff.Mode mode) => ColorFilter = new PorterDuffColorFilter (color, mode);
		public void SetColorFilter (Color color) => SetColorFilter (color, PorterDuff.Mode.SrcAtop);
		public void ClearColorFilter () => ColorFilter = null;

		public sealed class ScaleType : Java.Lang.Object
		{
			ScaleType () { }
			public static ScaleType CenterCrop { get; } = new ScaleType ();
		}
	}

	[Register ("android/widget/ImageButton")]
	public class ImageButton : ImageView
	{
		public ImageButton (Context context) : base (context) { }
		public ImageButton (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public ImageButton (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected ImageButton (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	[Register ("android/widget/ProgressBar")]
	public class ProgressBar : View
	{
		public ProgressBar (Context context) : base (context) { }
		public ProgressBar (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public ProgressBar (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected ProgressBar (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		public bool Indeterminate { get; set; }
		public Drawable IndeterminateDrawable { get; set; }
		public int Progress { get; set; }
		public int Max { get; set; } = 100;
	}

	[Register ("android/widget/FrameLayout")]
	public class FrameLayout : ViewGroup
	{
		public FrameLayout (Context context) : base (context) { }
		public FrameLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public FrameLayout (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected FrameLayout (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams () => new LayoutParams (LayoutParams.MatchParent, LayoutParams.MatchParent);

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams (int width, int height) : base (width, height) { }
			public LayoutParams (int width, int height, GravityFlags gravity) : base (width, height) { Gravity = gravity; }
			public GravityFlags Gravity { get; set; }
		}
	}

	[Register ("android/widget/LinearLayout")]
	public class LinearLayout : ViewGroup
	{
		public LinearLayout (Context context) : base (context) { }
		public LinearLayout (Context context, IAttributeSet attrs) : this (context, attrs, 0) { }

		public LinearLayout (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr)
		{
			if (attrs?.GetAttributeValue (AndroidNamespace, "orientation") == "vertical")
				Orientation = Orientation.Vertical;
		}

		protected LinearLayout (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		public Orientation Orientation { get; set; }
		/// <summary>
		/// Always wrap-content both ways, whatever the Orientation, unlike Android, where a
		/// vertical LinearLayout gives its children match-parent width.
		/// </summary>
		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams () => new LayoutParams (LayoutParams.WrapContent, LayoutParams.WrapContent);

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams (int width, int height) : base (width, height) { }
			public LayoutParams (int width, int height, float weight) : base (width, height) { Weight = weight; }
			public float Weight { get; set; }
			public GravityFlags Gravity { get; set; }
		}
	}

	[Register ("android/widget/RelativeLayout")]
	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout (Context context) : base (context) { }
		public RelativeLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public RelativeLayout (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected RelativeLayout (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams () => new LayoutParams (LayoutParams.WrapContent, LayoutParams.WrapContent);

		public new class LayoutParams : MarginLayoutParams
		{
			readonly Dictionary<LayoutRules, int> rules = new Dictionary<LayoutRules, int> ();
			public LayoutParams (int width, int height) : base (width, height) { }
			public LayoutParams (ViewGroup.LayoutParams source) : base (source) { }
			public void AddRule (LayoutRules verb) => rules [verb] = -1;
			public void AddRule (LayoutRules verb, int subject) => rules [verb] = subject;
		}
	}

	public interface IAdapter : IJavaObject
	{
		int Count { get; }
		Java.Lang.Object GetItem (int position);
		long GetItemId (int position);
		int GetItemViewType (int position);
		View GetView (int position, View convertView, ViewGroup parent);
		int ViewTypeCount { get; }
		void RegisterDataSetObserver (Database.DataSetObserver observer);
		void UnregisterDataSetObserver (Database.DataSetObserver observer);
	}

	public interface IListAdapter : IAdapter
	{
		bool IsEnabled (int position);
	}

	public interface ISpinnerAdapter : IAdapter
	{
	}

	[Register ("android/widget/BaseAdapter")]
	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		readonly List<Database.DataSetObserver> observers = new List<Database.DataSetObserver> ();
		protected BaseAdapter () { }
		protected BaseAdapter (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem (int position);
		public abstract long GetItemId (int position);
		public abstract View GetView (int position, View convertView, ViewGroup parent);
		public virtual int GetItemViewType (int position) => 0;
		public virtual int ViewTypeCount => 1;
		public virtual bool IsEnabled (int position) => true;
		public virtual void RegisterDataSetObserver (Database.DataSetObserver observer) { lock (observers) observers.Add (observer); }
		public virtual void UnregisterDataSetObserver (Database.DataSetObserver observer) { lock (observers) observers.Remove (observer); }
		Database.DataSetObserver[] Observers { get { lock (observers) return observers.ToArray (); } }
		public virtual void NotifyDataSetChanged () { foreach (var o in Observers) o.OnChanged (); }
	}

	public abstract class BaseAdapter<T> : BaseAdapter
	{
		public abstract T this [int position] { get; }
		public override Java.Lang.Object GetItem (int position) => this [position] as Java.Lang.Object;
	}

	[Register ("android/widget/AdapterView")]
	public abstract class AdapterView : ViewGroup
	{
		protected AdapterView (Context context) : base (context) { }
		protected AdapterView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected AdapterView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected AdapterView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public event EventHandler<ItemClickEventArgs> ItemClick;
		public IOnItemClickListener OnItemClickListener { get; set; }
		public View EmptyView { get; set; }
		public int SelectedItemPosition { get; private set; } = -1;
		public virtual void SetSelection (int position) => SelectedItemPosition = position;
		public abstract int Count { get; }

		/// <summary>A tap on a row, as the platform reports it: the item-click listener and ItemClick hear it.</summary>
		public bool PerformItemClick (View view, int position, long id)
		{
			if (OnItemClickListener == null && ItemClick == null)
				return false;
			OnItemClickListener?.OnItemClick (this, view, position, id);
			ItemClick?.Invoke (this, new ItemClickEventArgs (this, view, position, id));
			return true;
		}

		public interface IOnItemClickListener : IJavaObject
		{
			void OnItemClick (AdapterView parent, View view, int position, long id);
		}

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs (AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}
	}

	[Register ("android/widget/AbsListView")]
	public abstract class AbsListView : AdapterView
	{
		protected AbsListView (Context context) : base (context) { }
		protected AbsListView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected AbsListView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected AbsListView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public event EventHandler<ScrollEventArgs> Scroll;
		public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;
		public int FirstVisiblePosition { get; private set; }

		/// <summary>Scrolls so that the row is first: raises ScrollStateChanged and Scroll.</summary>
		public void SmoothScrollToPosition (int position)
		{
			// The list jumps at once and synchronously. The row becomes the first visible one,
			// clamped to the items, and every row from it on counts as visible. For example, Count
			// 10 and position 15 give first 9, 1 visible, 10 total, and Count 0 gives 0, 0, 0.
			// Android animates instead and only brings the row into view.
			FirstVisiblePosition = Math.Max (0, Math.Min (position, Count - 1));
			ScrollStateChanged?.Invoke (this, new ScrollStateChangedEventArgs (this, ScrollState.TouchScroll));
			Scroll?.Invoke (this, new ScrollEventArgs (this, FirstVisiblePosition, Math.Max (0, Count - FirstVisiblePosition), Count));
			ScrollStateChanged?.Invoke (this, new ScrollStateChangedEventArgs (this, ScrollState.Idle));
		}

		public override void SetSelection (int position)
		{
			base.SetSelection (position);
			FirstVisiblePosition = Math.Max (0, position);
		}

		public class ScrollEventArgs : EventArgs
		{
			public ScrollEventArgs (AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount) { View = view; FirstVisibleItem = firstVisibleItem; VisibleItemCount = visibleItemCount; TotalItemCount = totalItemCount; }
			public AbsListView View { get; }
			public int FirstVisibleItem { get; }
			public int VisibleItemCount { get; }
			public int TotalItemCount { get; }
		}

		public class ScrollStateChangedEventArgs : EventArgs
		{
			public ScrollStateChangedEventArgs (AbsListView view, ScrollState scrollState) { View = view; ScrollState = scrollState; }
			public AbsListView View { get; }
			public ScrollState ScrollState { get; }
		}
	}

	/// <summary>A list that holds one row view per adapter item, rebuilt when the adapter's data changes.</summary>
	[Register ("android/widget/ListView")]
	public class ListView : AbsListView
	{
		IListAdapter adapter;
		readonly Observer observer;

		public ListView (Context context) : this (context, null) { }
		public ListView (Context context, IAttributeSet attrs) : this (context, attrs, 0) { }
		public ListView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { observer = new Observer (this); }
		protected ListView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { observer = new Observer (this); }

		public virtual IListAdapter Adapter {
			get => adapter;
			set {
				adapter?.UnregisterDataSetObserver (observer);
				adapter = value;
				adapter?.RegisterDataSetObserver (observer);
				Rebuild ();
			}
		}

		public override int Count => adapter?.Count ?? 0;

		/// <summary>
		/// Every item gets a row at once, always with a null convertView, so nothing is recycled,
		/// unlike Android, which builds rows only for visible positions and reuses them; a row
		/// still attached elsewhere is first taken from its old parent.
		/// </summary>
		void Rebuild ()
		{
			RemoveAllViews ();
			for (int i = 0; adapter != null && i < adapter.Count; i++) {
				var row = adapter.GetView (i, null, this);
				if (row != null) {
					if (row.Parent is ViewGroup p)
						p.RemoveView (row);
					AddView (row);
				}
			}
			if (EmptyView != null)
				EmptyView.Visibility = Count == 0 ? ViewStates.Visible : ViewStates.Gone;
		}

		sealed class Observer : Database.DataSetObserver
		{
			readonly ListView list;
			public Observer (ListView list) { this.list = list; }
			public override void OnChanged () => list.Rebuild ();
			public override void OnInvalidated () => list.Rebuild ();
		}
	}

	/// <summary>A toast prints and records its text (its own, or that of the text views in its View).</summary>
	[Register ("android/widget/Toast")]
	public class Toast : Java.Lang.Object
	{
		string text;
		public Toast (Context context) { Context = context; }
		public Context Context { get; }
		public ToastLength Duration { get; set; }
		public View View { get; set; }
		public void SetText (string s) => text = s;
		/// <summary>
		/// Gravity, offsets and Cancel do nothing here, and Show puts nothing on screen, only
		/// passing the toast to AndroidHost.Record.
		/// </summary>
		public void SetGravity (GravityFlags gravity, int xOffset, int yOffset) { }
		public void Show () => AndroidHost.Record (this);
		public void Cancel () { }

		/// <summary>
		/// Text is not an Android member. Text set by SetText wins. Otherwise the non-empty texts
		/// of the TextViews under View (buttons included) are taken depth-first in child order and
		/// joined by spaces; a null View gives an empty string.
		/// </summary>
		public string Text => text ?? string.Join (" ", Texts (View));

		static IEnumerable<string> Texts (View v)
		{
			if (v is TextView t && !string.IsNullOrEmpty (t.Text))
				yield return t.Text;
			if (v is ViewGroup g)
				for (int i = 0; i < g.ChildCount; i++)
					foreach (var s in Texts (g.GetChildAt (i)))
						yield return s;
		}
	}

	[Register ("android/widget/SearchView")]
	public class SearchView : LinearLayout
	{
		IOnQueryTextListener listener;
		public SearchView (Context context) : base (context) { }
		public SearchView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public bool Iconified { get; set; } = true;
		public string Query { get; private set; } = "";
		public void SetOnQueryTextListener (IOnQueryTextListener listener) => this.listener = listener;

		/// <summary>Sets the query as typing does (the listener hears the change) and, with submit, submits it.</summary>
		public void SetQuery (string query, bool submit)
		{
			// Unlike Android, the submit reaches the listener even for an empty or blank query,
			// and the listener's return values are ignored.
			Query = query ?? "";
			listener?.OnQueryTextChange (Query);
			if (submit)
				listener?.OnQueryTextSubmit (Query);
		}

		public interface IOnQueryTextListener : IJavaObject
		{
			bool OnQueryTextChange (string newText);
			bool OnQueryTextSubmit (string query);
		}
	}
}

namespace Android.Database
{
	public abstract class DataSetObserver : Java.Lang.Object
	{
		public virtual void OnChanged () { }
		public virtual void OnInvalidated () { }
	}
}

namespace Android.Webkit
{
	public class WebSettings : Java.Lang.Object
	{
		public bool JavaScriptEnabled { get; set; }
		public bool DomStorageEnabled { get; set; }
	}

	[Register ("android/webkit/WebViewClient")]
	public class WebViewClient : Java.Lang.Object
	{
		public WebViewClient () { }
		protected WebViewClient (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		public virtual bool ShouldOverrideUrlLoading (WebView view, string url) => false;
		public virtual void OnPageStarted (WebView view, string url, Bitmap favicon) { }
		public virtual void OnPageFinished (WebView view, string url) { }
	}

	/// <summary>Records each URL it is asked to load (AndroidHost.Urls) and hands it to its WebViewClient: OnPageStarted, then OnPageFinished.</summary>
	[Register ("android/webkit/WebView")]
	public class WebView : ViewGroup
	{
		readonly List<string> history = new List<string> ();
		WebViewClient client;
		public WebView (Context context) : base (context) { }
		public WebView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public WebView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected WebView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public WebSettings Settings { get; } = new WebSettings ();
		public string Url { get; private set; }
		public WebViewClient WebViewClient => client;
		public void SetWebViewClient (WebViewClient client) => this.client = client;
		public void LoadUrl (string url) => Load (url);
		public void LoadUrl (string url, IDictionary<string, string> additionalHttpHeaders) => Load (url);

		/// <summary>A navigation inside the page (a link followed): the client may take it over.</summary>
		public void Navigate (string url)
		{
			if (client?.ShouldOverrideUrlLoading (this, url) != true)
				Load (url);
		}

		/// <summary>
		/// Loading is synchronous and fetches nothing: the client hears OnPageStarted and
		/// OnPageFinished before LoadUrl returns, unlike Android's asynchronous WebView; the
		/// headers overload ignores its headers.
		/// </summary>
		void Load (string url)
		{
			AndroidHost.OpenUrl (url);
			Url = url;
			history.Add (url);
			client?.OnPageStarted (this, url, null);
			client?.OnPageFinished (this, url);
		}

		public bool CanGoBack () => history.Count > 1;

		public void GoBack ()
		{
			if (!CanGoBack ())
				return;
			history.RemoveAt (history.Count - 1);
			var url = history [history.Count - 1];
			history.RemoveAt (history.Count - 1);
			Load (url);
		}
	}
}
