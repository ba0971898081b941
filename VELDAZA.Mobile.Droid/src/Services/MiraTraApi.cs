using System.Collections.Generic;
using Android.Content;
using Com.Miratra.Sdk;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Droid.Services
{
    /// <summary>
    /// The MiraTra SDK wrapper the shared code records analytics through, over the Java SDK's
    /// shared API instance for the MiraTraApiKey setting.
    /// </summary>
    public class MiraTraApi : IMiraTraSdkWrapper
    {
        private readonly MiraTraAPI _api;

        public MiraTraApi(Context context, IEnvironmentConfigurationSettings environmentSettings)
        {
            _api = MiraTraAPI.SharedAPI(environmentSettings.MiraTraApiKey, context);
        }

        /// <summary>
        /// Setting null clears the identity; any other value identifies the user by it.
        /// </summary>
        public string Identity
        {
            get { return _api.Identity(); }
            set
            {
                if (value == null)
                    _api.ClearIdentity();
                else
                    _api.Identify(value);
            }
        }

        public void Alias(string firstIdentity, string secondIdentity)
        {
            _api.Alias(firstIdentity, secondIdentity);
        }

        public void Record(string eventName, IDictionary<string, string> eventProperties = null)
        {
            if (eventProperties == null)
                _api.Record(eventName);
            else
                _api.Record(eventName, eventProperties);
        }

        public IDictionary<string, string> Properties
        {
            set { _api.Set(value); }
        }

        public void AutoRecordInstalls()
        {
            _api.AutoRecordInstalls();
        }

        public void AutoSetHardwareProperties()
        {
            _api.AutoSetHardwareProperties();
        }

        public void AutoSetAppProperties()
        {
            _api.AutoSetAppProperties();
        }

        /// <summary>
        /// The SDK has no app life-cycle recording, so there is nothing to switch on.
        /// </summary>
        public void AutoRecordAppLifeCycle()
        {
        }
    }
}
