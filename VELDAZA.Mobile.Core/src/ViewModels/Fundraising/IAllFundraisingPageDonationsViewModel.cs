/*
 * Contract for the full donation list of one fundraising page, with commands to load more and
 * refresh, and an event raised when each finishes.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace VELDAZA.Mobile.Core.ViewModels.Fundraising
{
  public interface IAllFundraisingPageDonationsViewModel
  {
    event EventHandler DataRefreshCompleted;
    event EventHandler MoreDonationsLoaded;

    string PageShortName { get; set; }
    bool LoadingMoreDonations { get; set; }
    string ImageUrl { get; set; }
    ObservableCollection<FundraisingDonationViewModel> Donations { get; set; }

    ICommand LoadMoreDonationsCommand { get; }
    ICommand RefreshDonationsCommand { get; }

    /// <summary>
    /// The donations argument is a string, while Donations is a typed collection.
    /// </summary>
    void Init(string pageShortName, string donations, string coverImageUrl);
  }
}
