using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Services;

namespace VELDAZA.Mobile.Droid.Services
{
    /// <summary>
    /// Keeps the device's push token for Mixpanel's notifications.
    /// </summary>
    public class MixPanelService : IMixPanelService
    {
        public string PushDeviceToken { get; private set; }

        public Task SetPushDeviceToken(string deviceToken)
        {
            PushDeviceToken = deviceToken;
            return Task.CompletedTask;
        }
    }
}
