using System;
using Android.Runtime;

namespace Com.Miratra.Sdk {
	/// <summary>
	/// Binds the Java class com/miratra/sdk/Sender, the type of MiraTraAPI's static sender field.
	/// Only the wrapper is bound: no member of it is called from managed code.
	/// </summary>
	[global::Android.Runtime.Register ("com/miratra/sdk/Sender", DoNotGenerateAcw=true)]
	public class Sender : global::Java.Lang.Object
	{
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/miratra/sdk/Sender", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (Sender); }
		}

		protected Sender (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
