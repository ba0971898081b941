// Stand-in for the Android platform (Mono.Android): Android.Views and Android.Animation.
// Views keep the properties set on them; nothing is measured or drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views.Animations;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

	[Flags]
	public enum GravityFlags
	{
		CenterHorizontal = 1, Left = 3, Right = 5, CenterVertical = 16, Center = 17,
		Top = 48, Bottom = 80, Fill = 119, Start = 8388611, End = 8388613,
	}

	[Flags]
	public enum SoftInput { AdjustResize = 16 }

	public enum TextAlignment { Gravity = 1, Center = 4 }

	public enum Keycode { Enter = 66, Tab = 61, Search = 84 }

	public enum KeyEventActions { Down = 0, Up = 1 }

	public enum MotionEventActions { Up = 1, Move = 2, Cancel = 3 }

	[Flags]
	public enum WindowManagerFlags { }

	public enum ShowAsAction { Never = 0, Always = 2 }

	public class KeyEvent : Java.Lang.Object
	{
		public KeyEvent (KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
		public KeyEventActions Action { get; }
		public Keycode KeyCode { get; }
	}

	public class MotionEvent : Java.Lang.Object
	{
		public MotionEventActions Action { get; set; }
		/// <summary>
		/// These always return 0 here. On a device they give the touch position within the view.
		/// </summary>
		public float GetX () => 0;
		public float GetY () => 0;
	}

	public interface IViewParent : IJavaObject
	{
		IViewParent Parent { get; }
	}

	[Register ("android/view/View")]
	public class View : Java.Lang.Object
	{
		public const string AndroidNamespace = "http://schemas.android.com/apk/res/android";
		ViewStates visibility;
		Drawable background;

		public View (Context context) { Context = context; }
		public View (Context context, IAttributeSet attrs) : this (context, attrs, 0) { }

		/// <summary>Reads the android: attributes every view knows (id, visibility, enabled, tag, alpha, background).</summary>
		public View (Context context, IAttributeSet attrs, int defStyleAttr) : this (context)
		{
			if (attrs == null)
				return;
			if (attrs.GetAttributeValue (AndroidNamespace, "id") is string id)
				Id = Resources.GetIdentifier (id, "id", null);
			switch (attrs.GetAttributeValue (AndroidNamespace, "visibility")) {
			case "invisible": visibility = ViewStates.Invisible; break;
			case "gone": visibility = ViewStates.Gone; break;
			}
			if (attrs.GetAttributeValue (AndroidNamespace, "enabled") == "false")
				Enabled = false;
			if (attrs.GetAttributeValue (AndroidNamespace, "tag") is string tag)
				Tag = new Java.Lang.String (tag);
			if (float.TryParse (attrs.GetAttributeValue (AndroidNamespace, "alpha"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var alpha))
				Alpha = alpha;
			if (attrs.GetAttributeValue (AndroidNamespace, "background") is string bg)
				background = bg.StartsWith ("#") ? new ColorDrawable (Color.ParseColor (bg)) : new Drawable { ResourceId = Resources.GetIdentifier (bg, null, null) };
			// Padding, focusability and the other View attributes are not read, so PaddingLeft and
			// the rest stay 0 until SetPadding.
			ContentDescription = attrs.GetAttributeValue (AndroidNamespace, "contentDescription");
		}

		protected View (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public Context Context { get; }
		public Resources Resources => Context?.Resources ?? Resources.App;
		public virtual int Id { get; set; }
		public Java.Lang.Object Tag { get; set; }
		public string ContentDescription { get; set; }
		public IViewParent Parent { get; internal set; }
		public ViewGroup.LayoutParams LayoutParameters { get; set; }
		public bool Enabled { get; set; } = true;
		public bool IsFocused { get; private set; }
		public float Alpha { get; set; } = 1f;
		public float TranslationX { get; set; }
		public float TranslationY { get; set; }
		public int Left { get; set; }
		public int Top { get; set; }
		public int Right { get; set; }
		public int Bottom { get; set; }
		public int Width => Right - Left;
		public int Height => Bottom - Top;
		public int PaddingLeft { get; private set; }
		public int PaddingTop { get; private set; }
		public int PaddingRight { get; private set; }
		public int PaddingBottom { get; private set; }
		public TextAlignment TextAlignment { get; set; }
		/// <summary>
		/// The view has a Binder from construction on. The platform gives null until the view is
		/// attached to a window.
		/// </summary>
		public IBinder WindowToken { get; } = new Binder ();
		public Animations.Animation Animation { get; private set; }
		public virtual Drawable Background { get => background; set => background = value; }

		public virtual ViewStates Visibility {
			get => visibility;
			set => visibility = value;
		}

		public float GetX () => Left + TranslationX;
		public float GetY () => Top + TranslationY;
		public void SetX (float x) => TranslationX = x - Left;
		public void SetY (float y) => TranslationY = y - Top;
		public float X { get => GetX (); set => SetX (value); }
		public float Y { get => GetY (); set => SetY (value); }

		public event EventHandler Click;
		public event EventHandler<FocusChangeEventArgs> FocusChange;
		public event EventHandler<KeyEventArgs> KeyPress;
		public event EventHandler<TouchEventArgs> Touch;
		public event EventHandler<LayoutChangeEventArgs> LayoutChange;

		IOnClickListener clickListener;

		/// <summary>A tap: raises Click (and the click listener).</summary>
		public virtual bool PerformClick ()
		{
			// The platform's performClick calls the listener even on a disabled view, leaving the
			// enabled check to touch handling. Here a disabled view ignores the call.
			if (!Enabled)
				return false;
			clickListener?.OnClick (this);
			Click?.Invoke (this, EventArgs.Empty);
			return Click != null || clickListener != null;
		}

		/// <summary>A key going down or up: raises KeyPress, as the key listener is called.</summary>
		public virtual bool DispatchKeyEvent (KeyEvent e)
		{
			var args = new KeyEventArgs (true, e.KeyCode, e);
			KeyPress?.Invoke (this, args);
			return KeyPress != null && args.Handled;
		}

		public bool RequestFocus ()
		{
			// Focusability and visibility are never checked, and focus is never cleared elsewhere,
			// so several views can report IsFocused. On a device one view per window holds focus,
			// and the call can return false.
			if (!IsFocused) {
				IsFocused = true;
				FocusChange?.Invoke (this, new FocusChangeEventArgs (true));
			}
			return true;
		}

		public virtual View FindViewById (int id) => id != 0 && Id == id ? this : null;
		public T FindViewById<T> (int id) where T : View => (T) FindViewById (id);
		public virtual View FindViewWithTag (Java.Lang.Object tag) => Equals (Tag, tag) ? this : null;

		/// <summary>
		/// The action runs at once on the calling thread. The platform queues it on the UI thread's
		/// message loop.
		/// </summary>
		public bool Post (Action action) { action (); return true; }
		public void SetBackgroundColor (Color color) => Background = new ColorDrawable (color);
		public void SetPadding (int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
		public void Invalidate () { }
		/// <summary>
		/// Only the bounds are stored and LayoutChange raised. OnLayout is not called, unlike in
		/// the platform's Layout.
		/// </summary>
		public void Layout (int l, int t, int r, int b) { Left = l; Top = t; Right = r; Bottom = b; LayoutChange?.Invoke (this, new LayoutChangeEventArgs ()); }
		protected virtual void OnDraw (Canvas canvas) { }
		protected virtual void OnLayout (bool changed, int left, int top, int right, int bottom) { }
		public ViewPropertyAnimator Animate () => new ViewPropertyAnimator (this);

		/// <summary>The animation runs to its end at once: its last transformation is applied and its events raised.</summary>
		public void StartAnimation (Animations.Animation animation)
		{
			Animation = animation;
			animation.Run ();
		}

		public class FocusChangeEventArgs : EventArgs
		{
			public FocusChangeEventArgs (bool hasFocus) { HasFocus = hasFocus; }
			public bool HasFocus { get; }
		}

		public class KeyEventArgs : EventArgs
		{
			public KeyEventArgs (bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
			public bool Handled { get; set; }
			public Keycode KeyCode { get; }
			public KeyEvent Event { get; }
		}

		public class TouchEventArgs : EventArgs
		{
			public TouchEventArgs (bool handled, MotionEvent e) { Handled = handled; Event = e; }
			public bool Handled { get; set; }
			public MotionEvent Event { get; }
		}

		public class LayoutChangeEventArgs : EventArgs { }

		public interface IOnClickListener : IJavaObject
		{
			void OnClick (View v);
		}
	}

	[Register ("android/view/ViewGroup")]
	public class ViewGroup : View, IViewParent
	{
		readonly List<View> children = new List<View> ();

		public ViewGroup (Context context) : base (context) { }
		public ViewGroup (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public ViewGroup (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected ViewGroup (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public int ChildCount { get { lock (children) return children.Count; } }
		public View GetChildAt (int index) { lock (children) return index >= 0 && index < children.Count ? children [index] : null; }
		public int IndexOfChild (View child) { lock (children) return children.IndexOf (child); }
		List<View> Children { get { lock (children) return children.ToList (); } }

		public virtual void AddView (View child) => AddView (child, -1);
		public virtual void AddView (View child, LayoutParams @params) => AddView (child, -1, @params);
		public virtual void AddView (View child, int index) => AddView (child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams ());

		public virtual void AddView (View child, int index, LayoutParams @params)
		{
			if (child.Parent != null)
				throw new Java.Lang.IllegalStateException ("The specified child already has a parent. You must call removeView() on the child's parent first.");
			child.LayoutParameters = @params;
			child.Parent = this;
			// An index past the end appends the child. The platform throws
			// IndexOutOfBoundsException.
			lock (children)
				children.Insert (index < 0 || index > children.Count ? children.Count : index, child);
		}

		public virtual void RemoveView (View view)
		{
			lock (children)
				if (!children.Remove (view))
					return;
			view.Parent = null;
		}

		public virtual void RemoveAllViews ()
		{
			foreach (var c in Children)
				RemoveView (c);
		}

		protected virtual LayoutParams GenerateDefaultLayoutParams () => new LayoutParams (LayoutParams.WrapContent, LayoutParams.WrapContent);

		/// <summary>Layout params from android:layout_width and android:layout_height (and margins).</summary>
		public virtual LayoutParams GenerateLayoutParams (IAttributeSet attrs)
		{
			var lp = GenerateDefaultLayoutParams ();
			// A missing layout_width or layout_height becomes WrapContent. The platform throws
			// when either is absent.
			lp.Width = Size (attrs.GetAttributeValue (AndroidNamespace, "layout_width"));
			lp.Height = Size (attrs.GetAttributeValue (AndroidNamespace, "layout_height"));
			if (lp is MarginLayoutParams m) {
				var all = Size (attrs.GetAttributeValue (AndroidNamespace, "layout_margin"), 0);
				m.SetMargins (Size (attrs.GetAttributeValue (AndroidNamespace, "layout_marginLeft"), all), Size (attrs.GetAttributeValue (AndroidNamespace, "layout_marginTop"), all),
					Size (attrs.GetAttributeValue (AndroidNamespace, "layout_marginRight"), all), Size (attrs.GetAttributeValue (AndroidNamespace, "layout_marginBottom"), all));
			}
			return lp;
		}

		int Size (string value, int otherwise = LayoutParams.WrapContent)
		{
			switch (value) {
			case null: return otherwise;
			case "match_parent": case "fill_parent": return LayoutParams.MatchParent;
			case "wrap_content": return LayoutParams.WrapContent;
			}
			if (value.StartsWith ("@"))
				return Resources.GetDimensionPixelSize (Resources.GetIdentifier (value, null, null));
			var number = new string (value.TakeWhile (c => char.IsDigit (c) || c == '.' || c == '-').ToArray ());
			// dp, dip and sp alike are multiplied by Density and the result is truncated. The
			// platform also scales sp by the font scale, converts pt, in and mm by their own
			// factors, and rounds. At density 1.5, "15dp" gives 22 here and 23 on a device.
			return float.TryParse (number, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f)
				? (int) (value.EndsWith ("px") ? f : f * Resources.DisplayMetrics.Density) : otherwise;
		}

		public override View FindViewById (int id)
		{
			if (id == 0)
				return null;
			if (Id == id)
				return this;
			foreach (var c in Children) {
				var found = c.FindViewById (id);
				if (found != null)
					return found;
			}
			return null;
		}

		public override View FindViewWithTag (Java.Lang.Object tag) => base.FindViewWithTag (tag) ?? Children.Select (c => c.FindViewWithTag (tag)).FirstOrDefault (v => v != null);

		protected override void OnLayout (bool changed, int l, int t, int r, int b) { }

		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int WrapContent = -2;
			public LayoutParams (int width, int height) { Width = width; Height = height; }
			public LayoutParams (LayoutParams source) : this (source.Width, source.Height) { }
			public int Width { get; set; }
			public int Height { get; set; }
		}

		public class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams (int width, int height) : base (width, height) { }
			public MarginLayoutParams (LayoutParams source) : base (source) { }
			public int LeftMargin { get; set; }
			public int TopMargin { get; set; }
			public int RightMargin { get; set; }
			public int BottomMargin { get; set; }
			public void SetMargins (int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
		}
	}

	/// <summary>As on a device: gone until shown; shown, it is replaced by its layout (none: it throws), which then takes its visibility.</summary>
	[Register ("android/view/ViewStub")]
	public sealed class ViewStub : View
	{
		View inflated;
		public ViewStub (Context context) : base (context) { base.Visibility = ViewStates.Gone; }
		public ViewStub (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			base.Visibility = ViewStates.Gone;
			if (attrs.GetAttributeValue (AndroidNamespace, "layout") is string layout)
				LayoutResource = Resources.GetIdentifier (layout, "layout", null);
		}
		public int LayoutResource { get; set; }

		public override ViewStates Visibility {
			get => inflated?.Visibility ?? base.Visibility;
			set {
				if (inflated != null)
					inflated.Visibility = value;
				else if (value != ViewStates.Gone)
					Inflate ().Visibility = value;
			}
		}

		public View Inflate ()
		{
			if (LayoutResource == 0)
				throw new Java.Lang.IllegalArgumentException ("ViewStub must have a valid layoutResource");
			// Without a parent this fails with a cast or null error, not the platform's
			// IllegalStateException.
			var parent = (ViewGroup) Parent;
			var index = parent.IndexOfChild (this);
			parent.RemoveView (this);
			var view = LayoutInflater.From (Context).Inflate (LayoutResource, parent, false);
			parent.AddView (view, index, LayoutParameters);
			return inflated = view;
		}
	}

	public class ViewPropertyAnimator : Java.Lang.Object
	{
		readonly View view;
		internal ViewPropertyAnimator (View view) { this.view = view; }
		/// <summary>
		/// Each call sets the property at once, without waiting for Start. On a device the change
		/// is animated over the duration from the next frame.
		/// </summary>
		public ViewPropertyAnimator Alpha (float value) { view.Alpha = value; return this; }
		public ViewPropertyAnimator X (float value) { view.SetX (value); return this; }
		public ViewPropertyAnimator Y (float value) { view.SetY (value); return this; }
		public ViewPropertyAnimator TranslationX (float value) { view.TranslationX = value; return this; }
		public ViewPropertyAnimator TranslationY (float value) { view.TranslationY = value; return this; }
		public ViewPropertyAnimator SetDuration (long duration) => this;
		public ViewPropertyAnimator SetStartDelay (long delay) => this;
		public ViewPropertyAnimator SetInterpolator (Android.Animation.ITimeInterpolator interpolator) => this;
		public void Start () { }
		public void Cancel () { }
	}

	public sealed class Display : Java.Lang.Object
	{
		public void GetMetrics (DisplayMetrics outMetrics) => outMetrics.SetTo (Resources.App.DisplayMetrics);
	}

	public interface IWindowManager : IJavaObject
	{
		Display DefaultDisplay { get; }
	}

	sealed class WindowManager : Java.Lang.Object, IWindowManager
	{
		public Display DefaultDisplay { get; } = new Display ();
	}

	/// <summary>An activity's window: its content view (a FrameLayout) and flags.</summary>
	public class Window : Java.Lang.Object
	{
		internal Window (Context context) { Content = new Android.Widget.FrameLayout (context) { Id = 0x01020002 }; DecorView = Content; }
		internal ViewGroup Content { get; }
		public View DecorView { get; }
		public WindowManagerFlags Flags { get; private set; }
		public SoftInput SoftInputMode { get; private set; }
		public void SetSoftInputMode (SoftInput mode) => SoftInputMode = mode;
		public void AddFlags (WindowManagerFlags flags) => Flags |= flags;
		public View FindViewById (int id) => Content.FindViewById (id);
	}
}

namespace Android.Views.InputMethods
{
	public enum ImeAction { None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6 }

	[Flags]
	public enum HideSoftInputFlags { None = 0 }

	[Flags]
	public enum ShowFlags { Implicit = 1 }

	public class InputMethodManager : Java.Lang.Object
	{
		/// <summary>
		/// Nothing is shown or hidden, and both calls report true whatever the view or token.
		/// </summary>
		public bool HideSoftInputFromWindow (IBinder windowToken, HideSoftInputFlags flags) => true;
		public bool ShowSoftInput (View view, ShowFlags flags) => true;
	}
}

namespace Android.Views.Animations
{
	public class Transformation : Java.Lang.Object
	{
		public float Alpha { get; set; } = 1f;
	}

	public interface IInterpolator : Android.Animation.ITimeInterpolator { }

	public class DecelerateInterpolator : Java.Lang.Object, IInterpolator
	{
		public DecelerateInterpolator () { }
		public DecelerateInterpolator (float factor) { }
	}

	[Register ("android/view/animation/Animation")]
	public abstract class Animation : Java.Lang.Object
	{
		protected Animation () { }
		public long Duration { get; set; }
		public event EventHandler<AnimationStartEventArgs> AnimationStart;
		public event EventHandler<AnimationEndEventArgs> AnimationEnd;
		protected virtual void ApplyTransformation (float interpolatedTime, Transformation t) { }

		internal void Run ()
		{
			AnimationStart?.Invoke (this, new AnimationStartEventArgs (this));
			ApplyTransformation (1f, new Transformation ());
			AnimationEnd?.Invoke (this, new AnimationEndEventArgs (this));
		}

		public class AnimationStartEventArgs : EventArgs
		{
			public AnimationStartEventArgs (Animation animation) { Animation = animation; }
			public Animation Animation { get; }
		}

		public class AnimationEndEventArgs : EventArgs
		{
			public AnimationEndEventArgs (Animation animation) { Animation = animation; }
			public Animation Animation { get; }
		}
	}
}

namespace Android.Animation
{
	public interface ITimeInterpolator : IJavaObject
	{
	}

	public interface ITypeEvaluator : IJavaObject
	{
	}

	public class ArgbEvaluator : Java.Lang.Object, ITypeEvaluator
	{
	}

	/// <summary>Animators run to their end at once when started.</summary>
	public abstract class Animator : Java.Lang.Object
	{
		public event EventHandler AnimationStart;
		public event EventHandler AnimationEnd;
		public event EventHandler AnimationCancel;
		public long Duration { get; set; }
		public bool IsRunning => false;
		protected abstract void Apply ();

		public virtual void Start ()
		{
			AnimationStart?.Invoke (this, EventArgs.Empty);
			Apply ();
			AnimationEnd?.Invoke (this, EventArgs.Empty);
		}

		/// <summary>
		/// AnimationCancel is raised even though Start has already run the animator to its end. The
		/// platform notifies cancel only while the animator is started or running.
		/// </summary>
		public void Cancel () => AnimationCancel?.Invoke (this, EventArgs.Empty);
	}

	public class ValueAnimator : Animator
	{
		internal int[] values = new int [0];
		public event EventHandler<AnimatorUpdateEventArgs> Update;
		public Java.Lang.Object AnimatedValue { get; private set; }
		public void SetEvaluator (ITypeEvaluator value) { }
		public void SetInterpolator (ITimeInterpolator value) { }
		public static ValueAnimator OfInt (params int[] values) => new ValueAnimator { values = values };

		protected override void Apply ()
		{
			if (values.Length == 0)
				return;
			AnimatedValue = new Java.Lang.Integer (values [values.Length - 1]);
			// There is one update, with the last value. The platform raises Update on every frame,
			// with the values in between.
			Update?.Invoke (this, new AnimatorUpdateEventArgs (this));
		}

		public class AnimatorUpdateEventArgs : EventArgs
		{
			public AnimatorUpdateEventArgs (ValueAnimator animation) { Animation = animation; }
			public ValueAnimator Animation { get; }
		}
	}

	/// <summary>Sets the named property of the target (setter "SetX" or property "X") to the last value.</summary>
	public sealed class ObjectAnimator : ValueAnimator
	{
		Java.Lang.Object target;
		string property;

		public static ObjectAnimator OfInt (Java.Lang.Object target, string propertyName, params int[] values) =>
			new ObjectAnimator { target = target, property = propertyName, values = values };

		public ObjectAnimator SetDuration (long duration) { Duration = duration; return this; }

		protected override void Apply ()
		{
			base.Apply ();
			if (values.Length == 0 || target == null)
				return;
			var value = values [values.Length - 1];
			var type = target.GetType ();
			var setter = type.GetMethods ().FirstOrDefault (m => string.Equals (m.Name, "Set" + property, StringComparison.OrdinalIgnoreCase) && m.GetParameters ().Length == 1 && Converts (m.GetParameters () [0].ParameterType));
			if (setter != null) {
				setter.Invoke (target, new [] { Convert (value, setter.GetParameters () [0].ParameterType) });
				return;
			}
			var prop = type.GetProperties ().FirstOrDefault (p => string.Equals (p.Name, property, StringComparison.OrdinalIgnoreCase) && p.CanWrite && Converts (p.PropertyType));
			prop?.SetValue (target, Convert (value, prop.PropertyType));
		}

		static bool Converts (Type t) => t == typeof (int) || t == typeof (float) || t == typeof (long) || t == typeof (Color);
		static object Convert (int value, Type t) => t == typeof (Color) ? new Color (value) : System.Convert.ChangeType (value, t);
	}
}
