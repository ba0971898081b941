/*
 * Supplies the live build's fixed endpoint URLs, keys and identifiers, all assigned in the
 * parameterless constructor and read by callers through the shared settings interface. The
 * constructor first writes every default, then checks one environment variable. When that variable
 * is non-empty, it rebuilds the API URL and the three image-related URLs on that server. The
 * defaults must come before the check, or they would overwrite the override. Other members keep
 * their defaults whatever the variable holds.
 */
namespace VELDAZA.Mobile.Core.Configuration
{
    /// <summary>
    /// Settings for the live store build, mirroring the staging class member for member so both
    /// satisfy one interface.
    /// </summary>
    public class AppStoreEnvironmentConfigurationSettings : IEnvironmentConfigurationSettings
    {
        /// <summary>
        /// The first four properties have protected setters, so a subclass may replace them after
        /// this constructor runs; the rest use private setters or are get-only and stay fixed once
        /// construction ends.
        /// </summary>
        public string BraneNoImageUrlPrefix
        {
            get; protected set;
        }

        public string BraneNoCharityLogoImageUrlPrefix
        {
            get; protected set;
        }

        public string JGApiUrl
        {
            get; protected set;
        }

        public string MiraTraApiKey
        {
            get; protected set;
        }

        public string APIKey
        {
            get; private set;
        }
        public string JGRootUrl
        {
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
        /// Get-only auto-properties can be assigned only in the constructor or an initializer, so
        /// these three can never change afterwards, even from a subclass.
        /// </summary>
        public string GoogleAnalyticsKey { get; }
        public string LinkServiceRootUrl { get; }
        public string DonateDomain { get; }


        /// <summary>
        /// Any new interface member needs a value here and in the staging constructor, or it stays
        /// null or zero.
        /// </summary>
        public AppStoreEnvironmentConfigurationSettings()
        {
            
            // Both prefixes end in "img=", so callers append an image name directly, as in prefix
            // + "photo.jpg".
            BraneNoImageUrlPrefix = "http://www.giving-platform.example/Utils/imaging.ashx?imageType=frpphoto&img=";
            BraneNoCharityLogoImageUrlPrefix = "http://www.giving-platform.example/Utils/imaging.ashx?imageType=charitybrandinglogo&img=";
            APIKey = "PRODUCTION_API_KEY";
            // The trailing slash lets a relative path such as "account" be appended without adding
            // a separator.
            JGApiUrl = "https://api.giving-platform.example/v1/";
            MiraTraApiKey = "PRODUCTION_MIRATRA_API_KEY";
            // Holds a bare host with no scheme or www, so callers must add their own.
            JGRootUrl = "giving-platform.example";
            JGWebFacebookLoginEndpoint = "https://www.giving-platform.example/signin/fblogin";
            JGWebEmailLoginEndpoint = "https://www.giving-platform.example/signin/login";
            JGWebAuthCookieName = ".GGASPXAUTH";
            ImageServiceRootUrl = "https://images.giving-platform.example/image/";
            FacebookOAuthUrl = "https://m.facebook.com/dialog/oauth";
            // Unlike HomeRootUrl and LinkServiceRootUrl below, this one ends in a slash, so code
            // joining paths onto these roots must handle each form differently.
            WebsiteRootUrl = "https://www.giving-platform.example/";
            // Differs from the staging id, so data keyed on it does not carry across environments.
            CrowdfundingCharityId = 248106;
            JGUrlScheme = "givingplatform";
            FacebookNamespace = "jgdonation";
            CampaignsRootUrl = "https://www.giving-platform.example/campaigns/";
            CrowdfundingRootUrl = "https://www.giving-platform.example/crowdfunding/";
            HomeRootUrl = "https://home.giving-platform.example";
            ZendeskAppId = "ZENDESK_APP_ID";
            ZendeskUrl = "https://support.giving-platform.example";
            ZendeskoAuthClientId = "ZENDESK_OAUTH_CLIENT_ID";
            MixPanelToken = "PRODUCTION_MIXPANEL_TOKEN";
            GoogleAnalyticsKey = "PRODUCTION_GOOGLE_ANALYTICS_KEY";
            LinkServiceRootUrl = "https://link.giving-platform.example";
            // Like JGRootUrl, this is a bare host with no scheme.
            DonateDomain = "donate.giving-platform.example";

            // VELDAZA_SERVER_URL, when set, points the API and image hosts at that server.
            var server = System.Environment.GetEnvironmentVariable("VELDAZA_SERVER_URL")?.TrimEnd('/');
            // A value made only of spaces is not empty, so it passes this check and is used as the
            // server.
            if (!string.IsNullOrEmpty(server))
            {
                JGApiUrl = server + "/v1/";
                BraneNoImageUrlPrefix = server + "/Utils/imaging.ashx?imageType=frpphoto&img=";
                BraneNoCharityLogoImageUrlPrefix = server + "/Utils/imaging.ashx?imageType=charitybrandinglogo&img=";
                // The override path is "/images/", not the default's "/image/", so each image URL
                // keeps whichever path its host form implies.
                ImageServiceRootUrl = server + "/images/";
            }
        }
    }
}
