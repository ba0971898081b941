using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Core.Services
{
    /// <inheritdoc />
    public abstract class CommonAppInfoService : IAppInfoService
    {
        private readonly IEnvironmentConfigurationSettings _settings;

        /// <inheritdoc />
        public abstract string GetFullVersionString();

        /// <inheritdoc />
        public abstract string GetVersion();

        /// <inheritdoc />
        public abstract string GetBuild();

        /// <inheritdoc />
        public abstract string GetFacebookAppId();

        /// <inheritdoc />
        public abstract string GetDeviceManufacturer();

        /// <inheritdoc />
        public abstract string GetDeviceName();

        /// <inheritdoc />
        public abstract string GetDeviceModel();

        /// <inheritdoc />
        public abstract string GetSystemName();

        /// <inheritdoc />
        public abstract string GetSystemVersion();

        /// <inheritdoc />
        public abstract DeviceResolution Resolution { get; }

        /// <inheritdoc />
        public abstract string GetUserLocaleIdentifier();

        /// <inheritdoc />
        public abstract string GetAdvertisingIdentifier();

        /// <inheritdoc />
        public abstract void OpenAppSettings();

        /// <summary>
        /// Gets the environment settings.
        /// </summary>
        protected IEnvironmentConfigurationSettings Settings
        {
            get { return _settings; }
        }

        /// <summary>
        /// Constructs an app info service.
        /// </summary>
        /// <param name="settings">The environment feature settings, should be determined by build config set.</param>
        public CommonAppInfoService(IEnvironmentConfigurationSettings settings)
        {
            // The value is not checked here, so a null settings object only fails later, when one
            // of the URL methods reads it.
            _settings = settings;
        }

        /// <inheritdoc />
        public string GetTermsOfServiceUrl()
        {
            // The root is joined directly to the path with no separator, so WebsiteRootUrl must
            // end with a slash or the path runs straight into the host name. A null root formats
            // as empty and leaves only the relative path.
            return string.Format("{0}{1}", _settings.WebsiteRootUrl, "info/terms-of-service-app");
        }

        /// <inheritdoc />
        public string GetPrivacyPolicyUrl()
        {
            // Uses the same rule as the terms-of-service address: the root needs a trailing slash.
            return string.Format("{0}{1}", _settings.WebsiteRootUrl, "info/privacy-app");
        }
    }
}
