/*
 * Registers, for six Java package prefixes, a function that turns a Java class name into a managed
 * Type. RegisterPackages hands the prefixes and their converters to TypeManager as two arrays
 * matched by position. Each converter keeps its own table of "javaName:ManagedName" strings, built
 * on its first call and reused afterwards, and passes that table with the requested class name to
 * the shared Lookup helper. Lookup asks TypeManager for the managed name and resolves it with
 * Type.GetType, so a class with no usable entry yields null rather than a Type.
 */
using System;

using Java.Interop;

namespace Java.Interop {

	/// <summary>
	/// Holds only static members, so no instance is ever needed to register packages or resolve
	/// types.
	/// </summary>
	internal class __TypeRegistrations {

		/// <summary>
		/// Nothing else in this class hands the converters out, so none of them can be reached
		/// through TypeManager until this method has run.
		/// </summary>
		public static void RegisterPackages ()
		{
			// The prefix array and the converter array are paired by index. Adding a package means
			// inserting its prefix and its converter at the same position in both arrays; here six
			// prefixes line up with six converters.
			TypeManager.RegisterPackages (
					new string [] {
						"com/mixpanel/android", "com/mixpanel/android/java_websocket/framing", "com/mixpanel/android/mpmetrics", "com/mixpanel/android/surveys", "com/mixpanel/android/util", "com/mixpanel/android/viewcrawler"
					},
					new Converter<string, Type> [] {
					new Converter<string, Type> (lookup_com_mixpanel_android_package),
					new Converter<string, Type> (lookup_com_mixpanel_android_java_websocket_framing_package),
					new Converter<string, Type> (lookup_com_mixpanel_android_mpmetrics_package),
					new Converter<string, Type> (lookup_com_mixpanel_android_surveys_package),
					new Converter<string, Type> (lookup_com_mixpanel_android_util_package),
					new Converter<string, Type> (lookup_com_mixpanel_android_viewcrawler_package)
					}
			);
		}

		/// <summary>
		/// Shared by every per-package converter: mappings is the calling converter's table and
		/// javaType is the slash-separated Java name it was asked about.
		/// </summary>
		static Type Lookup (string[] mappings, string javaType)
		{
			// The returned string is treated as a managed type name, and null means the table gave
			// no usable match for javaType.
			var t = TypeManager.LookupTypeMapping (mappings, javaType);
			// The null check skips Type.GetType on a miss. The one-argument Type.GetType also
			// returns null rather than throwing when a name cannot be resolved, so callers only
			// ever receive a Type or null.
			return t == null ? null : Type.GetType (t);
		}

		/// <summary>
		/// Table for the root package; it stays null until the first lookup in that package fills
		/// it.
		/// </summary>
		static string[] package_com_mixpanel_android_mappings;
		static Type lookup_com_mixpanel_android_package (string klass)
		{
			// The table is created only while the field is null, so the array is built once and
			// later calls reuse it. Each entry is a Java name, a colon, then the managed name.
			// Java inner classes are marked with '$' and their managed counterparts with '/'.
			if (package_com_mixpanel_android_mappings == null) package_com_mixpanel_android_mappings = new string[] {
				"com/mixpanel/android/BuildConfig:Mixpanel.Android.BuildConfig"
			};
			// klass is passed on unchanged, so it must be in the same slash-and-dollar form as the
			// left side of each entry.
			return Lookup (package_com_mixpanel_android_mappings, klass);
		}

		static string[] package_com_mixpanel_android_java_websocket_framing_mappings;
		static Type lookup_com_mixpanel_android_java_websocket_framing_package (string klass)
		{
			// Here the inner Java class maps to a single flattened managed name with no '/', so
			// the managed side does not have to mirror the Java nesting.
			if (package_com_mixpanel_android_java_websocket_framing_mappings == null) package_com_mixpanel_android_java_websocket_framing_mappings = new string[] {
				"com/mixpanel/android/java_websocket/framing/Framedata$Opcode:Com.Mixpanel.Android.Java_websocket.Framing.FramedataOpcode"
			};
			return Lookup (package_com_mixpanel_android_java_websocket_framing_mappings, klass);
		}

		static string[] package_com_mixpanel_android_mpmetrics_mappings;
		static Type lookup_com_mixpanel_android_mpmetrics_package (string klass)
		{
			// The largest table. Each inner class is listed as its own entry next to its outer
			// class, so adding an inner class means adding a separate line.
			if (package_com_mixpanel_android_mpmetrics_mappings == null) package_com_mixpanel_android_mpmetrics_mappings = new string[] {
				"com/mixpanel/android/mpmetrics/GCMReceiver:Mixpanel.Android.MpMetrics.GCMReceiver",
				"com/mixpanel/android/mpmetrics/GCMReceiver$NotificationData:Mixpanel.Android.MpMetrics.GCMReceiver/NotificationData",
				"com/mixpanel/android/mpmetrics/InAppFragment:Mixpanel.Android.MpMetrics.InAppFragment",
				"com/mixpanel/android/mpmetrics/InAppFragment$SineBounceInterpolator:Mixpanel.Android.MpMetrics.InAppFragment/SineBounceInterpolator",
				"com/mixpanel/android/mpmetrics/InAppNotification:Mixpanel.Android.MpMetrics.InAppNotification",
				"com/mixpanel/android/mpmetrics/InAppNotification$Type:Mixpanel.Android.MpMetrics.InAppNotification/Type",
				"com/mixpanel/android/mpmetrics/InstallReferrerReceiver:Mixpanel.Android.MpMetrics.InstallReferrerReceiver",
				"com/mixpanel/android/mpmetrics/MixpanelAPI:Mixpanel.Android.MpMetrics.MixpanelAPI",
				"com/mixpanel/android/mpmetrics/MixpanelAPI$PeopleImpl:Mixpanel.Android.MpMetrics.MixpanelAPI/PeopleImpl",
				"com/mixpanel/android/mpmetrics/MixpanelAPI$SupportedUpdatesListener:Mixpanel.Android.MpMetrics.MixpanelAPI/SupportedUpdatesListener",
				"com/mixpanel/android/mpmetrics/MixpanelAPI$UnsupportedUpdatesFromMixpanel:Mixpanel.Android.MpMetrics.MixpanelAPI/UnsupportedUpdatesFromMixpanel",
				"com/mixpanel/android/mpmetrics/MixpanelAPI$UnsupportedUpdatesListener:Mixpanel.Android.MpMetrics.MixpanelAPI/UnsupportedUpdatesListener",
				"com/mixpanel/android/mpmetrics/MPConfig:Mixpanel.Android.MpMetrics.MPConfig",
				"com/mixpanel/android/mpmetrics/ResourceReader:Mixpanel.Android.MpMetrics.ResourceReader",
				"com/mixpanel/android/mpmetrics/ResourceReader$Drawables:Mixpanel.Android.MpMetrics.ResourceReader/Drawables",
				"com/mixpanel/android/mpmetrics/ResourceReader$Ids:Mixpanel.Android.MpMetrics.ResourceReader/Ids",
				"com/mixpanel/android/mpmetrics/Survey:Mixpanel.Android.MpMetrics.Survey",
				"com/mixpanel/android/mpmetrics/Survey$Question:Mixpanel.Android.MpMetrics.Survey/Question",
				"com/mixpanel/android/mpmetrics/Survey$QuestionType:Mixpanel.Android.MpMetrics.Survey/QuestionType"
			};
			return Lookup (package_com_mixpanel_android_mpmetrics_mappings, klass);
		}

		static string[] package_com_mixpanel_android_surveys_mappings;
		static Type lookup_com_mixpanel_android_surveys_package (string klass)
		{
			// Follows the same pattern as the other packages: the table is built on the first
			// call, then each requested class name is resolved through Lookup.
			if (package_com_mixpanel_android_surveys_mappings == null) package_com_mixpanel_android_surveys_mappings = new string[] {
				"com/mixpanel/android/surveys/AlwaysSubmittableEditText:Mixpanel.Android.Surveys.AlwaysSubmittableEditText",
				"com/mixpanel/android/surveys/CardCarouselLayout:Mixpanel.Android.Surveys.CardCarouselLayout",
				"com/mixpanel/android/surveys/CardCarouselLayout$Direction:Mixpanel.Android.Surveys.CardCarouselLayout/Direction",
				"com/mixpanel/android/surveys/CardCarouselLayout$QuestionCard:Mixpanel.Android.Surveys.CardCarouselLayout/QuestionCard",
				"com/mixpanel/android/surveys/CardCarouselLayout$UnrecognizedAnswerTypeException:Mixpanel.Android.Surveys.CardCarouselLayout/UnrecognizedAnswerTypeException",
				"com/mixpanel/android/surveys/FadeOnPressButton:Mixpanel.Android.Surveys.FadeOnPressButton",
				"com/mixpanel/android/surveys/FadingImageView:Mixpanel.Android.Surveys.FadingImageView",
				"com/mixpanel/android/surveys/MiniCircleImageView:Mixpanel.Android.Surveys.MiniCircleImageView",
				"com/mixpanel/android/surveys/SurveyChoiceView:Mixpanel.Android.Surveys.SurveyChoiceView",
				"com/mixpanel/android/surveys/SurveyChoiceView$SetCheckAnimation:Mixpanel.Android.Surveys.SurveyChoiceView/SetCheckAnimation"
			};
			return Lookup (package_com_mixpanel_android_surveys_mappings, klass);
		}

		static string[] package_com_mixpanel_android_util_mappings;
		static Type lookup_com_mixpanel_android_util_package (string klass)
		{
			// As in the framing package, the inner exception class of RemoteService maps to a
			// flattened managed name rather than one that uses '/'.
			if (package_com_mixpanel_android_util_mappings == null) package_com_mixpanel_android_util_mappings = new string[] {
				"com/mixpanel/android/util/ActivityImageUtils:Mixpanel.Android.Util.ActivityImageUtils",
				"com/mixpanel/android/util/Base64Coder:Mixpanel.Android.Util.Base64Coder",
				"com/mixpanel/android/util/HttpService:Mixpanel.Android.Util.HttpService",
				"com/mixpanel/android/util/ImageStore:Mixpanel.Android.Util.ImageStore",
				"com/mixpanel/android/util/ImageStore$CantGetImageException:Mixpanel.Android.Util.ImageStore/CantGetImageException",
				"com/mixpanel/android/util/JSONUtils:Mixpanel.Android.Util.JSONUtils",
				"com/mixpanel/android/util/RemoteService$ServiceUnavailableException:Mixpanel.Android.Util.RemoteServiceServiceUnavailableException",
				"com/mixpanel/android/util/StackBlurManager:Mixpanel.Android.Util.StackBlurManager",
				"com/mixpanel/android/util/StringUtils:Mixpanel.Android.Util.StringUtils"
			};
			return Lookup (package_com_mixpanel_android_util_mappings, klass);
		}

		static string[] package_com_mixpanel_android_viewcrawler_mappings;
		static Type lookup_com_mixpanel_android_viewcrawler_package (string klass)
		{
			// Besides the ViewCrawler class itself, every entry here is one of its inner classes,
			// each mapped to a '/'-nested managed name.
			if (package_com_mixpanel_android_viewcrawler_mappings == null) package_com_mixpanel_android_viewcrawler_mappings = new string[] {
				"com/mixpanel/android/viewcrawler/ViewCrawler:Mixpanel.Android.ViewCrawler.ViewCrawler",
				"com/mixpanel/android/viewcrawler/ViewCrawler$Editor:Mixpanel.Android.ViewCrawler.ViewCrawler/Editor",
				"com/mixpanel/android/viewcrawler/ViewCrawler$EmulatorConnector:Mixpanel.Android.ViewCrawler.ViewCrawler/EmulatorConnector",
				"com/mixpanel/android/viewcrawler/ViewCrawler$LifecycleCallbacks:Mixpanel.Android.ViewCrawler.ViewCrawler/LifecycleCallbacks",
				"com/mixpanel/android/viewcrawler/ViewCrawler$VariantChange:Mixpanel.Android.ViewCrawler.ViewCrawler/VariantChange",
				"com/mixpanel/android/viewcrawler/ViewCrawler$VariantTweak:Mixpanel.Android.ViewCrawler.ViewCrawler/VariantTweak",
				"com/mixpanel/android/viewcrawler/ViewCrawler$ViewCrawlerHandler:Mixpanel.Android.ViewCrawler.ViewCrawler/ViewCrawlerHandler"
			};
			// As with every other package converter, a class name missing from this table comes
			// back as null.
			return Lookup (package_com_mixpanel_android_viewcrawler_mappings, klass);
		}
	}
}
