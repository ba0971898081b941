/*
 * Contract for one feed activity entry: its Activity, the donations grouped under it with
 * FirstDonation and a more-donations flag, display strings, and commands to open the page, view
 * donations and log an impression.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace VELDAZA.Mobile.Core.ViewModels.Feed
{
  public interface IActivityViewModel
  {
    List<DonationActivityViewModel> Donations { get; set; }
    Activity Activity { get; }
    DonationActivityViewModel FirstDonation { get; }
    string ActivityDescription { get; }
    string ActivityPersonName { get; }
    string WhoDonated { get; }
    bool CanViewMoreDonations { get; }
    int FeedActivitiesTotalNumber { get; set; }
    ICommand ShowFundraisingPageCommand { get; }
    ICommand ViewDonationsCommand { get; }
    ICommand LogFeedItemImpressionAnalyticsEventCommand { get;  }
  }
}
