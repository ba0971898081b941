/*
 * Answers the common app info service's platform questions for Android. The version and build come
 * from fixed constants, the device details from Build and the locale from the current culture, and
 * it can open the app's settings screen.
 */
using System.Globalization;
using Android.Content;
using Android.OS;
using VELDAZA.Mobile.Core;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Services;

namespace VELDAZA.Mobile.Droid.Services
{
    /// <summary>
    /// The app's version (the manifest's) and the device's details; the terms and privacy URLs
    /// come from CommonAppInfoService.
    /// </summary>
    public class AppInfoService : CommonAppInfoService
    {
        private const string VersionName = "1.0";
        private const string VersionCode = "1";
        private readonly Context _context;
        private readonly IAppPlatformConfigurationSettings _platformSettings;

        public AppInfoService(Context context, IEnvironmentConfigurationSettings settings, IAppPlatformConfigurationSettings platformSettings)
            : base(settings)
        {
            _context = context;
            _platformSettings = platformSettings;
        }

        /// <summary>
        /// With these constants, the full version reads 1.0 (1).
        /// </summary>
        public override string GetFullVersionString() => VersionName + " (" + VersionCode + ")";
        public override string GetVersion() => VersionName;
        public override string GetBuild() => VersionCode;
        public override string GetFacebookAppId() => string.Empty;
        public override string GetDeviceManufacturer() => Build.Manufacturer;
        public override string GetDeviceName() => Build.Model;
        /// <summary>
        /// Device name and device model both return Build.Model.
        /// </summary>
        public override string GetDeviceModel() => Build.Model;
        public override string GetSystemName() => "Android";
        public override string GetSystemVersion() => Build.VERSION.Release;
        /// <summary>
        /// Every device reports Normal resolution.
        /// </summary>
        public override DeviceResolution Resolution => DeviceResolution.Normal;
        /// <summary>
        /// Uses underscores, so en-GB becomes en_GB.
        /// </summary>
        public override string GetUserLocaleIdentifier() => CultureInfo.CurrentCulture.Name.Replace('-', '_');
        public override string GetAdvertisingIdentifier() => string.Empty;

        public override void OpenAppSettings()
        {
            // The package name comes from the platform settings, so the screen that opens is that
            // package's details page.
            var intent = new Intent("android.settings.APPLICATION_DETAILS_SETTINGS", Android.Net.Uri.Parse("package:" + _platformSettings.PackageName));
            // NewTask lets the activity start from a context that is not an activity.
            intent.AddFlags(ActivityFlags.NewTask);
            _context.StartActivity(intent);
        }
    }
}
