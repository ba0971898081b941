/*
 * Reports analytics to Google Analytics through one tracker built from the GoogleAnalyticsKey
 * setting. Events are sent at once, while the identity is set on the tracker and rides along with
 * every later hit. Traits, increments and revenue are not sent.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Gms.Analytics;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Droid.Services
{
    /// <summary>
    /// Sends each analytics event to Google Analytics as an event hit, with the signed-in user's
    /// e-mail as the user id.
    /// </summary>
    public class GoogleAnalyticsProvider : IAnalyticsProvider
    {
        private readonly Tracker _tracker;

        public GoogleAnalyticsProvider(Context context, IEnvironmentConfigurationSettings settings)
        {
            _tracker = GoogleAnalytics.GetInstance(context).NewTracker(settings.GoogleAnalyticsKey);
        }

        public void RecordEvent(AnalyticsEvent analyticsEvents, IDictionary<string, string> eventProperties)
        {
            // The category is always "app" and the action is the enum value's name;
            // eventProperties are not sent.
            _tracker.Send(new HitBuilders.EventBuilder("app", analyticsEvents.ToString()).Build());
        }

        public void SetIdentity(string email, IdentityContext context = IdentityContext.Login)
        {
            // "&uid" is the Measurement Protocol user-id parameter; because it is set on the
            // tracker, every later hit carries it.
            _tracker.Set("&uid", email);
        }

        public void AddTraits(IDictionary<string, string> traits)
        {
        }

        public void ClearIdentity()
        {
            // Setting null removes the user id, so later hits go out without it.
            _tracker.Set("&uid", null);
        }

        public void Increment(string property, float amount)
        {
        }

        public void TrackRevenue(float amount)
        {
        }
    }
}
