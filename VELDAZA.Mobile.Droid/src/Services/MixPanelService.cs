/*
 * Passes the device's push token to Mixpanel's people profile for the MixPanelToken setting. Each
 * call fetches the SDK instance for that token.
 */
using System.Threading.Tasks;
using Android.Content;
using Mixpanel.Android.MpMetrics;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Services;

namespace VELDAZA.Mobile.Droid.Services
{
    /// <summary>
    /// Hands the device's push token to Mixpanel's people profile, so Mixpanel can send it
    /// notifications.
    /// </summary>
    public class MixPanelService : IMixPanelService
    {
        private readonly Context _context;
        private readonly IEnvironmentConfigurationSettings _environmentSettings;

        public MixPanelService(Context context, IEnvironmentConfigurationSettings environmentSettings)
        {
            _context = context;
            _environmentSettings = environmentSettings;
        }

        public Task SetPushDeviceToken(string deviceToken)
        {
            // The SDK sends the update to Mixpanel on its own, so the returned task is already
            // complete and does not wait for it.
            MixpanelAPI.GetInstance(_context, _environmentSettings.MixPanelToken).People.SetPushRegistrationId(deviceToken);
            return Task.CompletedTask;
        }
    }
}
