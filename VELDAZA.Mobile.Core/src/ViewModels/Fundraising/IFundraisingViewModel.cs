/*
 * Three layered contracts for fundraising page screens. IFundraisingViewModelBase, itself
 * sharable, holds the page details, title, ownership and a parameterless Init. The secondary-page
 * contract adds team, event details, a charity command and an Init that takes the page as a
 * string. IFundraisingViewModel adds the main page: donations and updates view models, display
 * values, pending Updated* edit values, commands for editing, gallery, options and reopening, and
 * events for refresh, deletion, publishing and reopening.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.ViewModels.Contracts;
using VELDAZA.Mobile.Core.ViewModels.Feed;

namespace VELDAZA.Mobile.Core.ViewModels.Fundraising
{
  public interface IFundraisingViewModelBase : ISharable
  {
    FundraisingPageDetails FundraisingPage { get; set; }
    string Title { get; set; }
    /// <summary>
    /// Nullable, so code reading it must handle null as a third case besides true and false.
    /// </summary>
    bool? OwnPage { get; }

    void Init();
  }

  public interface ISecondaryFundraisingPageviewModel : IFundraisingViewModelBase
  {
    Team Team { get; set; }
    string EventDetails { get; }

    ICommand ShowCharity { get; }

    void Init(string fundraisingPage);
  }

  public interface IFundraisingViewModel : IFundraisingViewModelBase
  {
    event EventHandler PageNotRefreshed;

    event EventHandler PostedFundraisingUpdate;

    event EventHandler PageRefreshCompleted;

    event EventHandler PageLoadedIsCancelled;

    event EventHandler PageDeleted;

    event EventHandler<DeleteUpdateEventArgs> UpdateDeletionFailed;

    event EventHandler<FundraisingPageEdits> FinishedPublishingPageEdits;

    event EventHandler<PageReopendEventArgs> PageReopened;

    DonationsViewModel Donations { get; set; }
    UpdatesViewModel Updates { get; set; }
    SubscribeNotificationsViewModel SubscribeNotificationsViewModel { get; }
    string PageShortName { get; set; }
    int DonationId { get; set; }
    string RaisedAmount { get; }
    string TargetAmount { get; }
    string PercentageReached { get; }
    /// <summary>
    /// Numeric decimal counterpart of the display string PercentageReached, for code that needs
    /// arithmetic.
    /// </summary>
    decimal PercentageReachedFraction { get; }
    string Story { get; set; }
    string InMemoryOf { get; }
    string PrimaryImage { get; }
    int DaysUntilEvent { get; }
    string PageTitle { get; }
    bool IsUserInteractionEnabled { get; }
    bool ShowPostAnUpdate { get; set; }
    bool HasProfilePicture { get; }
    bool ShowNotificationPromptInDonations { get; }
    bool ShowNotificationPromptAfterDonation { get; }
    
    ObservableCollection<GalleryImage> GalleryImages { get; set; }
    List<Currency> Currencies { get; set; }
    int? NumberOfDonations { get; set; }
    string NumberOfDonationsHeading { get; set; }
    /// <summary>
    /// The Updated* members are separate from FundraisingPage, with PublishPageEdits and
    /// FinishedPublishingPageEdits as the matching command and event.
    /// </summary>
    string UpdatedPageTitle { get; set; }
    decimal? UpdatedTargetAmount { get; set; }
    string UpdatedTargetCurrencyCode { get; set; }
    string UpdatedSummaryWhat { get; set; }
    string UpdatedSummaryWhy { get; set; }
    byte[] UpdatedProfileImage { get; set; }
    byte[] UpdatedDefaultFundraisingImage { get; set; }
    
    ICommand DonateCommand { get; }
    ICommand ShowGallery { get; }
    ICommand AddImagesToGalleryCommand { get; }
    ICommand RetryFailedImageUpload { get; }
    ICommand ShowEditStoryView { get; }
    ICommand RemoveProfilePicture { get; }
    ICommand PublishPageEdits { get; }
    ICommand BeginEditingCommand { get; }
    ICommand DoneEditingCommand { get; }
    ICommand PostUpdateTappedCommand { get; }
    ICommand ShowSecondaryFundraisingPage { get; }
    ICommand ShowPageOptionsCommand { get; }
    ICommand RefreshPage { get; }
    ICommand ProfileImageTappedCommand { get; }
    ICommand DeleteUpdateCommand { get; }
    ICommand ShowAllDonationsCommand { get; }
    ICommand DisplayDonationConfirmationCommand { get; }
    ICommand ReopenPageByExtension { get; }
    ICommand ReopenPageBySpecificDate { get; }
    ICommand SavePageTitle { get; }
    ICommand SavePageSummary { get; }
    ICommand SavePageTarget { get; }
    ICommand SavePageOfflineAmount { get; }
    

    /// <summary>
    /// Every parameter but pageShortName has a default, so Init("x") means no donation refresh, no
    /// immediate donations, no update prompt, an empty title, the loader shown and no preview.
    /// Named arguments must use the spelling refeshDonations.
    /// </summary>
    void Init(string pageShortName, bool refeshDonations = false, bool showDonationsImmediately = false, bool showPostAnUpdate = false, string pageTitle = "", bool showLoader = true, bool isPreview = false);

    Task RefreshDonations();

    /// <summary>
    /// Declared as a pair; the interface does not tie them to Init, so callers decide when each
    /// runs.
    /// </summary>
    void SubscribeToMessages();
    void UnsubscribeFromMessages();
  }
}
