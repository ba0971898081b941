/*
 * Read-only platform settings, exposed as four string properties with no setters.
 */
namespace VELDAZA.Mobile.Core.Configuration
{
    public interface IAppPlatformConfigurationSettings
    {
        string GCSSenderId { get; }
        string PackageName { get; }
        string StoreAppId { get; }
        string RaygunAppId { get; }
    }
}
