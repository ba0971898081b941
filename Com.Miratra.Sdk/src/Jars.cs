/*
 * Exposes a Java class to .NET through JNI, so managed code can read its settings, store values
 * and events, and manage its queue through ordinary C# members. Each Java method gets a managed
 * wrapper that looks up and caches a method ID on first use, marshals arguments into a
 * stack-allocated JValue array, and calls Java. The wrapper calls virtually or non-virtually
 * depending on whether the object is exactly this type or a managed subclass. Alongside each
 * wrapper is a lazily built delegate and an n_ callback, which let Java code reach a managed
 * subclass's override. Static caches hold the class handle, method IDs and delegates, and two
 * static factories return wrapped instances.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.IO;
using Com.Miratra.Sdk;

namespace Com.Miratra.Sdk
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.miratra.sdk']/class[@name='ArchiverImpl']"
	[global::Android.Runtime.Register("com/miratra/sdk/ArchiverImpl", DoNotGenerateAcw=true)]
	public class ArchiverImpl : global::Java.Lang.Object, global::Com.Miratra.Sdk.IArchiver {
		/// <summary>
		/// Holds the Java class reference once class_ref has resolved it; "new" hides the inherited
		/// field of the same name, so this binding keeps its own handle instead of sharing the base
		/// class's.
		/// </summary>
		internal static new IntPtr java_class_handle;
		/// <summary>
		/// FindClass with "ref java_class_handle" resolves the class by its JNI name on first
		/// access and hands back the cached handle afterwards; every method ID lookup and both
		/// static factories go through this property, so the Java class must be loadable before any
		/// member is used.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/miratra/sdk/ArchiverImpl", ref java_class_handle);
			}
		}

		/// <summary>
		/// Gives the class that non-virtual calls target; returning this class's reference means a
		/// managed subclass reaches the ArchiverImpl body in Java rather than its own override.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Each wrapper compares GetType() against this value: equal means the object is exactly
		/// this binding and a plain virtual JNI call is enough, while a managed subclass makes them
		/// differ and selects the non-virtual branch.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (ArchiverImpl); }
		}

		/// <summary>
		/// Used by the runtime to wrap a Java object that already exists, as GetObject does in
		/// SharedArchiver; transfer tells the base class whether the new wrapper takes over the
		/// passed reference or leaves it with the caller.
		/// </summary>
		protected ArchiverImpl (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Caches the delegate built by the handler getter below; building it once means the same
		/// delegate is returned on every request and stays referenced by this static field for as
		/// long as native code may call it.
		/// </summary>
		static Delegate cb_getAppVersion;
#pragma warning disable 0169
		static Delegate GetGetAppVersionHandler ()
		{
			// First request builds the delegate; JNINativeWrapper.CreateDelegate wraps
			// n_GetAppVersion so it can be handed to native code with the Func signature (env,
			// this) returning a string handle.
			if (cb_getAppVersion == null)
				cb_getAppVersion = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetAppVersion);
			return cb_getAppVersion;
		}

		/// <summary>
		/// Java enters here when a subclass's Java method is invoked. The managed object is found
		/// for native__this without taking over Java's reference, the virtual AppVersion is read so
		/// an override supplies the value, and the result becomes a new Java string handed back to
		/// the caller.
		/// </summary>
		static IntPtr n_GetAppVersion (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Miratra.Sdk.ArchiverImpl __this = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.ArchiverImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.AppVersion);
		}
#pragma warning restore 0169

		/// <summary>
		/// Caches the JNI method ID; IntPtr.Zero means it has not been looked up yet, and after the
		/// first lookup every virtual call reuses it.
		/// </summary>
		static IntPtr id_getAppVersion;
		public virtual unsafe string AppVersion {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='ArchiverImpl']/method[@name='getAppVersion' and count(parameter)=0]"
			[Register ("getAppVersion", "()Ljava/lang/String;", "GetGetAppVersionHandler")]
			get {
				// The signature "()Ljava/lang/String;" means no parameters and a java.lang.String
				// result; name and signature must both match the Java method exactly, or
				// GetMethodID finds nothing.
				if (id_getAppVersion == IntPtr.Zero)
					id_getAppVersion = JNIEnv.GetMethodID (class_ref, "getAppVersion", "()Ljava/lang/String;");

				// For an exact ArchiverImpl a virtual call is used. For a subclass a virtual call
				// would land in the Java override, which forwards into the managed override, which
				// calls here again, looping; the non-virtual call runs the ArchiverImpl body
				// instead, and this branch looks its method ID up against ThresholdClass on each
				// call. TransferLocalRef lets GetString release the returned local reference once
				// the text is copied.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getAppVersion), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getAppVersion", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for the BaseUrl callback, filled on first request by the getter below,
		/// following the same pattern as the AppVersion callback.
		/// </summary>
		static Delegate cb_getBaseUrl;
#pragma warning disable 0169
		/// <summary>
		/// Looked up by name through the Register attribute on BaseUrl when a managed subclass's
		/// native methods are registered.
		/// </summary>
		static Delegate GetGetBaseUrlHandler ()
		{
			if (cb_getBaseUrl == null)
				cb_getBaseUrl = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetBaseUrl);
			return cb_getBaseUrl;
		}

		/// <summary>
		/// Reads the virtual BaseUrl on the managed object behind native__this, so an override can
		/// answer, and returns the value to Java as a new string handle.
		/// </summary>
		static IntPtr n_GetBaseUrl (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Miratra.Sdk.ArchiverImpl __this = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.ArchiverImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.BaseUrl);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for getBaseUrl, zero until the first call looks it up.
		/// </summary>
		static IntPtr id_getBaseUrl;
		public virtual unsafe string BaseUrl {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='ArchiverImpl']/method[@name='getBaseUrl' and count(parameter)=0]"
			[Register ("getBaseUrl", "()Ljava/lang/String;", "GetGetBaseUrlHandler")]
			get {
				// The same string-returning, parameterless signature as getAppVersion; only the
				// method name differs.
				if (id_getBaseUrl == IntPtr.Zero)
					id_getBaseUrl = JNIEnv.GetMethodID (class_ref, "getBaseUrl", "()Ljava/lang/String;");

				// Chooses a virtual or non-virtual call exactly as AppVersion does; the returned
				// local string reference is released by GetString through TransferLocalRef.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getBaseUrl), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getBaseUrl", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for the DoSend callback; the Func here returns bool, because a Java
		/// boolean crosses JNI as a plain value and needs no string or reference conversion.
		/// </summary>
		static Delegate cb_getDoSend;
#pragma warning disable 0169
		/// <summary>
		/// Reached by name through the Register attribute on DoSend.
		/// </summary>
		static Delegate GetGetDoSendHandler ()
		{
			if (cb_getDoSend == null)
				cb_getDoSend = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_GetDoSend);
			return cb_getDoSend;
		}

		/// <summary>
		/// Returns the managed DoSend value straight to Java; there is no reference to create or
		/// free for a boolean result.
		/// </summary>
		static bool n_GetDoSend (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Miratra.Sdk.ArchiverImpl __this = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.ArchiverImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.DoSend;
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for getDoSend.
		/// </summary>
		static IntPtr id_getDoSend;
		public virtual unsafe bool DoSend {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='ArchiverImpl']/method[@name='getDoSend' and count(parameter)=0]"
			[Register ("getDoSend", "()Z", "GetGetDoSendHandler")]
			get {
				// "()Z" means no parameters and a Java boolean result.
				if (id_getDoSend == IntPtr.Zero)
					id_getDoSend = JNIEnv.GetMethodID (class_ref, "getDoSend", "()Z");

				// CallBooleanMethod returns the value directly, so unlike the string getters there
				// is no local reference to release; a subclass again goes through the non-virtual
				// call to avoid re-entering its own override.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod  (Handle, id_getDoSend);
				else
					return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getDoSend", "()Z"));
			}
		}

		/// <summary>
		/// Delegate cache for the DoTrack callback, with the same boolean shape as DoSend.
		/// </summary>
		static Delegate cb_getDoTrack;
#pragma warning disable 0169
		/// <summary>
		/// Reached by name through the Register attribute on DoTrack.
		/// </summary>
		static Delegate GetGetDoTrackHandler ()
		{
			if (cb_getDoTrack == null)
				cb_getDoTrack = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_GetDoTrack);
			return cb_getDoTrack;
		}

		/// <summary>
		/// Forwards Java's call to the managed DoTrack property, so a subclass override decides the
		/// value Java sees.
		/// </summary>
		static bool n_GetDoTrack (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Miratra.Sdk.ArchiverImpl __this = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.ArchiverImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.DoTrack;
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for getDoTrack.
		/// </summary>
		static IntPtr id_getDoTrack;
		public virtual unsafe bool DoTrack {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='ArchiverImpl']/method[@name='getDoTrack' and count(parameter)=0]"
			[Register ("getDoTrack", "()Z", "GetGetDoTrackHandler")]
			get {
				// Looks up getDoTrack with the boolean signature "()Z" on first use only.
				if (id_getDoTrack == IntPtr.Zero)
					id_getDoTrack = JNIEnv.GetMethodID (class_ref, "getDoTrack", "()Z");

				// Same virtual or non-virtual choice as the other boolean getters.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod  (Handle, id_getDoTrack);
				else
					return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getDoTrack", "()Z"));
			}
		}

		/// <summary>
		/// Delegate cache for the HasGenericIdentity callback.
		/// </summary>
		static Delegate cb_hasGenericIdentity;
#pragma warning disable 0169
		/// <summary>
		/// Reached through the Register attribute on HasGenericIdentity; the Java method has no
		/// "get" prefix, but the binding still exposes it as a property.
		/// </summary>
		static Delegate GetHasGenericIdentityHandler ()
		{
			if (cb_hasGenericIdentity == null)
				cb_hasGenericIdentity = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_HasGenericIdentity);
			return cb_hasGenericIdentity;
		}

		/// <summary>
		/// Returns the managed HasGenericIdentity value to Java as a plain boolean.
		/// </summary>
		static bool n_HasGenericIdentity (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Miratra.Sdk.ArchiverImpl __this = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.ArchiverImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.HasGenericIdentity;
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for hasGenericIdentity.
		/// </summary>
		static IntPtr id_hasGenericIdentity;
		public virtual unsafe bool HasGenericIdentity {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='ArchiverImpl']/method[@name='hasGenericIdentity' and count(parameter)=0]"
			[Register ("hasGenericIdentity", "()Z", "GetHasGenericIdentityHandler")]
			get {
				// The lookup name must be the Java name "hasGenericIdentity", not the managed
				// property name.
				if (id_hasGenericIdentity == IntPtr.Zero)
					id_hasGenericIdentity = JNIEnv.GetMethodID (class_ref, "hasGenericIdentity", "()Z");

				// A subclass is routed to the Java body through CallNonvirtualBooleanMethod; an
				// exact instance uses the cached ID.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod  (Handle, id_hasGenericIdentity);
				else
					return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "hasGenericIdentity", "()Z"));
			}
		}

		/// <summary>
		/// Delegate cache for the Identity callback, typed as a string-returning handler.
		/// </summary>
		static Delegate cb_getIdentity;
#pragma warning disable 0169
		/// <summary>
		/// Reached by name through the Register attribute on Identity.
		/// </summary>
		static Delegate GetGetIdentityHandler ()
		{
			if (cb_getIdentity == null)
				cb_getIdentity = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetIdentity);
			return cb_getIdentity;
		}

		/// <summary>
		/// Converts the managed Identity value into a new Java string for the Java caller, which
		/// then owns that reference.
		/// </summary>
		static IntPtr n_GetIdentity (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Miratra.Sdk.ArchiverImpl __this = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.ArchiverImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Identity);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for getIdentity.
		/// </summary>
		static IntPtr id_getIdentity;
		public virtual unsafe string Identity {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='ArchiverImpl']/method[@name='getIdentity' and count(parameter)=0]"
			[Register ("getIdentity", "()Ljava/lang/String;", "GetGetIdentityHandler")]
			get {
				// Looks up getIdentity once, with no parameters and a String result.
				if (id_getIdentity == IntPtr.Zero)
					id_getIdentity = JNIEnv.GetMethodID (class_ref, "getIdentity", "()Ljava/lang/String;");

				// Same string-returning dispatch as AppVersion; GetString copies the Java text
				// into a managed string and frees the local reference.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getIdentity), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getIdentity", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for the InstallUuid callback.
		/// </summary>
		static Delegate cb_getInstallUuid;
#pragma warning disable 0169
		/// <summary>
		/// Reached by name through the Register attribute on InstallUuid.
		/// </summary>
		static Delegate GetGetInstallUuidHandler ()
		{
			if (cb_getInstallUuid == null)
				cb_getInstallUuid = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetInstallUuid);
			return cb_getInstallUuid;
		}

		/// <summary>
		/// Hands the managed InstallUuid string back to Java as a new string handle.
		/// </summary>
		static IntPtr n_GetInstallUuid (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Miratra.Sdk.ArchiverImpl __this = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.ArchiverImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.InstallUuid);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for getInstallUuid.
		/// </summary>
		static IntPtr id_getInstallUuid;
		public virtual unsafe string InstallUuid {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='ArchiverImpl']/method[@name='getInstallUuid' and count(parameter)=0]"
			[Register ("getInstallUuid", "()Ljava/lang/String;", "GetGetInstallUuidHandler")]
			get {
				// On first use, resolves getInstallUuid with the signature "()Ljava/lang/String;".
				if (id_getInstallUuid == IntPtr.Zero)
					id_getInstallUuid = JNIEnv.GetMethodID (class_ref, "getInstallUuid", "()Ljava/lang/String;");

				// Exact instances call virtually; subclasses call the ArchiverImpl body
				// non-virtually; in both cases the result's local reference goes to GetString.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getInstallUuid), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getInstallUuid", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for the QueueCount callback; the handler returns int, matching Java's
		/// 32-bit int.
		/// </summary>
		static Delegate cb_getQueueCount;
#pragma warning disable 0169
		/// <summary>
		/// Reached by name through the Register attribute on QueueCount.
		/// </summary>
		static Delegate GetGetQueueCountHandler ()
		{
			if (cb_getQueueCount == null)
				cb_getQueueCount = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetQueueCount);
			return cb_getQueueCount;
		}

		/// <summary>
		/// Returns the managed QueueCount value to Java unchanged.
		/// </summary>
		static int n_GetQueueCount (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Miratra.Sdk.ArchiverImpl __this = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.ArchiverImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.QueueCount;
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for getQueueCount.
		/// </summary>
		static IntPtr id_getQueueCount;
		public virtual unsafe int QueueCount {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='ArchiverImpl']/method[@name='getQueueCount' and count(parameter)=0]"
			[Register ("getQueueCount", "()I", "GetGetQueueCountHandler")]
			get {
				// "()I" means no parameters and a Java int result.
				if (id_getQueueCount == IntPtr.Zero)
					id_getQueueCount = JNIEnv.GetMethodID (class_ref, "getQueueCount", "()I");

				// CallIntMethod returns the number directly, so no reference needs releasing.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getQueueCount);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getQueueCount", "()I"));
			}
		}

		/// <summary>
		/// Delegate cache for the VerificationExpDate callback; the handler returns long, matching
		/// Java's 64-bit long.
		/// </summary>
		static Delegate cb_getVerificationExpDate;
#pragma warning disable 0169
		/// <summary>
		/// Reached by name through the Register attribute on VerificationExpDate.
		/// </summary>
		static Delegate GetGetVerificationExpDateHandler ()
		{
			if (cb_getVerificationExpDate == null)
				cb_getVerificationExpDate = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long>) n_GetVerificationExpDate);
			return cb_getVerificationExpDate;
		}

		/// <summary>
		/// Returns the managed VerificationExpDate value to Java unchanged as a 64-bit value.
		/// </summary>
		static long n_GetVerificationExpDate (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Miratra.Sdk.ArchiverImpl __this = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.ArchiverImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.VerificationExpDate;
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for getVerificationExpDate.
		/// </summary>
		static IntPtr id_getVerificationExpDate;
		public virtual unsafe long VerificationExpDate {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='ArchiverImpl']/method[@name='getVerificationExpDate' and count(parameter)=0]"
			[Register ("getVerificationExpDate", "()J", "GetGetVerificationExpDateHandler")]
			get {
				// "()J" means no parameters and a Java long result; J is the JNI code for long.
				if (id_getVerificationExpDate == IntPtr.Zero)
					id_getVerificationExpDate = JNIEnv.GetMethodID (class_ref, "getVerificationExpDate", "()J");

				// CallLongMethod or its non-virtual form, chosen by the same type check as every
				// other wrapper.
				if (GetType () == ThresholdType)
					return JNIEnv.CallLongMethod  (Handle, id_getVerificationExpDate);
				else
					return JNIEnv.CallNonvirtualLongMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getVerificationExpDate", "()J"));
			}
		}

		/// <summary>
		/// Delegate cache for the two-string archiveAlias callback; the Action takes env, this and
		/// two string handles and returns nothing.
		/// </summary>
		static Delegate cb_archiveAlias_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Reached by name through the Register attribute on ArchiveAlias.
		/// </summary>
		static Delegate GetArchiveAlias_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_archiveAlias_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_archiveAlias_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_ArchiveAlias_Ljava_lang_String_Ljava_lang_String_);
			return cb_archiveAlias_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Java enters here with two string references that belong to the caller's JNI frame.
		/// </summary>
		static void n_ArchiveAlias_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Miratra.Sdk.ArchiverImpl __this = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.ArchiverImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// DoNotTransfer copies each Java string into a managed string without freeing the
			// caller's references.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			// Calls the virtual method, so a subclass override receives the converted arguments.
			__this.ArchiveAlias (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for archiveAlias.
		/// </summary>
		static IntPtr id_archiveAlias_Ljava_lang_String_Ljava_lang_String_;
		[Register ("archiveAlias", "(Ljava/lang/String;Ljava/lang/String;)V", "GetArchiveAlias_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual unsafe void ArchiveAlias (string p0, string p1)
		{
			// "(Ljava/lang/String;Ljava/lang/String;)V" means two String parameters and a void
			// result.
			if (id_archiveAlias_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_archiveAlias_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "archiveAlias", "(Ljava/lang/String;Ljava/lang/String;)V");
			// Each NewString creates a local reference that this method owns; both are released in
			// the finally block.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			// The try/finally makes sure both local references are deleted whether the Java call
			// returns normally or throws, so repeated calls do not pile up references in the
			// current JNI frame.
			try {
				// Stack space for the argument array lasts only for this call; the slot order has
				// to match the Java parameter order.
				JValue* __args = stackalloc JValue [2];
				// Slot 0 carries p0 as the first String and slot 1 carries p1 as the second.
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (native_p1);
				// Exact instances use the cached ID; subclasses look up the method against
				// ThresholdClass and call it non-virtually, passing the same argument array.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_archiveAlias_Ljava_lang_String_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "archiveAlias", "(Ljava/lang/String;Ljava/lang/String;)V"), __args);
			} finally {
				// Releases the local references made by NewString; the Java side has finished
				// using them once the call returns.
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		/// <summary>
		/// Delegate cache for the single-string archiveAppVersion callback.
		/// </summary>
		static Delegate cb_archiveAppVersion_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Reached by name through the Register attribute on ArchiveAppVersion.
		/// </summary>
		static Delegate GetArchiveAppVersion_Ljava_lang_String_Handler ()
		{
			if (cb_archiveAppVersion_Ljava_lang_String_ == null)
				cb_archiveAppVersion_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_ArchiveAppVersion_Ljava_lang_String_);
			return cb_archiveAppVersion_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the Java string argument without taking ownership and forwards it to the
		/// virtual ArchiveAppVersion.
		/// </summary>
		static void n_ArchiveAppVersion_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Miratra.Sdk.ArchiverImpl __this = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.ArchiverImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ArchiveAppVersion (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for archiveAppVersion.
		/// </summary>
		static IntPtr id_archiveAppVersion_Ljava_lang_String_;
		[Register ("archiveAppVersion", "(Ljava/lang/String;)V", "GetArchiveAppVersion_Ljava_lang_String_Handler")]
		public virtual unsafe void ArchiveAppVersion (string p0)
		{
			// "(Ljava/lang/String;)V" means one String parameter and no result.
			if (id_archiveAppVersion_Ljava_lang_String_ == IntPtr.Zero)
				id_archiveAppVersion_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "archiveAppVersion", "(Ljava/lang/String;)V");
			// The local string reference is owned here and released in finally.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				// A one-slot argument array holds the string handle.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// Same virtual or non-virtual dispatch as the other setters.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_archiveAppVersion_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "archiveAppVersion", "(Ljava/lang/String;)V"), __args);
			} finally {
				// Deletes the argument's local reference after the call, including when the call
				// throws.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Delegate cache for the archiveBaseUrl callback.
		/// </summary>
		static Delegate cb_archiveBaseUrl_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Reached by name through the Register attribute on ArchiveBaseUrl.
		/// </summary>
		static Delegate GetArchiveBaseUrl_Ljava_lang_String_Handler ()
		{
			if (cb_archiveBaseUrl_Ljava_lang_String_ == null)
				cb_archiveBaseUrl_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_ArchiveBaseUrl_Ljava_lang_String_);
			return cb_archiveBaseUrl_Ljava_lang_String_;
		}

		/// <summary>
		/// Forwards the Java string, copied without ownership transfer, to the virtual
		/// ArchiveBaseUrl.
		/// </summary>
		static void n_ArchiveBaseUrl_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Miratra.Sdk.ArchiverImpl __this = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.ArchiverImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ArchiveBaseUrl (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for archiveBaseUrl.
		/// </summary>
		static IntPtr id_archiveBaseUrl_Ljava_lang_String_;
		[Register ("archiveBaseUrl", "(Ljava/lang/String;)V", "GetArchiveBaseUrl_Ljava_lang_String_Handler")]
		public virtual unsafe void ArchiveBaseUrl (string p0)
		{
			// Looks up archiveBaseUrl once, with a single String parameter.
			if (id_archiveBaseUrl_Ljava_lang_String_ == IntPtr.Zero)
				id_archiveBaseUrl_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "archiveBaseUrl", "(Ljava/lang/String;)V");
			// The new local reference for p0 is released in the finally block below.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// Passes the one-element argument array to whichever call the type check selects.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_archiveBaseUrl_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "archiveBaseUrl", "(Ljava/lang/String;)V"), __args);
			} finally {
				// Releases p0's local reference.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Delegate cache for the two-string archiveDistinctProperty callback.
		/// </summary>
		static Delegate cb_archiveDistinctProperty_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Reached by name through the Register attribute on ArchiveDistinctProperty.
		/// </summary>
		static Delegate GetArchiveDistinctProperty_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_archiveDistinctProperty_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_archiveDistinctProperty_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_ArchiveDistinctProperty_Ljava_lang_String_Ljava_lang_String_);
			return cb_archiveDistinctProperty_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Receives two Java string handles from the caller's frame.
		/// </summary>
		static void n_ArchiveDistinctProperty_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Miratra.Sdk.ArchiverImpl __this = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.ArchiverImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Both strings are copied with DoNotTransfer, leaving the caller's references
			// untouched.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			// The virtual call lets a subclass override handle the pair.
			__this.ArchiveDistinctProperty (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for archiveDistinctProperty.
		/// </summary>
		static IntPtr id_archiveDistinctProperty_Ljava_lang_String_Ljava_lang_String_;
		[Register ("archiveDistinctProperty", "(Ljava/lang/String;Ljava/lang/String;)V", "GetArchiveDistinctProperty_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual unsafe void ArchiveDistinctProperty (string p0, string p1)
		{
			// Two String parameters and a void result, the same shape as archiveAlias.
			if (id_archiveDistinctProperty_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_archiveDistinctProperty_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "archiveDistinctProperty", "(Ljava/lang/String;Ljava/lang/String;)V");
			// Two local references are created here and both are freed in finally.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				// Slots 0 and 1 hold p0 and p1 in Java parameter order.
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (native_p1);
				// Chooses the virtual or non-virtual call using the same type check as
				// ArchiveAlias.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_archiveDistinctProperty_Ljava_lang_String_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "archiveDistinctProperty", "(Ljava/lang/String;Ljava/lang/String;)V"), __args);
			} finally {
				// Deletes both argument references once the call has finished.
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		/// <summary>
		/// Delegate cache for the boolean archiveDoSend callback.
		/// </summary>
		static Delegate cb_archiveDoSend_Z;
#pragma warning disable 0169
		/// <summary>
		/// Reached by name through the Register attribute on ArchiveDoSend.
		/// </summary>
		static Delegate GetArchiveDoSend_ZHandler ()
		{
			if (cb_archiveDoSend_Z == null)
				cb_archiveDoSend_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_ArchiveDoSend_Z);
			return cb_archiveDoSend_Z;
		}

		/// <summary>
		/// The boolean arrives as a plain value, so no conversion happens before forwarding to the
		/// virtual ArchiveDoSend.
		/// </summary>
		static void n_ArchiveDoSend_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Miratra.Sdk.ArchiverImpl __this = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.ArchiverImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ArchiveDoSend (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for archiveDoSend.
		/// </summary>
		static IntPtr id_archiveDoSend_Z;
		[Register ("archiveDoSend", "(Z)V", "GetArchiveDoSend_ZHandler")]
		public virtual unsafe void ArchiveDoSend (bool p0)
		{
			// "(Z)V" means one boolean parameter and no result.
			if (id_archiveDoSend_Z == IntPtr.Zero)
				id_archiveDoSend_Z = JNIEnv.GetMethodID (class_ref, "archiveDoSend", "(Z)V");
			// A bool is stored by value in the JValue, so no reference is created and no
			// try/finally is needed.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// Same virtual or non-virtual dispatch as the other wrappers.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_archiveDoSend_Z, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "archiveDoSend", "(Z)V"), __args);
		}

		/// <summary>
		/// Delegate cache for the boolean archiveDoTrack callback.
		/// </summary>
		static Delegate cb_archiveDoTrack_Z;
#pragma warning disable 0169
		/// <summary>
		/// Reached by name through the Register attribute on ArchiveDoTrack.
		/// </summary>
		static Delegate GetArchiveDoTrack_ZHandler ()
		{
			if (cb_archiveDoTrack_Z == null)
				cb_archiveDoTrack_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_ArchiveDoTrack_Z);
			return cb_archiveDoTrack_Z;
		}

		/// <summary>
		/// Forwards the boolean straight to the virtual ArchiveDoTrack.
		/// </summary>
		static void n_ArchiveDoTrack_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Miratra.Sdk.ArchiverImpl __this = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.ArchiverImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ArchiveDoTrack (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for archiveDoTrack.
		/// </summary>
		static IntPtr id_archiveDoTrack_Z;
		[Register ("archiveDoTrack", "(Z)V", "GetArchiveDoTrack_ZHandler")]
		public virtual unsafe void ArchiveDoTrack (bool p0)
		{
			// Looks up archiveDoTrack with the "(Z)V" signature on first use.
			if (id_archiveDoTrack_Z == IntPtr.Zero)
				id_archiveDoTrack_Z = JNIEnv.GetMethodID (class_ref, "archiveDoTrack", "(Z)V");
			// The value-type argument needs no cleanup afterwards.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// Subclasses go through the non-virtual call so that their own override is not
			// re-entered.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_archiveDoTrack_Z, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "archiveDoTrack", "(Z)V"), __args);
		}

		/// <summary>
		/// Delegate cache for the three-argument archiveEvent callback, whose handler takes a
		/// string, a map and a RecordCondition, each as a handle.
		/// </summary>
		static Delegate cb_archiveEvent_Ljava_lang_String_Ljava_util_HashMap_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_;
#pragma warning disable 0169
		/// <summary>
		/// Reached by name through the Register attribute on ArchiveEvent.
		/// </summary>
		static Delegate GetArchiveEvent_Ljava_lang_String_Ljava_util_HashMap_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_Handler ()
		{
			if (cb_archiveEvent_Ljava_lang_String_Ljava_util_HashMap_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_ == null)
				cb_archiveEvent_Ljava_lang_String_Ljava_util_HashMap_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_ArchiveEvent_Ljava_lang_String_Ljava_util_HashMap_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_);
			return cb_archiveEvent_Ljava_lang_String_Ljava_util_HashMap_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_;
		}

		/// <summary>
		/// Java enters with three object references owned by the caller.
		/// </summary>
		static void n_ArchiveEvent_Ljava_lang_String_Ljava_util_HashMap_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::Com.Miratra.Sdk.ArchiverImpl __this = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.ArchiverImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// FromJniHandle presents the Java HashMap as an IDictionary of strings to strings,
			// without taking over the caller's reference.
			global::System.Collections.Generic.IDictionary<string, string> p1 = global::Android.Runtime.JavaDictionary<string, string>.FromJniHandle (native_p1, JniHandleOwnership.DoNotTransfer);
			// GetObject finds or creates the managed wrapper for the nested RecordCondition
			// object, again without taking over the reference.
			global::Com.Miratra.Sdk.MiraTraAPI.RecordCondition p2 = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.MiraTraAPI.RecordCondition> (native_p2, JniHandleOwnership.DoNotTransfer);
			// Forwards all three converted arguments to the virtual ArchiveEvent.
			__this.ArchiveEvent (p0, p1, p2);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for archiveEvent.
		/// </summary>
		static IntPtr id_archiveEvent_Ljava_lang_String_Ljava_util_HashMap_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_;
		[Register ("archiveEvent", "(Ljava/lang/String;Ljava/util/HashMap;Lcom/miratra/sdk/MiraTraAPI$RecordCondition;)V", "GetArchiveEvent_Ljava_lang_String_Ljava_util_HashMap_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_Handler")]
		public virtual unsafe void ArchiveEvent (string p0, global::System.Collections.Generic.IDictionary<string, string> p1, global::Com.Miratra.Sdk.MiraTraAPI.RecordCondition p2)
		{
			// The signature lists String, java.util.HashMap and the nested RecordCondition class
			// ($ separates a nested class from its outer class), with a void result.
			if (id_archiveEvent_Ljava_lang_String_Ljava_util_HashMap_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_ == IntPtr.Zero)
				id_archiveEvent_Ljava_lang_String_Ljava_util_HashMap_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_ = JNIEnv.GetMethodID (class_ref, "archiveEvent", "(Ljava/lang/String;Ljava/util/HashMap;Lcom/miratra/sdk/MiraTraAPI$RecordCondition;)V");
			// Only the string and the map get new local references here; both are deleted in
			// finally.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// ToLocalJniHandle turns the managed dictionary into a local Java map reference that
			// this method owns.
			IntPtr native_p1 = global::Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (p1);
			try {
				// Three slots in Java parameter order: the string, the map, then the condition.
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (native_p1);
				// p2 is already a Java object wrapper, so JValue uses its existing handle and no
				// reference is created or deleted for it.
				__args [2] = new JValue (p2);
				// Same virtual or non-virtual dispatch as the other methods.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_archiveEvent_Ljava_lang_String_Ljava_util_HashMap_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "archiveEvent", "(Ljava/lang/String;Ljava/util/HashMap;Lcom/miratra/sdk/MiraTraAPI$RecordCondition;)V"), __args);
			} finally {
				// Releases the string and map local references; p2's handle is left to its own
				// wrapper.
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		/// <summary>
		/// Delegate cache for the archiveFirstIdentity callback.
		/// </summary>
		static Delegate cb_archiveFirstIdentity_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Reached by name through the Register attribute on ArchiveFirstIdentity.
		/// </summary>
		static Delegate GetArchiveFirstIdentity_Ljava_lang_String_Handler ()
		{
			if (cb_archiveFirstIdentity_Ljava_lang_String_ == null)
				cb_archiveFirstIdentity_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_ArchiveFirstIdentity_Ljava_lang_String_);
			return cb_archiveFirstIdentity_Ljava_lang_String_;
		}

		/// <summary>
		/// Copies the Java string without ownership transfer and forwards it to the virtual
		/// ArchiveFirstIdentity.
		/// </summary>
		static void n_ArchiveFirstIdentity_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Miratra.Sdk.ArchiverImpl __this = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.ArchiverImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ArchiveFirstIdentity (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for archiveFirstIdentity.
		/// </summary>
		static IntPtr id_archiveFirstIdentity_Ljava_lang_String_;
		[Register ("archiveFirstIdentity", "(Ljava/lang/String;)V", "GetArchiveFirstIdentity_Ljava_lang_String_Handler")]
		public virtual unsafe void ArchiveFirstIdentity (string p0)
		{
			// One String parameter and no result.
			if (id_archiveFirstIdentity_Ljava_lang_String_ == IntPtr.Zero)
				id_archiveFirstIdentity_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "archiveFirstIdentity", "(Ljava/lang/String;)V");
			// The local reference for p0 is freed in finally.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// Selects the virtual or non-virtual call as the other wrappers do.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_archiveFirstIdentity_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "archiveFirstIdentity", "(Ljava/lang/String;)V"), __args);
			} finally {
				// Releases p0's local reference.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Delegate cache for the boolean archiveHasGenericIdentity callback.
		/// </summary>
		static Delegate cb_archiveHasGenericIdentity_Z;
#pragma warning disable 0169
		/// <summary>
		/// Reached by name through the Register attribute on ArchiveHasGenericIdentity.
		/// </summary>
		static Delegate GetArchiveHasGenericIdentity_ZHandler ()
		{
			if (cb_archiveHasGenericIdentity_Z == null)
				cb_archiveHasGenericIdentity_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_ArchiveHasGenericIdentity_Z);
			return cb_archiveHasGenericIdentity_Z;
		}

		/// <summary>
		/// Forwards the boolean value unchanged.
		/// </summary>
		static void n_ArchiveHasGenericIdentity_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Miratra.Sdk.ArchiverImpl __this = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.ArchiverImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ArchiveHasGenericIdentity (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for archiveHasGenericIdentity.
		/// </summary>
		static IntPtr id_archiveHasGenericIdentity_Z;
		[Register ("archiveHasGenericIdentity", "(Z)V", "GetArchiveHasGenericIdentity_ZHandler")]
		public virtual unsafe void ArchiveHasGenericIdentity (bool p0)
		{
			// "(Z)V" signature, the same as archiveDoSend.
			if (id_archiveHasGenericIdentity_Z == IntPtr.Zero)
				id_archiveHasGenericIdentity_Z = JNIEnv.GetMethodID (class_ref, "archiveHasGenericIdentity", "(Z)V");
			// Stored by value in the JValue, so nothing needs releasing.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// Subclasses reach the Java body non-virtually.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_archiveHasGenericIdentity_Z, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "archiveHasGenericIdentity", "(Z)V"), __args);
		}

		/// <summary>
		/// Delegate cache for the archiveIdentity callback.
		/// </summary>
		static Delegate cb_archiveIdentity_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Reached by name through the Register attribute on ArchiveIdentity.
		/// </summary>
		static Delegate GetArchiveIdentity_Ljava_lang_String_Handler ()
		{
			if (cb_archiveIdentity_Ljava_lang_String_ == null)
				cb_archiveIdentity_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_ArchiveIdentity_Ljava_lang_String_);
			return cb_archiveIdentity_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the string argument and calls the virtual ArchiveIdentity.
		/// </summary>
		static void n_ArchiveIdentity_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Miratra.Sdk.ArchiverImpl __this = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.ArchiverImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ArchiveIdentity (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for archiveIdentity.
		/// </summary>
		static IntPtr id_archiveIdentity_Ljava_lang_String_;
		[Register ("archiveIdentity", "(Ljava/lang/String;)V", "GetArchiveIdentity_Ljava_lang_String_Handler")]
		public virtual unsafe void ArchiveIdentity (string p0)
		{
			// Looks up archiveIdentity once, with a single String parameter.
			if (id_archiveIdentity_Ljava_lang_String_ == IntPtr.Zero)
				id_archiveIdentity_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "archiveIdentity", "(Ljava/lang/String;)V");
			// Owned local reference, deleted in finally.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// Same dispatch choice as the other wrappers.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_archiveIdentity_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "archiveIdentity", "(Ljava/lang/String;)V"), __args);
			} finally {
				// Frees p0's local reference.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Delegate cache for the archiveInstallUuid callback.
		/// </summary>
		static Delegate cb_archiveInstallUuid_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Reached by name through the Register attribute on ArchiveInstallUuid.
		/// </summary>
		static Delegate GetArchiveInstallUuid_Ljava_lang_String_Handler ()
		{
			if (cb_archiveInstallUuid_Ljava_lang_String_ == null)
				cb_archiveInstallUuid_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_ArchiveInstallUuid_Ljava_lang_String_);
			return cb_archiveInstallUuid_Ljava_lang_String_;
		}

		/// <summary>
		/// Copies the Java string and forwards it to the virtual ArchiveInstallUuid.
		/// </summary>
		static void n_ArchiveInstallUuid_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Miratra.Sdk.ArchiverImpl __this = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.ArchiverImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ArchiveInstallUuid (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for archiveInstallUuid.
		/// </summary>
		static IntPtr id_archiveInstallUuid_Ljava_lang_String_;
		[Register ("archiveInstallUuid", "(Ljava/lang/String;)V", "GetArchiveInstallUuid_Ljava_lang_String_Handler")]
		public virtual unsafe void ArchiveInstallUuid (string p0)
		{
			// One String parameter and no result.
			if (id_archiveInstallUuid_Ljava_lang_String_ == IntPtr.Zero)
				id_archiveInstallUuid_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "archiveInstallUuid", "(Ljava/lang/String;)V");
			// New local reference, released in the finally block.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// Calls virtually for exact instances and non-virtually for subclasses.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_archiveInstallUuid_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "archiveInstallUuid", "(Ljava/lang/String;)V"), __args);
			} finally {
				// Releases p0's local reference.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Delegate cache for the archiveProperties callback, which takes one map handle.
		/// </summary>
		static Delegate cb_archiveProperties_Ljava_util_HashMap_;
#pragma warning disable 0169
		/// <summary>
		/// Reached by name through the Register attribute on ArchiveProperties.
		/// </summary>
		static Delegate GetArchiveProperties_Ljava_util_HashMap_Handler ()
		{
			if (cb_archiveProperties_Ljava_util_HashMap_ == null)
				cb_archiveProperties_Ljava_util_HashMap_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_ArchiveProperties_Ljava_util_HashMap_);
			return cb_archiveProperties_Ljava_util_HashMap_;
		}

		/// <summary>
		/// Presents the Java HashMap as an IDictionary without taking over its reference, then
		/// calls the virtual ArchiveProperties.
		/// </summary>
		static void n_ArchiveProperties_Ljava_util_HashMap_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Miratra.Sdk.ArchiverImpl __this = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.ArchiverImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.Generic.IDictionary<string, string> p0 = global::Android.Runtime.JavaDictionary<string, string>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ArchiveProperties (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for archiveProperties.
		/// </summary>
		static IntPtr id_archiveProperties_Ljava_util_HashMap_;
		[Register ("archiveProperties", "(Ljava/util/HashMap;)V", "GetArchiveProperties_Ljava_util_HashMap_Handler")]
		public virtual unsafe void ArchiveProperties (global::System.Collections.Generic.IDictionary<string, string> p0)
		{
			// "(Ljava/util/HashMap;)V" means one HashMap parameter and no result.
			if (id_archiveProperties_Ljava_util_HashMap_ == IntPtr.Zero)
				id_archiveProperties_Ljava_util_HashMap_ = JNIEnv.GetMethodID (class_ref, "archiveProperties", "(Ljava/util/HashMap;)V");
			// Builds a local Java map from the managed dictionary; this method owns that
			// reference.
			IntPtr native_p0 = global::Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// Same virtual or non-virtual dispatch as the other wrappers.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_archiveProperties_Ljava_util_HashMap_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "archiveProperties", "(Ljava/util/HashMap;)V"), __args);
			} finally {
				// Deletes the map's local reference after the call.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Delegate cache for the long archiveVerificationExpDate callback.
		/// </summary>
		static Delegate cb_archiveVerificationExpDate_J;
#pragma warning disable 0169
		/// <summary>
		/// Reached by name through the Register attribute on ArchiveVerificationExpDate.
		/// </summary>
		static Delegate GetArchiveVerificationExpDate_JHandler ()
		{
			if (cb_archiveVerificationExpDate_J == null)
				cb_archiveVerificationExpDate_J = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, long>) n_ArchiveVerificationExpDate_J);
			return cb_archiveVerificationExpDate_J;
		}

		/// <summary>
		/// The 64-bit value arrives by value and is forwarded unchanged.
		/// </summary>
		static void n_ArchiveVerificationExpDate_J (IntPtr jnienv, IntPtr native__this, long p0)
		{
			global::Com.Miratra.Sdk.ArchiverImpl __this = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.ArchiverImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ArchiveVerificationExpDate (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for archiveVerificationExpDate.
		/// </summary>
		static IntPtr id_archiveVerificationExpDate_J;
		[Register ("archiveVerificationExpDate", "(J)V", "GetArchiveVerificationExpDate_JHandler")]
		public virtual unsafe void ArchiveVerificationExpDate (long p0)
		{
			// "(J)V" means one long parameter and no result.
			if (id_archiveVerificationExpDate_J == IntPtr.Zero)
				id_archiveVerificationExpDate_J = JNIEnv.GetMethodID (class_ref, "archiveVerificationExpDate", "(J)V");
			// A long is stored by value, so there is no cleanup.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// Subclasses reach the Java body non-virtually.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_archiveVerificationExpDate_J, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "archiveVerificationExpDate", "(J)V"), __args);
		}

		/// <summary>
		/// Delegate cache for the parameterless clearSavedIdEvents callback; its Action takes only
		/// env and this.
		/// </summary>
		static Delegate cb_clearSavedIdEvents;
#pragma warning disable 0169
		/// <summary>
		/// Reached by name through the Register attribute on ClearSavedIdEvents.
		/// </summary>
		static Delegate GetClearSavedIdEventsHandler ()
		{
			if (cb_clearSavedIdEvents == null)
				cb_clearSavedIdEvents = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ClearSavedIdEvents);
			return cb_clearSavedIdEvents;
		}

		/// <summary>
		/// Forwards to the virtual ClearSavedIdEvents so a subclass override runs.
		/// </summary>
		static void n_ClearSavedIdEvents (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Miratra.Sdk.ArchiverImpl __this = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.ArchiverImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ClearSavedIdEvents ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for clearSavedIdEvents.
		/// </summary>
		static IntPtr id_clearSavedIdEvents;
		[Register ("clearSavedIdEvents", "()V", "GetClearSavedIdEventsHandler")]
		public virtual unsafe void ClearSavedIdEvents ()
		{
			// "()V" means no parameters and no result, so no argument array is built.
			if (id_clearSavedIdEvents == IntPtr.Zero)
				id_clearSavedIdEvents = JNIEnv.GetMethodID (class_ref, "clearSavedIdEvents", "()V");
			// Uses the call overloads that take no argument array.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_clearSavedIdEvents);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "clearSavedIdEvents", "()V"));
		}

		/// <summary>
		/// Delegate cache for the clearSavedProperties callback.
		/// </summary>
		static Delegate cb_clearSavedProperties;
#pragma warning disable 0169
		/// <summary>
		/// Reached by name through the Register attribute on ClearSavedProperties.
		/// </summary>
		static Delegate GetClearSavedPropertiesHandler ()
		{
			if (cb_clearSavedProperties == null)
				cb_clearSavedProperties = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ClearSavedProperties);
			return cb_clearSavedProperties;
		}

		/// <summary>
		/// Forwards to the virtual ClearSavedProperties.
		/// </summary>
		static void n_ClearSavedProperties (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Miratra.Sdk.ArchiverImpl __this = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.ArchiverImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ClearSavedProperties ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for clearSavedProperties.
		/// </summary>
		static IntPtr id_clearSavedProperties;
		[Register ("clearSavedProperties", "()V", "GetClearSavedPropertiesHandler")]
		public virtual unsafe void ClearSavedProperties ()
		{
			// Parameterless void signature, looked up once.
			if (id_clearSavedProperties == IntPtr.Zero)
				id_clearSavedProperties = JNIEnv.GetMethodID (class_ref, "clearSavedProperties", "()V");
			// Same dispatch choice, with no arguments passed.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_clearSavedProperties);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "clearSavedProperties", "()V"));
		}

		/// <summary>
		/// Delegate cache for the clearSendQueue callback.
		/// </summary>
		static Delegate cb_clearSendQueue;
#pragma warning disable 0169
		/// <summary>
		/// Reached by name through the Register attribute on ClearSendQueue.
		/// </summary>
		static Delegate GetClearSendQueueHandler ()
		{
			if (cb_clearSendQueue == null)
				cb_clearSendQueue = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ClearSendQueue);
			return cb_clearSendQueue;
		}

		/// <summary>
		/// Forwards to the virtual ClearSendQueue.
		/// </summary>
		static void n_ClearSendQueue (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Miratra.Sdk.ArchiverImpl __this = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.ArchiverImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ClearSendQueue ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for clearSendQueue.
		/// </summary>
		static IntPtr id_clearSendQueue;
		[Register ("clearSendQueue", "()V", "GetClearSendQueueHandler")]
		public virtual unsafe void ClearSendQueue ()
		{
			// Looks up clearSendQueue with "()V" on first use.
			if (id_clearSendQueue == IntPtr.Zero)
				id_clearSendQueue = JNIEnv.GetMethodID (class_ref, "clearSendQueue", "()V");
			// Virtual call for an exact instance, non-virtual for a subclass.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_clearSendQueue);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "clearSendQueue", "()V"));
		}

		/// <summary>
		/// Delegate cache for the getQueryString callback, which takes an int and returns a string
		/// handle.
		/// </summary>
		static Delegate cb_getQueryString_I;
#pragma warning disable 0169
		/// <summary>
		/// Reached by name through the Register attribute on GetQueryString.
		/// </summary>
		static Delegate GetGetQueryString_IHandler ()
		{
			if (cb_getQueryString_I == null)
				cb_getQueryString_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_GetQueryString_I);
			return cb_getQueryString_I;
		}

		/// <summary>
		/// Passes Java's int to the virtual GetQueryString and returns the managed result as a new
		/// Java string.
		/// </summary>
		static IntPtr n_GetQueryString_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Miratra.Sdk.ArchiverImpl __this = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.ArchiverImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.GetQueryString (p0));
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for getQueryString.
		/// </summary>
		static IntPtr id_getQueryString_I;
		[Register ("getQueryString", "(I)Ljava/lang/String;", "GetGetQueryString_IHandler")]
		public virtual unsafe string GetQueryString (int p0)
		{
			// "(I)Ljava/lang/String;" means one int parameter and a String result.
			if (id_getQueryString_I == IntPtr.Zero)
				id_getQueryString_I = JNIEnv.GetMethodID (class_ref, "getQueryString", "(I)Ljava/lang/String;");
			// The int is stored by value in a one-slot array.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// GetString with TransferLocalRef copies the returned text and frees its local
			// reference on both paths.
			if (GetType () == ThresholdType)
				return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getQueryString_I, __args), JniHandleOwnership.TransferLocalRef);
			else
				return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getQueryString", "(I)Ljava/lang/String;"), __args), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Delegate cache for the removeQueryString callback, which takes an int.
		/// </summary>
		static Delegate cb_removeQueryString_I;
#pragma warning disable 0169
		/// <summary>
		/// Reached by name through the Register attribute on RemoveQueryString.
		/// </summary>
		static Delegate GetRemoveQueryString_IHandler ()
		{
			if (cb_removeQueryString_I == null)
				cb_removeQueryString_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_RemoveQueryString_I);
			return cb_removeQueryString_I;
		}

		/// <summary>
		/// Forwards the int unchanged to the virtual RemoveQueryString.
		/// </summary>
		static void n_RemoveQueryString_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Miratra.Sdk.ArchiverImpl __this = global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.ArchiverImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.RemoveQueryString (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for removeQueryString.
		/// </summary>
		static IntPtr id_removeQueryString_I;
		[Register ("removeQueryString", "(I)V", "GetRemoveQueryString_IHandler")]
		public virtual unsafe void RemoveQueryString (int p0)
		{
			// "(I)V" means one int parameter and no result.
			if (id_removeQueryString_I == IntPtr.Zero)
				id_removeQueryString_I = JNIEnv.GetMethodID (class_ref, "removeQueryString", "(I)V");
			// A value argument, so nothing needs freeing afterwards.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// Same virtual or non-virtual dispatch as the other wrappers.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_removeQueryString_I, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "removeQueryString", "(I)V"), __args);
		}

		/// <summary>
		/// Caches the static method ID for the parameterless sharedArchiver; its Register handler
		/// is empty because a static method cannot be overridden, so no callback exists.
		/// </summary>
		static IntPtr id_sharedArchiver;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='ArchiverImpl']/method[@name='sharedArchiver' and count(parameter)=0]"
		[Register ("sharedArchiver", "()Lcom/miratra/sdk/ArchiverImpl;", "")]
		public unsafe static global::Com.Miratra.Sdk.ArchiverImpl SharedArchiver ()
		{
			// GetStaticMethodID is needed here because sharedArchiver is static on the Java class.
			if (id_sharedArchiver == IntPtr.Zero)
				id_sharedArchiver = JNIEnv.GetStaticMethodID (class_ref, "sharedArchiver", "()Lcom/miratra/sdk/ArchiverImpl;");
			// A static call has no instance to check, so there is no threshold branch; GetObject
			// wraps the returned reference, taking it over through TransferLocalRef.
			return global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.ArchiverImpl> (JNIEnv.CallStaticObjectMethod  (class_ref, id_sharedArchiver), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Caches the static method ID for the overload of sharedArchiver that takes a String and
		/// an Android Context.
		/// </summary>
		static IntPtr id_sharedArchiver_Ljava_lang_String_Landroid_content_Context_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.miratra.sdk']/class[@name='ArchiverImpl']/method[@name='sharedArchiver' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='android.content.Context']]"
		[Register ("sharedArchiver", "(Ljava/lang/String;Landroid/content/Context;)Lcom/miratra/sdk/ArchiverImpl;", "")]
		public unsafe static global::Com.Miratra.Sdk.ArchiverImpl SharedArchiver (string p0, global::Android.Content.Context p1)
		{
			// The signature lists String and android.content.Context as parameters and returns
			// ArchiverImpl.
			if (id_sharedArchiver_Ljava_lang_String_Landroid_content_Context_ == IntPtr.Zero)
				id_sharedArchiver_Ljava_lang_String_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "sharedArchiver", "(Ljava/lang/String;Landroid/content/Context;)Lcom/miratra/sdk/ArchiverImpl;");
			// Only the string needs a new local reference; the Context wrapper already holds a
			// handle.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				// Slot 0 holds the string handle and slot 1 the Context, in Java parameter order.
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (p1);
				// The result is wrapped before finally runs, so deleting the string reference
				// afterwards does not affect the returned object.
				return global::Java.Lang.Object.GetObject<global::Com.Miratra.Sdk.ArchiverImpl> (JNIEnv.CallStaticObjectMethod  (class_ref, id_sharedArchiver_Ljava_lang_String_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				// Releases the string argument's local reference.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
	}
}
