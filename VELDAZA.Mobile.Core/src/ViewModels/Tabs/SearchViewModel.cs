using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Messages.UI;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;
using VELDAZA.Mobile.Core.ViewModels.Crowdfunding;
using VELDAZA.Mobile.Core.ViewModels.Fundraising;

namespace VELDAZA.Mobile.Core.ViewModels.Tabs
{
    /// <summary>
    /// Search tab: charities, fundraisers, crowdfunding projects and campaigns in the groups the
    /// search service returns. A group can be opened on its own and paged through.
    /// </summary>
    public class SearchViewModel : BaseViewModel, ISearchViewModel
    {
        const int ResultsPerGroup = 5;
        const int ResultsPerPage = 20;

        readonly ISearchService _searchService;
        readonly ISerializationHelper _serializationHelper;

        string _title;
        bool _hideSearchBar;
        ObservableCollection<SearchResultsGroup> _searchGroups;
        SearchResultsGroup _specificSearchGroup;
        string _searchTerm;

        public event EventHandler AttemptedNetworkActionWhenNetworkUnavailable;
        public event EventHandler<SearchCompletedEventArgs> SearchCompleted;

        public SearchViewModel(IMvxMessenger messenger,
                               IUserService userService,
                               INetworkReachabilityService networkReachabilityService,
                               ISearchService searchService,
                               ISerializationHelper serializationHelper)
            : base(messenger, userService, networkReachabilityService)
        {
            _searchService = searchService;
            _serializationHelper = serializationHelper;
            Title = "Search";
            SearchGroups = new ObservableCollection<SearchResultsGroup>();
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; RaisePropertyChanged(() => Title); }
        }

        public bool HideSearchBar
        {
            get { return _hideSearchBar; }
            set { _hideSearchBar = value; RaisePropertyChanged(() => HideSearchBar); }
        }

        public ObservableCollection<SearchResultsGroup> SearchGroups
        {
            get { return _searchGroups; }
            set { _searchGroups = value; RaisePropertyChanged(() => SearchGroups); }
        }

        /// <summary>
        /// The group shown on its own; null shows every group.
        /// </summary>
        public SearchResultsGroup SpecificSearchGroup
        {
            get { return _specificSearchGroup; }
            set { _specificSearchGroup = value; RaisePropertyChanged(() => SpecificSearchGroup); }
        }

        public string SearchTerm
        {
            get { return _searchTerm; }
            set { _searchTerm = value; RaisePropertyChanged(() => SearchTerm); }
        }

        /// <summary>
        /// The parameter names where the search started, for analytics.
        /// </summary>
        public ICommand SearchCommand
        {
            get
            {
                return new MvxCommand<string>(async source =>
                {
                    if (string.IsNullOrWhiteSpace(SearchTerm) || !CheckNetwork())
                        return;

                    var analyticsMessage = new AnalyticsEventMessage(this, AnalyticsEvent.Search);
                    analyticsMessage.EventProperties.Add("term", SearchTerm);
                    analyticsMessage.EventProperties.Add("source", source ?? "search");
                    Messenger.Publish(analyticsMessage);

                    var groups = await SearchAsync(SearchTerm, ResultsPerGroup, 0, string.Empty);
                    if (groups != null)
                    {
                        SpecificSearchGroup = null;
                        SearchGroups = new ObservableCollection<SearchResultsGroup>(groups);
                    }
                    SearchCompleted?.Invoke(this, new SearchCompletedEventArgs
                    {
                        Successful = groups != null,
                        ResultsFound = groups != null && groups.Any(g => g.Results.Count > 0)
                    });
                });
            }
        }

        /// <summary>
        /// Shows a group already in SearchGroups on its own, or every group again for null.
        /// </summary>
        public ICommand ShowSpecificGroupResults
        {
            get { return new MvxCommand<SearchResultsGroup>(group => SpecificSearchGroup = group); }
        }

        /// <summary>
        /// Fetches the first page of one group and shows it on its own.
        /// </summary>
        public ICommand ShowAllResultsForGroup
        {
            get
            {
                return new MvxCommand<SearchResultsGroup>(async group =>
                {
                    if (group == null || !CheckNetwork())
                        return;

                    var analyticsMessage = new AnalyticsEventMessage(this, AnalyticsEvent.See_More_Search_Results_Tapped);
                    analyticsMessage.EventProperties.Add("group", group.Id);
                    Messenger.Publish(analyticsMessage);

                    var groups = await SearchAsync(SearchTerm ?? string.Empty, ResultsPerPage, 0, group.Id);
                    var fetched = groups?.FirstOrDefault(g => g.GroupType == group.GroupType);
                    if (fetched != null)
                        SpecificSearchGroup = fetched;
                });
            }
        }

        /// <summary>
        /// Adds the next page of the group shown on its own, while the group has results left.
        /// </summary>
        public ICommand LoadMoreResults
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    var group = SpecificSearchGroup;
                    if (group == null || group.Remaining <= 0 || !CheckNetwork())
                        return;

                    var groups = await SearchAsync(SearchTerm ?? string.Empty, ResultsPerPage, group.Results.Count, group.Id);
                    var fetched = groups?.FirstOrDefault(g => g.GroupType == group.GroupType);
                    if (fetched == null)
                        return;

                    group.Results.AddRange(fetched.Results);
                    group.Total = fetched.Total;
                    RaisePropertyChanged(() => SpecificSearchGroup);
                });
            }
        }

        /// <summary>
        /// Opens the page of a result. Links may be paths or full addresses; their last part is
        /// the page's short name, and a campaign's last two parts are its charity and campaign
        /// names, the form CampaignViewModel.Init takes.
        /// </summary>
        public ICommand ShowDetails
        {
            get
            {
                return new MvxCommand<ShowSearchItemDetails>(item =>
                {
                    if (item == null)
                        return;

                    var parts = (item.Link ?? string.Empty).TrimEnd('/').Split('/');
                    var shortName = parts.Last();
                    switch (item.ItemType)
                    {
                        case SearchGroupType.Charity:
                            ShowViewModel<CharityProfileViewModel>(new { charityId = item.Id });
                            break;
                        case SearchGroupType.Fundraising:
                            ShowViewModel<FundraisingViewModel>(new { pageShortName = shortName });
                            break;
                        case SearchGroupType.Crowdfunding:
                            ShowViewModel<CrowdfundingViewModel>(new { projectShortName = shortName });
                            break;
                        case SearchGroupType.Campaign:
                            ShowViewModel<CampaignViewModel>(new { pageUrl = string.Join("/", parts.Skip(parts.Length - 2)), campaignImageUrl = item.ImageUrl });
                            break;
                    }
                });
            }
        }

        /// <summary>
        /// Called by the tab host with the values sent when switching to this tab, which are the
        /// ones Init takes.
        /// </summary>
        public void InitializeOnTabSwitch(IDictionary<string, string> parameterValues)
        {
            if (parameterValues == null)
                return;

            string hideSearchBar, searchTerm, existingSearchResults;
            parameterValues.TryGetValue("hideSearchBar", out hideSearchBar);
            parameterValues.TryGetValue("searchTerm", out searchTerm);
            parameterValues.TryGetValue("existingSearchResults", out existingSearchResults);
            Init(string.Equals(hideSearchBar, "true", StringComparison.OrdinalIgnoreCase), searchTerm, existingSearchResults);
        }

        /// <summary>
        /// Results already fetched elsewhere are shown as they are; a search term starts a new
        /// search.
        /// </summary>
        public void Init(bool hideSearchBar, string searchTerm, string existingSearchResults)
        {
            HideSearchBar = hideSearchBar;

            if (!string.IsNullOrEmpty(existingSearchResults))
            {
                SpecificSearchGroup = null;
                SearchGroups = new ObservableCollection<SearchResultsGroup>(_serializationHelper.DeserializeObject<List<SearchResultsGroup>>(existingSearchResults));
            }

            if (!string.IsNullOrEmpty(searchTerm))
            {
                SearchTerm = searchTerm;
                SearchCommand.Execute("home");
            }
        }

        private bool CheckNetwork()
        {
            if (IsNetworkAvailable)
                return true;

            AttemptedNetworkActionWhenNetworkUnavailable?.Invoke(this, EventArgs.Empty);
            return false;
        }

        /// <summary>
        /// Null when the search failed; the failure is logged and the standard error shown.
        /// </summary>
        private async Task<List<SearchResultsGroup>> SearchAsync(string query, int resultsPerGroup, int offset, string specificGroup)
        {
            try
            {
                var response = await _searchService.SearchAsync(query, resultsPerGroup, offset, specificGroup);
                if (response != null && response.Success)
                    return response.Data;
            }
            catch (Exception e)
            {
                LogException(e);
            }

            PublishStandardErrorMessage();
            return null;
        }
    }
}
