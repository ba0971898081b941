/*
 * Read-only environment settings: root URLs, login endpoints, a cookie name, API keys and tokens
 * for back-end and outside services. Implementations supply the values, and no property has a
 * setter, so consumers can only read them.
 */
namespace VELDAZA.Mobile.Core.Configuration
{
    public interface IEnvironmentConfigurationSettings
    {
        string BraneNoImageUrlPrefix { get; }
        string BraneNoCharityLogoImageUrlPrefix { get; }
        string JGApiUrl { get; }
        string MiraTraApiKey { get; }
        string APIKey { get; }
        string JGRootUrl { get; }
        string JGWebFacebookLoginEndpoint { get; }
        string JGWebEmailLoginEndpoint { get; }
        string JGWebAuthCookieName { get; }
        string ImageServiceRootUrl { get; }
        string FacebookOAuthUrl { get; }
        string WebsiteRootUrl { get; }
        /// <summary>
        /// The one non-string setting, an integer charity id.
        /// </summary>
        int CrowdfundingCharityId { get; }
        string JGUrlScheme { get; }
        string FacebookNamespace { get; }
        string CampaignsRootUrl { get; }
        string CrowdfundingRootUrl { get; }
        string HomeRootUrl { get; }
        string ZendeskAppId { get; }
        string ZendeskUrl { get; }
        string ZendeskoAuthClientId { get; }
        string MixPanelToken { get; }
        string GoogleAnalyticsKey { get; }
        string LinkServiceRootUrl { get; }
        string DonateDomain { get; }
    }
}
