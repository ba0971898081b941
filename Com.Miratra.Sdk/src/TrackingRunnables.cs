using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Com.Miratra.Sdk
{
#if MIRATRA_INTERNAL_TRACKING_RUNNABLES // a second copy of ITrackingRunnables: the public one in MiraTra.Android.cs is built (README)
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.miratra.sdk']/interface[@name='TrackingRunnables']"
	[Register ("com/miratra/sdk/TrackingRunnables", "", "Com.Miratra.Sdk.ITrackingRunnablesInvoker")]
        internal interface ITrackingRunnables : global::Java.Lang.IRunnable {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/interface[@name='TrackingRunnables']/method[@name='alias' and count(parameter)=4 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='com.miratra.sdk.Archiver'] and parameter[4][@type='com.miratra.sdk.MiraTraAPI']]"
		[Register ("alias", "(Ljava/lang/String;Ljava/lang/String;Lcom/miratra/sdk/Archiver;Lcom/miratra/sdk/MiraTraAPI;)Ljava/lang/Runnable;", "GetAlias_Ljava_lang_String_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_Handler")]
		Java.Lang.IRunnable Alias (string p0, string p1, global::Com.Miratra.Sdk.IArchiver p2, global::Com.Miratra.Sdk.MiraTraAPI p3);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/interface[@name='TrackingRunnables']/method[@name='clearIdentity' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='com.miratra.sdk.Archiver']]"
		[Register ("clearIdentity", "(Ljava/lang/String;Lcom/miratra/sdk/Archiver;)Ljava/lang/Runnable;", "GetClearIdentity_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Handler")]
		Java.Lang.IRunnable ClearIdentity (string p0, global::Com.Miratra.Sdk.IArchiver p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/interface[@name='TrackingRunnables']/method[@name='identify' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='com.miratra.sdk.Archiver'] and parameter[3][@type='com.miratra.sdk.MiraTraAPI']]"
		[Register ("identify", "(Ljava/lang/String;Lcom/miratra/sdk/Archiver;Lcom/miratra/sdk/MiraTraAPI;)Ljava/lang/Runnable;", "GetIdentify_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_Handler")]
		Java.Lang.IRunnable Identify (string p0, global::Com.Miratra.Sdk.IArchiver p1, global::Com.Miratra.Sdk.MiraTraAPI p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/interface[@name='TrackingRunnables']/method[@name='record' and count(parameter)=5 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.util.HashMap&lt;java.lang.String, java.lang.String&gt;'] and parameter[3][@type='com.miratra.sdk.MiraTraAPI.RecordCondition'] and parameter[4][@type='com.miratra.sdk.Archiver'] and parameter[5][@type='com.miratra.sdk.MiraTraAPI']]"
		[Register ("record", "(Ljava/lang/String;Ljava/util/HashMap;Lcom/miratra/sdk/MiraTraAPI$RecordCondition;Lcom/miratra/sdk/Archiver;Lcom/miratra/sdk/MiraTraAPI;)Ljava/lang/Runnable;", "GetRecord_Ljava_lang_String_Ljava_util_HashMap_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_Handler")]
		Java.Lang.IRunnable Record (string p0, System.Collections.Generic.IDictionary<string, string> p1, global::Com.Miratra.Sdk.MiraTraAPI.RecordCondition p2, global::Com.Miratra.Sdk.IArchiver p3, global::Com.Miratra.Sdk.MiraTraAPI p4);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/interface[@name='TrackingRunnables']/method[@name='recordOnce' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='com.miratra.sdk.Archiver'] and parameter[3][@type='com.miratra.sdk.MiraTraAPI']]"
		[Register ("recordOnce", "(Ljava/lang/String;Lcom/miratra/sdk/Archiver;Lcom/miratra/sdk/MiraTraAPI;)Ljava/lang/Runnable;", "GetRecordOnce_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_Handler")]
		Java.Lang.IRunnable RecordOnce (string p0, global::Com.Miratra.Sdk.IArchiver p1, global::Com.Miratra.Sdk.MiraTraAPI p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/interface[@name='TrackingRunnables']/method[@name='set' and count(parameter)=3 and parameter[1][@type='java.util.HashMap&lt;java.lang.String, java.lang.String&gt;'] and parameter[2][@type='com.miratra.sdk.Archiver'] and parameter[3][@type='com.miratra.sdk.MiraTraAPI']]"
		[Register ("set", "(Ljava/util/HashMap;Lcom/miratra/sdk/Archiver;Lcom/miratra/sdk/MiraTraAPI;)Ljava/lang/Runnable;", "GetSet_Ljava_util_HashMap_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_Handler")]
		Java.Lang.IRunnable Set (System.Collections.Generic.IDictionary<string, string> p0, global::Com.Miratra.Sdk.IArchiver p1, global::Com.Miratra.Sdk.MiraTraAPI p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/interface[@name='TrackingRunnables']/method[@name='setDistinct' and count(parameter)=4 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='com.miratra.sdk.Archiver'] and parameter[4][@type='com.miratra.sdk.MiraTraAPI']]"
		[Register ("setDistinct", "(Ljava/lang/String;Ljava/lang/String;Lcom/miratra/sdk/Archiver;Lcom/miratra/sdk/MiraTraAPI;)Ljava/lang/Runnable;", "GetSetDistinct_Ljava_lang_String_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_Handler")]
		Java.Lang.IRunnable SetDistinct (string p0, string p1, global::Com.Miratra.Sdk.IArchiver p2, global::Com.Miratra.Sdk.MiraTraAPI p3);

	}
#endif

	[global::Android.Runtime.Register ("com/miratra/sdk/TrackingRunnables", DoNotGenerateAcw=true)]
	internal class ITrackingRunnablesInvoker : global::Java.Lang.Object, ITrackingRunnables {
		/// <summary>
		/// This is resolved once per type and used only by Validate for the instance check. It is
		/// never deleted, so it lives as long as the process.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/miratra/sdk/TrackingRunnables");
		/// <summary>
		/// Each instance owns this global reference, and Dispose releases it. Every method id below
		/// is looked up against it.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// The base class uses this class and ThresholdType to decide whether a call dispatches
		/// through this invoker.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ITrackingRunnablesInvoker); }
		}

		/// <summary>
		/// The new keyword hides the base lookup so callers get the interface type. The result may
		/// be null when the handle is zero.
		/// </summary>
		public static new ITrackingRunnables? GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<ITrackingRunnables> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.miratra.sdk.TrackingRunnables"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// The check skips the delete when the constructor never set the reference. Zeroing it
			// on the next line keeps a second Dispose call from deleting the same global reference
			// twice.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			// The class reference is released before base.Dispose, which is the call that gives up
			// the object handle itself.
			base.Dispose (disposing);
		}

		/// <summary>
		/// Validate runs inside the base constructor call, so a handle of the wrong Java type
		/// throws InvalidCastException before this wrapper takes ownership of it.
		/// </summary>
		public ITrackingRunnablesInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The class is read from the live object, not taken from java_class_ref, so method
			// lookups resolve against the runtime class that implements the interface.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			// This is promoted to a global reference because a local reference would stop being
			// valid once the current JNI frame returns, and the instance outlives that frame.
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			// The local reference is released only after the global one exists, so the class stays
			// reachable throughout.
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate? cb_alias_Ljava_lang_String_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_;
		IntPtr id_alias_Ljava_lang_String_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_;
		/// <summary>
		/// The delegate is created on first request and kept in a static field. That keeps it
		/// reachable while Java holds a native pointer to it, so the garbage collector cannot
		/// reclaim it underneath a registered native method.
		/// </summary>
		static Delegate GetAlias_Ljava_lang_String_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_Handler ()
		{
			if (cb_alias_Ljava_lang_String_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_ == null)
				cb_alias_Ljava_lang_String_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_Alias_Ljava_lang_String_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_);
			return cb_alias_Ljava_lang_String_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_;
		}

		/// <summary>
		/// This is the entry point Java calls into. The handles belong to the caller's JNI frame,
		/// so every wrap below uses DoNotTransfer and leaves them for Java to free.
		/// </summary>
		static IntPtr n_Alias_Ljava_lang_String_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2, IntPtr native_p3)
		{
			// The null-forgiving operators assert non-null. A null argument from Java reaches the
			// managed method as null anyway.
			ITrackingRunnables __this = global::Java.Lang.Object.GetObject<ITrackingRunnables> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Miratra.Sdk.IArchiver p2 = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.IArchiver> (native_p2, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Miratra.Sdk.MiraTraAPI p3 = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.MiraTraAPI> (native_p3, JniHandleOwnership.DoNotTransfer)!;
			global::Java.Lang.IRunnable __ret = __this.Alias (p0, p1, p2, p3);
			// This hands Java a new local reference to the returned runnable, which the JNI frame
			// releases on return.
			return JNIEnv.ToLocalJniHandle (__ret);
		}

		public unsafe global::Java.Lang.IRunnable Alias (string? p0, string? p1, global::Com.Miratra.Sdk.IArchiver? p2, global::Com.Miratra.Sdk.MiraTraAPI? p3)
		{
			// The method id is cached per instance on first use. Zero means it has not been looked
			// up yet, and later calls skip the lookup.
			if (id_alias_Ljava_lang_String_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_ == IntPtr.Zero)
				id_alias_Ljava_lang_String_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_ = JNIEnv.GetMethodID (class_ref, "alias", "(Ljava/lang/String;Ljava/lang/String;Lcom/miratra/sdk/Archiver;Lcom/miratra/sdk/MiraTraAPI;)Ljava/lang/Runnable;");
			// Both Java strings are created before the call and must stay alive until
			// CallObjectMethod returns. They are deleted only afterwards.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			// The argument slots must follow the Java signature order exactly. JNI does not check
			// the types, so swapped slots reach the wrong parameters.
			JValue* __args = stackalloc JValue [4];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (native_p1);
			// Peer objects are passed by their existing handles and are not freed here. Only the
			// strings created in this method are deleted.
			__args [2] = new JValue (p2);
			__args [3] = new JValue (p3);
			// TransferLocalRef gives the returned local reference to the wrapper, which then frees
			// it. Deleting it again here would double-free it.
			global::Java.Lang.IRunnable __ret = global::Java.Lang.Object.GetObject<global::Java.Lang.IRunnable> (JNIEnv.CallObjectMethod  (Handle, id_alias_Ljava_lang_String_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_, __args), JniHandleOwnership.TransferLocalRef);
			// Without these deletes, each call would leak two entries in the JNI local reference
			// table until the thread's frame unwinds.
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
			return __ret;
		}

		static Delegate? cb_clearIdentity_Ljava_lang_String_Lcom_miratra_sdk_Archiver_;
		IntPtr id_clearIdentity_Ljava_lang_String_Lcom_miratra_sdk_Archiver_;
		static Delegate GetClearIdentity_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Handler ()
		{
			if (cb_clearIdentity_Ljava_lang_String_Lcom_miratra_sdk_Archiver_ == null)
				cb_clearIdentity_Ljava_lang_String_Lcom_miratra_sdk_Archiver_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_ClearIdentity_Ljava_lang_String_Lcom_miratra_sdk_Archiver_);
			return cb_clearIdentity_Ljava_lang_String_Lcom_miratra_sdk_Archiver_;
		}

		static IntPtr n_ClearIdentity_Ljava_lang_String_Lcom_miratra_sdk_Archiver_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			ITrackingRunnables __this = global::Java.Lang.Object.GetObject<ITrackingRunnables> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Miratra.Sdk.IArchiver p1 = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.IArchiver> (native_p1, JniHandleOwnership.DoNotTransfer)!;
			global::Java.Lang.IRunnable __ret = __this.ClearIdentity (p0, p1);
			return JNIEnv.ToLocalJniHandle (__ret);
		}

		public unsafe global::Java.Lang.IRunnable ClearIdentity (string? p0, global::Com.Miratra.Sdk.IArchiver? p1)
		{
			if (id_clearIdentity_Ljava_lang_String_Lcom_miratra_sdk_Archiver_ == IntPtr.Zero)
				id_clearIdentity_Ljava_lang_String_Lcom_miratra_sdk_Archiver_ = JNIEnv.GetMethodID (class_ref, "clearIdentity", "(Ljava/lang/String;Lcom/miratra/sdk/Archiver;)Ljava/lang/Runnable;");
			// Only this string is created in this method, so it is the only reference deleted
			// after the call.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			// The returned runnable's local reference is owned by the wrapper through
			// TransferLocalRef.
			global::Java.Lang.IRunnable __ret = global::Java.Lang.Object.GetObject<global::Java.Lang.IRunnable> (JNIEnv.CallObjectMethod  (Handle, id_clearIdentity_Ljava_lang_String_Lcom_miratra_sdk_Archiver_, __args), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		static Delegate? cb_identify_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_;
		IntPtr id_identify_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_;
		static Delegate GetIdentify_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_Handler ()
		{
			if (cb_identify_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_ == null)
				cb_identify_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_Identify_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_);
			return cb_identify_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_;
		}

		static IntPtr n_Identify_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			ITrackingRunnables __this = global::Java.Lang.Object.GetObject<ITrackingRunnables> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Miratra.Sdk.IArchiver p1 = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.IArchiver> (native_p1, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Miratra.Sdk.MiraTraAPI p2 = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.MiraTraAPI> (native_p2, JniHandleOwnership.DoNotTransfer)!;
			global::Java.Lang.IRunnable __ret = __this.Identify (p0, p1, p2);
			return JNIEnv.ToLocalJniHandle (__ret);
		}

		public unsafe global::Java.Lang.IRunnable Identify (string? p0, global::Com.Miratra.Sdk.IArchiver? p1, global::Com.Miratra.Sdk.MiraTraAPI? p2)
		{
			if (id_identify_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_ == IntPtr.Zero)
				id_identify_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_ = JNIEnv.GetMethodID (class_ref, "identify", "(Ljava/lang/String;Lcom/miratra/sdk/Archiver;Lcom/miratra/sdk/MiraTraAPI;)Ljava/lang/Runnable;");
			// This string must outlive the call and is released once the runnable has been
			// wrapped.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			global::Java.Lang.IRunnable __ret = global::Java.Lang.Object.GetObject<global::Java.Lang.IRunnable> (JNIEnv.CallObjectMethod  (Handle, id_identify_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_, __args), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		static Delegate? cb_record_Ljava_lang_String_Ljava_util_HashMap_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_;
		IntPtr id_record_Ljava_lang_String_Ljava_util_HashMap_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_;
		static Delegate GetRecord_Ljava_lang_String_Ljava_util_HashMap_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_Handler ()
		{
			if (cb_record_Ljava_lang_String_Ljava_util_HashMap_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_ == null)
				cb_record_Ljava_lang_String_Ljava_util_HashMap_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_Record_Ljava_lang_String_Ljava_util_HashMap_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_);
			return cb_record_Ljava_lang_String_Ljava_util_HashMap_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_;
		}

		static IntPtr n_Record_Ljava_lang_String_Ljava_util_HashMap_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2, IntPtr native_p3, IntPtr native_p4)
		{
			ITrackingRunnables __this = global::Java.Lang.Object.GetObject<ITrackingRunnables> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			// Unlike the other arguments, the map and the condition are wrapped without a non-null
			// assertion, so either may arrive as null.
			global::System.Collections.Generic.IDictionary<string, string>? p1 = Android.Runtime.JavaDictionary<string, string>.FromJniHandle (native_p1, JniHandleOwnership.DoNotTransfer);
			global::Com.Miratra.Sdk.MiraTraAPI.RecordCondition? p2 = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.MiraTraAPI.RecordCondition> (native_p2, JniHandleOwnership.DoNotTransfer);
			global::Com.Miratra.Sdk.IArchiver p3 = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.IArchiver> (native_p3, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Miratra.Sdk.MiraTraAPI p4 = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.MiraTraAPI> (native_p4, JniHandleOwnership.DoNotTransfer)!;
			// The null-forgiving operators only silence the compiler here. A null map or condition
			// is still passed through as null.
			global::Java.Lang.IRunnable __ret = __this.Record (p0, p1!, p2!, p3, p4);
			return JNIEnv.ToLocalJniHandle (__ret);
		}

		public unsafe global::Java.Lang.IRunnable Record (string? p0, global::System.Collections.Generic.IDictionary<string, string>? p1, global::Com.Miratra.Sdk.MiraTraAPI.RecordCondition? p2, global::Com.Miratra.Sdk.IArchiver? p3, global::Com.Miratra.Sdk.MiraTraAPI? p4)
		{
			if (id_record_Ljava_lang_String_Ljava_util_HashMap_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_ == IntPtr.Zero)
				id_record_Ljava_lang_String_Ljava_util_HashMap_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_ = JNIEnv.GetMethodID (class_ref, "record", "(Ljava/lang/String;Ljava/util/HashMap;Lcom/miratra/sdk/MiraTraAPI$RecordCondition;Lcom/miratra/sdk/Archiver;Lcom/miratra/sdk/MiraTraAPI;)Ljava/lang/Runnable;");
			// Both handles created here are local references owned by this method, and both are
			// deleted after the call.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// The managed dictionary is turned into a Java map handle for the HashMap parameter.
			// This handle is released after the call, like the string.
			IntPtr native_p1 = Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (p1);
			JValue* __args = stackalloc JValue [5];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (native_p1);
			// The condition is passed by its peer handle and may be null. No reference is created
			// for it here, so nothing is deleted for it.
			__args [2] = new JValue (p2);
			__args [3] = new JValue (p3);
			__args [4] = new JValue (p4);
			// The signature includes the nested type through the "$" form,
			// MiraTraAPI$RecordCondition. A lookup with a "." would fail.
			global::Java.Lang.IRunnable __ret = global::Java.Lang.Object.GetObject<global::Java.Lang.IRunnable> (JNIEnv.CallObjectMethod  (Handle, id_record_Ljava_lang_String_Ljava_util_HashMap_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_, __args), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_p0);
			// This deletes the map handle created for this call, not the caller's dictionary.
			JNIEnv.DeleteLocalRef (native_p1);
			return __ret;
		}

		static Delegate? cb_recordOnce_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_;
		IntPtr id_recordOnce_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_;
		static Delegate GetRecordOnce_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_Handler ()
		{
			if (cb_recordOnce_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_ == null)
				cb_recordOnce_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_RecordOnce_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_);
			return cb_recordOnce_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_;
		}

		static IntPtr n_RecordOnce_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			ITrackingRunnables __this = global::Java.Lang.Object.GetObject<ITrackingRunnables> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Miratra.Sdk.IArchiver p1 = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.IArchiver> (native_p1, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Miratra.Sdk.MiraTraAPI p2 = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.MiraTraAPI> (native_p2, JniHandleOwnership.DoNotTransfer)!;
			global::Java.Lang.IRunnable __ret = __this.RecordOnce (p0, p1, p2);
			return JNIEnv.ToLocalJniHandle (__ret);
		}

		public unsafe global::Java.Lang.IRunnable RecordOnce (string? p0, global::Com.Miratra.Sdk.IArchiver? p1, global::Com.Miratra.Sdk.MiraTraAPI? p2)
		{
			if (id_recordOnce_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_ == IntPtr.Zero)
				id_recordOnce_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_ = JNIEnv.GetMethodID (class_ref, "recordOnce", "(Ljava/lang/String;Lcom/miratra/sdk/Archiver;Lcom/miratra/sdk/MiraTraAPI;)Ljava/lang/Runnable;");
			// This string is the only reference this method creates, and it is freed after the
			// call.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			global::Java.Lang.IRunnable __ret = global::Java.Lang.Object.GetObject<global::Java.Lang.IRunnable> (JNIEnv.CallObjectMethod  (Handle, id_recordOnce_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_, __args), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		static Delegate? cb_set_Ljava_util_HashMap_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_;
		IntPtr id_set_Ljava_util_HashMap_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_;
		static Delegate GetSet_Ljava_util_HashMap_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_Handler ()
		{
			if (cb_set_Ljava_util_HashMap_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_ == null)
				cb_set_Ljava_util_HashMap_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_Set_Ljava_util_HashMap_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_);
			return cb_set_Ljava_util_HashMap_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_;
		}

		static IntPtr n_Set_Ljava_util_HashMap_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			ITrackingRunnables __this = global::Java.Lang.Object.GetObject<ITrackingRunnables> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The map handle belongs to the Java caller, and the dictionary wraps it without
			// taking ownership.
			global::System.Collections.Generic.IDictionary<string, string> p0 = Android.Runtime.JavaDictionary<string, string>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Miratra.Sdk.IArchiver p1 = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.IArchiver> (native_p1, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Miratra.Sdk.MiraTraAPI p2 = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.MiraTraAPI> (native_p2, JniHandleOwnership.DoNotTransfer)!;
			global::Java.Lang.IRunnable __ret = __this.Set (p0, p1, p2);
			return JNIEnv.ToLocalJniHandle (__ret);
		}

		public unsafe global::Java.Lang.IRunnable Set (global::System.Collections.Generic.IDictionary<string, string>? p0, global::Com.Miratra.Sdk.IArchiver? p1, global::Com.Miratra.Sdk.MiraTraAPI? p2)
		{
			if (id_set_Ljava_util_HashMap_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_ == IntPtr.Zero)
				id_set_Ljava_util_HashMap_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_ = JNIEnv.GetMethodID (class_ref, "set", "(Ljava/util/HashMap;Lcom/miratra/sdk/Archiver;Lcom/miratra/sdk/MiraTraAPI;)Ljava/lang/Runnable;");
			// The map handle created for the call must remain valid until CallObjectMethod returns
			// and is deleted afterwards.
			IntPtr native_p0 = Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (p0);
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			global::Java.Lang.IRunnable __ret = global::Java.Lang.Object.GetObject<global::Java.Lang.IRunnable> (JNIEnv.CallObjectMethod  (Handle, id_set_Ljava_util_HashMap_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_, __args), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		static Delegate? cb_setDistinct_Ljava_lang_String_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_;
		IntPtr id_setDistinct_Ljava_lang_String_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_;
		static Delegate GetSetDistinct_Ljava_lang_String_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_Handler ()
		{
			if (cb_setDistinct_Ljava_lang_String_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_ == null)
				cb_setDistinct_Ljava_lang_String_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_SetDistinct_Ljava_lang_String_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_);
			return cb_setDistinct_Ljava_lang_String_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_;
		}

		/// <summary>
		/// The two string parameters arrive in Java order, p0 then p1. Swapping them would silently
		/// exchange the values.
		/// </summary>
		static IntPtr n_SetDistinct_Ljava_lang_String_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2, IntPtr native_p3)
		{
			ITrackingRunnables __this = global::Java.Lang.Object.GetObject<ITrackingRunnables> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Miratra.Sdk.IArchiver p2 = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.IArchiver> (native_p2, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Miratra.Sdk.MiraTraAPI p3 = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.MiraTraAPI> (native_p3, JniHandleOwnership.DoNotTransfer)!;
			global::Java.Lang.IRunnable __ret = __this.SetDistinct (p0, p1, p2, p3);
			return JNIEnv.ToLocalJniHandle (__ret);
		}

		public unsafe global::Java.Lang.IRunnable SetDistinct (string? p0, string? p1, global::Com.Miratra.Sdk.IArchiver? p2, global::Com.Miratra.Sdk.MiraTraAPI? p3)
		{
			if (id_setDistinct_Ljava_lang_String_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_ == IntPtr.Zero)
				id_setDistinct_Ljava_lang_String_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_ = JNIEnv.GetMethodID (class_ref, "setDistinct", "(Ljava/lang/String;Ljava/lang/String;Lcom/miratra/sdk/Archiver;Lcom/miratra/sdk/MiraTraAPI;)Ljava/lang/Runnable;");
			// Two strings are created for the call and both are deleted after it. A missing delete
			// would leak one local reference per call.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			JValue* __args = stackalloc JValue [4];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (native_p1);
			__args [2] = new JValue (p2);
			__args [3] = new JValue (p3);
			// The result is wrapped before the argument strings are freed. A null runnable from
			// Java is returned as null.
			global::Java.Lang.IRunnable __ret = global::Java.Lang.Object.GetObject<global::Java.Lang.IRunnable> (JNIEnv.CallObjectMethod  (Handle, id_setDistinct_Ljava_lang_String_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_, __args), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
			return __ret;
		}

	}
}
