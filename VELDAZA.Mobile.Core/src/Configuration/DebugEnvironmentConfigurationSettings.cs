/*
 * Fixed environment values for a debug build: API and web endpoints, image prefixes, service keys
 * and app identifiers, all assigned once in the constructor. Setter visibility differs. The two
 * image prefixes, JGApiUrl and MiraTraApiKey have protected setters, so a subclass constructor can
 * replace them. The get-only properties can be set only in this constructor, and the remaining
 * properties have private setters.
 */
namespace VELDAZA.Mobile.Core.Configuration
{
	public class DebugEnvironmentConfigurationSettings : IEnvironmentConfigurationSettings
	{
	    public string BraneNoImageUrlPrefix { get; protected set; }
	    public string BraneNoCharityLogoImageUrlPrefix { get; protected set; }
        public string JGApiUrl { get; protected set;}
        public string APIKey { get; private set;}
        public string JGRootUrl { get; private set;}
        public string JGWebFacebookLoginEndpoint { get; private set;}
        public string JGWebEmailLoginEndpoint { get; private set; }
        public string JGWebAuthCookieName { get; private set;}
		public string MiraTraApiKey { get; protected set;}
		public string ImageServiceRootUrl { get; private set;}
	    public string XamarinInsightsKey { get; private set; }
        public string FacebookOAuthUrl { get; private set; }
        public string WebsiteRootUrl { get; private set; }
        public int CrowdfundingCharityId { get; private set; }
        public string JGUrlScheme { get; private set; }
        public string FacebookNamespace { get; private set; }
        /// <summary>
        /// AppId has a public setter and the constructor never assigns it, so it stays null until a
        /// caller sets it.
        /// </summary>
        public string AppId { get; set; }
        public string CampaignsRootUrl { get; private set; }
        public string CrowdfundingRootUrl { get; private set; }
	    public string HomeRootUrl { get; private set; }
        public string ZendeskAppId { get; private set; }
        public string ZendeskUrl {get; private set;}
        public string ZendeskoAuthClientId {get; private set;}
        public string MixPanelToken { get; private set; }
        public string GoogleAnalyticsKey { get; }
        public string LinkServiceRootUrl { get; }
        public string DonateDomain { get; }

	    public DebugEnvironmentConfigurationSettings()
	    {
            // Both image prefixes end with an img= query parameter, so the image name is appended
            // directly to form a request.
            BraneNoImageUrlPrefix = "http://www.charityhub.example/Utils/imaging.ashx?imageType=frpphoto&img=";
            BraneNoCharityLogoImageUrlPrefix = "http://www.charityhub.example/Utils/imaging.ashx?imageType=charitybrandinglogo&img=";
            APIKey = "YOUR_API_KEY";
            JGApiUrl = "http://api.staging.charityhub.example/v1/";
            MiraTraApiKey = "YOUR_MIRATRA_API_KEY";
            // JGRootUrl is a bare host name with no scheme or trailing slash, unlike
            // WebsiteRootUrl, so a scheme has to be added to make a full URL from it.
            JGRootUrl = "www.staging.charityhub.example";
			JGWebFacebookLoginEndpoint = "https://www.staging.charityhub.example/signin/fblogin";
			JGWebEmailLoginEndpoint = "https://www.staging.charityhub.example/signin/login";
            JGWebAuthCookieName = ".GGASPXAUTH_STAGING";
			ImageServiceRootUrl = "https://images.staging.charityhub.example/image/";
            FacebookOAuthUrl = "https://m.facebook.com/dialog/oauth";
            WebsiteRootUrl = "https://www.staging.charityhub.example/";
            // CrowdfundingCharityId is an integer, while the other identifiers in this class are
            // strings.
            CrowdfundingCharityId = 247158;
            JGUrlScheme = "branenodev";
            FacebookNamespace = "YOUR_FACEBOOK_NAMESPACE";
            CampaignsRootUrl = "https://www.staging.charityhub.example/campaigns/";
            CrowdfundingRootUrl = "https://www.staging.charityhub.example/crowdfunding/";
		    HomeRootUrl = "https://home.staging.charityhub.example";
            ZendeskAppId = "YOUR_ZENDESK_APP_ID";
		    ZendeskUrl = "https://support.charityhub.example";
		    ZendeskoAuthClientId = "YOUR_ZENDESK_OAUTH_CLIENT_ID";
            MixPanelToken = "YOUR_MIXPANEL_TOKEN";
            GoogleAnalyticsKey = "YOUR_GOOGLE_ANALYTICS_KEY";
            LinkServiceRootUrl = "http://link.staging.charityhub.example";
            // DonateDomain is also a bare host name with no scheme.
            DonateDomain = "donate.dev.charityhub.example";
	    }
	}
}
