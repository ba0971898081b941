/*
 * Declares C# interfaces for four Java interfaces in the com.miratra.sdk package. Managed code can
 * call Java implementations through them, and managed types can implement them for Java. Each
 * member's Register attribute holds three things: the Java method name, its JNI signature, and a
 * connector string of the form handler-method:invoker-type, assembly. The runtime uses the name
 * and signature to find the Java method, and the connector to find the static handler that
 * forwards Java calls to a managed implementation. ISenderState extends IConnectionDelegate, and
 * the TrackingRunnables methods take IArchiver and MiraTraAPI objects as arguments.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Android.Runtime;
using Java.Lang;

namespace Com.Miratra.Sdk {
	/// <summary>
	/// Binds the Java interface com/miratra/sdk/Archiver. The third Register argument names the
	/// invoker type that the runtime uses to wrap a Java object implementing it, so renaming
	/// IArchiverInvoker or the MiraTra.Android assembly breaks every member lookup below.
	/// </summary>
	[global::Android.Runtime.Register ("com/miratra/sdk/Archiver", "", "Com.Miratra.Sdk.IArchiverInvoker")]
	public interface IArchiver : global::Android.Runtime.IJavaObject, global::System.IDisposable {
		/// <summary>
		/// Only a getter is registered, so in Java this is getAppVersion() with no setter. The
		/// "()Ljava/lang/String;" signature means no arguments and a java.lang.String result, which
		/// arrives here as a managed string.
		/// </summary>
		string AppVersion {
			[global::Android.Runtime.Register ("getAppVersion", "()Ljava/lang/String;", "GetGetAppVersionHandler:Com.Miratra.Sdk.IArchiverInvoker, MiraTra.Android")] get;
		}

		string BaseUrl {
			[global::Android.Runtime.Register ("getBaseUrl", "()Ljava/lang/String;", "GetGetBaseUrlHandler:Com.Miratra.Sdk.IArchiverInvoker, MiraTra.Android")] get;
		}

		/// <summary>
		/// The "()Z" signature returns a Java boolean. The property is read-only, so C# code cannot
		/// assign DoSend through it; ArchiveDoSend is the registered method that takes a boolean.
		/// </summary>
		bool DoSend {
			[global::Android.Runtime.Register ("getDoSend", "()Z", "GetGetDoSendHandler:Com.Miratra.Sdk.IArchiverInvoker, MiraTra.Android")] get;
		}

		bool DoTrack {
			[global::Android.Runtime.Register ("getDoTrack", "()Z", "GetGetDoTrackHandler:Com.Miratra.Sdk.IArchiverInvoker, MiraTra.Android")] get;
		}

		/// <summary>
		/// This Java name is hasGenericIdentity rather than a get-prefixed name, and the Register
		/// attribute must keep that exact name for the Java method lookup to succeed.
		/// </summary>
		bool HasGenericIdentity {
			[global::Android.Runtime.Register ("hasGenericIdentity", "()Z", "GetHasGenericIdentityHandler:Com.Miratra.Sdk.IArchiverInvoker, MiraTra.Android")] get;
		}

		string Identity {
			[global::Android.Runtime.Register ("getIdentity", "()Ljava/lang/String;", "GetGetIdentityHandler:Com.Miratra.Sdk.IArchiverInvoker, MiraTra.Android")] get;
		}

		string InstallUuid {
			[global::Android.Runtime.Register ("getInstallUuid", "()Ljava/lang/String;", "GetGetInstallUuidHandler:Com.Miratra.Sdk.IArchiverInvoker, MiraTra.Android")] get;
		}

		/// <summary>
		/// The "()I" signature returns a 32-bit Java int, which maps directly to a C# int.
		/// </summary>
		int QueueCount {
			[global::Android.Runtime.Register ("getQueueCount", "()I", "GetGetQueueCountHandler:Com.Miratra.Sdk.IArchiverInvoker, MiraTra.Android")] get;
		}

		/// <summary>
		/// The "()J" signature returns a 64-bit Java long, which matches the C# long with no
		/// conversion.
		/// </summary>
		long VerificationExpDate {
			[global::Android.Runtime.Register ("getVerificationExpDate", "()J", "GetGetVerificationExpDateHandler:Com.Miratra.Sdk.IArchiverInvoker, MiraTra.Android")] get;
		}

		/// <summary>
		/// p0 and p1 map to the two java.lang.String arguments by position only, so swapping them
		/// in a C# call swaps them in Java too.
		/// </summary>
		[global::Android.Runtime.Register ("archiveAlias", "(Ljava/lang/String;Ljava/lang/String;)V", "GetArchiveAlias_Ljava_lang_String_Ljava_lang_String_Handler:Com.Miratra.Sdk.IArchiverInvoker, MiraTra.Android")]
		void ArchiveAlias (string p0, string p1);

		[global::Android.Runtime.Register ("archiveAppVersion", "(Ljava/lang/String;)V", "GetArchiveAppVersion_Ljava_lang_String_Handler:Com.Miratra.Sdk.IArchiverInvoker, MiraTra.Android")]
		void ArchiveAppVersion (string p0);

		[global::Android.Runtime.Register ("archiveDistinctProperty", "(Ljava/lang/String;Ljava/lang/String;)V", "GetArchiveDistinctProperty_Ljava_lang_String_Ljava_lang_String_Handler:Com.Miratra.Sdk.IArchiverInvoker, MiraTra.Android")]
		void ArchiveDistinctProperty (string p0, string p1);

		/// <summary>
		/// The "(Z)V" signature takes one boolean and returns void. The handler name in the
		/// connector encodes that signature as _Z, so a signature change must be mirrored there as
		/// well.
		/// </summary>
		[global::Android.Runtime.Register ("archiveDoSend", "(Z)V", "GetArchiveDoSend_ZHandler:Com.Miratra.Sdk.IArchiverInvoker, MiraTra.Android")]
		void ArchiveDoSend (bool p0);

		[global::Android.Runtime.Register ("archiveDoTrack", "(Z)V", "GetArchiveDoTrack_ZHandler:Com.Miratra.Sdk.IArchiverInvoker, MiraTra.Android")]
		void ArchiveDoTrack (bool p0);

		/// <summary>
		/// The dictionary crosses into Java as a java.util.HashMap, as the signature requires. The
		/// condition argument uses the nested MiraTraAPI$RecordCondition type, written with a
		/// '$' in JNI form.
		/// </summary>
		[global::Android.Runtime.Register ("archiveEvent", "(Ljava/lang/String;Ljava/util/HashMap;Lcom/miratra/sdk/MiraTraAPI$RecordCondition;)V", "GetArchiveEvent_Ljava_lang_String_Ljava_util_HashMap_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_Handler:Com.Miratra.Sdk.IArchiverInvoker, MiraTra.Android")]
		void ArchiveEvent (string p0, global::System.Collections.Generic.IDictionary<string, string> p1, global::Com.Miratra.Sdk.MiraTraAPI.RecordCondition p2);

		[global::Android.Runtime.Register ("archiveFirstIdentity", "(Ljava/lang/String;)V", "GetArchiveFirstIdentity_Ljava_lang_String_Handler:Com.Miratra.Sdk.IArchiverInvoker, MiraTra.Android")]
		void ArchiveFirstIdentity (string p0);

		[global::Android.Runtime.Register ("archiveHasGenericIdentity", "(Z)V", "GetArchiveHasGenericIdentity_ZHandler:Com.Miratra.Sdk.IArchiverInvoker, MiraTra.Android")]
		void ArchiveHasGenericIdentity (bool p0);

		[global::Android.Runtime.Register ("archiveIdentity", "(Ljava/lang/String;)V", "GetArchiveIdentity_Ljava_lang_String_Handler:Com.Miratra.Sdk.IArchiverInvoker, MiraTra.Android")]
		void ArchiveIdentity (string p0);

		[global::Android.Runtime.Register ("archiveInstallUuid", "(Ljava/lang/String;)V", "GetArchiveInstallUuid_Ljava_lang_String_Handler:Com.Miratra.Sdk.IArchiverInvoker, MiraTra.Android")]
		void ArchiveInstallUuid (string p0);

		[global::Android.Runtime.Register ("archiveProperties", "(Ljava/util/HashMap;)V", "GetArchiveProperties_Ljava_util_HashMap_Handler:Com.Miratra.Sdk.IArchiverInvoker, MiraTra.Android")]
		void ArchiveProperties (global::System.Collections.Generic.IDictionary<string, string> p0);

		/// <summary>
		/// The argument is passed as a Java long, per the "(J)V" signature.
		/// </summary>
		[global::Android.Runtime.Register ("archiveVerificationExpDate", "(J)V", "GetArchiveVerificationExpDate_JHandler:Com.Miratra.Sdk.IArchiverInvoker, MiraTra.Android")]
		void ArchiveVerificationExpDate (long p0);

		[global::Android.Runtime.Register ("clearSavedIdEvents", "()V", "GetClearSavedIdEventsHandler:Com.Miratra.Sdk.IArchiverInvoker, MiraTra.Android")]
		void ClearSavedIdEvents ();

		[global::Android.Runtime.Register ("clearSavedProperties", "()V", "GetClearSavedPropertiesHandler:Com.Miratra.Sdk.IArchiverInvoker, MiraTra.Android")]
		void ClearSavedProperties ();

		[global::Android.Runtime.Register ("clearSendQueue", "()V", "GetClearSendQueueHandler:Com.Miratra.Sdk.IArchiverInvoker, MiraTra.Android")]
		void ClearSendQueue ();

		/// <summary>
		/// The "(I)Ljava/lang/String;" signature takes one Java int and returns a String. A null
		/// Java string arrives as a null managed string.
		/// </summary>
		[global::Android.Runtime.Register ("getQueryString", "(I)Ljava/lang/String;", "GetGetQueryString_IHandler:Com.Miratra.Sdk.IArchiverInvoker, MiraTra.Android")]
		string GetQueryString (int p0);

		[global::Android.Runtime.Register ("removeQueryString", "(I)V", "GetRemoveQueryString_IHandler:Com.Miratra.Sdk.IArchiverInvoker, MiraTra.Android")]
		void RemoveQueryString (int p0);

	}

	/// <summary>
	/// Binds com/miratra/sdk/ConnectionDelegate. A managed class implementing it can be handed to
	/// Java, which then reaches ConnectionComplete through the handler on
	/// IConnectionDelegateInvoker.
	/// </summary>
	[global::Android.Runtime.Register ("com/miratra/sdk/ConnectionDelegate", "", "Com.Miratra.Sdk.IConnectionDelegateInvoker")]
	public interface IConnectionDelegate : global::Android.Runtime.IJavaObject, global::System.IDisposable {
		/// <summary>
		/// The "(Ljava/lang/String;ZZ)V" signature fixes the order as one String followed by two
		/// booleans, matching p0, p1 and p2.
		/// </summary>
		[global::Android.Runtime.Register ("connectionComplete", "(Ljava/lang/String;ZZ)V", "GetConnectionComplete_Ljava_lang_String_ZZHandler:Com.Miratra.Sdk.IConnectionDelegateInvoker, MiraTra.Android")]
		void ConnectionComplete (string p0, bool p1, bool p2);

	}

	/// <summary>
	/// Extends IConnectionDelegate, so a managed implementer must provide ConnectionComplete
	/// alongside the three sending methods. The connector for that inherited member still names
	/// IConnectionDelegateInvoker.
	/// </summary>
	[global::Android.Runtime.Register ("com/miratra/sdk/SenderState", "", "Com.Miratra.Sdk.ISenderStateInvoker")]
	public interface ISenderState : global::Com.Miratra.Sdk.IConnectionDelegate {
		[global::Android.Runtime.Register ("disableSending", "()V", "GetDisableSendingHandler:Com.Miratra.Sdk.ISenderStateInvoker, MiraTra.Android")]
		void DisableSending ();

		[global::Android.Runtime.Register ("enableSending", "()V", "GetEnableSendingHandler:Com.Miratra.Sdk.ISenderStateInvoker, MiraTra.Android")]
		void EnableSending ();

		[global::Android.Runtime.Register ("startSending", "()V", "GetStartSendingHandler:Com.Miratra.Sdk.ISenderStateInvoker, MiraTra.Android")]
		void StartSending ();

	}

	/// <summary>
	/// Each method here returns a java.lang.Runnable surfaced as Java.Lang.IRunnable, so callers
	/// get an object to run rather than a direct result. The IArchiver and MiraTraAPI arguments
	/// cross into Java as the Java objects they wrap.
	/// </summary>
	[global::Android.Runtime.Register ("com/miratra/sdk/TrackingRunnables", "", "Com.Miratra.Sdk.ITrackingRunnablesInvoker")]
	public interface ITrackingRunnables : global::Android.Runtime.IJavaObject, global::System.IDisposable {
		[global::Android.Runtime.Register ("alias", "(Ljava/lang/String;Ljava/lang/String;Lcom/miratra/sdk/Archiver;Lcom/miratra/sdk/MiraTraAPI;)Ljava/lang/Runnable;", "GetAlias_Ljava_lang_String_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_Handler:Com.Miratra.Sdk.ITrackingRunnablesInvoker, MiraTra.Android")]
		global::Java.Lang.IRunnable Alias (string p0, string p1, global::Com.Miratra.Sdk.IArchiver p2, global::Com.Miratra.Sdk.MiraTraAPI p3);

		[global::Android.Runtime.Register ("clearIdentity", "(Ljava/lang/String;Lcom/miratra/sdk/Archiver;)Ljava/lang/Runnable;", "GetClearIdentity_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Handler:Com.Miratra.Sdk.ITrackingRunnablesInvoker, MiraTra.Android")]
		global::Java.Lang.IRunnable ClearIdentity (string p0, global::Com.Miratra.Sdk.IArchiver p1);

		[global::Android.Runtime.Register ("identify", "(Ljava/lang/String;Lcom/miratra/sdk/Archiver;Lcom/miratra/sdk/MiraTraAPI;)Ljava/lang/Runnable;", "GetIdentify_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_Handler:Com.Miratra.Sdk.ITrackingRunnablesInvoker, MiraTra.Android")]
		global::Java.Lang.IRunnable Identify (string p0, global::Com.Miratra.Sdk.IArchiver p1, global::Com.Miratra.Sdk.MiraTraAPI p2);

		/// <summary>
		/// Record starts with the same String, HashMap and MiraTraAPI$RecordCondition arguments as
		/// IArchiver.ArchiveEvent, then adds the archiver and API objects. The dictionary must
		/// therefore marshal as a java.util.HashMap here too.
		/// </summary>
		[global::Android.Runtime.Register ("record", "(Ljava/lang/String;Ljava/util/HashMap;Lcom/miratra/sdk/MiraTraAPI$RecordCondition;Lcom/miratra/sdk/Archiver;Lcom/miratra/sdk/MiraTraAPI;)Ljava/lang/Runnable;", "GetRecord_Ljava_lang_String_Ljava_util_HashMap_Lcom_miratra_sdk_MiraTraAPI_RecordCondition_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_Handler:Com.Miratra.Sdk.ITrackingRunnablesInvoker, MiraTra.Android")]
		global::Java.Lang.IRunnable Record (string p0, global::System.Collections.Generic.IDictionary<string, string> p1, global::Com.Miratra.Sdk.MiraTraAPI.RecordCondition p2, global::Com.Miratra.Sdk.IArchiver p3, global::Com.Miratra.Sdk.MiraTraAPI p4);

		[global::Android.Runtime.Register ("recordOnce", "(Ljava/lang/String;Lcom/miratra/sdk/Archiver;Lcom/miratra/sdk/MiraTraAPI;)Ljava/lang/Runnable;", "GetRecordOnce_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_Handler:Com.Miratra.Sdk.ITrackingRunnablesInvoker, MiraTra.Android")]
		global::Java.Lang.IRunnable RecordOnce (string p0, global::Com.Miratra.Sdk.IArchiver p1, global::Com.Miratra.Sdk.MiraTraAPI p2);

		/// <summary>
		/// Set and Record are the only members of this interface that take a dictionary, and in
		/// both it crosses into Java as a java.util.HashMap, as the signature requires.
		/// </summary>
		[global::Android.Runtime.Register ("set", "(Ljava/util/HashMap;Lcom/miratra/sdk/Archiver;Lcom/miratra/sdk/MiraTraAPI;)Ljava/lang/Runnable;", "GetSet_Ljava_util_HashMap_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_Handler:Com.Miratra.Sdk.ITrackingRunnablesInvoker, MiraTra.Android")]
		global::Java.Lang.IRunnable Set (global::System.Collections.Generic.IDictionary<string, string> p0, global::Com.Miratra.Sdk.IArchiver p1, global::Com.Miratra.Sdk.MiraTraAPI p2);

		/// <summary>
		/// SetDistinct has the same two leading String arguments as
		/// IArchiver.ArchiveDistinctProperty, followed by the archiver and API objects.
		/// </summary>
		[global::Android.Runtime.Register ("setDistinct", "(Ljava/lang/String;Ljava/lang/String;Lcom/miratra/sdk/Archiver;Lcom/miratra/sdk/MiraTraAPI;)Ljava/lang/Runnable;", "GetSetDistinct_Ljava_lang_String_Ljava_lang_String_Lcom_miratra_sdk_Archiver_Lcom_miratra_sdk_MiraTraAPI_Handler:Com.Miratra.Sdk.ITrackingRunnablesInvoker, MiraTra.Android")]
		global::Java.Lang.IRunnable SetDistinct (string p0, string p1, global::Com.Miratra.Sdk.IArchiver p2, global::Com.Miratra.Sdk.MiraTraAPI p3);

	}

}
