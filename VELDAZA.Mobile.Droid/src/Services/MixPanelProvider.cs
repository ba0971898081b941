/*
 * Reports analytics to Mixpanel through the SDK instance for the MixPanelToken setting. The
 * instance is fetched in Initialize, and SetIdentity, ClearIdentity and RecordEvent all call
 * through it.
 */
using System.Collections.Generic;
using Android.Content;
using Mixpanel.Android.MpMetrics;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Droid.Services
{
    /// <summary>
    /// Sends analytics to Mixpanel for the MixPanelToken setting; traits, increments and revenue
    /// are accepted and dropped. Initialize must run before any event is sent.
    /// </summary>
    public class MixPanelProvider : IAnalyticsProvider
    {
        private readonly IEnvironmentConfigurationSettings _environmentSettings;
        /// <summary>
        /// Null until Initialize runs, so any member that uses it before then throws
        /// NullReferenceException.
        /// </summary>
        private MixpanelAPI _mixPanel;

        public MixPanelProvider(IAppPlatformConfigurationSettings platformSettings, IEnvironmentConfigurationSettings environmentSettings)
        {
            _environmentSettings = environmentSettings;
        }

        public void Initialize(Context context)
        {
            _mixPanel = MixpanelAPI.GetInstance(context, _environmentSettings.MixPanelToken);
        }

        public void SetIdentity(string email, IdentityContext context = IdentityContext.Login)
        {
            // The e-mail becomes the Mixpanel distinct id, so later events are tied to it.
            _mixPanel.Identify(email);
        }

        public void ClearIdentity()
        {
            // Reset drops the stored identity, so later events are recorded anonymously.
            _mixPanel.Reset();
        }

        public void RecordEvent(AnalyticsEvent analyticsEvents, IDictionary<string, string> eventProperties)
        {
            // The event name is the enum value's name, and the properties are passed to Mixpanel
            // unchanged.
            _mixPanel.Track(analyticsEvents.ToString(), eventProperties);
        }

        public void AddTraits(IDictionary<string, string> traits)
        {
        }

        public void Increment(string property, float amount)
        {
        }

        public void TrackRevenue(float amount)
        {
        }
    }
}
