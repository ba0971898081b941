/*
 * Runs a crowdfunding page screen. Init first shows the page and activities stored in the local
 * database, then RefreshData fetches the page and the first page of activities from the service
 * and replaces them; ShowMoreCommand appends later pages, tracking its position in _pageIndex.
 * ItemsSource builds a flat list of row view models from the current state each time it is read,
 * and the setters that change that state raise ItemsSource so the list redraws. A
 * donation-completed message, subscribed in Init, triggers a delayed refresh. The two sharing
 * methods build SharingDetails for each provider, add tracking values to the page URL and publish
 * an analytics event.
 */
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Models.Responses;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;
using VELDAZA.Mobile.Core.ViewModels.Contracts;
using VELDAZA.Mobile.Core.ViewModels.Settings;
using MvvmCross.Plugins.Messenger;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Messages.UI;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using VELDAZA.Mobile.Core.Configuration;

namespace VELDAZA.Mobile.Core.ViewModels.Crowdfunding
{
    public class CrowdfundingViewModel : BaseViewModel, ICrowdfundingViewModel, ISharable
    {
        /// <summary>
        /// Token of the donation-completed subscription, kept so UnsubscribeFromMessages can remove
        /// it; null while not subscribed.
        /// </summary>
        private MvxSubscriptionToken _refreshDonationsToken;
        private readonly IEnvironmentConfigurationSettings _config;
        private readonly ICrowdfundingService _crowdfundingService;
        private readonly IAccountService _accountService;
        private readonly IBrowserService _browserService;
	    private readonly ILinkService _linkService;
        /// <summary>
        /// Page address, set by Init and rebuilt by both sharing methods before they use PageUrl.
        /// </summary>
        private string _pageUrl;
        /// <summary>
        /// Stored account, loaded in Init and read only by OwnPage.
        /// </summary>
        private Account _account;
        /// <summary>
        /// Set only by the sharing methods from the page's first image; it keeps its earlier value
        /// when the page has no images.
        /// </summary>
        private string _imageUrl;
        /// <summary>
        /// Short name given to Init; RefreshData fetches the page by it.
        /// </summary>
        private string _projectShortName;
        private CrowdfundingPageDetails _crowdfundingPage;
        private bool _donationIsRefreshing;
        private string _headerImageUrl;
        private bool _isUserInteractionEnabled;
        private bool _showDonationsImmediately;
        /// <summary>
        /// Last activities response received, either from the database in Init or from a service
        /// call. Its TotalCount and DonationCount feed the counters, but its Activities hold only
        /// the most recently fetched page.
        /// </summary>
        private CrowdfundingActivities _crowdFundingActivities;
        /// <summary>
        /// Activities shown on screen. RefreshData replaces them with the first page, and
        /// ShowMoreCommand extends them.
        /// </summary>
        private ObservableCollection<CrowdfundingActivity> _crowdFundingPageActivities;
        private List<CrowdfundingPageStoryDetailViewModel> _crowdfundingStoryDetails;

        public IBrowserService BrowserService
        {
            get { return _browserService; }
        }

        /// <summary>
        /// Raised by RefreshPageCommand as soon as the refresh starts, not when its data arrives.
        /// </summary>
        public event EventHandler PageRefreshed;

        /// <summary>
        /// Raised when a page or activities request fails or throws while the network is still
        /// reported as available.
        /// </summary>
        public event EventHandler PageNotRefreshed;

        /// <summary>
        /// One-based number of the last activities page loaded. RefreshData resets it to 1 after a
        /// successful load, and ShowMoreCommand increments it.
        /// </summary>
        private int _pageIndex = 1;

        /// <summary>
        /// Guards _refreshDonationsToken so that subscribe and unsubscribe calls don't interleave.
        /// </summary>
        object _subscriptionLock = new object();

        public CrowdfundingViewModel(
            ICrowdfundingService crowdfundingService, 
            IAccountService accountService, 
            IMvxMessenger messenger, 
            IUserService userService, 
            IBrowserService browserService, 
            INetworkReachabilityService networkRechabilityService, 
            IEnvironmentConfigurationSettings config, 
			ILinkService linkService) 
            : base(messenger, userService, networkRechabilityService)
        {
            _config = config;
            _crowdfundingService = crowdfundingService;
            _accountService = accountService;
            _browserService = browserService;
			_linkService = linkService;
        }

        public string PageUrl
        {
            get { return _pageUrl; }
        }

        /// <summary>
        /// Total number of activities on the server across all pages, not the number loaded; 0
        /// before any response arrives.
        /// </summary>
        public int ActivitiesCount
        {
            get
            {
                return _crowdFundingActivities?.TotalCount ?? 0;
            }
        }

        public int DonationCount
        {
            get
            {
                return _crowdFundingActivities?.DonationCount ?? 0;
            }
        }

        /// <summary>
        /// Every activity that is not a donation counts as an update; for example, a TotalCount of
        /// 12 and a DonationCount of 9 give 3.
        /// </summary>
        public int UpdateCount
        {
            get
            {
                return ActivitiesCount - DonationCount;
            }
        }

        /// <summary>
        /// With 20 activities loaded and a TotalCount of 35 this is true; with 35 of 35 it is
        /// false.
        /// </summary>
        public bool CanShowMoreActivities
        {
            get
            {
                // A null collection or a null total makes the comparison false, so the "show more"
                // row is hidden.
                return (_crowdFundingPageActivities?.Count < _crowdFundingActivities?.TotalCount);
            }
        }

        /// <summary>
        /// Invoked first when a donation-completed message arrives, before the delayed refresh.
        /// </summary>
        public Action DonationCompleted { get; set; }

        public CrowdfundingPageDetails CrowdfundingPage
        {
            get
            {
                return _crowdfundingPage;
            }

            // Each assignment rebuilds the story details. A missing Story gives an empty list;
            // otherwise the list has one expanded entry titled "Story" holding the story's Problem
            // text.
            set
            {
                _crowdfundingPage = value;

                if (CrowdfundingPage?.Story == null)
                    CrowdfundingStoryDetails = new List<CrowdfundingPageStoryDetailViewModel>();
                else
                {
                     CrowdfundingStoryDetails = new List<CrowdfundingPageStoryDetailViewModel>(new[]
                     {
                        new CrowdfundingPageStoryDetailViewModel
                        {
                            Title = "Story",
                            Details = CrowdfundingPage.Story.Problem,
                            IsCollapsed = false
                        }
                    });
                }
                // IsActivePage, OwnPage and ItemsSource are derived from the page, so views bound
                // to them are told to re-read.
                RaisePropertyChanged(() => CrowdfundingPage);
                RaisePropertyChanged(() => IsActivePage);
                RaisePropertyChanged(() => ItemsSource);
                RaisePropertyChanged(() => OwnPage);
            }
        }

        /// <summary>
        /// While true, ItemsSource shows a loading mask in place of donation rows; the finally
        /// block of RefreshData sets it back to false.
        /// </summary>
        public bool DonationIsRefreshing
        {
            get
            {
                return _donationIsRefreshing;
            }

            set
            {
                _donationIsRefreshing = value;
                RaisePropertyChanged(() => DonationIsRefreshing);
                RaisePropertyChanged(() => ItemsSource);
            }
        }

        public string HeaderImageUrl
        {
            get
            {
                return _headerImageUrl;
            }

            set
            {
                _headerImageUrl = value;
                RaisePropertyChanged(() => HeaderImageUrl);
            }
        }

        public bool IsUserInteractionEnabled
        {
            get
            {
                return _isUserInteractionEnabled;
            }

            set
            {
                _isUserInteractionEnabled = value;
                RaisePropertyChanged(() => IsUserInteractionEnabled);
            }
        }

        /// <summary>
        /// When true, RefreshData leaves the activity indicator up after the page loads, and it is
        /// hidden only in the finally block once the activities request has also ended.
        /// </summary>
        public bool ShowDonationsImmediately
        {
            get
            {
                return _showDonationsImmediately;
            }
            set
            {
                _showDonationsImmediately = value;
                RaisePropertyChanged(() => ShowDonationsImmediately);
            }
        }

        /// <summary>
        /// Invoked from the finally block of RefreshData on every outcome, including when offline.
        /// </summary>
        public Action DataRefreshComplete { get; set; }

        public ObservableCollection<CrowdfundingActivity> CrowdFundingPageActivities
        {
            get
            {
                return _crowdFundingPageActivities;
            }

            // Callers assign _crowdFundingActivities before this setter, so the ActivitiesCount
            // and CanShowMoreActivities notifications already reflect the new totals.
            set
            {
                _crowdFundingPageActivities = value;
                RaisePropertyChanged(() => CrowdFundingPageActivities); 
                RaisePropertyChanged(() => ActivitiesCount);
                RaisePropertyChanged(() => CanShowMoreActivities);
                RaisePropertyChanged(() => ItemsSource);
            }
        }

        public List<CrowdfundingPageStoryDetailViewModel> CrowdfundingStoryDetails
        {
            get
            {
                return _crowdfundingStoryDetails;
            }

            set
            {
                _crowdfundingStoryDetails = value;
                RaisePropertyChanged(() => CrowdfundingStoryDetails);
            }
        }

        public bool OwnPage
        {
            get
            {
                // Owner ids are compared as strings, so the account's numeric id is formatted
                // first. Without a loaded page or owner this is false.
                return _account != null && _account.UserId.ToString() == CrowdfundingPage?.Owner?.UserId;
            }
        }

        /// <summary>
        /// True only for a loaded page whose Status is Active.
        /// </summary>
        public bool IsActivePage
        {
            get
            {
                return _crowdfundingPage != null && _crowdfundingPage.Status == CrowdfundingPageStatus.Active;
            }
        }

        /// <summary>
        /// Null until a page is loaded. Otherwise it is the configured root with a path built from
        /// the page's CauseId, plus query values added by the browser service for tracking, exit
        /// destination and donation reference.
        /// </summary>
        public Uri DonationUrl
        {
            get
            {
                if (CrowdfundingPage == null)
                    return null;

                // The UriBuilder keeps the scheme and host of the configured root, and the Path
                // assignment replaces any path the root had.
                var uriBuilder = new UriBuilder(_config.JGRootUrl);
                uriBuilder.Path = $"/4w350m3/pledge/direct/project/{CrowdfundingPage.CauseId}";

                _browserService.AddGATrackingInfoToQueryString(uriBuilder, "6");
                _browserService.AddExitUrlToQueryString(uriBuilder, DonationDestination.Crowdfunding);
                _browserService.AddDonationReferenceToQueryString(uriBuilder);

                return uriBuilder.Uri;
            }
        }

        /// <summary>
        /// Each read creates a new command. The view passes the source string, which is recorded
        /// with the page's Id and Name. A loaded page is required because both are read without
        /// null checks.
        /// </summary>
        public ICommand EditNotificationsCommand
        {
            get
            {
                return new MvxCommand<string>(source =>
                {
                    AnalyticsEventMessage analyticsMessage = new AnalyticsEventMessage(this, Services.Interfaces.AnalyticsEvent.Edit_Notifications_Tapped);
                    analyticsMessage.EventProperties.Add("page_id", CrowdfundingPage.Id);
                    analyticsMessage.EventProperties.Add("crowdfundingPageShortName", CrowdfundingPage.Name);
                    analyticsMessage.EventProperties.Add("source", source);
                    
                    Messenger.Publish(analyticsMessage);

                    ShowViewModel<NotificationsViewModel>();
                });
            }
        }

        public ICommand DismissCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    Close(this);
                });
            }
        }

        /// <summary>
        /// Publishes the analytics event, then awaits the link service for the page's donation link
        /// and opens it through the browser service. The page must be loaded, since Id and Name are
        /// read directly. isPageOwner is recorded as "True" or "False" from the bool's
        /// interpolation.
        /// </summary>
        public ICommand DonateCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    AnalyticsEventMessage analyticsMessage = new AnalyticsEventMessage(this, Services.Interfaces.AnalyticsEvent.Donate_Tapped);
                    analyticsMessage.EventProperties.Add("source", "CrowdfundingView");
                    analyticsMessage.EventProperties.Add("crowdfundung_id", CrowdfundingPage.Id);
                    analyticsMessage.EventProperties.Add("projectShortName", CrowdfundingPage.Name);
                    analyticsMessage.EventProperties.Add("isPageOwner", $"{OwnPage}");
                    Messenger.Publish(analyticsMessage);
                    
					var donationLink = await _linkService.GetDonationLinkForCrowdfundingPage(CrowdfundingPage.Id);

                    _browserService.LoadUrl(donationLink);
                });
            }
        }

        /// <summary>
        /// RefreshData is started without being awaited, so PageRefreshed fires right away; with no
        /// page loaded only the event is raised.
        /// </summary>
        public ICommand RefreshPageCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    if (CrowdfundingPage != null)
                        RefreshData();

                    PageRefreshed?.Invoke(this, EventArgs.Empty);
                });
            }
        }

        /// <summary>
        /// Does nothing while offline. Otherwise it requests the page after _pageIndex, for example
        /// page 2 after the first load.
        /// </summary>
        public ICommand ShowMoreCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    if (!IsNetworkAvailable)
                        return;

                    try
                    {
                        _pageIndex++;

                        ServiceResponse<CrowdfundingActivities> activitiesResponse = await _crowdfundingService.GetCrowdfundingActivitiesAsync(CrowdfundingPage.Name, _pageIndex);

                        if (activitiesResponse != null && activitiesResponse.Success)
                        {
                            // The latest response replaces the stored totals, so ActivitiesCount
                            // and CanShowMoreActivities follow the server's current TotalCount.
                            _crowdFundingActivities = activitiesResponse.Data;
                            // The new activities are appended to a copy, and a new collection is
                            // assigned so the setter raises its notifications and ItemsSource is
                            // rebuilt.
                            List<CrowdfundingActivity> activitiesList = CrowdFundingPageActivities.ToList();
                            activitiesList.AddRange(_crowdFundingActivities.Activities);
                            CrowdFundingPageActivities = new ObservableCollection<CrowdfundingActivity>(activitiesList);

                        }
                        else
                        {
                            // Failures are reported through PageNotRefreshed only when the network
                            // is still available at this check.
                            if (IsNetworkAvailable)
                                PageNotRefreshed?.Invoke(this, EventArgs.Empty);
                        }
                    }
                    catch(Exception ex)
                    {
                        LogException(ex);
                    }
                });
            }
        }

        /// <summary>
        /// isPreview turns off user interaction. refreshDonations shows the donations loading mask
        /// until RefreshData finishes. showLoader controls the indicator that appears when nothing
        /// is stored locally.
        /// </summary>
        public async void Init(
            string projectShortName, 
            bool showDonationsImmediately = false, 
            bool showLoader = true, 
            bool isPreview = false, 
            bool refreshDonations = false)
        {          
            SubscribeToMessages();
            _projectShortName = projectShortName;
            IsUserInteractionEnabled = !isPreview;
            ShowDonationsImmediately = showDonationsImmediately;

            try
            {
                if (refreshDonations)
                    DonationIsRefreshing = true;

                // The stored page address is the root's scheme and host followed by
                // /projectShortName, because assigning Path replaces the root's own path.
                UriBuilder uriBuilder = new UriBuilder(_config.CrowdfundingRootUrl);
                uriBuilder.Path = $"{projectShortName}";
                _pageUrl = $"{uriBuilder.Uri}";

                // The account is loaded before the page, so OwnPage is already correct when the
                // CrowdfundingPage setter raises it.
                _account = await _accountService.GetAccountFromDBAsync();

                CrowdfundingPage = await _crowdfundingService.GetCrowdfundingPageFromDBAsync(projectShortName);

                if (CrowdfundingPage != null)
                {
                    // Header uses the first image's absolute URL, or null when the page has no
                    // images.
                    HeaderImageUrl = CrowdfundingPage?.Images?.FirstOrDefault()?.AbsoluteUrl;

                    _crowdFundingActivities = await _crowdfundingService.GetCrowdfundingActivitiesFromDBAsync(projectShortName);

                    // Stored activities are shown at once, before the network fetch replaces them.
                    if (_crowdFundingActivities != null)
                        CrowdFundingPageActivities = new ObservableCollection<CrowdfundingActivity>(_crowdFundingActivities.Activities);
                }
                else
                {
                    // The loader appears only when no page is stored locally, with text that
                    // depends on ShowDonationsImmediately.
                    if (showLoader)
                        ShowActivityIndicator(ShowDonationsImmediately ? "Fetching donations" : "Loading details");
                }
                
                // This indicator is shown even when a stored page exists; RefreshData hides it.
                if(ShowDonationsImmediately)
                    ShowActivityIndicator("Fetching donations");

                // Started without being awaited, so Init returns once it begins. Exceptions from
                // the service calls are caught inside RefreshData rather than by the catch below.
                RefreshData();
            }
            catch (Exception ex)
            {
                // Reached when the local database reads or URL building throw; the user gets the
                // standard error message.
                LogException(ex);
                PublishStandardErrorMessage();
            }
        }

        /// <summary>
        /// Init calls this each time it runs. Pair it with UnsubscribeFromMessages so handlers stop
        /// when the screen goes away.
        /// </summary>
        public void SubscribeToMessages()
        {
            lock (_subscriptionLock)
            {
                // The token belongs to this instance, so other CrowdfundingViewModels keep their
                // subscriptions. Subscribing again overwrites the previous token.
                _refreshDonationsToken = Messenger.Subscribe<CrowdFundingDonationCompletedMessage>(HandeDonationCompletedMessage);
            }
        }

        /// <summary>
        /// Does nothing when no token is held, and clears the token so that a second call is also a
        /// no-op.
        /// </summary>
        public void UnsubscribeFromMessages()
        {
            lock(_subscriptionLock)
            {
                if (_refreshDonationsToken != null)
                {
                    Messenger.Unsubscribe<CrowdFundingDonationCompletedMessage>(_refreshDonationsToken);
                    _refreshDonationsToken = null;
                }
            }
        }

        /// <summary>
        /// Runs the DonationCompleted callback, waits 5000 ms, then reloads the page and
        /// activities. Any exception from these steps is caught and not passed on.
        /// </summary>
        private async void HandeDonationCompletedMessage(CrowdFundingDonationCompletedMessage message)
        {
            try
            {
                DonationCompleted?.Invoke();
                await Task.Delay(5000);
                await RefreshData();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Offline, it only clears the indicator and the refreshing flag. Online, it loads the
        /// page, then the first page of activities. Any failed or throwing step raises
        /// PageNotRefreshed while the network is available. The finally block always hides the
        /// indicator, clears DonationIsRefreshing and invokes DataRefreshComplete, so these also
        /// happen after the early return.
        /// </summary>
        private async Task RefreshData()
        {
            try
            {
                if (!IsNetworkAvailable)
                {
                    HideActivityIndicator();
                    DonationIsRefreshing = false;
                    return;
                }

                try
                {   
                    ServiceResponse<CrowdfundingPageDetails> crowdfundingPageResponse = await _crowdfundingService.GetCrowdfundingPageAsync(_projectShortName);

                    if (crowdfundingPageResponse != null && crowdfundingPageResponse.Success)
                    {
                        // A successful response can still carry null Data; in that case the
                        // activities are not requested.
                        CrowdfundingPage = crowdfundingPageResponse.Data;

                        if (CrowdfundingPage != null)
                        {
                            if (!ShowDonationsImmediately)
                                HideActivityIndicator();

                            // The header changes only when a first image exists and its URL
                            // differs, so a page without images keeps the header set from local
                            // data.
                            if (CrowdfundingPage?.Images?.FirstOrDefault() != null && CrowdfundingPage?.Images?.FirstOrDefault()?.AbsoluteUrl != HeaderImageUrl)
                            {
                                HeaderImageUrl = CrowdfundingPage?.Images?.FirstOrDefault()?.AbsoluteUrl;
                            }

                            // The activities request uses the fetched page's Name rather than
                            // _projectShortName.
                            ServiceResponse<CrowdfundingActivities> activitiesResponse = await _crowdfundingService.GetCrowdfundingActivitiesAsync(CrowdfundingPage.Name, 1);

                            if (activitiesResponse != null && activitiesResponse.Success)
                            {
                                _crowdFundingActivities = activitiesResponse.Data;
                                // The index is reset so that the next ShowMoreCommand asks for
                                // page 2.
                                _pageIndex = 1;
                                CrowdFundingPageActivities = new ObservableCollection<CrowdfundingActivity>(_crowdFundingActivities.Activities);
                            }
                            else
                            {
                                if (IsNetworkAvailable)
                                    PageNotRefreshed?.Invoke(this, EventArgs.Empty);
                            }
                        }
                    }
                    else
                    {
                        if (IsNetworkAvailable)
                            PageNotRefreshed?.Invoke(this, EventArgs.Empty);
                    }
                }
                catch (Exception ex)
                {
                    LogException(ex);

                    if (IsNetworkAvailable)
                        PageNotRefreshed?.Invoke(this, EventArgs.Empty);
                }
            }
            finally
            {
                HideActivityIndicator();
                DonationIsRefreshing = false;
                DataRefreshComplete?.Invoke();
            }
        }

        /// <summary>
        /// Needs a loaded page with a Pitch. Non-owner branches also read Owner, and the Facebook
        /// non-owner branch reads Location. Each provider adds its own tracking value, which
        /// depends on OwnPage, to the page URL. The analytics event is then published, and finally
        /// a utm_id parameter that also depends on OwnPage is added to the returned Url.
        /// </summary>
        public SharingDetails GetPageSharingDetails(SharingProvider sharingProvider)
        {
            // Owner text built from the pitch amount and purpose; the owner branches use it, and
            // the Default case uses it for owners and supporters alike.
            var ownPageDefaultContent = string.Format(Strings.SharingOwnCrowdfundingPageDefaultContent, CrowdfundingPage.Pitch.Amount, CrowdfundingPage.Pitch.For);

            var uriBuilder = new UriBuilder(_config.CrowdfundingRootUrl);
            // The name is appended to the root's existing path. For example, a root path of "/"
            // and the name garden give "/garden".
            uriBuilder.Path = $"{uriBuilder.Path}{CrowdfundingPage.Name}";

            _pageUrl = $"{uriBuilder.Uri}";

            if (CrowdfundingPage?.Images != null && CrowdfundingPage.Images.Count > 0)
                _imageUrl = CrowdfundingPage.Images[0].AbsoluteUrl;

            // Starts as a plain SharingDetails; the Facebook non-owner branch replaces it with a
            // FacebookSharingDetails carrying Open Graph data.
            var sharingDetails = new SharingDetails();
            // Built from the PageUrl just rebuilt; each case adds its tracking query to this
            // builder.
            var pageSharingUrl = new UriBuilder(PageUrl);

            switch (sharingProvider)
            {
                case SharingProvider.Facebook:
                    sharingDetails.ImageUrl = _imageUrl;

                    if (OwnPage)
                    {
                        sharingDetails.Title = Strings.SharingOwnedCrowdfundingPageTitle;
                        sharingDetails.Content = ownPageDefaultContent;

                        var utmSourceValue = "65";
                        _browserService.AddGATrackingInfoToQueryString(pageSharingUrl, utmSourceValue);

                        sharingDetails.Url = $"{pageSharingUrl}";
                    }
                    else
                    {
                        var utmSourceValue = "71";
                        _browserService.AddGATrackingInfoToQueryString(pageSharingUrl, utmSourceValue);

                        // Open Graph properties. The numbers and EndDate are formatted with
                        // ToString and so use the current culture.
                        var additionalPropertiesDictionary = new Dictionary<string, string>();
                        additionalPropertiesDictionary.Add("project_owner", CrowdfundingPage.Owner.Name);
                        additionalPropertiesDictionary.Add("pitchfor", CrowdfundingPage.Pitch.For);
                        additionalPropertiesDictionary.Add("targetamount", CrowdfundingPage.Pitch.Amount.ToString());
                        additionalPropertiesDictionary.Add("location:latitude", CrowdfundingPage.Location.Latitude.ToString());
                        additionalPropertiesDictionary.Add("location:longitude", CrowdfundingPage.Location.Longitude.ToString());
                        additionalPropertiesDictionary.Add("enddate", CrowdfundingPage.EndDate.ToString());

                        // ImageUrl is copied from the plain details set at the top of this case
                        // before they are replaced.
                        sharingDetails = new FacebookSharingDetails
                        {
                            Title = string.Format(Strings.SharingSupporterCrowdfundingPageTitle, CrowdfundingPage.Pitch.Amount.ToString(), CrowdfundingPage.Pitch.For),
                            Content = string.Format(Strings.SharingSupporterCrowdfundingPageFacebookContent, CrowdfundingPage.Pitch.For),
                            Url = $"{pageSharingUrl}",
                            ImageUrl = sharingDetails.ImageUrl,
                            IsOpenGraph = true,
                            AdditionalProperties = additionalPropertiesDictionary,
                            ObjectType = "yimby_project",
                            ActionType = "support"
                        };
                    }
                    break;
                // The owner branch matches Facebook's; supporters get the supporter title and
                // content as plain details, without Open Graph data.
                case SharingProvider.FacebookMessenger:
                    sharingDetails.ImageUrl = _imageUrl;

                    if (OwnPage)
                    {
                        sharingDetails.Title = Strings.SharingOwnedCrowdfundingPageTitle;
                        sharingDetails.Content = ownPageDefaultContent;

                        var utmSourceValue = "64";
                        _browserService.AddGATrackingInfoToQueryString(pageSharingUrl, utmSourceValue);

                        sharingDetails.Url = $"{pageSharingUrl}";
                    }
                    else
                    {
                        sharingDetails.Title = string.Format(Strings.SharingSupporterCrowdfundingPageTitle, CrowdfundingPage.Pitch.Amount.ToString(), CrowdfundingPage.Pitch.For);
                        sharingDetails.Content = string.Format(Strings.SharingSupporterCrowdfundingPageFacebookContent, CrowdfundingPage.Pitch.For);

                        var utmSourceValue = "70";
                        _browserService.AddGATrackingInfoToQueryString(pageSharingUrl, utmSourceValue);

                        sharingDetails.Url = $"{pageSharingUrl}";
                    }
                    break;
                // Supporter text also includes _pageUrl without tracking values, while Url carries
                // the tracked version.
                case SharingProvider.Twitter:
                    _browserService.AddGATrackingInfoToQueryString(pageSharingUrl, OwnPage ? "60" : "66");
                    sharingDetails.Url = $"{pageSharingUrl}";
                    sharingDetails.Content = OwnPage ? string.Format(Strings.SharingOwnCrowdfundingPageTwitterContent, CrowdfundingPage.Pitch.Amount.ToString(), CrowdfundingPage.Pitch.For)
                    : string.Format(Strings.SharingSupporterCrowdfundingPageTwitterContent, CrowdfundingPage.Owner.Name, CrowdfundingPage.Pitch.Amount.ToString(), CrowdfundingPage.Pitch.For, _pageUrl);
                    sharingDetails.ImageUrl = _imageUrl;
                    break;
                // The footer and crowdfunding root are appended to the body for both owners and
                // supporters, and the body is marked as plain text.
                case SharingProvider.Email:
                    _browserService.AddGATrackingInfoToQueryString(pageSharingUrl, OwnPage ? "63" : "69");
                    sharingDetails.Url = $"{pageSharingUrl}";

                    if (OwnPage)
                    {
                        sharingDetails.Title = Strings.SharingOwnCrowdfundingPageEmailTitle;
                        sharingDetails.Content = string.Format(Strings.SharingOwnCrowdfundingPageEmailContent, ownPageDefaultContent, pageSharingUrl);
                    }
                    else
                    {
                        sharingDetails.Content = string.Format(Strings.SharingSupporterCrowdfundingPageEmailContent, CrowdfundingPage.Owner.Name, CrowdfundingPage.Pitch.Amount.ToString(),
                            CrowdfundingPage.Pitch.For, pageSharingUrl);

                        sharingDetails.Title = string.Format(Strings.SharingSupporterCrowdfundingPageEmailTitle, CrowdfundingPage.Owner.Name, CrowdfundingPage.Pitch.For);
                    }

                    sharingDetails.Content = sharingDetails.Content + Strings.SharingCrowdfundingPageEmailContentFooter + _config.CrowdfundingRootUrl;
                    sharingDetails.ContentIsHTML = false;
                    break;
                // Only Content and Url are set; the tracked link is also written into the message
                // text.
                case SharingProvider.Whatsapp:
                    _browserService.AddGATrackingInfoToQueryString(pageSharingUrl, OwnPage ? "62" : "68");
                    sharingDetails.Url = $"{pageSharingUrl}";

                    sharingDetails.Content = OwnPage ? string.Format(Strings.SharingOwnCrowdfundingPageWhatsAppContent, ownPageDefaultContent, pageSharingUrl) :
                        string.Format(Strings.SharingSupporterCrowdfundingPageWhatsAppContent, CrowdfundingPage.Owner.Name, CrowdfundingPage.Pitch.Amount.ToString(),
                        CrowdfundingPage.Pitch.For, pageSharingUrl);
                    break;
                case SharingProvider.Message:
                    _browserService.AddGATrackingInfoToQueryString(pageSharingUrl, OwnPage ? "61" : "67");
                    // Removes ":443" from the link text, so an explicit HTTPS port never appears
                    // in the SMS body. Only Content is set in this case.
                    var formattedUrl = pageSharingUrl.ToString().Replace(":443", string.Empty);
 
                    sharingDetails.Content = OwnPage ? string.Format(Strings.SharingOwnCrowdfundingPageSmsContent, ownPageDefaultContent, formattedUrl) :
                        string.Format(Strings.SharingSupporterCrowdfundingPageSmsContent, CrowdfundingPage.Owner.Name, CrowdfundingPage.Pitch.Amount.ToString(),
                         CrowdfundingPage.Pitch.For, formattedUrl);
                    break;
                // Content is the owner text whoever shares; only the Title depends on OwnPage.
                case SharingProvider.Default:
                    sharingDetails.Title = OwnPage ? Strings.SharingOwnedCrowdfundingPageTitle : string.Format(Strings.SharingSupporterCrowdfundingPageTitle, CrowdfundingPage.Pitch.Amount.ToString(), CrowdfundingPage.Pitch.For);
                    sharingDetails.Content = ownPageDefaultContent;
                    sharingDetails.Url = $"{pageSharingUrl}";
                    sharingDetails.ImageUrl = _imageUrl;
                    break;
            }

            // Published for every provider, including values that no case handles.
            var analyticsMessage = new AnalyticsEventMessage(this, AnalyticsEvent.Share_Tapped);
            analyticsMessage.EventProperties.Add("crowdFundingPage_id", CrowdfundingPage.Id);
            analyticsMessage.EventProperties.Add("crowdfundingPage_name", CrowdfundingPage.Name);
            analyticsMessage.EventProperties.Add("source", "CrowdFunding");
            analyticsMessage.EventProperties.Add("shareType", GetShareType().ToString());
            analyticsMessage.EventProperties.Add("sharingProvider", sharingProvider.ToString());
            Messenger.Publish(analyticsMessage);

            if (OwnPage)
                sharingDetails.Url = _browserService.WithParameter(sharingDetails.Url, "utm_id", "125");
            else
                sharingDetails.Url = _browserService.WithParameter(sharingDetails.Url, "utm_id", "126");

            return sharingDetails;
        }

        /// <summary>
        /// Needs a loaded page with a Pitch. Unlike GetPageSharingDetails, it replaces the root's
        /// path with the page name rather than appending to it. The title and image are set for
        /// every provider, and Content and the tracked Url are set only for the four handled
        /// providers. No utm_id parameter is added here.
        /// </summary>
        public SharingDetails GetDonationSharingDetails(SharingProvider sharingProvider)
        {
            var uriBuilder = new UriBuilder(_config.CrowdfundingRootUrl);
            uriBuilder.Path = $"{CrowdfundingPage.Name}";

            _pageUrl = $"{uriBuilder.Uri}";

            if (CrowdfundingPage?.Images != null && CrowdfundingPage.Images.Count > 0)
                _imageUrl = CrowdfundingPage.Images[0].AbsoluteUrl;

            var sharingDetails = new SharingDetails 
            {
                Title = string.Format(Strings.SharingCrowdfundingPageDonationTitle, CrowdfundingPage.Pitch.Amount.ToString(), CrowdfundingPage.Pitch.For),
                ImageUrl = _imageUrl
            };

            // Tracking values are added to this builder, while crowdFundingUrl keeps the untracked
            // PageUrl used inside the fixed message text.
            var pageSharingUrl = new UriBuilder(PageUrl);

            var pledgeFor = CrowdfundingPage.Pitch.For;
            var pledgeAmount = CrowdfundingPage.Pitch.Amount.ToString();
            var crowdFundingUrl = PageUrl;

            switch (sharingProvider)
            {
                case SharingProvider.Facebook:
                    sharingDetails.Content = $"I've #justdonated to {pledgeFor}. Donate on @donorspot and help raise {pledgeAmount} {crowdFundingUrl}";
                    _browserService.AddGATrackingInfoToQueryString(pageSharingUrl, "83");
                    sharingDetails.Url = $"{pageSharingUrl}";
                    break;
                case SharingProvider.FacebookMessenger:
                    sharingDetails.Content = $"I've #justdonated to {pledgeFor}. Donate on @donorspot and help raise {pledgeAmount} {crowdFundingUrl}";
                    _browserService.AddGATrackingInfoToQueryString(pageSharingUrl, "86");
                    sharingDetails.Url = $"{pageSharingUrl}";
                    break;
                case SharingProvider.Twitter:
                    _browserService.AddGATrackingInfoToQueryString(pageSharingUrl, "76");
                    sharingDetails.Url = $"{pageSharingUrl}";
                    sharingDetails.Content = $"I've #justdonated to {pledgeFor}. Donate on @donorspot and help raise {pledgeAmount} {crowdFundingUrl}";
                    break;
                case SharingProvider.Whatsapp:
                    _browserService.AddGATrackingInfoToQueryString(pageSharingUrl, "77");
                    sharingDetails.Url = $"{pageSharingUrl}";
                    // WhatsApp uses a resource string with the tracked Url instead of the fixed
                    // text of the other cases.
                    sharingDetails.Content = string.Format(Strings.SharingCrowdfundingPageDonationWhatsAppContent, sharingDetails.Url);
                    break;
            }

            var analyticsMessage = new AnalyticsEventMessage(this, AnalyticsEvent.Share_Donation_Tapped);
            analyticsMessage.EventProperties.Add("crowdFundingPage_id", CrowdfundingPage.Id);
            analyticsMessage.EventProperties.Add("source", "CrowdFunding");
            analyticsMessage.EventProperties.Add("shareType", GetShareType().ToString());
            analyticsMessage.EventProperties.Add("sharingProvider", sharingProvider.ToString());
            Messenger.Publish(analyticsMessage);

            return sharingDetails;
        }

        /// <summary>
        /// Both sharing methods report this constant in their analytics events.
        /// </summary>
        public ShareType GetShareType()
        {
            return ShareType.CrowdFundingPage;
        }

        /// <summary>
        /// Built anew on every read. Rows come in this order: header, summary, story, a donation
        /// header when any activity exists, then either the loading mask or the pledges newest
        /// first, then the updates newest first, then an optional show-more row and the footer. For
        /// example, 2 pledges, 1 update and a TotalCount of 10 give 9 rows.
        /// </summary>
        public ObservableCollection<MvxViewModel> ItemsSource
        {
            get
            {
                ObservableCollection<MvxViewModel> observableCollection = new ObservableCollection<MvxViewModel>();
                observableCollection.Add(new CrowdfundingHeaderItemViewModel() { CrowdfundingViewModel = this });
                observableCollection.Add(new CrowdfundingSummaryItemViewModel() { CrowdfundingViewModel = this });
                observableCollection.Add(new CrowdfundingStoryItemViewModel() { CrowdfundingViewModel = this });

                if (CrowdFundingPageActivities != null)
                {
                    // The donation header is added whenever any activity exists, even when every
                    // activity is an update.
                    if (CrowdFundingPageActivities.Any())
                    {
                        observableCollection.Add(new CrowdfundingDonationHeaderItemViewModel() { CrowdfundingViewModel = this });
                    }

                    // The mask replaces only the pledge rows; update rows are still listed below
                    // it.
                    if (DonationIsRefreshing)
                    {
                        observableCollection.Add(new CrowdfundingDonationsLoadingMaskItemViewModel() { CrowdfundingViewModel = this });
                    }
                    else
                    {
                        foreach (CrowdfundingActivity item in CrowdFundingPageActivities.Where(a => a.ActivityType == CrowdfundingActivityType.Pledge).OrderByDescending(a => a.ActivityDate))
                        {
                            observableCollection.Add(new CrowdfundingDonationItemViewModel() { CrowdfundingActivity = item });
                        }
                    }

                    foreach (CrowdfundingActivity item in CrowdFundingPageActivities.Where(a => a.ActivityType == CrowdfundingActivityType.Update).OrderByDescending(a => a.ActivityDate))
                    {
                        observableCollection.Add(new CrowdfundingUpdateItemViewModel() { CrowdfundingActivity = item });
                    }
                }

                if (CanShowMoreActivities)
                {
                    observableCollection.Add(new CrowdfundingShowMoreActivitiesItemViewModel() { CrowdfundingViewModel = this });
                }

                observableCollection.Add(new CrowdfundingFooterItemViewModel() { CrowdfundingViewModel = this });

                return observableCollection;
            }
        }

    }
}
