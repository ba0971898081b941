// Stand-in for the Android platform (Mono.Android): Android.Content.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Content
{
	[Register ("android/content/Context")]
	public abstract class Context : Java.Lang.Object
	{
		protected Context () { }
		protected Context (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}
}

namespace Java.IO
{
	[Register ("java/io/File")]
	public class File : Java.Lang.Object
	{
		public File (string path) { Path = path; AbsolutePath = System.IO.Path.GetFullPath (path); }
		public File (File dir, string name) : this (System.IO.Path.Combine (dir.Path, name)) { }
		public string Path { get; }
		public string AbsolutePath { get; }
		public bool Exists () => System.IO.File.Exists (Path) || System.IO.Directory.Exists (Path);
	}
}

namespace Android.App
{
	public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }
}

namespace Android.OS
{
	public sealed class Bundle : Java.Lang.Object
	{
		public Bundle () { }
	}
}

namespace Android.Graphics
{
	public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }
}

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
}

namespace Android.Widget
{
	public enum ToastLength { Short = 0, Long = 1 }
}
