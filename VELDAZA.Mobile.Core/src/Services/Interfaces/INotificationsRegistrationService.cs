/*
 * Notification permission contract: request permission, check registration, check whether settings
 * can be shown, and await a denied-permission dialog.
 */
using System.Threading.Tasks;

namespace VELDAZA.Mobile.Core.Services.Interfaces
{
  public interface INotificationsRegistrationService
  {
    void RequestPermissionForNotifications();
    bool IsDeviceRegisteredForiOSNotifications();
    bool CanShowSettingsToRegisterForNotifications();
    Task ShowDeniedPermissionsDialog();
  }

}
