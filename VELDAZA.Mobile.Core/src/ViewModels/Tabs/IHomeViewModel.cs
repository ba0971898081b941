/*
 * Contract for the home feed tab: the feed and its activity view models, search, refresh and
 * load-more commands, and flags for an empty feed and for prompts.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using VELDAZA.Mobile.Core.Models.Feed;
using VELDAZA.Mobile.Core.ViewModels.Feed;

namespace VELDAZA.Mobile.Core.ViewModels.Tabs
{
  public interface IHomeViewModel
  {    
    ICommand SearchCommand { get; }
    ICommand RefreshFeedCommand { get; }
    ICommand LoadMoreFeedItems { get; }
    ICommand EmptyProfileCallToAction { get; }

    void Init();
    /// <summary>
    /// Fully qualified because, inside this namespace, the simple name Feed would resolve to the
    /// ViewModels.Feed namespace rather than the model type.
    /// </summary>
    VELDAZA.Mobile.Core.Models.Feed.Feed Feed { get; set; }
    ObservableCollection<ActivityViewModel> FeedActivities { get; set; }
    bool ShowEmptyFeed { get; set; }
    bool AdditionalFeedItemsAvailable { get; }
    bool ShowCreatePagePrompt { get; }
    bool ShowFacebookConnect { get; }
		bool ShowSubscribeNotifications { get; }
    SubscribeNotificationsViewModel SubscribeNotificationsViewModel { get; }
    ConnectWithFacebookViewModel ConnectWithFacebookViewModel { get; }
  }
}
