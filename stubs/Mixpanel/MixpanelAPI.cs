// Plain stand-in for the Mixpanel analytics SDK binding (Mixpanel.Android), not the SDK itself:
// only the members the app's code calls. Nothing is sent anywhere and no survey is ever available;
// an in-app notification is available only once a test's own OfferNotification sets one, and is
// handed out once. Compiled into Java.Interop's assembly, next to the type registrations that name
// these types. Inside namespace Mixpanel.Android.*, Android.X would mean Mixpanel.Android.X, so the
// platform types are written global::Android.X.
using System.Collections.Generic;

namespace Mixpanel.Android.MpMetrics
{
	public class MixpanelAPI
	{
		static readonly Dictionary<string, MixpanelAPI> instances = new Dictionary<string, MixpanelAPI> ();

		readonly PeopleImpl people = new PeopleImpl ();

		/// <summary>One instance per project token, as every caller with the same token shares it.</summary>
		public static MixpanelAPI GetInstance (global::Android.Content.Context context, string token)
		{
			lock (instances) {
				if (!instances.TryGetValue (token ?? "", out var api))
					instances [token ?? ""] = api = new MixpanelAPI ();
				return api;
			}
		}

		public IPeople People => people;

		static InAppNotification offered;

		/// <summary>A test's own call: People.NotificationIfAvailable hands this notification once. None otherwise.</summary>
		public static void OfferNotification (InAppNotification notification) => offered = notification;

		public void Identify (string distinctId)
		{
		}

		/// <summary>Forgets the identity set by Identify.</summary>
		public void Reset ()
		{
		}

		public void Track (string eventName, IDictionary<string, string> properties)
		{
		}

		public void Flush ()
		{
		}

		public interface IPeople
		{
			InAppNotification NotificationIfAvailable { get; }

			void ShowNotificationIfAvailable (global::Android.App.Activity activity);

			void ShowSurveyIfAvailable (global::Android.App.Activity activity);

			void TrackNotification (string eventName, InAppNotification notification);

			void TrackNotificationSeen (InAppNotification notification);

			void SetPushRegistrationId (string registrationId);
		}

		public class PeopleImpl : IPeople
		{
			public InAppNotification NotificationIfAvailable => System.Threading.Interlocked.Exchange (ref offered, null);

			public void ShowNotificationIfAvailable (global::Android.App.Activity activity)
			{
			}

			public void ShowSurveyIfAvailable (global::Android.App.Activity activity)
			{
			}

			public void TrackNotification (string eventName, InAppNotification notification)
			{
			}

			public void TrackNotificationSeen (InAppNotification notification)
			{
			}

			public void SetPushRegistrationId (string registrationId)
			{
			}
		}
	}
}
