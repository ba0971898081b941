/*
 * Backs the home tab. It shows the stored feed at once, then fetches page 1 from the feed service,
 * merges it into Feed, builds a card view model for each activity and adds prompt cards for
 * notifications, Facebook linking and page creation. Init drives the first load.
 * RefreshFeedCommand and LoadMoreFeedItems fetch later data, and messenger handlers add, hide or
 * remove prompt cards. Feed holds the raw activities, FeedActivities the built cards, and
 * ItemsSource a filtered list derived from FeedActivities. The Show* flags decide which prompt
 * cards AddCustomCards adds, and _currentFeedPage tracks the last page fetched.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Extensions;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Messages.UI;
using VELDAZA.Mobile.Core.Messages.UI.Fundraising;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Models.Feed;
using VELDAZA.Mobile.Core.Models.Responses;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;
using VELDAZA.Mobile.Core.ThreadsafeCollections;
using VELDAZA.Mobile.Core.ViewModels.Feed;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.IoC;
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.ViewModels.Tabs
{
    /// <summary>
    /// AddCustomCards reads the prompt flags ShowSubscribeNotifications, ShowFacebookConnect and
    /// ShowCreatePagePrompt whenever cards are rebuilt. A flag change therefore reaches the list at
    /// the next Init or refresh, unless a handler also edits FeedActivities directly.
    /// </summary>
    public class HomeViewModel : BaseViewModel, IHomeViewModel
    {
        private readonly IFeedService _feedService;
        private readonly ISearchService _searchService;
        private readonly ICurrencyService _currencyService;
        private readonly IFundraisingService _fundraisingService;
        private readonly ISerializationHelper _serializationHelper;
        private readonly IPushNotificationsService _pushNotificationsService;
        private readonly INotificationsRegistrationService _notificationsRegistrationService;
        private readonly IAppInfoService _appInfoService;
        private readonly IUserInteraction _userInteraction;
        private readonly IFacebookService _facebookService;

        /// <summary>
        /// The messenger holds subscriptions weakly by default, so these tokens are kept in fields
        /// for the life of the view model. If a token were collected, its subscription would end.
        /// </summary>
        private readonly MvxSubscriptionToken pageCreatedToken;
        private readonly MvxSubscriptionToken dismissSubscribeNotificationsPromptToken;
        private readonly MvxSubscriptionToken dismissJGAwardsVotePromptToken;
        private readonly MvxSubscriptionToken _dismissConnectWithFacebookPromptToken;

        /// <summary>
        /// Guid.Empty until Init loads the account, and it stays empty when the account call fails.
        /// It is passed to every GetFeed call and to the card view models that take a user id.
        /// </summary>
        private Guid _currentUserId;
        private Models.Feed.Feed _feed;
        private ObservableCollection<ActivityViewModel> _feedActivities;
        private bool _showFacebookConnect;
        private bool _showEmptyFeed;
        private bool _showCreatePagePrompt;
        private readonly IEnvironmentConfigurationSettings _configurationSettings;
        private readonly IAccountService _accountService;
        private bool _showSubscribeNotifications;
        private SubscribeNotificationsViewModel _subscribeNotificationsViewModel;
        private ConnectWithFacebookViewModel _connectWithFacebookViewModel;
        private PromptToCreatePageViewModel _promptToCreatePageViewModel;
        private bool _showJGAwardsAwards;
        private bool _isLoadingFeed;
        private MvxSubscriptionToken _showConnectWithFacebookPromptToken;
        private MvxSubscriptionToken _hideConnectWithFacebookPromptToken;

        public event EventHandler DataRefreshComplete;
        public event EventHandler DataRefreshStarted;
        public event EventHandler EmptyFeedCallToActionCompleted;
        public event EventHandler<LoginTokenEventArgs> HandleLoginToken;
        public event EventHandler StartAnimatingLoadingMoreActivityIndicator;
        public event EventHandler StopAnimatingLoadingMoreActivityIndicator;

        /// <summary>
        /// Page last fetched. RefreshFeed resets it from page 1's Pagination, and LoadMoreFeedItems
        /// moves it forward one page at a time.
        /// </summary>
        private int _currentFeedPage = 1;

        private readonly Object _lock = new Object();
        /// <summary>
        /// Index the Facebook card had when HandleHideConnectWithFacebookPrompt removed it;
        /// HandleShowConnectWithFacebookPrompt reuses it. It is 0 until a hide happens, so the
        /// first show puts the card at the top.
        /// </summary>
        private int _connectWithFacebookPosition = 0;

        public HomeViewModel(IMvxMessenger messenger,
                             IUserService userService,
                             INetworkReachabilityService networkReachabilityService,
                             IFeedService feedService,
                             ISearchService searchService,
                             ICurrencyService currencyService,
                             ISerializationHelper serializationHelper,
                             IFundraisingService fundraisingService,
                             IEnvironmentConfigurationSettings configurationSettings,
                             IAccountService accountService,
                             IFacebookService facebookService,
                             IPushNotificationsService pushNotificationsService,
                             INotificationsRegistrationService notificationsRegistrationService,
                             IAppInfoService appInfoService,
                             IUserInteraction userInteraction)
            : base(messenger, userService, networkReachabilityService)
        {
            _configurationSettings = configurationSettings;
            _accountService = accountService;
            _facebookService = facebookService;
            _currencyService = currencyService;
            _feedService = feedService;
            _searchService = searchService;
            _serializationHelper = serializationHelper;
            _fundraisingService = fundraisingService;
            _pushNotificationsService = pushNotificationsService;
            _notificationsRegistrationService = notificationsRegistrationService;
            _appInfoService = appInfoService;
            _userInteraction = userInteraction;

            // Subscribed in the constructor, so messages published before Init still reach the
            // handlers. Those handlers check FeedActivities for null before editing it.
            pageCreatedToken = messenger.Subscribe<FundraisingPageCreatedMessage>(HandleFundraisingPageCreated);
            dismissSubscribeNotificationsPromptToken = messenger.Subscribe<DismissSubscribeNotificationsPromptMessage>(HandleDismissSubscribeNotificationsPrompt);
            _dismissConnectWithFacebookPromptToken = messenger.Subscribe<DismissConnectWithFacebookPromptMessage>(HandleDismissConnectWithFacebookPrompt);
            _showConnectWithFacebookPromptToken = messenger.Subscribe<ShowConnectWithFacebookPromptMessage>(HandleShowConnectWithFacebookPrompt);
            _hideConnectWithFacebookPromptToken = messenger.Subscribe<HideConnectWithFacebookPromptMessage>(HandleHideConnectWithFacebookPrompt);
        }

        public Models.Feed.Feed Feed
        {
            get
            {
                return _feed;
            }
            set
            {
                _feed = value;
                RaisePropertyChanged(() => Feed);
            }
        }

        public ObservableCollection<ActivityViewModel> FeedActivities
        {
            get
            {
                return _feedActivities;
            }
            set
            {
                _feedActivities = value;

                // The field is updated at once, but the change notices are queued to the main
                // thread so bindings are raised there whichever thread sets the collection.
                // ItemsSource is raised too, because it is derived from this collection.
                MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
                {
                    RaisePropertyChanged(() => FeedActivities);
                    RaisePropertyChanged(() => ItemsSource);
                });
            }
        }

        public bool AdditionalFeedItemsAvailable
        {
            get
            {
                // False until a feed with an activity list exists. Example: 20 activities loaded
                // of a TotalCount of 45 gives true; 45 of 45 gives false, which stops
                // LoadMoreFeedItems.
                if (Feed == null || _feed.Activities == null)
                    return false;
                return Feed.Activities.Count < Feed.TotalCount;
            }
        }

        public bool ShowFacebookConnect
        {
            get
            {
                return _showFacebookConnect;
            }
            private set
            {
                _showFacebookConnect = value;
                RaisePropertyChanged(() => ShowFacebookConnect);
            }
        }

        public bool ShowEmptyFeed
        {
            get
            {
                return _showEmptyFeed;
            }
            set
            {
                _showEmptyFeed = value;
                RaisePropertyChanged(() => ShowEmptyFeed);
            }
        }

        public bool ShowCreatePagePrompt
        {
            get
            {
                return _showCreatePagePrompt;
            }
            private set
            {
                _showCreatePagePrompt = value;
                RaisePropertyChanged(() => ShowCreatePagePrompt);
            }
        }

        public bool ShowSubscribeNotifications
        {
            get
            {
                return _showSubscribeNotifications;
            }
            private set
            {
                _showSubscribeNotifications = value;
                RaisePropertyChanged(() => ShowSubscribeNotifications);
            }
        }

        public SubscribeNotificationsViewModel SubscribeNotificationsViewModel
        {
            // Created on first read and then reused, so the same instance goes into each rebuilt
            // list. AddCustomCards checks by type so it is never added twice.
            get { return _subscribeNotificationsViewModel ?? (_subscribeNotificationsViewModel = new SubscribeNotificationsViewModel(Messenger, _configurationSettings, _pushNotificationsService, _notificationsRegistrationService, _appInfoService)); }
        }

        public ConnectWithFacebookViewModel ConnectWithFacebookViewModel
        {
            // Created lazily and shared like SubscribeNotificationsViewModel;
            // HandleShowConnectWithFacebookPrompt reinserts this same instance.
            get { return _connectWithFacebookViewModel ?? (_connectWithFacebookViewModel = new ConnectWithFacebookViewModel(Messenger, _configurationSettings, _userInteraction, _accountService, _facebookService, UserService)); }
        }

        public PromptToCreatePageViewModel PromptToCreatePageViewModel
        {
            get { return _promptToCreatePageViewModel ?? (_promptToCreatePageViewModel = new PromptToCreatePageViewModel(_configurationSettings)); }
        }

        public bool ShowJGAwardsPrompt
        {
            get
            {
                return _showJGAwardsAwards;
            }
            private set
            {
                _showJGAwardsAwards = value;
                RaisePropertyChanged(() => ShowJGAwardsPrompt);
            }
        }
        public bool IsLoadingFeed
        {
            get
            {
                return _isLoadingFeed;
            }
            set
            {
                // Init sets this true before the network work, and only RefreshFeed's finally
                // block sets it back to false, so a refresh that fails still clears it.
                _isLoadingFeed = value;
                RaisePropertyChanged(() => IsLoadingFeed);
            }
        }

        public ICommand SearchCommand
        {
            get
            {
                // A new command is built on each read of this getter. Null or empty terms do
                // nothing; any other term switches to the search tab with the term passed along.
                return new MvxCommand<string>((string searchTerm) =>
                {
                    if (!String.IsNullOrEmpty(searchTerm))
                    {
                        ShowViewModelSwitchingTab<SearchViewModel>(new { searchTerm = searchTerm });
                    }
                });
            }
        }

        public ICommand RefreshFeedCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    try
                    {
                        // DataRefreshStarted is raised only when a handler is attached. The
                        // subscribe prompt drawer analytics event is sent only in that same case,
                        // and only when the prompt flag is set.
                        var showProgressOnRefresh = DataRefreshStarted != null;

                        if (showProgressOnRefresh)
                        {
                            if (ShowSubscribeNotifications)
                                Messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.Subscribe_Notification_Prompt_Drawer_Displayed));
                            DataRefreshStarted(this, EventArgs.Empty);
                        }

                        // RefreshFeed catches its own errors. This catch covers a throwing
                        // DataRefreshStarted handler or publish, in which case the feed is not
                        // refreshed.
                        await RefreshFeed();
                    }
                    catch (Exception e)
                    {
                        LogException(e);
                    }
                });
            }
        }

        public ICommand LoadMoreFeedItems
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    // Nothing happens, not even the indicator events, when Feed has no list or
                    // already holds TotalCount activities.
                    if (AdditionalFeedItemsAvailable)
                    {
                        StartAnimatingLoadingMoreActivityIndicator?.Invoke(this, null);

                        // Advanced before the request and moved back when the request fails, so
                        // the same page is asked for again. When the response carries Pagination,
                        // the server's page number replaces it.
                        _currentFeedPage++;

                        try
                        {
                            ServiceResponse<Models.Feed.Feed> moreFeedItems = await _feedService.GetFeed(_currentFeedPage, _currentUserId);
                            if (moreFeedItems.Success)
                            {
                                if (moreFeedItems.Data.Pagination != null)
                                    _currentFeedPage = moreFeedItems.Data.Pagination.PageNumber;

                                if (moreFeedItems.Data != null && moreFeedItems.Data.Activities != null)
                                {
                                    // The new page is appended to the raw Feed, and only its own
                                    // activities are built into cards, so existing cards and
                                    // prompt cards keep their places. Each new card's
                                    // FeedActivitiesTotalNumber comes from this page's TotalCount,
                                    // and a Feed_Loaded event with the page's card count is
                                    // published.
                                    Feed.Activities.AddRange(moreFeedItems.Data.Activities);
                                    var activities = ConstructFeedActivities(moreFeedItems.Data);

                                    foreach (var activity in activities)
                                    {
                                        FeedActivities.Add(activity);
                                    }
                                    // Add already raises collection change events. These property
                                    // notices make bindings re-read ItemsSource, which is rebuilt
                                    // from the grown list.
                                    RaisePropertyChanged(() => FeedActivities);
                                    RaisePropertyChanged(() => ItemsSource);
                                }
                            }
                            else
                                _currentFeedPage--;
                        }
                        catch (Exception e)
                        {
                            _currentFeedPage--;
                            LogException(e);
                        }

                        // Raised after success, failure or exception alike, pairing with the start
                        // event above.
                        if (StopAnimatingLoadingMoreActivityIndicator != null)
                            StopAnimatingLoadingMoreActivityIndicator(this, null);

                    }
                });
            }
        }

        public ICommand EmptyProfileCallToAction
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    try
                    {
                        // Runs a search with an empty term and passes the serialized results to
                        // the search tab as existingSearchResults. A failed response or an
                        // exception shows the standard error message instead.
                        var searchResponse = await _searchService.SearchAsync(String.Empty, 5, 0, "");
                        if (searchResponse.Success == true)
                        {
                            ShowViewModelSwitchingTab<SearchViewModel>(new { existingSearchResults = _serializationHelper.SerializeObject(searchResponse.Data) });
                        }
                        else
                        {
                            PublishStandardErrorMessage();
                        }
                    }
                    catch (Exception e)
                    {
                        LogException(e);
                        PublishStandardErrorMessage();
                    }

                    // Raised on every path, so listeners hear back whether the search succeeded or
                    // not.
                    if (EmptyFeedCallToActionCompleted != null)
                        EmptyFeedCallToActionCompleted(this, EventArgs.Empty);
                });
            }
        }

        public async void Init()
        {
            // Neither task is awaited, so both flags are filled in while the stored feed is read.
            // Until they complete, the flags keep their prior values, and AddCustomCards reads
            // those values when it builds cards.
            UpdateShowSubscribeNotifications();
            UpdateShowFacebookConnect();

            // Cards from the stored feed are shown before any network call, so the list is filled
            // while page 1 loads. An empty or missing stored feed leaves Feed and FeedActivities
            // null for RefreshFeed to fill.
            Models.Feed.Feed feed = await _feedService.GetFeedFromDB();
            if (feed != null && feed.Activities != null && feed.Activities.Count > 0)
            {
                Feed = feed;
                var activities = ConstructFeedActivities(feed);
                activities = await AddCustomCards(activities);
                FeedActivities = new ObservableCollection<ActivityViewModel>(activities);
            }

            IsLoadingFeed = true;

            // Started before the account request and awaited later, so the two calls overlap.
            var getFundraisingPagesTask = _fundraisingService.GetFundraisingPagesAsync();
            Account account = null;
            try
            {
                account = await GetCurrentUserAccount();
            }
            catch (Exception e)
            {
                LogException(e);
            }
            // A failed or throwing account request leaves the id as Guid.Empty for the feed
            // requests that follow.
            _currentUserId =  account == null ? Guid.Empty : account.UserId;

            // Awaited before GenerateLoginToken below can advance the date that both read.
            await UpdateLocalSearchIndex();

            // Reset first, so a throwing pages request leaves the prompt hidden.
            ShowCreatePagePrompt = false;

            try
            {
                var getPagesResponse = await getFundraisingPagesTask;
                if (getPagesResponse.Success)
                {
                    // The prompt shows only when the request succeeded and returned no pages, for
                    // example Data null or Count 0. The first page's short name, if there is one,
                    // is used for the login token, and GenerateLoginToken is not awaited.
                    ShowCreatePagePrompt = getPagesResponse.Data == null || getPagesResponse.Data.Count == 0;
                    GenerateLoginToken(getPagesResponse?.Data?.FirstOrDefault()?.PageShortName);
                }
                else
                {
                    // A failed pages response still requests a token, using the default page name.
                    GenerateLoginToken();
                }
            }
            catch (Exception e)
            {
                LogException(e);
            }
            #pragma warning disable 4014

            // Started is raised here. RefreshFeed raises DataRefreshComplete and clears
            // IsLoadingFeed when it ends, on success or failure.
            if (DataRefreshStarted != null)
                DataRefreshStarted(this, EventArgs.Empty);

            await RefreshFeed();
        }

        private async Task UpdateLocalSearchIndex()
        {
            // Returns without publishing when there is no user, or while the current UTC time is
            // before the next token request date.
            var user = await GetUserAsync().ConfigureAwait(false);
            if (user == null)
            {
                return;
            }

            // Example: if a token was issued at 09:00 UTC Monday, the date is 09:00 Tuesday, and
            // no index update message is sent before then.
            if (DateTime.UtcNow < user.Settings.NextWebsiteSingleUseSignOnTokenRequestDate)
            {
                return;
            }

            Messenger.Publish(new UpdateLocalSearchIndexMessage(this));
        }

        //Login Token    
        private async Task GenerateLoginToken(string pageShortName = "guitar-for-good")
        {
            // Both null and empty names fall back to the default, since Init may pass the first
            // page's name or null.
            if (String.IsNullOrEmpty(pageShortName))
            {
                pageShortName = "guitar-for-good";
            }

            try
            {
                var user = await GetUserAsync().ConfigureAwait(false);
                if (user == null)
                {
                    return;
                }
                // Same gate as UpdateLocalSearchIndex, so once a request succeeds there is at most
                // one token request per day.
                if (DateTime.UtcNow < user.Settings.NextWebsiteSingleUseSignOnTokenRequestDate)
                {
                    return;
                }

                // A failed response leaves the date unchanged, so the next Init tries again.
                ServiceResponse<String> response = await _fundraisingService.GenerateDonationToken(pageShortName);
                if (response.Success)
                {
                    var token = response.Data;

                    // The event is raised only if someone listens, but the date still moves
                    // forward and the user is saved either way.
                    if (HandleLoginToken != null)
                    {
                        this.HandleLoginToken(this, new LoginTokenEventArgs()
                        {
                            JgWebsiteRoot = string.Format("{0}", _configurationSettings.WebsiteRootUrl),
                            Token = token
                        });
                    }
                    // Example: a token at 09:00 UTC Monday blocks further token requests, and the
                    // search index message, until 09:00 Tuesday. SaveUser is not awaited here.
                    user.Settings.NextWebsiteSingleUseSignOnTokenRequestDate = DateTime.UtcNow.AddDays(1);
                    UserService.SaveUser(user);
                    Messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.Website_Single_Use_SignOn_Token_Requested));
                }
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        private async Task<Account> GetCurrentUserAccount()
        {
            // Exceptions from the service are not caught here; Init and UpdateShowFacebookConnect
            // catch them. An unsuccessful response gives null.
            var accountResponse = await _accountService.GetAccountAsync();

            if (accountResponse.Success)
            {
                return accountResponse.Data;
            }

            return null;
        }

        private async Task UpdateShowSubscribeNotifications()
        {
            try
            {
                // On an exception the flag keeps its previous value.
                ShowSubscribeNotifications = await _pushNotificationsService.CanPromptSubscribeNotifications();
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        private async Task UpdateShowFacebookConnect()
        {
            try
            {
                var user = await GetUserAsync();
                // The prompt stays hidden when a dismissal time is set and has already passed.
                // With no user or settings both sides are null: null differs from MinValue, but
                // the lifted comparison is false, so the account check runs. A dismissal time
                // still in the future also falls through to the account check.
                if (user?.Settings?.ConnectToFacebookPromptDismissalTime != DateTime.MinValue &&
                    user?.Settings?.ConnectToFacebookPromptDismissalTime <= DateTime.UtcNow)
                {
                    ShowFacebookConnect = false;
                }
                else
                {
                    var account = await GetCurrentUserAccount();
                    // An account listing a Facebook type, in any letter case, is already linked,
                    // so no prompt is shown. A null account or type list shows the prompt.
                    if (account?.AccountTypes != null && account.AccountTypes.Any(a => a.Equals("Facebook", StringComparison.OrdinalIgnoreCase)))
                    {
                        ShowFacebookConnect = false;
                    }
                    else
                    {
                        ShowFacebookConnect = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error hides the prompt.
                ShowFacebookConnect = false;
                LogException(ex);
            }
        }

        private async Task RefreshFeed()
        {
            try
            {
                Task<ServiceResponse<ThreadSafeList<Models.FundraisingPage>>> getFundraisingPagesTask = null;
                if (ShowCreatePagePrompt)
                    getFundraisingPagesTask = _fundraisingService.GetFundraisingPagesAsync();

                // Always page 1, so a refresh brings the newest activities while older pages stay
                // as loaded.
                var feedResponse = await _feedService.GetFeed(1, _currentUserId);
                if (feedResponse.Success)
                {
                    // With no feed yet, the response becomes Feed as it is.
                    if (Feed == null || Feed.Activities == null)
                        Feed = feedResponse.Data;
                    else
                    {
                        if (feedResponse.Data != null && feedResponse.Data.Activities != null)
                        {
                            //Remove existing activities first.
                            foreach (var activity in feedResponse.Data.Activities)
                            {
                                // Matching is by CardId. Example: Feed holds [A, B, C] and page 1
                                // returns [D, C]. C is removed, leaving [A, B]; then [D, C] is
                                // inserted at the front, giving [D, C, A, B] with no duplicate C.
                                var existingActivity = Feed.Activities.FirstOrDefault(a => a.CardId == activity.CardId);
                                Feed.Activities.Remove(existingActivity);
                            }
                            Feed.Activities.InsertRange(0, feedResponse.Data.Activities);
                            // TotalCount is taken from the response so
                            // AdditionalFeedItemsAvailable compares against the server's latest
                            // count.
                            Feed.TotalCount = feedResponse.Data.TotalCount;
                        }
                    }

                    // The page counter follows the server, so a later LoadMoreFeedItems asks for
                    // the page after this one.
                    if (feedResponse.Data.Pagination != null)
                        _currentFeedPage = feedResponse.Data.Pagination.PageNumber;

                    // Cards are rebuilt from the whole merged Feed rather than just the response.
                    // Prompt cards are then added, and the collection is replaced in one step.
                    var activities = ConstructFeedActivities(Feed);
                    activities = await AddCustomCards(activities);

                    FeedActivities = new ObservableCollection<ActivityViewModel>(activities);
                }

                // While the prompt is shown, the pages list is fetched again and the prompt is
                // cleared once a page exists. A failed response leaves the prompt as it is.
                if (ShowCreatePagePrompt)
                {
                    var getPagesResponse = await _fundraisingService.GetFundraisingPagesAsync();
                    if (getPagesResponse.Success)
                        ShowCreatePagePrompt = getPagesResponse.Data == null || getPagesResponse.Data.Count == 0;
                }

            }
            catch (Exception e)
            {
                LogException(e);
            }
            finally
            {
                // Runs whether the request succeeded, failed or threw, so the loading state ends
                // and listeners hear of completion.
                IsLoadingFeed = false;

                if (DataRefreshComplete != null)
                    DataRefreshComplete(this, EventArgs.Empty);
            }

            // Decided from Feed rather than the response, so a failed refresh keeps showing cached
            // activities. The empty view shows only when Feed holds none.
            if (Feed != null && Feed.Activities != null && Feed.Activities.Any())
                ShowEmptyFeed = false;
            else
                ShowEmptyFeed = true;
        }

        private async Task<ThreadSafeList<ActivityViewModel>> AddCustomCards(ThreadSafeList<ActivityViewModel> activities)
        {
            // A null list, which ConstructFeedActivities returns for a missing feed, becomes an
            // empty list so prompt cards can still be shown.
            if (activities == null)
                activities = new ThreadSafeList<ActivityViewModel>();

            try
            {
                // The type check stops a list that already holds this card from getting a second
                // copy.
                if (ShowSubscribeNotifications && !activities.Any(a => a is SubscribeNotificationsViewModel))
                {
                    var user = await GetUserAsync().ConfigureAwait(false);
                    // Example: a displayed count of 2 puts the card first. At 3 or more, or with
                    // no notification settings, the card goes to the end of the list.
                    if (user?.Settings?.NotificationSettings != null && user?.Settings?.NotificationSettings.NotificationPromptFeedCardDisplayedCount < 3 )
                    {
                        InsertCustomCardToActivities(SubscribeNotificationsViewModel, activities);
                    }
                    else
                    {
                        activities.Add(SubscribeNotificationsViewModel);
                    }

                    var analyticsEvent = new AnalyticsEventMessage(this, AnalyticsEvent.Subscribe_Notification_Prompt_Feed_Card_Displayed);
                    // The property reports this display's number: a stored count of 2 is sent as
                    // 3, and a missing count as 1.
                    analyticsEvent.EventProperties.Add("Displayed Count", $"{(user?.Settings?.NotificationSettings?.NotificationPromptFeedCardDisplayedCount ?? 0) + 1}");
                    Messenger.Publish(analyticsEvent);

                    // Not awaited; the stored count rises by one after each display. Counts 0, 1
                    // and 2 each put the card first, so the third display is the last one placed
                    // at the top.
                    RecordSubscribeNotificationCardDisplayed().LogIfFailed();
                }

                // Each card here is inserted at index 0, so later inserts push earlier ones down.
                // Example: with all three shown and a count under 3, the list starts [create page,
                // Facebook, subscribe, ...].
                if (ShowFacebookConnect && !activities.Any(a => a is ConnectWithFacebookViewModel))
                {
                    InsertCustomCardToActivities(ConnectWithFacebookViewModel, activities);
                }

                if (ShowCreatePagePrompt && !activities.Any(a => a is PromptToCreatePageViewModel))
                {
                    InsertCustomCardToActivities(PromptToCreatePageViewModel, activities);
                }
            }
            catch (Exception ex)
            {
                // Errors are reported through the messenger. The list is still returned with
                // whatever cards were added before the error.
                Messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
            }

            return activities;
        }

        private async Task RecordSubscribeNotificationCardDisplayed()
        {
            try
            {
                var user = await GetUserAsync();
                // A user whose settings have no notification settings is left unchanged and not
                // saved.
                if (user.Settings.NotificationSettings != null)
                {
                    // The count is read, raised by one and written back under _lock, then the user
                    // is saved. Example: 2 becomes 3, after which AddCustomCards appends the card
                    // instead of putting it first.
                    lock (_lock)
                    {
                        var count = user.Settings.NotificationSettings.NotificationPromptFeedCardDisplayedCount;
                        Interlocked.Increment(ref count);
                        user.Settings.NotificationSettings.NotificationPromptFeedCardDisplayedCount = count;
                    }

                    await UserService.SaveUser(user);
                }
            }
            catch (Exception ex)
            {
                Messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
            }
        }

        private void InsertCustomCardToActivities(ActivityViewModel activityViewModel, ThreadSafeList<ActivityViewModel> activities, int index = 0)
        {
            if (activities == null)
                activities = new ThreadSafeList<ActivityViewModel>();

            // Example: with 2 items, index 1 inserts second, while index 5 inserts at the top.
            // Callers here pass the default 0, which always puts the card first.
            if (activities.Count > index)
                activities.Insert(index, activityViewModel);
            else
                activities.Insert(0, activityViewModel);

        }

        private ThreadSafeList<ActivityViewModel> ConstructFeedActivities(Models.Feed.Feed feed)
        {
            ThreadSafeList<ActivityViewModel> activities = null;

            // Returns null when the feed or its activity list is missing, and no Feed_Loaded event
            // is sent in that case.
            if (feed != null && feed.Activities != null)
            {
                activities = feed.Activities.Select(a =>
                {
                    ActivityViewModel activity;

                    // Each activity type maps to its own card view model. Both crowd-funding
                    // states share one, unlisted types use the base ActivityViewModel, and every
                    // card gets the feed's TotalCount.
                    switch (a.ActivityType)
                    {
                        case FeedActivityType.DirectDonation:
                            {
                                activity = new DirectDonationActivityViewModel(_currencyService, _serializationHelper, a, Messenger, _configurationSettings, _currentUserId)
                                {
                                    FeedActivitiesTotalNumber = feed.TotalCount
                                };
                            }
                            break;
                        case FeedActivityType.SupporterDonation:
                            {
                                activity = new SponsorDonationActivityViewModel(_currencyService, _serializationHelper, a, Messenger, _configurationSettings, _currentUserId)
                                {
                                    FeedActivitiesTotalNumber = feed.TotalCount
                                };
                            }
                            break;
                        case FeedActivityType.Fundraising:
                            {
                                activity = new FundraisingActivityViewModel(_currencyService, _serializationHelper, a, Messenger, _configurationSettings, _currentUserId)
                                {
                                    FeedActivitiesTotalNumber = feed.TotalCount
                                };
                            }
                            break;
                        case FeedActivityType.Trending:
                            {
                                activity = new TrendingActivityViewModel(a, Messenger, _configurationSettings)
                                {
                                    FeedActivitiesTotalNumber = feed.TotalCount
                                };
                            }
                            break;
                        case FeedActivityType.Campaign:
                            {
                                activity = new CampaignActivityViewModel(a, Messenger, _configurationSettings)
                                {
                                    FeedActivitiesTotalNumber = feed.TotalCount
                                };
                            }
                            break;
                        case FeedActivityType.CrowdFundingActive:
                        case FeedActivityType.CrowdFundingFunded:
                            {
                                activity = new CrowdFundingActivityViewModel(a, Messenger, _configurationSettings)
                                {
                                    FeedActivitiesTotalNumber = feed.TotalCount
                                };
                            }
                            break;
                        default:
                            {
                                activity = new ActivityViewModel(_currencyService, _serializationHelper, a, Messenger, _configurationSettings, _currentUserId)
                                {
                                    FeedActivitiesTotalNumber = feed.TotalCount
                                };
                            }
                            break;
                    }

                    return activity;
                }).ToThreadSafeList();

                {
                    // Sent each time cards are built, including for a single loaded page. It
                    // carries the count of cards made from this feed, without prompt cards.
                    var analyticsEvent = new AnalyticsEventMessage(this, AnalyticsEvent.Feed_Loaded);
                    analyticsEvent.EventProperties.Add("feedItemsCount", activities.Count.ToString());
                    Messenger.Publish(analyticsEvent);
                }
            }
            return activities;
        }

        private void HandleFundraisingPageCreated(FundraisingPageCreatedMessage msg)
        {
            // Only clears the flag. The create page card leaves the list at the next rebuild, when
            // AddCustomCards no longer adds it.
            if (ShowCreatePagePrompt)
                ShowCreatePagePrompt = false;
        }

        private async void HandleDismissSubscribeNotificationsPrompt(DismissSubscribeNotificationsPromptMessage msg)
        {
            if (ShowSubscribeNotifications)
            {
                // Only Cancelled or Success dismiss the prompt for good and take the card out. Any
                // other result just re-reads whether the prompt may show.
                if (msg.Result == DismissSubscribeNotificationsPromptMessage.NotificationsSubcriptionResult.Cancelled ||
                    msg.Result == DismissSubscribeNotificationsPromptMessage.NotificationsSubcriptionResult.Success)
                {
                    await _pushNotificationsService.DismissPromptSubscribeNotifications();
                    if (FeedActivities != null && FeedActivities.Any(a => a is SubscribeNotificationsViewModel))
                        FeedActivities.Remove(FeedActivities.FirstOrDefault(a => a is SubscribeNotificationsViewModel));
                }

                await UpdateShowSubscribeNotifications();
            }
        }

        private async void HandleDismissConnectWithFacebookPrompt(DismissConnectWithFacebookPromptMessage obj)
        {
            if (ShowFacebookConnect)
            {
                if (FeedActivities != null && FeedActivities.Any(a => a is ConnectWithFacebookViewModel))
                    FeedActivities.Remove(FeedActivities.FirstOrDefault(a => a is ConnectWithFacebookViewModel));

                // The flag is cleared before the refresh so AddCustomCards does not add the card
                // back.
                ShowFacebookConnect = false;
                await RefreshFeed();
            }
        }

        private void HandleHideConnectWithFacebookPrompt(HideConnectWithFacebookPromptMessage obj)
        {
            if (ShowFacebookConnect)
            {
                if (FeedActivities != null && FeedActivities.Any(a => a is ConnectWithFacebookViewModel))
                {
                    ActivityViewModel connectWithFacebookActivity = FeedActivities.FirstOrDefault(a => a is ConnectWithFacebookViewModel);
                    // The index is kept so a later show message puts the card back where it was.
                    _connectWithFacebookPosition = FeedActivities.IndexOf(connectWithFacebookActivity);
                    FeedActivities.Remove(connectWithFacebookActivity);
                }

                ShowFacebookConnect = false;
            }
        }

        private void HandleShowConnectWithFacebookPrompt(ShowConnectWithFacebookPromptMessage obj)
        {
            // The card goes back at the remembered index, or 0 if it was never hidden. The flag is
            // set true even when there is no collection yet, so the card appears at the next
            // rebuild.
            if (FeedActivities != null && !FeedActivities.Any(a => a is ConnectWithFacebookViewModel))
            {
                FeedActivities.Insert(_connectWithFacebookPosition, ConnectWithFacebookViewModel);
            }

            ShowFacebookConnect = true;
        }

        /// <summary>
        /// A new collection is built on every read. It starts with a header, then the fundraising,
        /// supporter donation and active crowd-funding activities (the cards the feed list draws)
        /// newest first, without the prompt cards. It ends with the get-started and loading items. Activities with no date
        /// sort last.
        /// </summary>
        public ObservableCollection<MvxViewModel> ItemsSource
        {
            get
            {
                // Code that keeps a returned collection won't see later changes. Views re-read it
                // when the FeedActivities setter or LoadMoreFeedItems raises the ItemsSource
                // change notice.
                var feedHeader = new FeedHeaderItemViewModel();
                var items = new ThreadSafeList<MvxViewModel>();
                items.Add(feedHeader);

                if (FeedActivities != null)
                {
                    // Direct donation, trending, campaign and funded crowd-funding cards are left
                    // out here, though they remain in FeedActivities.
                    var sortedItems = FeedActivities.OrderByDescending(a => a.Activity?.ActivityDate).Where(a => (a.Activity?.ActivityType == FeedActivityType.Fundraising ||
                                                                                                                 a.Activity?.ActivityType == FeedActivityType.SupporterDonation ||
                                                                                                                 a.Activity?.ActivityType == FeedActivityType.CrowdFundingActive) &&
                                                                                                                 !(a is SubscribeNotificationsViewModel) &&
                                                                                                                 !(a is PromptToCreatePageViewModel) &&
                                                                                                                 !(a is ConnectWithFacebookViewModel));
                    if (sortedItems != null && sortedItems.Any())
                    {
                        items.AddRange(sortedItems);
                    }
                }

                var feedLoadingItemViewModel = new FeedLoadingItemViewModel();
                // The loading item holds a reference back to this view model.
                feedLoadingItemViewModel.HomeViewModel = this;

                items.Add(new FeedGetStartedItemViewModel());
                items.Add(feedLoadingItemViewModel);

                return new ObservableCollection<MvxViewModel>(items);
            }
        }
    }
}
