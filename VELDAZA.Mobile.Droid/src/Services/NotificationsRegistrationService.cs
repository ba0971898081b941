using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Droid.Services
{
    /// <summary>
    /// Android grants notifications when the app is installed: there is no permission to ask for
    /// and no settings screen to send the user to. The device registers for push when the home
    /// screen starts (TabbedHomeView).
    /// </summary>
    public class NotificationsRegistrationService : INotificationsRegistrationService
    {
        public void RequestPermissionForNotifications()
        {
        }

        public bool IsDeviceRegisteredForiOSNotifications()
        {
            return false;
        }

        public bool CanShowSettingsToRegisterForNotifications()
        {
            return false;
        }

        public Task ShowDeniedPermissionsDialog()
        {
            return Task.CompletedTask;
        }
    }
}
