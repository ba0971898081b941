/*
 * Contract for the profile's pages and donations section: a thread-safe page list, a donation
 * list, and commands to open a page, load more, show the feed and fetch pages. It has awaitable
 * Init and API refreshes, completion events, and flags for empty states and the first page load.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using VELDAZA.Mobile.Core.ThreadsafeCollections;

namespace VELDAZA.Mobile.Core.ViewModels.Profile
{
  public interface IPagesAndDonationsViewModel
  {
    ThreadSafeList<PageItemViewModel> Pages { get; set; }
    DonationViewModelList DonationListViewModel { get; set; }
    bool GetMoreDonationsFinishedEventIsBound { get; }
    ICommand ShowPageForSelectedItem { get; }
    ICommand GetMoreDonationsCommand { get; }
    ICommand ShowFeedCommand { get; }
    ICommand GetFundraisingPagesFromAPICommand { get; }
    Task Init();
    Task UpdatePagesFromAPI();
    Task UpdateDonationListFromAPI();
    event EventHandler GetMoreDonationsFinished;
    event EventHandler DataRefreshComplete;
    bool ShowNoPageCallToAction { get; }
    bool ShowNoDonationsCallToAction { get; }
    bool IsLoadingPagesForTheFirstTime { get; }
  }
}
