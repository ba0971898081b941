/*
 * Forwards identity changes and named events to an injected MiraTra SDK wrapper. The constructor
 * also tells the wrapper to record installs automatically. Identity state lives in the wrapper's
 * Identity property, which the identity methods read and overwrite.
 */
using System.Collections.Generic;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Core.AnalyticsProviders
{
    /// <summary>
    /// Sends analytics to the MiraTra SDK wrapper; traits, increments and revenue are accepted
    /// and dropped.
    /// </summary>
    public class MiraTraProvider : IAnalyticsProvider
    {
        private readonly IMiraTraSdkWrapper api;

        public MiraTraProvider(IMiraTraSdkWrapper api)
        {
            this.api = api;
            api.AutoRecordInstalls();
        }

        public void SetIdentity(string email, IdentityContext context = IdentityContext.Login)
        {
            // Aliasing runs only when a previous identity is set; on a first login the old value
            // is null or empty, so it is skipped. The context argument is not used.
            if (!string.IsNullOrEmpty(api.Identity)) api.Alias(api.Identity, email);
            api.Identity = email;
        }

        public void ClearIdentity()
        {
            // After clearing, the next SetIdentity finds no previous identity and skips the alias
            // step.
            api.Identity = null;
        }

        public void RecordEvent(AnalyticsEvent analyticsEvents,  IDictionary<string, string> eventProperties)
        {
            // The event name sent to the wrapper is the enum member's name, from ToString.
            api.Record(analyticsEvents.ToString(), eventProperties);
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
