/*
 * Wraps one feed Activity for display and analytics. Assigning Activity builds a
 * DonationActivityViewModel for each donation, picks the donation to headline and counts distinct
 * donors. It then raises change notifications for every property, so the name, description, page
 * summary and who-donated text all read that one snapshot. Commands navigate to the fundraising
 * page or the donation list and publish analytics messages whose property bag BuildProperties
 * fills by testing which subclass this instance is. The settings-only constructor leaves Activity
 * and the services unset, and BuildProperties checks for that case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.ViewModels.Fundraising;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Models.Feed;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Services.Interfaces;
using VELDAZA.Mobile.Core.Helpers;

namespace VELDAZA.Mobile.Core.ViewModels.Feed
{
    public class ActivityViewModel : MvxViewModel, IActivityViewModel
    {
        /// <summary>
        /// Only the full constructor sets this; the settings-only constructor leaves it and
        /// Messenger null. The commands below resolve their messenger from the container and do not
        /// read the Messenger field.
        /// </summary>
        protected readonly ICurrencyService CurrencyService;
        protected readonly IMvxMessenger Messenger;
        protected readonly Guid _currentUserGuid;
        
        private Activity _activity;
        private List<DonationActivityViewModel> _donations;
        private ISerializationHelper _serializationHelper;
        private IEnvironmentConfigurationSettings _configurationSettings;


        /// <summary>
        /// ConnectWithFacebookViewModel uses this constructor, so Activity stays null and the
        /// setter's donation logic never runs.
        /// </summary>
        public ActivityViewModel(IEnvironmentConfigurationSettings configurationSettings)
        {
            _configurationSettings = configurationSettings;
        }

        public ActivityViewModel(ICurrencyService currencyService, ISerializationHelper serializationHelper, Activity activity, IMvxMessenger messenger, IEnvironmentConfigurationSettings configurationSettings, Guid currentUserGuid = new Guid())
        {
            _configurationSettings = configurationSettings;
            CurrencyService = currencyService;
            _serializationHelper = serializationHelper;
            Messenger = messenger;
            _currentUserGuid = currentUserGuid;
            // Must stay last because the Activity setter reads CurrencyService and
            // _currentUserGuid to build donation view models and find the user's own donation.
            Activity = activity;
        }

        public Activity Activity
        {
            get
            {
                return _activity;
            }
            private set
            {
                _activity = value;
                // Donations is null, not empty, when the activity has no donation list, and
                // CanViewMoreDonations checks for that.
                Donations = Activity.Donations?.Select(d => new DonationActivityViewModel(CurrencyService, d,_currentUserGuid)).ToList();
                
                if (Activity.Donations != null)
                {
                    // Other people's donations, one per donor name (first name joined to last
                    // name), so a donor who gave twice counts once.
                    var uniqueDonations = 
                        Activity.Donations.Where(d => !d.IsOwnDonation(_currentUserGuid))
                        .DistinctBy(d => d.Donator.FirstName + d.Donator.LastName)
                        .ToList();

                    // Only the user's first own donation is kept, and putting it at the front
                    // counts the user as one donor however often they gave. Example: two own
                    // donations, two from Ann Lee and one from Bo Park give a count of 3.
                    var currentUserDonation = Activity.Donations.FirstOrDefault(d => d.IsOwnDonation(_currentUserGuid));

                    if (currentUserDonation != null)
                    {
                        uniqueDonations.Insert(0, currentUserDonation);
                    }

                    // This is null when Donations is an empty list. When Donations is null,
                    // PrimaryDonation is left unset. Without it WhoDonated is empty.
                    PrimaryDonation = currentUserDonation ?? Activity.Donations.FirstOrDefault();
                    NumberOfUniqueDonations = uniqueDonations.Count;
                }

                // PrimaryDonation, NumberOfUniqueDonations and Donations raise no notifications of
                // their own, so this one call refreshes every binding after a new activity.
                RaiseAllPropertiesChanged();
            }
        }

        public string PageSummary
        {
            get
            {
                return GetPageSummary(_activity.Page, _activity.Cause);
            }
        }

        public FeedDonation PrimaryDonation { get; set; }
        public int NumberOfUniqueDonations { get; set; }

        public List<DonationActivityViewModel> Donations
        {
            get
            {
                return _donations;
            }
            set
            {
                _donations = value;
            }
        }

        /// <summary>
        /// Donations must be non-null and non-empty, because First throws otherwise.
        /// </summary>
        public DonationActivityViewModel FirstDonation
        {
            get
            {
                return Donations.First();
            }
        }

        public string ActivityDescription
        {
            get
            {
                // The verb agrees with ActivityPersonName, for example "You are fundraising for
                // ..." against "Ann Lee is fundraising for ...". The string starts with a space.
                return $" {(Activity.IsActivityCreatedByUser ? "are" : "is")} fundraising for {Activity.Cause.Name}";
            }
        }

        public string ActivityPersonName
        {
            get
            {
                return Activity.IsActivityCreatedByUser ? "You" : $"{Activity.Page.Creator.FirstName} {Activity.Page.Creator.LastName}";
            }
        }

        public string WhoDonated
        {
            get
            {
                if (PrimaryDonation == null)
                    return string.Empty;

                string donatorName = PrimaryDonation.IsOwnDonation(_currentUserGuid) ? "You" : PrimaryDonation.Donator.FirstName;

                // The count includes the headline donor, so the "others" figure is one less.
                // Example: 3 unique donors with an own donation give "You and 2 other friends
                // donated", 2 give "Ann and 1 other friend donated", and 1 gives "Ann donated".
                if (NumberOfUniqueDonations > 1)
                {
                    return $"{donatorName} and {(NumberOfUniqueDonations - 1)} other {((NumberOfUniqueDonations - 1) > 1 ? "friends" : "friend")} donated";
                }

                return $"{donatorName} donated";
            }
        }

        public bool CanViewMoreDonations
        {
            get
            {
                // This counts donation view models, not unique donors, so two donations from one
                // person still enable the list.
                return Donations != null && Donations.Count > 1;
            }
        }

        public int FeedActivitiesTotalNumber { get; set; }

        public ICommand ShowFundraisingPageCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // Tapping a card with no page does nothing, not even the analytics event.
                    if (_activity.Page != null)
                    {
						var message = new AnalyticsEventMessage (this, AnalyticsEvent.Card_Click);
                        // The tap is published before navigation. The page URL serves as the page short name.
                        message.EventProperties = BuildProperties();
                        
                        Mvx.Resolve<IMvxMessenger>().Publish(message);
                                                 
						ShowViewModel<FundraisingViewModel>(new { pageShortName = _activity.Page.Url });
                    }
                });
            }
        }

        public ICommand ViewDonationsCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // The list reaches the next screen as one serialized string rather than as
                    // objects.
                    if (CanViewMoreDonations)
                        ShowViewModel<DonationsForActivityViewModel>(new { serializedDonations = _serializationHelper.SerializeObject(Donations) });
                });
            }
        }

        public ICommand LogFeedItemImpressionAnalyticsEventCommand
        {
            get
            {
                return new MvxCommand<int> (activityCount =>
                {
                    // An impression carries the same property bag as a card tap.
                    var analyticsEventMessage = new AnalyticsEventMessage(this, AnalyticsEvent.Impression);
                    var messenger = Mvx.Resolve<IMvxMessenger>();
                    analyticsEventMessage.EventProperties = BuildProperties();
                    messenger.Publish(analyticsEventMessage);
                });
            }
        }

        /// <summary>
        /// Picks the first non-GBP amount if there is one, else the first amount, and writes it
        /// fixed-point after its currency symbol. Example: GBP 10 and USD 12.5 with gift aid 2.5
        /// give the USD symbol with 12.50, then that symbol with 2.50 and the gift aid label (two
        /// decimals in most cultures). A null donation or a null or empty amount list gives an
        /// empty string.
        /// </summary>
        public static string GetDonationAmount(FeedDonation donation, ICurrencyService currencyService)
        {
            if (donation == null || donation.DonationAmount == null || donation.DonationAmount.Count == 0)
                return string.Empty;

            var amount = donation.DonationAmount.Any(a => a.Currency != "GBP")
                ? donation.DonationAmount.First(a => a.Currency != "GBP")
                : donation.DonationAmount.First();

            var currencySymbol = currencyService.GetCurrencySymbol(amount.Currency);

            if (donation.GiftAidAmount.HasValue && donation.GiftAidAmount.Value > 0)
            {
                return $"{currencySymbol}{amount.Amount:F} + {currencySymbol}{donation.GiftAidAmount.Value:F} {Strings.GiftAid}";
            }

            return currencySymbol + amount.Amount.ToString("F");
        }

        /// <summary>
        /// Common keys go in first, and the Activity block is skipped when Activity is null. One
        /// subclass branch then adds its own keys. Dictionary.Add throws on a repeated key, so a
        /// branch must not re-add a common key such as card_count or page_type.
        /// </summary>
        protected IDictionary<string,string> BuildProperties()
        {
            IDictionary<string,string> properties = new Dictionary<string,string>();

            var webUrl = _configurationSettings.WebsiteRootUrl;
            var campaignRoot = _configurationSettings.CampaignsRootUrl;
            var crowdfundingRoot = _configurationSettings.CrowdfundingRootUrl;
            
            if (Activity != null) {
                properties.Add ("card_id", Activity.CardId);
				properties.Add ("card_rank", Activity.Index.ToString ());
                if (Activity.ActorSources != null) properties.Add("node_type", String.Join(",", Activity.ActorSources));
            }
            properties.Add("card_count", this.FeedActivitiesTotalNumber.ToString());

            properties.Add ("page_type", "feed");
            properties.Add ("subtype", "image");

            // Type tests run in order and the first match wins, so a class that derives from one
            // listed earlier takes the earlier branch. Each branch dereferences its part of
            // Activity (Page, Project or Campaign) unchecked, so that part must be set.
            if (this is FundraisingActivityViewModel) {
				properties.Add ("activity_type", "FRP");
				properties.Add ("activity_id", Activity.Page.PageId);
                properties.Add ("type", "fundraisingActivity");
                properties.Add ("page_id", Activity.Page.PageId);
                properties.Add("pageShortName",this.Activity.Page.Url);
                // The page URL is appended straight to the website root, so the root must carry
                // its own trailing separator. The crowdfunding branch inserts the slash itself.
                properties.Add("card_url",webUrl + Activity.Page.Url);
                if (Activity.Page.Creator != null && Activity.Page.Creator.ActorSource != null)  properties.Add("actor_sources", String.Join(",", Activity.Page.Creator.ActorSource));
                if (Activity.Cause != null) properties.Add("charity_id", Activity.Cause.CharityId);
            }
            else if (this is TrendingActivityViewModel) {
                properties.Add("activity_type", "POPULAR_NOW");
                properties.Add("type", "trendingActivity");
            }
            else if (this is CrowdFundingActivityViewModel) {
				properties.Add ("activity_type", "YIM_AC");
				properties.Add ("type", "crowdfundingActivity");
				properties.Add ("page_id", Activity.Project.ProjectId);
				properties.Add ("activity_id", Activity.Project.ProjectId);
                properties.Add("pageShortName", Activity.Project.ProjectShortName);
                properties.Add("card_url", $"{crowdfundingRoot}/{Activity.Project.ProjectShortName}");

                if (Activity.Project.Creator != null && Activity.Project.Creator.ActorSource != null) properties.Add("actor_sources", String.Join(",", Activity.Project.Creator.ActorSource));
			}
            else if (this is CampaignActivityViewModel) {
                properties.Add("activity_type", "Campaign");
                properties.Add("type", "campaignActivity");
                properties.Add("page_id", Activity.Campaign.CampaignId);
                properties.Add("activity_id", Activity.Campaign.CampaignId);
                properties.Add("pageShortName",Activity.Campaign.Url);
                properties.Add("card_url",campaignRoot + Activity.Campaign.Url);
                if (Activity.Cause != null) properties.Add("charity_id", Activity.Cause.CharityId);
            }
            else if (this is SponsorDonationActivityViewModel) {
                properties.Add("activity_type", "SD");
                properties.Add("type", "sponsorDonationActivity");
                properties.Add("page_id", Activity.Page.PageId);
                properties.Add("activity_id", Activity.Page.PageId);
                properties.Add("pageShortName", Activity.Page.Url);
                properties.Add("card_url",webUrl + Activity.Page.Url);
            }   
            else if (this is DirectDonationActivityViewModel) {
                properties.Add("activity_type", "DD");
                // Both activity_id and charity_id carry the cause's charity id here, so Cause must
                // be set.
                properties.Add("activity_id", Activity.Cause.CharityId);
                properties.Add("type", "directDonationActivity");
				properties.Add("charity_id", (this as DirectDonationActivityViewModel).Activity.Cause.CharityId);
            }
            else if (this is SubscribeNotificationsViewModel) {
                properties.Add("type", "SubscribeNotifications");
            }
            else if (this is ConnectWithFacebookViewModel) {
				properties.Add ("type", "ConnectToFacebook");
            }
            return properties;
        }
      

        /// <summary>
        /// Example with cause Local Hospice: a null page gives "", and a blank What gives "Raising
        /// money for Local Hospice". What "Running 10k" with a blank Why gives "Running 10k for
        /// Local Hospice", and with Why "my gran" gives "Running 10k because my gran" and ignores
        /// the cause. When the cause name is blank, the first two cases give "".
        /// </summary>
        public static string GetPageSummary(Page page, Cause cause)
        {
            if (page == null)
            {
                return string.Empty;
            }

            if (string.IsNullOrWhiteSpace(page.What))
            {
                return string.IsNullOrWhiteSpace(cause?.Name) ? string.Empty : $"Raising money for {cause.Name}";
            }
            else if (string.IsNullOrWhiteSpace(page.Why))
            {
                return string.IsNullOrWhiteSpace(cause?.Name) ? string.Empty : $"{page.What} for {cause.Name}";
            }

            return $"{page.What} because {page.Why}";
        }
    }
}
