using Android.App;
using Android.Content;
using Android.Gms.Gcm;
using Android.Gms.Gcm.Iid;
using MvvmCross.Platform;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Droid.Services
{
    /// <summary>
    /// Registers the app with Google Cloud Messaging under the app's sender id and hands the
    /// device token to the push notifications service, which stores it for the signed-in user.
    /// </summary>
    [Service(Exported = false)]
    public class RegistrationIntentService : IntentService
    {
        public RegistrationIntentService() : base("RegistrationIntentService")
        {
        }

        protected override void OnHandleIntent(Intent intent)
        {
            var senderId = Mvx.Resolve<IAppPlatformConfigurationSettings>().GCSSenderId;
            var token = InstanceID.GetInstance(this).GetToken(senderId, GoogleCloudMessaging.InstanceIdScope, null);
            // The service reports its own failures; the registration is not waited for.
            Mvx.Resolve<IPushNotificationsService>().UpdateDeviceTokenAsync(token, MobilePlatform.Android);
        }
    }
}
