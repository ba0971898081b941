// Stand-in for the Android platform (Mono.Android): the JNI layer that Java bindings call.
// There is no Java VM. Handles are numbers that name entries in a table (classes, strings, maps,
// Java objects and their managed peers, method and field ids); each Java method call is recorded
// in JNIEnv.Calls (class, method, arguments) and answers with the default of its return type,
// or with a new Java object when the method returns an object other than a string or an array.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Android.Runtime
{
	/// <summary>
	/// Keeps Java objects, strings, classes and member ids as entries in one locked handle table; a
	/// managed peer gets a handle lazily from Object.Handle or is bound to an existing handle by
	/// Object's (IntPtr, JniHandleOwnership) constructor, and GetObject finds or builds the peer
	/// for a handle. Unlike Mono.Android, local and global references share that table, and
	/// deleting either kind just removes the entry.
	/// </summary>
	public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1 }

	public interface IJavaObject : IDisposable
	{
		IntPtr Handle { get; }
	}

	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Constructor)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute (string name) { Name = name; }
		public RegisterAttribute (string name, string signature, string connector) : this (name) { Signature = signature; Connector = connector; }
		public string Name { get; }
		public string Signature { get; }
		public string Connector { get; }
		public bool DoNotGenerateAcw { get; set; }
	}

	/// <summary>Names the generated Resource class of an assembly.</summary>
	[AttributeUsage (AttributeTargets.Assembly)]
	public sealed class ResourceDesignerAttribute : Attribute
	{
		public ResourceDesignerAttribute (string fullName) { FullName = fullName; }
		public string FullName { get; }
		public bool IsApplication { get; set; }
	}

	public static class JNINativeWrapper
	{
		/// <summary>
		/// Returns the delegate unchanged; Mono.Android wraps it so that exceptions thrown by the
		/// managed callback are caught and handled before they reach Java.
		/// </summary>
		public static Delegate CreateDelegate (Delegate dlg) => dlg;
	}

	/// <summary>
	/// Only boolean, int, long and reference values can be stored, whereas Mono.Android's JValue
	/// also has constructors for float, double, short, char and sbyte; here an F or D argument kind
	/// read by As falls to the last case and its bits are read as a handle.
	/// </summary>
	[StructLayout (LayoutKind.Explicit)]
	public struct JValue
	{
		[FieldOffset (0)] bool z;
		[FieldOffset (0)] int i;
		[FieldOffset (0)] long j;
		[FieldOffset (0)] IntPtr l;

		public JValue (bool value) : this () { z = value; }
		public JValue (int value) : this () { i = value; }
		public JValue (long value) : this () { j = value; }
		public JValue (IntPtr value) : this () { l = value; }
		public JValue (IJavaObject value) : this () { l = value == null ? IntPtr.Zero : value.Handle; }

		internal object As (char kind) => kind switch {
			'Z' => z, 'I' or 'B' or 'C' or 'S' => (object) i, 'J' => j, _ => JNIEnv.ToManaged (l),
		};
	}

	/// <summary>One recorded Java method call.</summary>
	public sealed class JavaCall
	{
		public JavaCall (string className, string method, string signature, object[] args) { Class = className; Method = method; Signature = signature; Arguments = args; }
		public string Class { get; }
		public string Method { get; }
		public string Signature { get; }
		public object[] Arguments { get; }
		public override string ToString () => Class + "." + Method + "(" + string.Join (", ", Arguments.Select (a => a?.ToString () ?? "null")) + ")";
	}

	public class JavaDictionary<K, V> : Dictionary<K, V>
	{
		public JavaDictionary () { }
		public JavaDictionary (IDictionary<K, V> items) : base (items) { }

		public static IntPtr ToLocalJniHandle (IDictionary<K, V> dictionary) =>
			dictionary == null ? IntPtr.Zero : JNIEnv.NewRef ("java/util/HashMap", new JavaDictionary<K, V> (dictionary));

		public static IDictionary<K, V> FromJniHandle (IntPtr handle, JniHandleOwnership transfer)
		{
			if (handle == IntPtr.Zero)
				return null;
			var result = JNIEnv.ValueOf (handle) is IDictionary<K, V> d ? new JavaDictionary<K, V> (d) : new JavaDictionary<K, V> ();
			JNIEnv.Release (handle, transfer);
			return result;
		}
	}

	public static class JNIEnv
	{
		sealed class Entry
		{
			public string Class;
			public object Value;
			public WeakReference<IJavaObject> Peer;
		}

		sealed class Member
		{
			public string Class, Name, Signature;
		}

		static readonly Dictionary<IntPtr, Entry> refs = new Dictionary<IntPtr, Entry> ();
		static readonly Dictionary<Type, string> classNames = new Dictionary<Type, string> ();
		static long last;

		/// <summary>Every Java method call made through this layer, in order.</summary>
		public static readonly List<JavaCall> Calls = new List<JavaCall> ();

		static IntPtr Add (Entry e)
		{
			lock (refs) {
				var h = new IntPtr (++last);
				refs [h] = e;
				return h;
			}
		}

		static Entry Get (IntPtr handle)
		{
			lock (refs)
				return handle != IntPtr.Zero && refs.TryGetValue (handle, out var e) ? e : null;
		}

		internal static IntPtr NewRef (string className, object value) => Add (new Entry { Class = className, Value = value });

		internal static object ValueOf (IntPtr handle) => Get (handle)?.Value;

		internal static void Release (IntPtr handle, JniHandleOwnership transfer)
		{
			if (transfer != JniHandleOwnership.DoNotTransfer)
				DeleteLocalRef (handle);
		}

		/// <summary>A new handle for a managed object that has just been made (its Java peer).</summary>
		internal static IntPtr NewPeer (IJavaObject peer)
		{
			var type = peer.GetType ();
			string name;
			lock (classNames)
				if (!classNames.TryGetValue (type, out name))
					classNames [type] = name = type.GetCustomAttributes<RegisterAttribute> (true).FirstOrDefault ()?.Name ?? type.FullName;
			return Add (new Entry { Class = name, Peer = new WeakReference<IJavaObject> (peer) });
		}

		/// <summary>A handle of the peer's own for an existing Java object, bound to the peer.</summary>
		internal static IntPtr Bind (IntPtr handle, IJavaObject peer)
		{
			var e = Get (handle);
			if (e == null)
				return NewPeer (peer);
			e.Peer = new WeakReference<IJavaObject> (peer);
			return Add (e);
		}

		internal static IJavaObject PeerOf (IntPtr handle) => Get (handle)?.Peer is { } w && w.TryGetTarget (out var p) ? p : null;

		internal static string ClassOf (IntPtr handle) => Get (handle)?.Class;

		internal static void Unbind (IntPtr handle)
		{
			var e = Get (handle);
			if (e != null)
				e.Peer = null;
			DeleteLocalRef (handle);
		}

		internal static object ToManaged (IntPtr handle)
		{
			var e = Get (handle);
			if (e == null)
				return null;
			if (e.Peer != null && e.Peer.TryGetTarget (out var p))
				return p;
			return e.Value ?? e.Class + "@" + handle;
		}

		public static IntPtr FindClass (string classname) => Add (new Entry { Class = "java/lang/Class", Value = classname });

		public static IntPtr FindClass (string classname, ref IntPtr cachedJniClassHandle)
		{
			if (cachedJniClassHandle == IntPtr.Zero)
				cachedJniClassHandle = FindClass (classname);
			return cachedJniClassHandle;
		}

		public static IntPtr GetObjectClass (IntPtr jobject) => FindClass (ClassOf (jobject) ?? "java/lang/Object");

		public static string GetClassNameFromInstance (IntPtr jobject) => ClassOf (jobject)?.Replace ('/', '.');

		/// <summary>
		/// Answers true for any object and class; in Mono.Android this asks the Java VM whether the
		/// object is an instance of the class.
		/// </summary>
		public static bool IsInstanceOf (IntPtr obj, IntPtr clazz) => true;

		static IntPtr NewMember (IntPtr kls, string name, string sig) =>
			Add (new Entry { Class = "member", Value = new Member { Class = ValueOf (kls) as string, Name = name, Signature = sig } });

		public static IntPtr GetMethodID (IntPtr kls, string name, string signature) => NewMember (kls, name, signature);
		public static IntPtr GetStaticMethodID (IntPtr kls, string name, string signature) => NewMember (kls, name, signature);
		public static IntPtr GetStaticFieldID (IntPtr kls, string name, string signature) => NewMember (kls, name, signature);

		public static IntPtr NewString (string text) => text == null ? IntPtr.Zero : NewRef ("java/lang/String", text);

		public static string GetString (IntPtr value, JniHandleOwnership transfer)
		{
			var s = ValueOf (value) as string;
			Release (value, transfer);
			return s;
		}

		public static IntPtr NewGlobalRef (IntPtr jobject)
		{
			var e = Get (jobject);
			return e == null ? IntPtr.Zero : Add (e);
		}

		public static void DeleteGlobalRef (IntPtr jobject) => DeleteLocalRef (jobject);

		public static void DeleteLocalRef (IntPtr jobject)
		{
			lock (refs)
				refs.Remove (jobject);
		}

		public static IntPtr ToLocalJniHandle (IJavaObject value) => value == null ? IntPtr.Zero : NewGlobalRef (value.Handle);

		public static Array GetArray (IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
		{
			if (array_ptr == IntPtr.Zero)
				return null;
			var a = ValueOf (array_ptr) as Array ?? Array.CreateInstance (element_type, 0);
			Release (array_ptr, transfer);
			return a;
		}

		// The argument kinds of a JNI signature, e.g. "(ZLjava/lang/String;J)V" gives Z, L, J; and its return type.
		static List<char> Parameters (string sig, out string returns)
		{
			var kinds = new List<char> ();
			int i = 1;
			while (i < sig.Length && sig [i] != ')') {
				kinds.Add (sig [i] == '[' ? 'L' : sig [i]);
				while (sig [i] == '[')
					i++;
				i = sig [i] == 'L' ? sig.IndexOf (';', i) + 1 : i + 1;
			}
			returns = sig.Substring (i + 1);
			return kinds;
		}

		static unsafe IntPtr Call (IntPtr member, JValue* args)
		{
			var m = (Member) ValueOf (member);
			var kinds = Parameters (m.Signature, out var returns);
			var values = new object [kinds.Count];
			for (int i = 0; i < values.Length; i++)
				values [i] = args [i].As (kinds [i]);
			lock (Calls)
				Calls.Add (new JavaCall (m.Class, m.Name, m.Signature, values));
			return DefaultObject (returns);
		}

		static IntPtr DefaultObject (string type) =>
			type.StartsWith ("L") && type != "Ljava/lang/String;" ? Add (new Entry { Class = type.Substring (1, type.Length - 2) }) : IntPtr.Zero;

		public static unsafe void CallVoidMethod (IntPtr jobject, IntPtr jmethod) => Call (jmethod, null);
		public static unsafe void CallVoidMethod (IntPtr jobject, IntPtr jmethod, JValue* parms) => Call (jmethod, parms);
		public static unsafe void CallNonvirtualVoidMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod) => Call (jmethod, null);
		public static unsafe void CallNonvirtualVoidMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) => Call (jmethod, parms);
		public static unsafe IntPtr CallObjectMethod (IntPtr jobject, IntPtr jmethod) => Call (jmethod, null);
		public static unsafe IntPtr CallObjectMethod (IntPtr jobject, IntPtr jmethod, JValue* parms) => Call (jmethod, parms);
		public static unsafe IntPtr CallNonvirtualObjectMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod) => Call (jmethod, null);
		public static unsafe IntPtr CallNonvirtualObjectMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) => Call (jmethod, parms);
		public static unsafe IntPtr CallStaticObjectMethod (IntPtr jclass, IntPtr jmethod) => Call (jmethod, null);
		public static unsafe IntPtr CallStaticObjectMethod (IntPtr jclass, IntPtr jmethod, JValue* parms) => Call (jmethod, parms);
		public static unsafe bool CallBooleanMethod (IntPtr jobject, IntPtr jmethod) { Call (jmethod, null); return false; }
		public static unsafe bool CallBooleanMethod (IntPtr jobject, IntPtr jmethod, JValue* parms) { Call (jmethod, parms); return false; }
		public static unsafe bool CallNonvirtualBooleanMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod) { Call (jmethod, null); return false; }
		public static unsafe bool CallNonvirtualBooleanMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) { Call (jmethod, parms); return false; }
		public static unsafe int CallIntMethod (IntPtr jobject, IntPtr jmethod) { Call (jmethod, null); return 0; }
		public static unsafe int CallIntMethod (IntPtr jobject, IntPtr jmethod, JValue* parms) { Call (jmethod, parms); return 0; }
		public static unsafe int CallNonvirtualIntMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod) { Call (jmethod, null); return 0; }
		public static unsafe int CallNonvirtualIntMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) { Call (jmethod, parms); return 0; }
		public static unsafe long CallLongMethod (IntPtr jobject, IntPtr jmethod) { Call (jmethod, null); return 0; }
		public static unsafe long CallLongMethod (IntPtr jobject, IntPtr jmethod, JValue* parms) { Call (jmethod, parms); return 0; }
		public static unsafe long CallNonvirtualLongMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod) { Call (jmethod, null); return 0; }
		public static unsafe long CallNonvirtualLongMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) { Call (jmethod, parms); return 0; }

		/// <summary>A static object field holds a Java object of the field's type, made on each read.</summary>
		public static IntPtr GetStaticObjectField (IntPtr jclass, IntPtr jfieldID) => DefaultObject (((Member) ValueOf (jfieldID)).Signature);

		/// <summary>
		/// Ignores the value, so a later GetStaticObjectField still returns a fresh object of the
		/// field's type; in Mono.Android the Java static field is written.
		/// </summary>
		public static void SetStaticField (IntPtr jclass, IntPtr jfieldID, IntPtr val) { }
	}
}

namespace Java.Lang
{
	using Android.Runtime;

	[Register ("java/lang/Object")]
	public class Object : IJavaObject
	{
		IntPtr handle;
		bool disposed;

		/// <summary>The Java peer's handle, made when first asked for; zero once disposed.</summary>
		public IntPtr Handle {
			// Unlike Mono.Android, where the Java object is made when the peer is constructed, the
			// handle here is made on the first read of Handle, so a peer that is never asked for
			// it has no table entry.
			get {
				if (disposed)
					return IntPtr.Zero;
				if (handle == IntPtr.Zero)
					handle = JNIEnv.NewPeer (this);
				return handle;
			}
		}

		public Object () { }

		public Object (IntPtr handle, JniHandleOwnership transfer)
		{
			this.handle = JNIEnv.Bind (handle, this);
			JNIEnv.Release (handle, transfer);
		}

		protected virtual IntPtr ThresholdClass => IntPtr.Zero;
		protected virtual Type ThresholdType => typeof (Object);

		public static T GetObject<T> (IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject => GetObject<T> (handle, transfer);

		/// <summary>The managed peer of a Java object, made through its (IntPtr, JniHandleOwnership) constructor when it has none yet.</summary>
		public static T GetObject<T> (IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			if (handle == IntPtr.Zero)
				return null;
			if (JNIEnv.PeerOf (handle) is T peer) {
				JNIEnv.Release (handle, transfer);
				return peer;
			}
			var type = Interop.TypeManager.GetJavaToManagedType (JNIEnv.ClassOf (handle));
			if (type == null || !typeof (T).IsAssignableFrom (type))
				type = typeof (T);
			if (type.IsInterface || type.IsAbstract) {
				var connector = type.GetCustomAttribute<RegisterAttribute> (false)?.Connector;
				var invoker = string.IsNullOrEmpty (connector) ? type.FullName + "Invoker" : connector;
				type = Type.GetType (invoker) ?? type.Assembly.GetType (invoker.Split (',') [0]) ?? type;
			}
			return (T) Activator.CreateInstance (type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object [] { handle, transfer }, null);
		}

		public void Dispose ()
		{
			Dispose (true);
			GC.SuppressFinalize (this);
		}

		protected virtual void Dispose (bool disposing)
		{
			if (handle != IntPtr.Zero)
				JNIEnv.Unbind (handle);
			handle = IntPtr.Zero;
			disposed = true;
		}
	}

	[Register ("java/lang/Enum")]
	public abstract class Enum : Object
	{
		protected Enum (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	[Register ("java/lang/Runnable")]
	public interface IRunnable : IJavaObject
	{
		void Run ();
	}

	[Register ("java/lang/CharSequence")]
	public interface ICharSequence : IJavaObject
	{
		string ToString ();
	}

	public class Throwable : Exception, IJavaObject
	{
		/// <summary>
		/// The handle comes from a plain Object, so its class in the table is java/lang/Object
		/// rather than the Java class of the exception, as it would be in Mono.Android.
		/// </summary>
		readonly Object peer = new Object ();
		public Throwable () { }
		public Throwable (string message) : base (message) { }
		public IntPtr Handle => peer.Handle;
		public void Dispose () => peer.Dispose ();
	}

	public class IllegalStateException : Throwable
	{
		public IllegalStateException (string message) : base (message) { }
	}

	public class IllegalArgumentException : Throwable
	{
		public IllegalArgumentException (string message) : base (message) { }
	}

	[Register ("java/lang/String")]
	public sealed class String : Object, ICharSequence
	{
		/// <summary>
		/// The text is kept only in this field: the handle made for this peer carries no value, so
		/// JNIEnv.GetString on it yields null, whereas in Mono.Android it yields the text.
		/// </summary>
		readonly string value;
		public String (string value) { this.value = value; }
		public override string ToString () => value;
		public override bool Equals (object obj) => obj is String s && s.value == value;
		public override int GetHashCode () => value?.GetHashCode () ?? 0;
	}

	[Register ("java/lang/Integer")]
	public sealed class Integer : Object
	{
		public Integer (int value) { IntValue = value; }
		public int IntValue { get; }
		public override string ToString () => IntValue.ToString ();
	}

	public class OutOfMemoryError : Throwable
	{
		public OutOfMemoryError () { }
		public OutOfMemoryError (string message) : base (message) { }
	}

	/// <summary>The process's memory figures, from the managed heap.</summary>
	public sealed class Runtime : Object
	{
		static readonly Runtime current = new Runtime ();
		Runtime () { }
		public static Runtime GetRuntime () => current;
		public long TotalMemory () => GC.GetGCMemoryInfo ().TotalCommittedBytes;
		public long FreeMemory () => Math.Max (0, TotalMemory () - GC.GetTotalMemory (false));
	}
}

namespace Java.Interop
{
	/// <summary>Maps Java class names to managed types through the tables that each binding assembly registers.</summary>
	public static class TypeManager
	{
		static readonly List<KeyValuePair<string, Converter<string, Type>>> packages = new List<KeyValuePair<string, Converter<string, Type>>> ();

		public static void RegisterPackages (string[] packages, Converter<string, Type>[] lookups)
		{
			lock (TypeManager.packages)
				for (int i = 0; i < packages.Length; i++)
					TypeManager.packages.Add (new KeyValuePair<string, Converter<string, Type>> (packages [i], lookups [i]));
		}

		/// <summary>The managed name that an entry "java/name:Managed.Name" gives the Java name, nested types joined by '+'; null when none.</summary>
		public static string LookupTypeMapping (string[] mappings, string javaType)
		{
			var prefix = javaType + ":";
			var entry = mappings.FirstOrDefault (m => m.StartsWith (prefix, StringComparison.Ordinal));
			return entry?.Substring (prefix.Length).Replace ('/', '+');
		}

		/// <summary>The managed type registered for a Java class name ("java/pkg/Class"), or null.</summary>
		public static Type GetJavaToManagedType (string javaType)
		{
			if (javaType == null)
				return null;
			var slash = javaType.LastIndexOf ('/');
			var package = slash < 0 ? "" : javaType.Substring (0, slash);
			KeyValuePair<string, Converter<string, Type>>[] registered;
			lock (packages)
				registered = packages.Where (p => p.Key == package).ToArray ();
			return registered.Select (p => p.Value (javaType)).FirstOrDefault (t => t != null);
		}
	}
}
