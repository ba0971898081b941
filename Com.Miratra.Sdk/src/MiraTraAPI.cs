/*
 * Exposes a Java SDK class and its nested enum to C# by forwarding each member through JNI to the
 * matching Java method or static field. The Java class reference, and each method or field ID, is
 * looked up on first use and then reused from a static field. Instances are never built directly:
 * the constructor is internal, so callers obtain one from a SharedAPI overload, which wraps the
 * Java object that the static Java method returns, and instance methods then call into that
 * object's Handle. Each call converts string and dictionary arguments into JNI local references,
 * packs all arguments into a stack-allocated JValue array, invokes the Java method, and deletes
 * the local references it created in a finally block. RecordCondition values obtained from the
 * enum's static properties are passed straight into the Record overloads.
 */
using Android.Runtime;
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Com.Miratra.Sdk {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.miratra.sdk']/class[@name='MiraTraAPI']"
	[global::Android.Runtime.Register ("com/miratra/sdk/MiraTraAPI", DoNotGenerateAcw=true)]
	public sealed class MiraTraAPI : global::Java.Lang.Object
	{
		/// <summary>
		/// Holds the JNI class reference once FindClass has resolved it; it starts as IntPtr.Zero,
		/// which class_ref treats as not yet looked up.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// FindClass takes java_class_handle by ref, so the first read resolves the Java class by
		/// its slash-separated name and stores it, and later reads reuse that stored reference;
		/// every ID lookup and static call below goes through this property.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/miratra/sdk/MiraTraAPI", ref java_class_handle);
			}
		}

		/// <summary>
		/// Tells the Java.Lang.Object base which Java class this wrapper corresponds to; it returns
		/// the same cached reference as class_ref.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// The managed counterpart of ThresholdClass; the base class pairs the two when it
		/// dispatches calls for this wrapper.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (MiraTraAPI); }
		}

		/// <summary>
		/// Wraps an existing Java object; transfer states what happens to javaReference, and with
		/// TransferLocalRef, as GetObject uses below, the wrapper takes over the local reference.
		/// Being internal, it is reached only through the binding runtime.
		/// </summary>
		internal MiraTraAPI (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Each bound method has its own cached ID field, because GetMethodID resolves by name and
		/// full JNI signature, so overloads of one Java name need separate IDs.
		/// </summary>
		static IntPtr id_alias_Ljava_lang_String_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='MiraTraAPI']/method[@name='alias' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("alias", "(Ljava/lang/String;Ljava/lang/String;)V", "")]
		public unsafe void Alias (string p0, string p1)
		{
			// The ID is resolved only while the field is still IntPtr.Zero; later calls skip the
			// lookup. The signature string must match the Java method exactly, here two String
			// parameters and a void return.
			if (id_alias_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_alias_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "alias", "(Ljava/lang/String;Ljava/lang/String;)V");
			// NewString creates a Java string as a JNI local reference; it stays valid until the
			// DeleteLocalRef in the finally block.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				// stackalloc puts the argument array on the stack, which is why the method is
				// unsafe; the pointer is valid only for this call, which is all CallVoidMethod
				// needs.
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (native_p1);
				// Handle is this wrapper's reference to the Java object, so the call runs on the
				// instance that SharedAPI returned.
				JNIEnv.CallVoidMethod (Handle, id_alias_Ljava_lang_String_Ljava_lang_String_, __args);
			} finally {
				// The references are deleted in finally so they are released even if the Java call
				// throws, keeping the thread's local reference table from filling when these
				// methods are called repeatedly without returning to Java.
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		static IntPtr id_autoRecordInstalls;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='MiraTraAPI']/method[@name='autoRecordInstalls' and count(parameter)=0]"
		[Register ("autoRecordInstalls", "()V", "")]
		public void AutoRecordInstalls ()
		{
			// Methods without parameters need no argument array and no local references, so they
			// consist only of the ID lookup and the call.
			if (id_autoRecordInstalls == IntPtr.Zero)
				id_autoRecordInstalls = JNIEnv.GetMethodID (class_ref, "autoRecordInstalls", "()V");
				// Despite its indentation, this call is not part of the if above: only the ID
				// assignment is guarded, and the call runs on every invocation.
				JNIEnv.CallVoidMethod (Handle, id_autoRecordInstalls);
		}

		static IntPtr id_autoSetAppProperties;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='MiraTraAPI']/method[@name='autoSetAppProperties' and count(parameter)=0]"
		[Register ("autoSetAppProperties", "()V", "")]
		public void AutoSetAppProperties ()
		{
			if (id_autoSetAppProperties == IntPtr.Zero)
				id_autoSetAppProperties = JNIEnv.GetMethodID (class_ref, "autoSetAppProperties", "()V");
				// As in AutoRecordInstalls, the call runs on every invocation; only the ID
				// assignment depends on the if.
				JNIEnv.CallVoidMethod (Handle, id_autoSetAppProperties);
		}

		static IntPtr id_autoSetHardwareProperties;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='MiraTraAPI']/method[@name='autoSetHardwareProperties' and count(parameter)=0]"
		[Register ("autoSetHardwareProperties", "()V", "")]
		public void AutoSetHardwareProperties ()
		{
			if (id_autoSetHardwareProperties == IntPtr.Zero)
				id_autoSetHardwareProperties = JNIEnv.GetMethodID (class_ref, "autoSetHardwareProperties", "()V");
				JNIEnv.CallVoidMethod (Handle, id_autoSetHardwareProperties);
		}

		/// <summary>
		/// Same shape as the other parameterless methods: cached ID, then a void call on this
		/// instance.
		/// </summary>
		static IntPtr id_clearIdentity;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='MiraTraAPI']/method[@name='clearIdentity' and count(parameter)=0]"
		[Register ("clearIdentity", "()V", "")]
		public void ClearIdentity ()
		{
			if (id_clearIdentity == IntPtr.Zero)
				id_clearIdentity = JNIEnv.GetMethodID (class_ref, "clearIdentity", "()V");
				JNIEnv.CallVoidMethod (Handle, id_clearIdentity);
		}

		static IntPtr id_identify_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='MiraTraAPI']/method[@name='identify' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("identify", "(Ljava/lang/String;)V", "")]
		public unsafe void Identify (string p0)
		{
			if (id_identify_Ljava_lang_String_ == IntPtr.Zero)
				id_identify_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "identify", "(Ljava/lang/String;)V");
			// One string argument means one local reference, released in the finally below.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				JNIEnv.CallVoidMethod (Handle, id_identify_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static IntPtr id_identity;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='MiraTraAPI']/method[@name='identity' and count(parameter)=0]"
		[Register ("identity", "()Ljava/lang/String;", "")]
		public string Identity ()
		{
			if (id_identity == IntPtr.Zero)
				id_identity = JNIEnv.GetMethodID (class_ref, "identity", "()Ljava/lang/String;");
			// GetString with TransferLocalRef turns the returned Java string into a managed string
			// and releases the local reference the call produced.
			return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_identity), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Record has four overloads; C# picks one by its arguments, and each maps to its own JNI
		/// signature, for example Record("x") uses (Ljava/lang/String;)V and Record("x", map) uses
		/// (Ljava/lang/String;Ljava/util/HashMap;)V.
		/// </summary>
		static IntPtr id_record_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='MiraTraAPI']/method[@name='record' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("record", "(Ljava/lang/String;)V", "")]
		public unsafe void Record (string p0)
		{
			if (id_record_Ljava_lang_String_ == IntPtr.Zero)
				id_record_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "record", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				JNIEnv.CallVoidMethod (Handle, id_record_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static IntPtr id_record_Ljava_lang_String_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='MiraTraAPI']/method[@name='record' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='com.miratra.sdk.MiraTraAPI.RecordCondition']]"
		[Register ("record", "(Ljava/lang/String;Lcom/miratra/sdk/MiraTraAPI$RecordCondition;)V", "")]
		public unsafe void Record (string p0, global::Com.Miratra.Sdk.MiraTraAPI.RecordCondition p1)
		{
			// The nested class in the signature is written with $, the JNI form of
			// MiraTraAPI.RecordCondition.
			if (id_record_Ljava_lang_String_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_ == IntPtr.Zero)
				id_record_Ljava_lang_String_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_ = JNIEnv.GetMethodID (class_ref, "record", "(Ljava/lang/String;Lcom/miratra/sdk/MiraTraAPI$RecordCondition;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				// A JValue built from a wrapped Java object uses that object's existing handle and
				// creates no new local reference, so the finally deletes only native_p0.
				__args [1] = new JValue (p1);
				JNIEnv.CallVoidMethod (Handle, id_record_Ljava_lang_String_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static IntPtr id_record_Ljava_lang_String_Ljava_util_HashMap_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='MiraTraAPI']/method[@name='record' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.util.HashMap&lt;java.lang.String, java.lang.String&gt;']]"
		[Register ("record", "(Ljava/lang/String;Ljava/util/HashMap;)V", "")]
		public unsafe void Record (string p0, global::System.Collections.Generic.IDictionary<string, string> p1)
		{
			if (id_record_Ljava_lang_String_Ljava_util_HashMap_ == IntPtr.Zero)
				id_record_Ljava_lang_String_Ljava_util_HashMap_ = JNIEnv.GetMethodID (class_ref, "record", "(Ljava/lang/String;Ljava/util/HashMap;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// JavaDictionary wraps java.util.HashMap, which is what lets the managed dictionary
			// match the HashMap parameter in the signature; ToLocalJniHandle returns a local
			// reference that this method must delete.
			IntPtr native_p1 = global::Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (p1);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (native_p1);
				JNIEnv.CallVoidMethod (Handle, id_record_Ljava_lang_String_Ljava_util_HashMap_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
				// Both the string and the map reference are released here; the
				// RecordCondition-free overload has nothing else to free.
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		static IntPtr id_record_Ljava_lang_String_Ljava_util_HashMap_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='MiraTraAPI']/method[@name='record' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.util.HashMap&lt;java.lang.String, java.lang.String&gt;'] and parameter[3][@type='com.miratra.sdk.MiraTraAPI.RecordCondition']]"
		[Register ("record", "(Ljava/lang/String;Ljava/util/HashMap;Lcom/miratra/sdk/MiraTraAPI$RecordCondition;)V", "")]
		public unsafe void Record (string p0, global::System.Collections.Generic.IDictionary<string, string> p1, global::Com.Miratra.Sdk.MiraTraAPI.RecordCondition p2)
		{
			if (id_record_Ljava_lang_String_Ljava_util_HashMap_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_ == IntPtr.Zero)
				id_record_Ljava_lang_String_Ljava_util_HashMap_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_ = JNIEnv.GetMethodID (class_ref, "record", "(Ljava/lang/String;Ljava/util/HashMap;Lcom/miratra/sdk/MiraTraAPI$RecordCondition;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = global::Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (p1);
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (native_p1);
				// p2 is passed through its existing handle like p1 in the two-argument
				// RecordCondition overload; only the string and map references are created here.
				__args [2] = new JValue (p2);
				JNIEnv.CallVoidMethod (Handle, id_record_Ljava_lang_String_Ljava_util_HashMap_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		/// <summary>
		/// Obsolete makes the compiler warn at each call site; the call itself is forwarded
		/// unchanged.
		/// </summary>
		static IntPtr id_recordEvent_Ljava_lang_String_Ljava_util_HashMap_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='MiraTraAPI']/method[@name='recordEvent' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.util.HashMap&lt;java.lang.String, java.lang.String&gt;']]"
		[Register ("recordEvent", "(Ljava/lang/String;Ljava/util/HashMap;)V", "")]
		[Obsolete ("deprecated")]
		public unsafe void RecordEvent (string p0, global::System.Collections.Generic.IDictionary<string, string> p1)
		{
			if (id_recordEvent_Ljava_lang_String_Ljava_util_HashMap_ == IntPtr.Zero)
				id_recordEvent_Ljava_lang_String_Ljava_util_HashMap_ = JNIEnv.GetMethodID (class_ref, "recordEvent", "(Ljava/lang/String;Ljava/util/HashMap;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = global::Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (p1);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (native_p1);
				JNIEnv.CallVoidMethod (Handle, id_recordEvent_Ljava_lang_String_Ljava_util_HashMap_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		/// <summary>
		/// Also marked Obsolete; it follows the single-string pattern of Record(string).
		/// </summary>
		static IntPtr id_recordOnce_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='MiraTraAPI']/method[@name='recordOnce' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("recordOnce", "(Ljava/lang/String;)V", "")]
		[Obsolete ("deprecated")]
		public unsafe void RecordOnce (string p0)
		{
			if (id_recordOnce_Ljava_lang_String_ == IntPtr.Zero)
				id_recordOnce_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "recordOnce", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				JNIEnv.CallVoidMethod (Handle, id_recordOnce_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static IntPtr id_sendRecords;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='MiraTraAPI']/method[@name='sendRecords' and count(parameter)=0]"
		[Register ("sendRecords", "()V", "")]
		protected void SendRecords ()
		{
			// Only the ID assignment is guarded by this if; the indented call below runs on every
			// invocation.
			if (id_sendRecords == IntPtr.Zero)
				id_sendRecords = JNIEnv.GetMethodID (class_ref, "sendRecords", "()V");
				JNIEnv.CallVoidMethod (Handle, id_sendRecords);
		}

		static IntPtr id_set_Ljava_util_HashMap_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='MiraTraAPI']/method[@name='set' and count(parameter)=1 and parameter[1][@type='java.util.HashMap&lt;java.lang.String, java.lang.String&gt;']]"
		[Register ("set", "(Ljava/util/HashMap;)V", "")]
		public unsafe void Set (global::System.Collections.Generic.IDictionary<string, string> p0)
		{
			if (id_set_Ljava_util_HashMap_ == IntPtr.Zero)
				id_set_Ljava_util_HashMap_ = JNIEnv.GetMethodID (class_ref, "set", "(Ljava/util/HashMap;)V");
			// The dictionary becomes a Java map local reference, deleted after the call.
			IntPtr native_p0 = global::Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				JNIEnv.CallVoidMethod (Handle, id_set_Ljava_util_HashMap_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Two strings, two local references, both released in finally, as in Alias.
		/// </summary>
		static IntPtr id_setDistinct_Ljava_lang_String_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='MiraTraAPI']/method[@name='setDistinct' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("setDistinct", "(Ljava/lang/String;Ljava/lang/String;)V", "")]
		public unsafe void SetDistinct (string p0, string p1)
		{
			if (id_setDistinct_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_setDistinct_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setDistinct", "(Ljava/lang/String;Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (native_p1);
				JNIEnv.CallVoidMethod (Handle, id_setDistinct_Ljava_lang_String_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		static IntPtr id_setProperties_Ljava_util_HashMap_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='MiraTraAPI']/method[@name='setProperties' and count(parameter)=1 and parameter[1][@type='java.util.HashMap&lt;java.lang.String, java.lang.String&gt;']]"
		[Register ("setProperties", "(Ljava/util/HashMap;)V", "")]
		[Obsolete ("deprecated")]
		public unsafe void SetProperties (global::System.Collections.Generic.IDictionary<string, string> p0)
		{
			// Same conversion and cleanup as Set; only the Java method name differs.
			if (id_setProperties_Ljava_util_HashMap_ == IntPtr.Zero)
				id_setProperties_Ljava_util_HashMap_ = JNIEnv.GetMethodID (class_ref, "setProperties", "(Ljava/util/HashMap;)V");
			IntPtr native_p0 = global::Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				JNIEnv.CallVoidMethod (Handle, id_setProperties_Ljava_util_HashMap_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// The static ID field is shared by all callers; it identifies the parameterless static
		/// sharedAPI method.
		/// </summary>
		static IntPtr id_sharedAPI;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='MiraTraAPI']/method[@name='sharedAPI' and count(parameter)=0]"
		[Register ("sharedAPI", "()Lcom/miratra/sdk/MiraTraAPI;", "")]
		public static global::Com.Miratra.Sdk.MiraTraAPI SharedAPI ()
		{
			if (id_sharedAPI == IntPtr.Zero)
				id_sharedAPI = JNIEnv.GetStaticMethodID (class_ref, "sharedAPI", "()Lcom/miratra/sdk/MiraTraAPI;");
			// Static methods are called on class_ref, not on an instance Handle. GetObject with
			// TransferLocalRef wraps the returned object, reusing a wrapper already registered for
			// it or creating one through the internal constructor, and takes over the local
			// reference; a null Java result yields null.
			return global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.MiraTraAPI> (JNIEnv.CallStaticObjectMethod  (class_ref, id_sharedAPI), JniHandleOwnership.TransferLocalRef);
		}

		static IntPtr id_sharedAPI_Ljava_lang_String_Landroid_content_Context_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='MiraTraAPI']/method[@name='sharedAPI' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='android.content.Context']]"
		[Register ("sharedAPI", "(Ljava/lang/String;Landroid/content/Context;)Lcom/miratra/sdk/MiraTraAPI;", "")]
		public static unsafe global::Com.Miratra.Sdk.MiraTraAPI SharedAPI (string p0, global::Android.Content.Context p1)
		{
			if (id_sharedAPI_Ljava_lang_String_Landroid_content_Context_ == IntPtr.Zero)
				id_sharedAPI_Ljava_lang_String_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "sharedAPI", "(Ljava/lang/String;Landroid/content/Context;)Lcom/miratra/sdk/MiraTraAPI;");
			// Only the string needs a new local reference; the Context is passed through its
			// existing handle.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (p1);
				// The result is stored before return so the finally deletes native_p0 only after
				// the Java call has completed and the result has been wrapped.
				global::Com.Miratra.Sdk.MiraTraAPI __ret = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.MiraTraAPI> (JNIEnv.CallStaticObjectMethod  (class_ref, id_sharedAPI_Ljava_lang_String_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static IntPtr id_sharedAPI_Ljava_lang_String_Landroid_content_Context_Z;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='MiraTraAPI']/method[@name='sharedAPI' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='android.content.Context'] and parameter[3][@type='boolean']]"
		[Register ("sharedAPI", "(Ljava/lang/String;Landroid/content/Context;Z)Lcom/miratra/sdk/MiraTraAPI;", "")]
		[Obsolete ("deprecated")]
		public static unsafe global::Com.Miratra.Sdk.MiraTraAPI SharedAPI (string p0, global::Android.Content.Context p1, bool p2)
		{
			if (id_sharedAPI_Ljava_lang_String_Landroid_content_Context_Z == IntPtr.Zero)
				id_sharedAPI_Ljava_lang_String_Landroid_content_Context_Z = JNIEnv.GetStaticMethodID (class_ref, "sharedAPI", "(Ljava/lang/String;Landroid/content/Context;Z)Lcom/miratra/sdk/MiraTraAPI;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (p1);
				// A bool becomes a JNI boolean, matching the Z in the signature.
				__args [2] = new JValue (p2);
				global::Com.Miratra.Sdk.MiraTraAPI __ret = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.MiraTraAPI> (JNIEnv.CallStaticObjectMethod  (class_ref, id_sharedAPI_Ljava_lang_String_Landroid_content_Context_Z, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}


		/// <summary>
		/// Field IDs are cached the same way as method IDs, and this one is shared by the getter
		/// and setter.
		/// </summary>
		static IntPtr sender_jfieldId;

		/// <summary>
		/// Binds the static Java field sender; each get and set goes to the Java field, so no
		/// managed copy is kept.
		/// </summary>
		[Register ("sender")]
		protected static global::Com.Miratra.Sdk.Sender Sender {
			get {
				// GetStaticFieldID needs the field's type descriptor, here the Sender class.
				if (sender_jfieldId == IntPtr.Zero)
					sender_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "sender", "Lcom/miratra/sdk/Sender;");
				// Each read fetches the current field value and wraps it; if the Java field holds
				// null the property returns null.
				return global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.Sender> (JNIEnv.GetStaticObjectField (class_ref, sender_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (sender_jfieldId == IntPtr.Zero)
					sender_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "sender", "Lcom/miratra/sdk/Sender;");
				// ToLocalJniHandle gives a local reference to the Java object behind value, to be
				// stored in the field.
				IntPtr local_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetStaticField (class_ref, sender_jfieldId, local_value);
				} finally {
					// Deleting the local reference after SetStaticField is enough, because the
					// Java field keeps its own reference to the object.
					JNIEnv.DeleteLocalRef (local_value);
				}
			}
		}

		static IntPtr id_verificationComplete_ZZLjava_lang_String_J;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='MiraTraAPI']/method[@name='verificationComplete' and count(parameter)=4 and parameter[1][@type='boolean'] and parameter[2][@type='boolean'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='long']]"
		[Register ("verificationComplete", "(ZZLjava/lang/String;J)V", "")]
		public unsafe void VerificationComplete (bool p0, bool p1, string p2, long p3)
		{
			if (id_verificationComplete_ZZLjava_lang_String_J == IntPtr.Zero)
				id_verificationComplete_ZZLjava_lang_String_J = JNIEnv.GetMethodID (class_ref, "verificationComplete", "(ZZLjava/lang/String;J)V");
			// Of the four arguments only the string is a reference type needing a local reference;
			// the two bools and the long go into the JValue array directly.
			IntPtr native_p2 = JNIEnv.NewString (p2);
			try {
				JValue* __args = stackalloc JValue [4];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				__args [2] = new JValue (native_p2);
				// The C# long maps to the 64-bit J in the signature, so no value range is lost.
				__args [3] = new JValue (p3);
				JNIEnv.CallVoidMethod (Handle, id_verificationComplete_ZZLjava_lang_String_J, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p2);
			}
		}

		/// <summary>
		/// Binding for the Java enum nested inside MiraTraAPI. The $ in the class name is how
		/// JNI names a nested class.
		/// </summary>
		[global::Android.Runtime.Register ("com/miratra/sdk/MiraTraAPI$RecordCondition", DoNotGenerateAcw=true)]
		public sealed class RecordCondition : global::Java.Lang.Enum
		{
			/// <summary>
			/// new hides the outer class's class_ref and java_class_handle, so that this type
			/// caches the enum's class and not MiraTraAPI's.
			/// </summary>
			internal new static IntPtr java_class_handle;
			/// <summary>
			/// Resolves the enum's own nested-class name, so its static fields and methods are
			/// looked up on the enum and not on MiraTraAPI.
			/// </summary>
			internal new static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/miratra/sdk/MiraTraAPI$RecordCondition", ref java_class_handle);
				}
			}

			/// <summary>
			/// Reports the enum's class to the Java.Lang.Enum base, the same way MiraTraAPI reports
			/// its own.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (RecordCondition); }
			}

			/// <summary>
			/// Each enum constant has its own cached field ID, resolved on the first read of its
			/// property.
			/// </summary>
			static IntPtr RECORD_ALWAYS_jfieldId;

			[Register ("RECORD_ALWAYS")]
			public static global::Com.Miratra.Sdk.MiraTraAPI.RecordCondition RecordAlways {
				get {
					if (RECORD_ALWAYS_jfieldId == IntPtr.Zero)
						RECORD_ALWAYS_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "RECORD_ALWAYS", "Lcom/miratra/sdk/MiraTraAPI$RecordCondition;");
					// The static field is read on every access and wrapped through GetObject,
					// which takes over the local reference.
					return global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.MiraTraAPI.RecordCondition> (JNIEnv.GetStaticObjectField (class_ref, RECORD_ALWAYS_jfieldId), JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr RECORD_ONCE_PER_IDENTITY_jfieldId;

			[Register ("RECORD_ONCE_PER_IDENTITY")]
			public static global::Com.Miratra.Sdk.MiraTraAPI.RecordCondition RecordOncePerIdentity {
				get {
					if (RECORD_ONCE_PER_IDENTITY_jfieldId == IntPtr.Zero)
						RECORD_ONCE_PER_IDENTITY_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "RECORD_ONCE_PER_IDENTITY", "Lcom/miratra/sdk/MiraTraAPI$RecordCondition;");
					// Same pattern as RecordAlways, for a different constant name.
					return global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.MiraTraAPI.RecordCondition> (JNIEnv.GetStaticObjectField (class_ref, RECORD_ONCE_PER_IDENTITY_jfieldId), JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr RECORD_ONCE_PER_INSTALL_jfieldId;

			[Register ("RECORD_ONCE_PER_INSTALL")]
			public static global::Com.Miratra.Sdk.MiraTraAPI.RecordCondition RecordOncePerInstall {
				get {
					if (RECORD_ONCE_PER_INSTALL_jfieldId == IntPtr.Zero)
						RECORD_ONCE_PER_INSTALL_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "RECORD_ONCE_PER_INSTALL", "Lcom/miratra/sdk/MiraTraAPI$RecordCondition;");
					// Same pattern as RecordAlways, for a different constant name.
					return global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.MiraTraAPI.RecordCondition> (JNIEnv.GetStaticObjectField (class_ref, RECORD_ONCE_PER_INSTALL_jfieldId), JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Internal, like the outer constructor: enum wrappers are made only by GetObject when
			/// a constant or a ValueOf or Values result is wrapped.
			/// </summary>
			internal RecordCondition (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			static IntPtr id_valueOf_Ljava_lang_String_;
			// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='MiraTraAPI.RecordCondition']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("valueOf", "(Ljava/lang/String;)Lcom/miratra/sdk/MiraTraAPI$RecordCondition;", "")]
			public static unsafe global::Com.Miratra.Sdk.MiraTraAPI.RecordCondition ValueOf (string p0)
			{
				// valueOf is static, so it is resolved with GetStaticMethodID and called on
				// class_ref.
				if (id_valueOf_Ljava_lang_String_ == IntPtr.Zero)
					id_valueOf_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "valueOf", "(Ljava/lang/String;)Lcom/miratra/sdk/MiraTraAPI$RecordCondition;");
				IntPtr native_p0 = JNIEnv.NewString (p0);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_p0);
					// Java's enum valueOf requires an exact constant name:
					// ValueOf("RECORD_ALWAYS") gives the same constant as RecordAlways, while an
					// unknown name makes the Java method throw IllegalArgumentException, surfaced
					// here as a managed exception.
					global::Com.Miratra.Sdk.MiraTraAPI.RecordCondition __ret = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.MiraTraAPI.RecordCondition> (JNIEnv.CallStaticObjectMethod  (class_ref, id_valueOf_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
					return __ret;
				} finally {
					// The name string is released even when valueOf throws.
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}

			static IntPtr id_values;
			// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='MiraTraAPI.RecordCondition']/method[@name='values' and count(parameter)=0]"
			[Register ("values", "()[Lcom/miratra/sdk/MiraTraAPI$RecordCondition;", "")]
			public static global::Com.Miratra.Sdk.MiraTraAPI.RecordCondition[] Values ()
			{
				if (id_values == IntPtr.Zero)
					id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/miratra/sdk/MiraTraAPI$RecordCondition;");
				// GetArray converts the returned Java array into a managed array of
				// RecordCondition wrappers and releases the local reference; the cast is needed
				// because GetArray returns a plain Array. Java's values() lists constants in
				// declaration order.
				return (global::Com.Miratra.Sdk.MiraTraAPI.RecordCondition[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::Com.Miratra.Sdk.MiraTraAPI.RecordCondition));
			}
		}
	}
}
