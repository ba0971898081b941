using VELDAZA.Mobile.Core.Configuration;

namespace VELDAZA.Mobile.Droid.Configuration
{
    /// <summary>
    /// Settings of the Play Store build. The package name is the manifest's; the app holds no
    /// sender id, store id or Raygun key, so those stay empty.
    /// </summary>
    public class AndroidPlayStoreConfigurationSettings : IAppPlatformConfigurationSettings
    {
        public string GCSSenderId => string.Empty;

        public string PackageName => "com.braneno.app";

        public string StoreAppId => PackageName;

        public string RaygunAppId => string.Empty;
    }
}
