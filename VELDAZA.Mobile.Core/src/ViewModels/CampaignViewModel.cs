/*
 * Backs a campaign page screen. Init turns a page path into the campaign's full address under the
 * configured campaigns root, then starts a background request for the campaign's details. The
 * title, summary and ids from that request later fill sharing text, analytics properties and
 * navigation parameters. The donate command publishes an analytics message and hands a tracked
 * address to the browser service. The other commands open the charity profile, a fundraising page
 * or page creation. Both sharing methods parse CampaignPageUrl, so they need Init to have run, and
 * every call to either one publishes a share analytics message.
 */
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Campaign;
using VELDAZA.Mobile.Core.Services.Interfaces;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using System;
using System.Windows.Input;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.ViewModels.Contracts;

namespace VELDAZA.Mobile.Core.ViewModels
{
	public class CampaignViewModel : BaseViewModel, ISharable
	{
        private string _campaignImageUrl;
        /// <summary>
        /// This field, the summary and both ids are written only by the details continuation in
        /// Init, which runs on a pool thread. They are read on whichever thread later shares,
        /// donates or navigates.
        /// </summary>
        private string _campaignTitle;
        private string _charityName;
        private string _campaignSummary;
        private string _charityUrl;
        private string _charityId;
        private string _campaignId;
	    private readonly IEnvironmentConfigurationSettings _config;
        private readonly IBrowserService _browserService;
        private readonly ICampaignService _campaignService;

        public CampaignViewModel (ICampaignService campaignService, 
            IMvxMessenger messenger, 
            IUserService userService, 
            INetworkReachabilityService reachabilityService, 
            IEnvironmentConfigurationSettings config,
            IBrowserService browserService)
            : base(messenger, userService, reachabilityService)
		{
	        _config = config;
            _browserService = browserService;
            _campaignService = campaignService;

        }

        /// <summary>
        /// pageUrl is expected as "charity/{name}/{campaign}" or "{name}/{campaign}", with or
        /// without a leading slash. Both become "/charity/{name}/{campaign}", so "acme/run" becomes
        /// "/charity/acme/run", and its split gives "", "charity", "acme", "run", making index 2
        /// the charity name and index 3 the campaign name. Fewer segments make the indexing throw.
        /// The charity's name and address are those a feed card hands on; other callers leave
        /// them null.
        /// </summary>
        public void Init(string pageUrl, string campaignImageUrl, string charityName, string charityUrl)
        {
            var builder = new UriBuilder(_config.CampaignsRootUrl);
            _charityName = charityName;
            _charityUrl = charityUrl;

            // Trims every leading slash and puts back exactly one, so "//acme/run" and "acme/run"
            // both become "/acme/run" before the prefix check.
            pageUrl = "/" + pageUrl.TrimStart('/');
            if (!pageUrl.StartsWith("/charity/"))
            {
                pageUrl = "/charity" + pageUrl;
            }

            // The page path is appended to the root's existing path rather than replacing it, so
            // any path the configured root carries stays in front of "/charity/...".
            builder.Path = builder.Path + pageUrl;
            var charityShortName = pageUrl.Split('/')[2];
            var campaignName = pageUrl.Split('/')[3];

            // The continuation is not awaited and runs on a thread-pool thread. The fields it sets
            // stay null until it completes, so sharing or donating earlier uses null title,
            // summary and ids. A failed or empty details request is reported to the user, and
            // those fields stay null.
            _campaignService.GetCampaignDetails(charityShortName, campaignName)
                .ContinueWith(campaign =>
                {
                    // The image address is stored inside the continuation and before the failure
                    // check. It is therefore null until the request finishes, and set even when
                    // the request fails.
                    _campaignImageUrl = campaignImageUrl;
                    // Exception is tested first because reading Result on a faulted task rethrows.
                    // A response that arrives without Data is treated as a failure too.
                    if (campaign.Exception != null || campaign.Result.Data == null)
                    {
                        PublishStandardErrorMessage();
                        return;
                    }
                    _campaignTitle = campaign.Result.Data.CampaignPageName;
                    _campaignSummary = campaign.Result.Data.Description;
                    // Ids are kept as strings because they go straight into anonymous navigation
                    // parameters, the cid query value and analytics properties.
                    _charityId = campaign.Result.Data.CharityId.ToString();
                    _campaignId = campaign.Result.Data.Id.ToString();
                });

            // Set synchronously, so the address is ready as soon as Init returns even though the
            // details are not. The setter raises a change notification for bound views.
            CampaignPageUrl = builder.Uri.ToString();
        }

	    private string campaignPageUrl;
	    public string CampaignPageUrl
        {
            get { return campaignPageUrl; }
            set
            {
                campaignPageUrl = value;
                RaisePropertyChanged(()=>CampaignPageUrl);
            }
        }

        /// <summary>
        /// Null when the caller handed on no charity name, and then the sharing text formatted
        /// with _charityName gets an empty slot.
        /// </summary>
        public string CharityName
        {
            get { return _charityName; }
        }

        /// <summary>
        /// Returns the charity address Init received, unchanged; it is null when the caller gave
        /// none.
        /// </summary>
        public string CharityUrlPath
        {
            get { return _charityUrl; }
        }

        public string StartFundraisingPath
        {
            get { return "/fundraising-page/creation"; }
        }

        public string FundraisingPagePath
        {
            // Rebuilt from the configured root on every read, with "/fundraising" appended as
            // plain text rather than through UriBuilder.
            get { return _config.JGRootUrl + "/fundraising"; }
        }

        public ICommand DonateCommand
        {
            get
            {
                // Each read of the property builds a new command. The view passes the donation
                // address as the parameter. The campaign exit address and a donation reference are
                // added to its query before the browser service loads it.
                return new MvxCommand<string>(url=> 
                {
                    var analyticsEvent = new AnalyticsEventMessage(this, AnalyticsEvent.Donate_Tapped);
	                analyticsEvent.EventProperties.Add("source","campaignView");
	                // The campaign_id property is added even when the details have not arrived or
	                // failed, in which case its value is null.
	                analyticsEvent.EventProperties.Add("campaign_id", _campaignId);

	                Messenger.Publish(analyticsEvent);

                    var builder = new UriBuilder(url);
                    _browserService.AddExitUrlToQueryString(builder, DonationDestination.Campaign);
                    _browserService.AddDonationReferenceToQueryString(builder);

                    _browserService.LoadUrl(builder.ToString());
                });
            }
        }

        public ICommand ShowCharityProfile
        {
            // Passes _charityId, which is null until the details arrive, so a tap before then
            // opens the profile with no id.
            get { return new MvxCommand(()=>ShowViewModel<CharityProfileViewModel>(new { charityId = _charityId })); }
        }

        public ICommand ShowFundraisingPage
        {
            get
            {
                // The short name is whatever the view passes as the command parameter; it is not
                // checked here.
                return new MvxCommand<string>(pageShortName =>
                    ShowViewModel<Fundraising.FundraisingViewModel>(new 
                    {    pageShortName = pageShortName}));
            }
        }

        public ICommand StartFundraising
        {
            get
            {
                return new MvxCommand(()=> 
                {
                    var builder = new UriBuilder(_config.JGRootUrl);
                    // The charity id goes in the query: in Path, UriBuilder would escape the "?".
                    builder.Path = "/fundraising-page/creation/";
                    // string.Format renders a null id as empty, giving "cid=" before the details
                    // arrive; with id 123 the query is "cid=123".
                    builder.Query = string.Format("cid={0}", _charityId);

                    ShowViewModel<PageCreation.CreateFundraisingPageViewModel>(new {url = builder.ToString()});
                });
            }
        }

	    /// <summary>
	    /// Facebook and Twitter only record a tracking code, which is added to the link after the
	    /// switch. WhatsApp, Email and Message add theirs inside the switch before formatting, so
	    /// the link embedded in their text already carries it. Any other provider gets no tracking
	    /// code.
	    /// </summary>
	    public SharingDetails GetPageSharingDetails(SharingProvider sharingProvider)
	    {
                var details = new SharingDetails();

	        string linkTrackingCode = null;

	        // A fresh builder is made from CampaignPageUrl on each call, so tracking codes never
	        // pile up across shares.
	        var builder = new UriBuilder(CampaignPageUrl);

	        string content;

                switch (sharingProvider)
                {
                    case SharingProvider.Facebook:
                        linkTrackingCode = "49";
                        content = _campaignSummary;
                        break;
                    case SharingProvider.Twitter:
                        linkTrackingCode = "50";
                        content = string.Format("Join me in supporting {0} on @braneno", _campaignTitle);
                        break;
                    case SharingProvider.Whatsapp:
                        _browserService.AddGATrackingInfoToQueryString(builder, "52");
                        content = string.Format("Join me in supporting {0} on @braneno. {1}", _campaignTitle, builder.ToString());
                        break;
                    case SharingProvider.Email:
                        _browserService.AddGATrackingInfoToQueryString(builder, "53");
                        content = string.Format(Strings.SharingCampaignsPageEmailContent,
                            _campaignTitle,
                            _charityName,
                            builder.ToString());

                        // Only the email case marks its content as HTML; every other provider
                        // leaves the default.
                        details.ContentIsHTML = true;

                        break;
                    case SharingProvider.Message:
                        _browserService.AddGATrackingInfoToQueryString(builder, "51");
                        content = string.Format("Join me in supporting {0} on @braneno", _campaignTitle);
                        break;
                    default:
                        linkTrackingCode = null;
                        content = string.Format("Join me in supporting {0} on @braneno. ", _campaignTitle);
                        break;
                }

	        if (linkTrackingCode != null)
	        {
	            _browserService.AddGATrackingInfoToQueryString(builder, linkTrackingCode);
	        }

                // Title, content and image are whatever the details continuation has stored so
                // far, and may be null.
                details.Title = _campaignTitle;
	        details.Content = content;
                details.ImageUrl = _campaignImageUrl;
                details.Url = builder.ToString();

                // Published on every call, so building share details is itself counted as a share
                // tap. It is tagged with the provider and the share type.
                var analyticsEvent = new AnalyticsEventMessage(this, AnalyticsEvent.Share_Tapped);
                analyticsEvent.EventProperties.Add("campaign_id", _campaignId);
                analyticsEvent.EventProperties.Add("source", "Campaign");
                analyticsEvent.EventProperties.Add("shareType", GetShareType().ToString());
                analyticsEvent.EventProperties.Add("sharingProvider", sharingProvider.ToString());

                Messenger.Publish(analyticsEvent);

                return details;
	    }

	    /// <summary>
	    /// Shares the campaign page after a donation. The title is always formatted with the
	    /// campaign title. Only Facebook, Messenger, Twitter and WhatsApp get content and a
	    /// tracking code; any other provider gets null content and an untracked link.
	    /// </summary>
	    public SharingDetails GetDonationSharingDetails(SharingProvider sharingProvider)
	    {
                var details = new SharingDetails();
                details.Title = string.Format(Strings.SharingCampaignPageDonationTitle, _campaignTitle);

	        var builder = new UriBuilder(CampaignPageUrl);

	        string linkTrackingCode = null;
	        string content = null;

                switch (sharingProvider)
                {
                    case SharingProvider.Facebook:
                        linkTrackingCode = "84";
                        content = _campaignSummary;
                        break;
                    case SharingProvider.FacebookMessenger:
                        linkTrackingCode = "87";
                        content = _campaignSummary;
                        break;
                    case SharingProvider.Twitter:
                        linkTrackingCode = "78";
                        content = string.Format(Strings.SharingCampaignPageDonationTwitterContent, _campaignTitle, _charityName);
                        break;
                    case SharingProvider.Whatsapp:
                        linkTrackingCode = "79";
                        content = string.Format(Strings.SharingCampaignPageDonationWhatsappContent,
                            _charityName,
                            builder.ToString());
                        break;
                }

	        if (linkTrackingCode != null)
	        {
	            _browserService.AddGATrackingInfoToQueryString(builder, linkTrackingCode);
	        }

	        details.Content = content;
            details.ImageUrl = _campaignImageUrl;
            details.Url = builder.ToString();

            var analyticsEvent = new AnalyticsEventMessage(this, AnalyticsEvent.Share_Donation_Tapped);
            analyticsEvent.EventProperties.Add("campaign_id", _campaignId);
            analyticsEvent.EventProperties.Add("source", "Campaign");
            analyticsEvent.EventProperties.Add("shareType", GetShareType().ToString());
            analyticsEvent.EventProperties.Add("sharingProvider", sharingProvider.ToString());

            Messenger.Publish(analyticsEvent);

	        return details;
	    }

	    /// <summary>
	    /// A constant that tags both sharing analytics messages as coming from a campaign page.
	    /// </summary>
	    public ShareType GetShareType()
	    {
	        return ShareType.CampaignPage;
	    }
	}
}
