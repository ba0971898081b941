// Stand-in for the Android platform (Mono.Android): Android.Graphics, Android.Graphics.Drawables,
// Android.Renderscripts, Android.Util, Android.Net, Android.Text, Android.Provider.
// Nothing is drawn: bitmaps keep their size (and the bytes they were decoded from), canvases and
// render scripts do nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;

namespace Android.Graphics
{
	public enum TypefaceStyle { Normal = 0 }

	public enum Format { Unknown = 0, Translucent = -3, Transparent = -2, Opaque = -1 }

	public struct Color
	{
		readonly int argb;
		public Color (int argb) { this.argb = argb; }
		public Color (int r, int g, int b) : this (r, g, b, 255) { }
		public Color (int r, int g, int b, int a) { argb = (a & 0xff) << 24 | (r & 0xff) << 16 | (g & 0xff) << 8 | b & 0xff; }
		public byte A => (byte) (argb >> 24);
		public byte R => (byte) (argb >> 16);
		public byte B => (byte) argb;
		public static implicit operator int (Color c) => c.argb;

		/// <summary>"#RRGGBB" or "#AARRGGBB".</summary>
		public static Color ParseColor (string colorString)
		{
			var hex = colorString.TrimStart ('#');
			// Accepts the hex digits with or without a leading '#' and widens three digits to six
			// (so "#abc" reads as "#aabbcc"), whereas Android needs the '#', throws on three-digit
			// strings and also takes color names such as "red", which this stub rejects.
			if (hex.Length == 3)
				hex = string.Concat (hex.Select (c => new string (c, 2)));
			if (hex.Length == 6)
				hex = "ff" + hex;
			if (hex.Length != 8 || !uint.TryParse (hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var v))
				throw new ArgumentException ("Unknown color: " + colorString);
			return new Color (unchecked ((int) v));
		}

		public static Color White => new Color (unchecked ((int) 0xffffffff));
		public static Color Black => new Color (unchecked ((int) 0xff000000));
		public static Color Transparent => new Color (0);
		public static Color Red => new Color (unchecked ((int) 0xffff0000));
		public static Color LightGray => new Color (unchecked ((int) 0xffcccccc));
		public override string ToString () => "#" + argb.ToString ("x8");
	}

	public sealed class Point : Java.Lang.Object
	{
		public Point () { }
		public Point (int x, int y) { X = x; Y = y; }
		public int X { get; set; }
		public int Y { get; set; }
	}

	public sealed class Rect : Java.Lang.Object
	{
		public Rect () { }
		public Rect (int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
		public int Left { get; set; }
		public int Top { get; set; }
		public int Right { get; set; }
		public int Bottom { get; set; }
		public int Width () => Right - Left;
		public int Height () => Bottom - Top;
	}

	public sealed class RectF : Java.Lang.Object
	{
		public RectF () { }
		public RectF (float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
		public RectF (Rect r) : this (r.Left, r.Top, r.Right, r.Bottom) { }
		public float Left { get; set; }
		public float Top { get; set; }
		public float Right { get; set; }
		public float Bottom { get; set; }
	}

	public sealed class Matrix : Java.Lang.Object
	{
		/// <summary>
		/// Records no rotation and always returns true, unlike Android's Matrix, which keeps the
		/// rotation for later use, for example by CreateBitmap.
		/// </summary>
		public bool PostRotate (float degrees) => true;
	}

	public class Xfermode : Java.Lang.Object { }

	public sealed class PorterDuffXfermode : Xfermode
	{
		public PorterDuffXfermode (PorterDuff.Mode mode) { Mode = mode; }
		public PorterDuff.Mode Mode { get; }
	}

	public class PorterDuff : Java.Lang.Object
	{
		public sealed class Mode : Java.Lang.Object
		{
			readonly string name;
			Mode (string name) { this.name = name; }
			public static Mode Clear { get; } = new Mode ("CLEAR");
			public static Mode Src { get; } = new Mode ("SRC");
			public static Mode SrcIn { get; } = new Mode ("SRC_IN");
			public static Mode SrcAtop { get; } = new Mode ("SRC_ATOP");
			public static Mode DstAtop { get; } = new Mode ("DST_ATOP");
			public override string ToString () => name;
		}
	}

	public class ColorFilter : Java.Lang.Object { }

	public sealed class PorterDuffColorFilter : ColorFilter
	{
		public PorterDuffColorFilter (Color color, PorterDuff.Mode mode) { Color = color; Mode = mode; }
		public Color Color { get; }
		public PorterDuff.Mode Mode { get; }
	}

	public class Paint : Java.Lang.Object
	{
		public Paint () { }
		public Paint (PaintFlags flags) { AntiAlias = (flags & PaintFlags.AntiAlias) != 0; }
		public bool AntiAlias { get; set; }
		public Color Color { get; set; }
		public Style CurrentStyle { get; private set; }
		public Xfermode Xfermode { get; private set; }
		public ColorFilter ColorFilter { get; set; }
		public Xfermode SetXfermode (Xfermode xfermode) => Xfermode = xfermode;

		public sealed class Style : Java.Lang.Object
		{
			Style () { }
			public static Style Fill { get; } = new Style ();
		}
	}

	[Flags]
	public enum PaintFlags { AntiAlias = 1 }

	public sealed class Typeface : Java.Lang.Object
	{
		Typeface (string family, TypefaceStyle style) { Family = family; Style = style; }
		public string Family { get; }
		public TypefaceStyle Style { get; }
		public static Typeface Default { get; } = new Typeface ("sans-serif", TypefaceStyle.Normal);
		public static Typeface Create (string familyName, TypefaceStyle style) => new Typeface (familyName, style);
		public static Typeface Create (Typeface family, TypefaceStyle style) => new Typeface (family?.Family, style);
	}

	/// <summary>A bitmap of a size, holding the bytes it was decoded from (PNG sizes are read from the header).</summary>
	public sealed class Bitmap : Java.Lang.Object
	{
		byte[] data;
		Bitmap (int width, int height, Config config) { Width = width; Height = height; BitmapConfig = config; }
		public int Width { get; }
		public int Height { get; }
		public Config BitmapConfig { get; }
		public bool IsRecycled { get; private set; }
		public void Recycle () => IsRecycled = true;

		/// <summary>
		/// Any width and height are taken here, unlike Android, which throws when either is zero or
		/// less, or when the x and y region falls outside the source.
		/// </summary>
		public static Bitmap CreateBitmap (int width, int height, Config config) => new Bitmap (width, height, config);
		public static Bitmap CreateBitmap (Bitmap source, int x, int y, int width, int height) => new Bitmap (width, height, source.BitmapConfig);
		/// <summary>
		/// Ignores the matrix, so a bitmap rotated by 90 degrees keeps its width and height here,
		/// whereas Android swaps them.
		/// </summary>
		public static Bitmap CreateBitmap (Bitmap source, int x, int y, int width, int height, Matrix m, bool filter) => new Bitmap (width, height, source.BitmapConfig);
		public static Bitmap CreateScaledBitmap (Bitmap src, int dstWidth, int dstHeight, bool filter) => new Bitmap (dstWidth, dstHeight, src.BitmapConfig);

		internal static Bitmap From (byte[] bytes)
		{
			if (bytes == null || bytes.Length == 0)
				return null;
			// Any bytes that are not empty give a bitmap, 1 x 1 unless the header reads as PNG,
			// unlike Android, which gives null for data it cannot decode and reads the real size
			// of JPEG and other formats.
			int w = 1, h = 1;
			if (bytes.Length >= 24 && bytes [1] == 'P' && bytes [2] == 'N' && bytes [3] == 'G') {
				w = bytes [16] << 24 | bytes [17] << 16 | bytes [18] << 8 | bytes [19];
				h = bytes [20] << 24 | bytes [21] << 16 | bytes [22] << 8 | bytes [23];
			}
			return new Bitmap (w, h, Config.Argb8888) { data = bytes };
		}

		/// <summary>Writes the bytes the bitmap was decoded from (a drawn bitmap has none).</summary>
		public bool Compress (CompressFormat format, int quality, Stream stream)
		{
			// Format and quality are ignored, so PNG bytes stay PNG even when Jpeg is asked for;
			// Android encodes the pixels in the format asked for.
			if (data != null)
				stream.Write (data, 0, data.Length);
			return true;
		}

		public Task<bool> CompressAsync (CompressFormat format, int quality, Stream stream) => Task.FromResult (Compress (format, quality, stream));

		public sealed class Config : Java.Lang.Object
		{
			Config () { }
			public static Config Argb8888 { get; } = new Config ();
		}

		public sealed class CompressFormat : Java.Lang.Object
		{
			CompressFormat () { }
			public static CompressFormat Png { get; } = new CompressFormat ();
			public static CompressFormat Jpeg { get; } = new CompressFormat ();
		}
	}

	public static class BitmapFactory
	{
		public static Bitmap DecodeByteArray (byte[] data, int offset, int length) => Bitmap.From (data.Skip (offset).Take (length).ToArray ());
		public static Task<Bitmap> DecodeByteArrayAsync (byte[] data, int offset, int length) => Task.FromResult (DecodeByteArray (data, offset, length));
		public static Bitmap DecodeFile (string pathName) => File.Exists (pathName) ? Bitmap.From (File.ReadAllBytes (pathName)) : null;
		public static Task<Bitmap> DecodeFileAsync (string pathName) => Task.FromResult (DecodeFile (pathName));

		/// <summary>
		/// Always a blank 1 x 1 bitmap, whatever the id, unlike Android, which decodes the
		/// resource's image.
		/// </summary>
		public static Bitmap DecodeResource (Resources res, int id) => Bitmap.CreateBitmap (1, 1, Bitmap.Config.Argb8888);
	}

	public class Canvas : Java.Lang.Object
	{
		public Canvas () { }
		public Canvas (Bitmap bitmap) { }
		public void DrawARGB (int a, int r, int g, int b) { }
		public void DrawBitmap (Bitmap bitmap, Rect src, Rect dst, Paint paint) { }
		public void DrawBitmap (Bitmap bitmap, float left, float top, Paint paint) { }
		public void DrawOval (RectF oval, Paint paint) { }
		public void DrawRect (RectF rect, Paint paint) { }
		public void DrawRect (float left, float top, float right, float bottom, Paint paint) { }
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object
	{
		internal int ResourceId { get; set; }
		public ColorFilter ColorFilter { get; private set; }
		public int Alpha { get; set; } = 255;
		public virtual int Opacity => (int) Format.Translucent;
		public virtual int IntrinsicWidth => -1;
		public virtual int IntrinsicHeight => -1;
		public void SetColorFilter (Color color, PorterDuff.Mode mode) => ColorFilter = new PorterDuffColorFilter (color, mode);
		public void SetColorFilter (ColorFilter filter) => ColorFilter = filter;
		public void ClearColorFilter () => ColorFilter = null;
		public virtual void Draw (Canvas canvas) { }
	}

	public class ColorDrawable : Drawable
	{
		public ColorDrawable () { }
		public ColorDrawable (Color color) { Color = color; }
		public Color Color { get; set; }
		/// <summary>
		/// Looks only at the color's alpha and ignores the Alpha property, unlike Android, whose
		/// ColorDrawable scales the color's alpha by it.
		/// </summary>
		public override int Opacity => Color.A == 255 ? (int) Format.Opaque : Color.A == 0 ? (int) Format.Transparent : (int) Format.Translucent;
	}

	public class BitmapDrawable : Drawable
	{
		public BitmapDrawable (Resources res, Bitmap bitmap) { Bitmap = bitmap; }
		public BitmapDrawable (Bitmap bitmap) { Bitmap = bitmap; }
		public Bitmap Bitmap { get; }
		public override int IntrinsicWidth => Bitmap?.Width ?? -1;
		public override int IntrinsicHeight => Bitmap?.Height ?? -1;
	}
}

namespace Android.Renderscripts
{
	public sealed class RenderScript : Java.Lang.Object
	{
		public static RenderScript Create (Context context) => new RenderScript ();
		public void Destroy () { }
	}

	public sealed class Element : Java.Lang.Object
	{
		public static Element U8_4 (RenderScript rs) => new Element ();
	}

	public sealed class Allocation : Java.Lang.Object
	{
		public static Allocation CreateFromBitmap (RenderScript rs, Graphics.Bitmap b) => new Allocation ();
		public void CopyTo (Graphics.Bitmap b) { }
		public void Destroy () { }
	}

	public sealed class ScriptIntrinsicBlur : Java.Lang.Object
	{
		public static ScriptIntrinsicBlur Create (RenderScript rs, Element e) => new ScriptIntrinsicBlur ();
		/// <summary>
		/// Ignores the radius, unlike Android, which throws outside the range above 0 and up to 25.
		/// </summary>
		public void SetRadius (float radius) { }
		public void SetInput (Allocation ain) { }
		/// <summary>
		/// Leaves the output unchanged, so nothing is blurred, unlike Android.
		/// </summary>
		public void ForEach (Allocation aout) { }
		public void Destroy () { }
	}
}

namespace Android.Util
{
	public enum ComplexUnitType { Dip = 1, Sp = 2, In = 4 }

	/// <summary>The host's screen: 1080 x 1920 pixels at density 3.</summary>
	public class DisplayMetrics : Java.Lang.Object
	{
		public float Density { get; set; } = 3f;
		public float ScaledDensity { get; set; } = 3f;
		public int DensityDpi { get; set; } = 480;
		public int WidthPixels { get; set; } = 1080;
		public int HeightPixels { get; set; } = 1920;
		public float Xdpi { get; set; } = 480f;
		public float Ydpi { get; set; } = 480f;
		public void SetTo (DisplayMetrics o) { Density = o.Density; ScaledDensity = o.ScaledDensity; DensityDpi = o.DensityDpi; WidthPixels = o.WidthPixels; HeightPixels = o.HeightPixels; Xdpi = o.Xdpi; Ydpi = o.Ydpi; }
	}

	/// <summary>Warnings and errors go to standard error; the rest is dropped.</summary>
	public static class Log
	{
		public static int Debug (string tag, string msg) => 0;
		public static int Info (string tag, string msg) => 0;
		public static int Error (string tag, string msg) { Console.Error.WriteLine ("E/" + tag + ": " + msg); return 0; }
	}
}

namespace Android.Net
{
	public class Uri : Java.Lang.Object
	{
		readonly string text;
		protected Uri (string text) { this.text = text; }
		public static Uri Parse (string uriString) => new Uri (uriString);
		public static Uri FromFile (Java.IO.File file) => new Uri ("file://" + file.AbsolutePath);
		System.Uri Parsed => System.Uri.TryCreate (text, UriKind.Absolute, out var u) ? u : null;
		public string Scheme => Parsed?.Scheme;
		public string Host => Parsed?.Host;
		public string Path => Parsed?.IsFile == true ? Parsed.LocalPath : Parsed?.AbsolutePath ?? text;
		public string Query => Parsed?.Query.TrimStart ('?');

		public override string ToString () => text;
	}
}

namespace Android.Provider
{
	public static class MediaStore
	{
		public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
		public const string ExtraOutput = "output";

		public static class Images
		{
			public static class Media
			{
			}
		}
	}

	public static class Settings
	{
	}
}

namespace Android.Hardware
{
	public enum CameraFacing { }
}

namespace Android.Opengl
{
	public static class GLES10
	{
	}
}
