/*
 * Holds fixed endpoints, keys and identifiers for one environment, all assigned once in the
 * constructor and read through IEnvironmentConfigurationSettings. Nothing is loaded from a file or
 * the network, so changing a value means changing this constructor.
 */
using Newtonsoft.Json;

namespace VELDAZA.Mobile.Core.Configuration
{
    /// <summary>
    /// Every value is a literal set at construction, so two instances always hold identical
    /// settings.
    /// </summary>
    public class ReleaseEnvironmentConfigurationSettings : IEnvironmentConfigurationSettings
    {
        /// <summary>
        /// The first four properties have protected setters, so a subclass can replace them after
        /// this constructor runs. The others have private setters or no setter at all.
        /// </summary>
        public string BraneNoImageUrlPrefix
        {
            get; protected set;
        }

        /// <summary>
        /// Like the other image prefix, this ends in "img=", so an image identifier can be appended
        /// directly. ImageUrlConverter produces that shape, since it prepends its parameter to the
        /// bound value.
        /// </summary>
        public string BraneNoCharityLogoImageUrlPrefix
        {
            get; protected set;
        }

        public string JGApiUrl
        {
            // The trailing slash lets relative resource paths be appended without adding a
            // separator.
            get; protected set;
        }

        public string MiraTraApiKey
        {
            get; protected set;
        }

        /// <summary>
        /// From here on, setters are private or absent, so only this class can assign these values.
        /// </summary>
        public string APIKey
        {
            get; private set;
        }
        public string JGRootUrl
        {
            // Unlike the other URLs, this value has no scheme, so callers that need a full URL
            // must add one.
            get; private set;
        }
        public string JGWebFacebookLoginEndpoint
        {
            get; private set;
        }
        public string JGWebEmailLoginEndpoint
        {
            get; private set;
        }
        public string JGWebAuthCookieName
        {
            get; private set;
        }
        public string ImageServiceRootUrl
        {
            get; private set;
        }
        public string FacebookOAuthUrl
        {
            get; private set;
        }
        public string WebsiteRootUrl { get; private set; }
        /// <summary>
        /// This is a numeric identifier rather than a URL; it is the only int setting here.
        /// </summary>
        public int CrowdfundingCharityId { get; private set; }
        public string JGUrlScheme { get; private set; }
        public string FacebookNamespace { get; private set; }
        public string CampaignsRootUrl { get; private set; }
        public string CrowdfundingRootUrl { get; private set; }
        public string HomeRootUrl { get; private set; }
        public string ZendeskAppId { get; private set; }
        public string ZendeskUrl { get; private set; }
        public string ZendeskoAuthClientId { get; private set; }
        public string MixPanelToken { get; private set; }
        /// <summary>
        /// This property and the next two have only getters, so the constructor is the only place
        /// they can be assigned.
        /// </summary>
        public string GoogleAnalyticsKey { get; }

        public string DonateDomain { get; }


        public string LinkServiceRootUrl { get; }


        /// <summary>
        /// Values are assigned in declaration-independent order. Each one is a constant, so the
        /// order of assignment has no effect.
        /// </summary>
        public ReleaseEnvironmentConfigurationSettings()
        {
            BraneNoImageUrlPrefix = "http://www.giving-platform.example/Utils/imaging.ashx?imageType=frpphoto&img=";
            BraneNoCharityLogoImageUrlPrefix = "http://www.giving-platform.example/Utils/imaging.ashx?imageType=charitybrandinglogo&img=";
            APIKey = "STAGING_API_KEY";
            JGApiUrl = "https://api.staging.giving-platform.example/v1/";
            MiraTraApiKey = "STAGING_MIRATRA_API_KEY";
            JGRootUrl = "www.staging.giving-platform.example";
            JGWebFacebookLoginEndpoint = "https://www.staging.giving-platform.example/signin/fblogin";
            JGWebEmailLoginEndpoint = "https://www.staging.giving-platform.example/signin/login";
            JGWebAuthCookieName = ".GGASPXAUTH_STAGING";
            ImageServiceRootUrl = "https://images.staging.giving-platform.example/image/";
            FacebookOAuthUrl = "https://m.facebook.com/dialog/oauth";
            WebsiteRootUrl = "https://v3-staging.giving-platform.example/";
            CrowdfundingCharityId = 247158;
            JGUrlScheme = "givingplatformstaging";
            FacebookNamespace = "jgdonationstaging";
            CampaignsRootUrl = "https://www.staging.giving-platform.example/campaigns/";
            CrowdfundingRootUrl = "https://www.giving-platform.example/crowdfunding/";
            HomeRootUrl = "https://home.staging.giving-platform.example";
            ZendeskAppId = "ZENDESK_APP_ID";
            ZendeskUrl = "https://support.giving-platform.example";
            ZendeskoAuthClientId = "ZENDESK_OAUTH_CLIENT_ID";
            MixPanelToken = "STAGING_MIXPANEL_TOKEN";
            GoogleAnalyticsKey = "STAGING_GOOGLE_ANALYTICS_KEY";
            LinkServiceRootUrl = "https://link.staging.giving-platform.example";
            DonateDomain = "donate.staging.giving-platform.example";
        }
    }
}
