// Stand-in for the Android platform (Mono.Android): Android.Text, Android.Text.Method, Android.Text.Style.
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Runtime;

namespace Android.Text
{
	[Flags]
	public enum InputTypes
	{
		Null = 0, ClassText = 1,
		TextVariationEmailAddress = 32,
	}

	public enum SpanTypes { InclusiveInclusive = 18 }

	public interface IInputFilter : IJavaObject { }

	public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
	{
		public InputFilterLengthFilter (int max) { Max = max; }
		public int Max { get; }
	}

	public interface ISpanned : Java.Lang.ICharSequence { }

	public interface IEditable : Java.Lang.ICharSequence { }

	/// <summary>Text with the spans set on it (kept, not rendered).</summary>
	public class SpannableString : Java.Lang.Object, ISpanned
	{
		readonly string text;
		public SpannableString (string source) { text = source ?? ""; }
		public List<Java.Lang.Object> Spans { get; } = new List<Java.Lang.Object> ();
		public int Length () => text.Length;
		/// <summary>
		/// Only records the span: start, end and flags are ignored and nothing is drawn, unlike
		/// Android, which applies the span to that range of the text.
		/// </summary>
		public void SetSpan (Java.Lang.Object what, int start, int end, SpanTypes flags) => Spans.Add (what);
		public override string ToString () => text;
	}

	sealed class Editable : Java.Lang.Object, IEditable
	{
		readonly string text;
		public Editable (string text) { this.text = text; }
		public override string ToString () => text;
	}

	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs (IEnumerable<char> text, int start, int beforeCount, int afterCount) { Text = text; Start = start; BeforeCount = beforeCount; AfterCount = afterCount; }
		public IEnumerable<char> Text { get; }
		public int Start { get; }
		public int BeforeCount { get; }
		public int AfterCount { get; }
	}

	public class AfterTextChangedEventArgs : EventArgs
	{
		public AfterTextChangedEventArgs (IEditable editable) { Editable = editable; }
		public IEditable Editable { get; }
	}
}

namespace Android.Text.Method
{
	public interface ITransformationMethod : IJavaObject { }
}

namespace Android.Text.Style
{
	public class RelativeSizeSpan : Java.Lang.Object
	{
		public RelativeSizeSpan (float proportion) { SizeChange = proportion; }
		public float SizeChange { get; }
	}

	public class TypefaceSpan : Java.Lang.Object
	{
		public TypefaceSpan (string family) { Family = family; }
		public string Family { get; }
	}
}
