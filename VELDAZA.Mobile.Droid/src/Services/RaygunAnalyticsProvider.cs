/*
 * Turns on Raygun crash reporting when the provider is constructed, using the RaygunAppId setting.
 * The signed-in user's e-mail is attached to later reports, and analytics events, traits,
 * increments and revenue are not sent.
 */
using System.Collections.Generic;
using Mindscape.Raygun4Net;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Droid.Services
{
    /// <summary>
    /// Attaches Raygun crash reporting with the platform's key and tags reports with the
    /// signed-in user.
    /// </summary>
    public class RaygunAnalyticsProvider : IAnalyticsProvider
    {
        public RaygunAnalyticsProvider(IAppPlatformConfigurationSettings settings)
        {
            // Constructing this provider is what turns crash reporting on; SetIdentity and
            // ClearIdentity rely on the client that Attach sets as RaygunClient.Current.
            RaygunClient.Attach(settings.RaygunAppId);
        }

        public void RecordEvent(AnalyticsEvent analyticsEvents, IDictionary<string, string> eventProperties)
        {
        }

        public void SetIdentity(string email, IdentityContext context = IdentityContext.Login)
        {
            // The user is set on the shared client, so every later crash report carries it.
            RaygunClient.Current.User = email;
        }

        public void AddTraits(IDictionary<string, string> traits)
        {
        }

        public void ClearIdentity()
        {
            // Setting null removes the user from later reports.
            RaygunClient.Current.User = null;
        }

        public void Increment(string property, float amount)
        {
        }

        public void TrackRevenue(float amount)
        {
        }
    }
}
