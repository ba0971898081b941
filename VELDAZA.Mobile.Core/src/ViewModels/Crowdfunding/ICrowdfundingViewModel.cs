/*
 * Contract for a crowdfunding page screen: the page details, its activity list and story details,
 * and commands for donating, refreshing, showing more activity, editing notifications and
 * dismissing. Refresh outcomes come back both through events and through settable callbacks. It
 * extends ISharable, so every implementation also supplies sharing details. Init is the entry
 * point and receives the project short name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.ViewModels.Contracts;

namespace VELDAZA.Mobile.Core.ViewModels.Crowdfunding
{
	public interface ICrowdfundingViewModel : ISharable
	{
		event EventHandler PageRefreshed;
		
    event EventHandler PageNotRefreshed;

    string HeaderImageUrl { get; }
    bool IsUserInteractionEnabled { get; }
    bool ShowDonationsImmediately { get; set; }
    CrowdfundingPageDetails CrowdfundingPage { get; set; }
    ObservableCollection<CrowdfundingActivity> CrowdFundingPageActivities { get; set; }
    List<CrowdfundingPageStoryDetailViewModel> CrowdfundingStoryDetails { get; }
    bool IsActivePage { get; }
    bool CanShowMoreActivities { get; }
    int ActivitiesCount { get; }

    ICommand EditNotificationsCommand { get; }
    ICommand DismissCommand { get; }
    ICommand DonateCommand { get; }
    ICommand RefreshPageCommand { get; }
    ICommand ShowMoreCommand { get; }

    Action DataRefreshComplete { get; set; }
    Action DonationCompleted { get; set; }

    /// <summary>
    /// The bool order here differs from IFundraisingViewModel.Init, where showDonationsImmediately
    /// comes second and the refresh flag comes first, so pass these arguments by name.
    /// </summary>
    void Init(string projectShortName, bool showDonationsImmediately = false, bool showLoader = true, bool isPreview = false, bool refreshDonations = false);
	}
}
