/*
 * Drives the screen for one fundraising page: it loads the page from the local cache and then the
 * network, holds its donations, updates, gallery images and pending edits, and offers commands
 * that save edits, upload images, reopen the page and open other screens. Init is the entry point:
 * it sets PageShortName, renews the message subscriptions tagged with that name, shows cached
 * data, then fetches page details, updates, donations, prompt state and currencies. Every reload
 * goes through the FundraisingPage setter, which raises notifications for the derived display
 * properties and rebuilds Story and GalleryImages. ItemsSource is rebuilt from Donations, Updates
 * and FundraisingViewModelContext whenever one of them raises it. The gallery, story and
 * page-options screens report back through messenger subscriptions taken when each screen is
 * opened.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Extensions;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Messages.UI;
using VELDAZA.Mobile.Core.Messages.UI.Fundraising;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Models.Responses;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;
using VELDAZA.Mobile.Core.ViewModels.Contracts;
using VELDAZA.Mobile.Core.ViewModels.Feed;
using VELDAZA.Mobile.Core.ViewModels.Settings;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.ViewModels.Fundraising
{
    /// <summary>
    /// One instance serves one page, identified by PageShortName. Most members read FundraisingPage
    /// without a null check, so it must be assigned, usually by Init, before commands run or the
    /// derived display properties are read. The events below report results to the view, which the
    /// commands themselves do not return.
    /// </summary>
    public class FundraisingViewModel : FundraisingViewModelBase, IFundraisingViewModel, IFundraisingViewModelBase, ISharable
    {
        #region Constructor

        /// <summary>
        /// The first three tokens are replaced each time ShowGallery or ShowGalleryFromImage opens
        /// the gallery, and HandleGalleryDismissedMessage releases them when the gallery for this
        /// page is closed.
        /// </summary>
        private MvxSubscriptionToken _imageDeletedToken;
        private MvxSubscriptionToken _galleryDismissedToken;
        private MvxSubscriptionToken _defaultImageUpdatedToken;
        private MvxSubscriptionToken _storySavedToken;

        /// <summary>
        /// PageNotRefreshed is raised by Init and RefreshDonations only while the network is
        /// reachable. PageRefreshCompleted closes every RefreshPage run. PageLoadedIsCancelled
        /// comes from Init, and PageDeleted from PageOptionsUpdated. FinishedPublishingPageEdits
        /// carries null when publishing failed.
        /// </summary>
        public event EventHandler PageNotRefreshed;
        public event EventHandler PostedFundraisingUpdate;
        public event EventHandler PageRefreshCompleted;
        public event EventHandler PageLoadedIsCancelled;
        public event EventHandler PageDeleted;
        public event EventHandler<DeleteUpdateEventArgs> UpdateDeletionFailed;
        public event EventHandler<FundraisingPageEdits> FinishedPublishingPageEdits;
        public event EventHandler<PageReopendEventArgs> PageReopened;
        public event EventHandler<DonationCompletedEventArgs> DonationCompleted;

        // Handle concurrent subscriptions
        private object _subscriptionLock = new object();
        /// <summary>
        /// Set by ShowPageOptionsCommand each time the options screen opens, and released in
        /// PageOptionsUpdated when the first options message arrives.
        /// </summary>
        private MvxSubscriptionToken _pageOptionsToken;
        /// <summary>
        /// These tokens belong to this instance, so each instance keeps and removes only its own
        /// subscriptions.
        /// </summary>
        private MvxSubscriptionToken _refreshUpdatesToken;
        private MvxSubscriptionToken _refreshDonationsToken;
        private MvxSubscriptionToken _dismissSubscribeNotificationsPromptToken;

        /// <summary>
        /// These services are used only by this class. The messenger, user, network, fundraising,
        /// browser and serialization services go to the base class through the constructor.
        /// </summary>
        private readonly ICurrencyService _currencyService;
        private readonly IUserInteraction _userInteraction;
        private readonly ICharityService _charityService;
        private readonly IEnvironmentConfigurationSettings _config;
        private readonly IPushNotificationsService _pushNotificationService;
        private readonly INotificationsRegistrationService _notificationRegistrationService;
        private readonly IAppInfoService _appInfoService;
        private readonly ILinkService _linkService;
        /// <summary>
        /// Set by PageOptionsUpdated when non-deleting options arrive for this page.
        /// DoneEditingCommand clears it after reloading the page.
        /// </summary>
        private bool _pageSettingsUpdated;
        /// <summary>
        /// Set by RemoveProfilePicture and sent to the server as the last argument of
        /// PublishFundraisingPageEdits. It is reset after each publish attempt, whether or not the
        /// publish succeeded.
        /// </summary>
        private bool _profilePictureRemoved;

        public FundraisingViewModel(IMvxMessenger messenger,
                                    IUserService userService,
                                    INetworkReachabilityService networkReachabilityService,
                                    IFundraisingService fundraisingService,
                                    ICharityService charityService,
                                    ICurrencyService currencyService,
                                    IBrowserService browserService, 
                                    IUserInteraction userInteraction,
                                    ISerializationHelper serializationHelper,
                                    IEnvironmentConfigurationSettings configurationSettings,
                                    IPushNotificationsService pushNotificationService,
                                    INotificationsRegistrationService notificationRegistrationService,
                                    IAppInfoService appInfoService,
                                    ILinkService linkService)
            : base(messenger, userService, networkReachabilityService, fundraisingService, browserService, serializationHelper)
        {
            _charityService = charityService;
            _userInteraction = userInteraction;
            _currencyService = currencyService;
            _pushNotificationService = pushNotificationService;
            _config = configurationSettings;
            _appInfoService = appInfoService;
            _notificationRegistrationService = notificationRegistrationService;
            _pushNotificationService = pushNotificationService;
            _linkService = linkService;

            // Makes the FundraisingPage setter put the add-image placeholder at gallery index 0 on
            // the owner's page. AddImagesToGalleryCommand and HandleDefaultImageUpdatedMessage use
            // index 1 because of it.
            GalleryIncludesImageUploadOptionForOwnPage = true;
        }

        #endregion

        #region Messaging

        /// <summary>
        /// Subscriptions are filtered by PageShortName, so PageShortName must be set before this is
        /// called. Otherwise the tag does not match the page.
        /// </summary>
        public void SubscribeToMessages()
        {
            // Init calls UnsubscribeFromMessages just before this, so the tokens overwritten here
            // have already been released. The shared lock stops a subscribe and an unsubscribe on
            // different threads from mixing their token assignments.
            lock (_subscriptionLock)
            {
                // RefreshUpdates reloads the update list from the server and then raises
                // PostedFundraisingUpdate.
                _refreshUpdatesToken = Messenger.Subscribe<FundraisingUpdatePostedMessage>(RefreshUpdates, tag: PageShortName);
                // The handler starts LoadNewDonationFromService and does not wait for the returned
                // task.
                _refreshDonationsToken = Messenger.Subscribe<RefreshNewDonationOnFundraisingPageViewMessage>(m => LoadNewDonationFromService(m), tag: PageShortName);
                // The prompt flags are recalculated only for Subscribed or Cancelled results. See
                // HandleDismissSubscribeNotificationsPrompt.
                _dismissSubscribeNotificationsPromptToken = Messenger.Subscribe<DismissSubscribeNotificationsPromptMessage>(HandleDismissSubscribeNotificationsPrompt, tag: PageShortName);
            }
        }

        /// <summary>
        /// Each token is released once and then set to null, so a repeated call finds nothing left
        /// to release. The next SubscribeToMessages starts with no tokens held.
        /// </summary>
        public void UnsubscribeFromMessages()
        {
            lock (_subscriptionLock)
            {
                if (_refreshUpdatesToken != null)
                {
                    Messenger.Unsubscribe<FundraisingUpdatePostedMessage>(_refreshUpdatesToken);
                    _refreshUpdatesToken = null;
                }

                if (_refreshDonationsToken != null)
                {
                    Messenger.Unsubscribe<RefreshNewDonationOnFundraisingPageViewMessage>(_refreshDonationsToken);
                    _refreshDonationsToken = null;
                }
                
                if(_dismissSubscribeNotificationsPromptToken != null)
                {
                    Messenger.Unsubscribe<DismissSubscribeNotificationsPromptMessage>(_dismissSubscribeNotificationsPromptToken);
                    _dismissSubscribeNotificationsPromptToken = null;
                }
            }
        }

        #endregion

        #region Properties

        private string _pageShortName;
        /// <summary>
        /// Every reload assigns through this setter: Init, RefreshDonations, DoneEditingCommand,
        /// PublishPageEdits and both gallery message handlers. Because the setter raises the
        /// derived properties, such as RaisedAmount, PercentageReached and DaysUntilEvent, those
        /// getters need no setters of their own. Edits to fields of the current page object do not
        /// pass through here, so the save commands raise the affected properties by hand.
        /// </summary>
        public override FundraisingPageDetails FundraisingPage
        {
            get
            {
                return base.FundraisingPage;
            }
            set
            {
                base.FundraisingPage = value;
                // value must not be null. Title and the PageShortName line below both dereference
                // it.
                Title = value.Title;
                // PageShortName is copied from the page on every assignment. The message
                // subscriptions keep the tag they were created with in SubscribeToMessages.
                PageShortName = FundraisingPage.PageShortName;

                // ItemsSource is raised as well, so the header and story items are rebuilt with
                // the new page data.
                RaisePropertyChanged(() => FundraisingPage);
                RaisePropertyChanged(() => OwnPage);
                RaisePropertyChanged(() => RaisedAmount);
                RaisePropertyChanged(() => TargetAmount);
                RaisePropertyChanged(() => OfflineAmount);
                RaisePropertyChanged(() => PercentageReached);
                RaisePropertyChanged(() => PercentageReachedFraction);
                RaisePropertyChanged(() => DisplayPercentRaised);
                RaisePropertyChanged(() => DisplayNumberSupporters);
                RaisePropertyChanged(() => PrimaryImage);
                RaisePropertyChanged(() => InMemoryOf);
                RaisePropertyChanged(() => DaysUntilEvent);
                RaisePropertyChanged(() => PageTitle);
                RaisePropertyChanged(() => ItemsSource);
                
                // Assigning through Story runs its HTML conversion once for each page assignment,
                // rather than on each read.
                Story = FundraisingPage.Story;
                // GalleryImages is rebuilt only when media images exist. With no Media or no
                // Images, the previous gallery is kept.
                if (FundraisingPage.Media != null && FundraisingPage.Media.Images != null)
                {
                    // Each page image is wrapped in a GalleryImage. For the owner, an add-image
                    // placeholder goes at index 0. Other code relies on that: new uploads are
                    // inserted at 1, and the default image is moved to 1.
                    var images =  FundraisingPage.Media.Images.Select(image => new GalleryImage{Image = image}).ToList();
                    // OwnPage is nullable. The placeholder is added only when ownership is known
                    // and true, so a visitor's gallery index 0 is a real image.
                    if (GalleryIncludesImageUploadOptionForOwnPage && OwnPage.HasValue && OwnPage.Value)
                        images.Insert(0, new GalleryImage{AddImagePlaceHolder = true});
                    
                    // A new collection replaces the old one rather than being edited in place.
                    // Views bound to GalleryImages must rebind when it raises its change
                    // notification.
                    GalleryImages = new ObservableCollection<GalleryImage>(images);
                }
            }
        }

        /// <summary>
        /// This key is used in every service call and message filter in the class. The
        /// FundraisingPage setter and Init both assign it.
        /// </summary>
        public string PageShortName
        {
            get { return _pageShortName; }
            set
            {
                _pageShortName = value;
                RaisePropertyChanged(() => PageShortName);
            }
        }

        /// <summary>
        /// The total is formatted with N2 under the current culture. For example, symbol "$" and
        /// 1234.5 give "$1,234.50" in an English culture. A null symbol leaves only the number.
        /// </summary>
        public string RaisedAmount
        {
            get { return FundraisingPage != null ? (FundraisingPage.CurrencySymbol ?? string.Empty) + FundraisingPage.GrandTotalRaisedExcludingGiftAid.ToString("N2") : string.Empty; }
        }

        /// <summary>
        /// Formatted the same way as RaisedAmount. SavePageTarget raises this property after
        /// applying a new target.
        /// </summary>
        public string TargetAmount
        {
            get { return FundraisingPage != null ? (FundraisingPage.CurrencySymbol ?? string.Empty) + FundraisingPage.FundraisingTarget.ToString("N2") : string.Empty; }
        }

        /// <summary>
        /// Same format as RaisedAmount. It changes through SavePageOfflineAmount,
        /// PageOptionsUpdated or a page reload.
        /// </summary>
        public string OfflineAmount
        {
            get { return FundraisingPage != null ? (FundraisingPage.CurrencySymbol ?? string.Empty) + FundraisingPage.TotalRaisedOffline.ToString("N2") : string.Empty; }
        }

        /// <summary>
        /// The decimal is joined to "%" without formatting, so its stored scale shows. For example,
        /// 45.5 gives "45.5%".
        /// </summary>
        public string PercentageReached
        {
            get { return FundraisingPage != null ? FundraisingPage.TotalRaisedPercentageOfFundraisingTarget + "%" : string.Empty; }
        }

        public decimal PercentageReachedFraction
        {
            // Converts a percentage to a fraction, for example 45 becomes 0.45. Values over 100
            // give fractions above 1.
            get { return FundraisingPage != null ? FundraisingPage.TotalRaisedPercentageOfFundraisingTarget /100 : decimal.Zero; }
        }

        public bool DisplayPercentRaised
        {
            // The percentage is shown only when it is positive. Otherwise the supporter count is
            // shown in its place.
            get { return FundraisingPage != null && FundraisingPage.TotalRaisedPercentageOfFundraisingTarget > decimal.Zero; }
        }

        /// <summary>
        /// Always the opposite of DisplayPercentRaised, so exactly one of the two is true for any
        /// page, including when no page is loaded.
        /// </summary>
        public bool DisplayNumberSupporters
        {
            get { return !DisplayPercentRaised; }
        }

        private string _story;
        public string Story
        {
            get { return _story; }
            set
            {
                _story = value;
                // Stored HTML is converted for display. Null or empty input is stored unchanged.
                if (!string.IsNullOrEmpty(_story))
                    _story = StringHelper.ConvertFromHTML(_story);
                RaisePropertyChanged(() => Story);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when there is no remembered person or the name is
        /// empty. A name N gives "In memory of N".
        /// </summary>
        public string InMemoryOf
        {
            get { return !string.IsNullOrEmpty(FundraisingPage?.RememberedPersonSummary?.Name) ? "In memory of " + FundraisingPage.RememberedPersonSummary.Name : null; }
        }

        /// <summary>
        /// Empty when the page or its image is missing. Both sharing methods at the end of the
        /// class use this URL as the shared image.
        /// </summary>
        public string PrimaryImage
        {
            get { return FundraisingPage?.Image != null ? FundraisingPage.Image.Url : string.Empty; }
        }

        public int DaysUntilEvent
        {
            // Counts whole days from now until the event, for example 2.9 days becomes 2. The
            // result is negative once the event has passed, and 0 when the date is hidden.
            // FundraisingPage must be set before this is read.
            get { return FundraisingPage.ShowEventDate ? (FundraisingPage.EventDate - DateTime.Now).Days : 0; }
        }

        /// <summary>
        /// Reads FundraisingPage with no null check. SavePageTitle compares the pending title
        /// against this value to skip saves that change nothing.
        /// </summary>
        public string PageTitle
        {
            get { return FundraisingPage.Title; }
        }

        /// <summary>
        /// The four editing-mode flags below are turned off by their own save commands, and only
        /// after a successful save. Nothing in this class sets them to true.
        /// </summary>
        private bool _editingPageTitleMode;
        public bool EditingPageTitleMode
        {
            get { return _editingPageTitleMode; }
            set
            {
                _editingPageTitleMode = value;
                RaisePropertyChanged(() => EditingPageTitleMode);
            }
        }

        private bool _editingPageSummaryMode;
        public bool EditingPageSummaryMode
        {
            get { return _editingPageSummaryMode; }
            set
            {
                _editingPageSummaryMode = value;
                RaisePropertyChanged(() => EditingPageSummaryMode);
            }
        }

        private bool _editingPageTargetMode;
        public bool EditingPageTargetMode
        {
            get { return _editingPageTargetMode; }
            set
            {
                _editingPageTargetMode = value;
                RaisePropertyChanged(() => EditingPageTargetMode);
            }
        }

        private bool _editingPageOfflineAmountMode;
        public bool EditingPageOfflineAmountMode
        {
            get { return _editingPageOfflineAmountMode; }
            set
            {
                _editingPageOfflineAmountMode = value;
                RaisePropertyChanged(() => EditingPageOfflineAmountMode);
            }
        }



        /// <summary>
        /// The field is written only through the main-thread dispatcher in the setter.
        /// GalleryImagesCount reads this field directly.
        /// </summary>
        private ObservableCollection<GalleryImage> _galleryImages;
        public ObservableCollection<GalleryImage> GalleryImages
        {
            get => _galleryImages;
            set
            {
                // The backing field is assigned through the main-thread dispatcher, but the change
                // notifications below are raised straight away. A listener can therefore read the
                // old collection if the dispatch has not run yet.
                MvvmCross.Platform.Core.MvxSingleton<MvvmCross.Platform.Core.IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
                {
                    _galleryImages = value;
                });
                RaisePropertyChanged(() => GalleryImages);
                RaisePropertyChanged(() => GalleryImagesCount);
            }
        }

        /// <summary>
        /// Returns 0 while the collection is unset.
        /// </summary>
        public int GalleryImagesCount => _galleryImages?.Count() ?? 0;

        /// <summary>
        /// The setter also raises ItemsSource because the donation context lists these donation
        /// view models. LoadNewDonationFromService reassigns the same object to trigger that.
        /// </summary>
        private DonationsViewModel _donations;
        public DonationsViewModel Donations
        {
            get { return _donations; }
            set
            {
                _donations = value;
                RaisePropertyChanged(() => Donations);
                RaisePropertyChanged(() => ItemsSource);
            }
        }

        /// <summary>
        /// ProcessGetUpdatesResponse replaces this whole object. DeleteUpdateCommand edits the
        /// inner collection in place and raises ItemsSource itself.
        /// </summary>
        private UpdatesViewModel _updates;
        public UpdatesViewModel Updates
        {
            get { return _updates; }
            set
            {
                _updates = value;
                RaisePropertyChanged(() => Updates);
            }
        }

        /// <summary>
        /// Loaded at the end of Init. It stays null if that request throws.
        /// </summary>
        private List<Currency> _currencies;
        public List<Currency> Currencies
        {
            get { return _currencies; }
            set
            {
                _currencies = value;
                RaisePropertyChanged(() => Currencies);
            }
        }

        /// <summary>
        /// Chooses which list ItemsSource places between the story and the footer. Any other value
        /// leaves only the header, story and footer items.
        /// </summary>
        private FundraisingViewModelContext _fundraisingViewModelContext;
        public FundraisingViewModelContext FundraisingViewModelContext
        {
            get { return _fundraisingViewModelContext; }
            set
            {
                _fundraisingViewModelContext = value;
                RaisePropertyChanged(() => ItemsSource);
            }
        }

        /// <summary>
        /// Builds a new list on every read, in this order: header, story, the list for the current
        /// context, then footer. Every change to donations, updates or context has to raise
        /// ItemsSource so the list is rebuilt.
        /// </summary>
        public ObservableCollection<MvxViewModel> ItemsSource
        {
            // Every read creates new header, story and footer item view models. Bindings therefore
            // cannot rely on the same item instance across reads.
            get
            {
                var items = new ObservableCollection<MvxViewModel>();
                items.Add(new FundraisingHeaderItemViewModel { FundraisingViewModel = this });
                items.Add(new FundraisingStoryItemViewModel { ViewModel = this });

                // In the donation context, a refresh in progress shows the loading mask in place
                // of the list, even when donations are already loaded.
                if (_fundraisingViewModelContext == FundraisingViewModelContext.Donation)
                {
                    if (DonationIsRefreshing)
                    {
                        items.Add(new FundraisingDonationsLoadingMaskItemViewModel { FundraisingViewModel = this });
                    }
                    else if (Donations?.Donations != null && Donations.Donations.Any())
                    {
                        // The donation view models are added as they are, in the order Donations
                        // holds them. ProcessGetDonationsResponse stores them newest first, and
                        // LoadNewDonationFromService inserts new donations at the top.
                        foreach (var donation in Donations.Donations)
                            items.Add(donation);
                    }
                    else
                    {
                        items.Add(new FundraisingNoDonationsItemViewModel { FundraisingViewModel = this });
                    }
                }

                if (_fundraisingViewModelContext == FundraisingViewModelContext.Update)
                {
                    if (Updates?.Updates != null && Updates.Updates.Any())
                    {
                        // Updates are sorted newest first, matching the order
                        // ProcessGetUpdatesResponse stores them in.
                        var updateItems = Updates.Updates
                            .OrderByDescending(u => u.CreatedDate)
                            .Select(u => new FundraisingUpdateItemViewModel { FundraisingUpdateViewModel = u, FundraisingViewModel = this });
                        // Each update is wrapped in a new item view model on every read, sorted by
                        // CreatedDate, most recent first.
                        foreach (var updateItem in updateItems)
                            items.Add(updateItem);
                    }
                    else
                    {
                        items.Add(new FundraisingNoUpdatesItemViewModel { FundraisingViewModel = this });
                    }
                }

                // The footer is added in every context, so the list always has at least three
                // items.
                items.Add(new FundraisingFooterItemViewModel { FundraisingViewModel = this });
                return items;
            }
        }

        /// <summary>
        /// Init and LoadNewDonationFromService set this to true. RefreshDonations and
        /// LoadNewDonationFromService clear it. Each change raises ItemsSource, so the loading mask
        /// appears or goes away at once.
        /// </summary>
        private bool _donationIsRefreshing;
        public bool DonationIsRefreshing
        {
            get { return _donationIsRefreshing; }
            set
            {
                _donationIsRefreshing = value;
                RaisePropertyChanged(() => DonationIsRefreshing);
                RaisePropertyChanged(() => ItemsSource);
            }
        }

        /// <summary>
        /// ProcessGetDonationsResponse sets this from the server's total, which also sets
        /// NumberOfDonationsHeading.
        /// </summary>
        private int? _numberOfDonations;
        public int? NumberOfDonations
        {
            get { return _numberOfDonations; }
            set
            {
                _numberOfDonations = value;
                // Gives the singular heading only for exactly 1, so 0 reads "Donations". With no
                // count, the heading is empty.
                if (_numberOfDonations.HasValue)
                    NumberOfDonationsHeading = _numberOfDonations == 1 ? "Donation" : "Donations";
                else
                    NumberOfDonationsHeading = string.Empty;
                RaisePropertyChanged(() => NumberOfDonations);
            }
        }

        /// <summary>
        /// The NumberOfDonations setter writes this heading, so a value assigned here directly is
        /// replaced the next time the count changes.
        /// </summary>
        private string _numberOfDonationsHeading;
        public string NumberOfDonationsHeading
        {
            get { return _numberOfDonationsHeading; }
            set
            {
                _numberOfDonationsHeading = value;
                RaisePropertyChanged(() => NumberOfDonationsHeading);
            }
        }

        /// <summary>
        /// Only Init and HandleDismissSubscribeNotificationsPrompt change this, and both base it on
        /// CanPromptSubscribeNotifications together with page ownership.
        /// </summary>
        private bool _showNotificationPromptInDonations = false;
        public bool ShowNotificationPromptInDonations
        {
            get { return _showNotificationPromptInDonations; }
            private set
            {
                _showNotificationPromptInDonations = value;
                RaisePropertyChanged(() => ShowNotificationPromptInDonations);
            }
        }

        /// <summary>
        /// Follows CanPromptSubscribeNotifications directly, with no ownership check, so visitors
        /// can see this prompt too.
        /// </summary>
        private bool _showNotificationPromptAfterDonation = false;
        public bool ShowNotificationPromptAfterDonation
        {
            get { return _showNotificationPromptAfterDonation; }
            private set
            {
                _showNotificationPromptAfterDonation = value;
                RaisePropertyChanged(() => ShowNotificationPromptAfterDonation);
            }
        }

        public bool HasProfilePicture
        {
            get { return FundraisingPage?.OwnerProfileImageUrls != null && !FundraisingPage.OwnerProfileImageUrls.Size150x150Face.IsNullOrEmpty(); }
        }

        /// <summary>
        /// Holds a pending title. Null means the title was not edited. SavePageTitle clears it only
        /// after a successful save, and PublishPageEdits clears it after every attempt.
        /// </summary>
        private string _updatedPageTitle;
        public string UpdatedPageTitle
        {
            get { return _updatedPageTitle; }
            set
            {
                _updatedPageTitle = value;
                RaisePropertyChanged(() => UpdatedPageTitle);
            }
        }

        /// <summary>
        /// Holds a pending target amount. When it is null and UpdatedTargetCurrencyCode is empty,
        /// the target counts as unedited and is not sent.
        /// </summary>
        private decimal? _updatedTargetAmount;
        public decimal? UpdatedTargetAmount
        {
            get { return _updatedTargetAmount; }
            set
            {
                _updatedTargetAmount = value;
                RaisePropertyChanged(() => UpdatedTargetAmount);
            }
        }

        /// <summary>
        /// Holds a pending offline amount. SavePageOfflineAmount sends it and clears it after a
        /// successful save.
        /// </summary>
        private decimal? _updatedOfflineAmount;
        public decimal? UpdatedOfflineAmount
        {
            get { return _updatedOfflineAmount; }
            set
            {
                _updatedOfflineAmount = value;
                RaisePropertyChanged(() => UpdatedOfflineAmount);
            }
        }

        /// <summary>
        /// This property raises no change notification. PublishPageEdits is the only place that
        /// clears it.
        /// </summary>
        public string UpdatedTargetCurrencyCode { get; set; }

        /// <summary>
        /// Null means the field was not edited. An empty string counts as an edit and is sent as it
        /// is, because the save commands replace only null with the page's current text.
        /// </summary>
        private string _updatedSummaryWhat;
        public string UpdatedSummaryWhat
        {
            get { return _updatedSummaryWhat; }
            set
            {
                _updatedSummaryWhat = value;
                RaisePropertyChanged(() => UpdatedSummaryWhat);
            }
        }

        private string _updatedSummaryWhy;
        public string UpdatedSummaryWhy
        {
            get { return _updatedSummaryWhy; }
            set
            {
                _updatedSummaryWhy = value;
                RaisePropertyChanged(() => UpdatedSummaryWhy);
            }
        }

        /// <summary>
        /// Raw image bytes sent by PublishPageEdits and cleared after each attempt.
        /// RemoveProfilePicture also sets it to null, so a removal sends no new profile image.
        /// </summary>
        public byte[] UpdatedProfileImage { get; set; }

        /// <summary>
        /// Sent by PublishPageEdits and cleared after each attempt, whether or not it succeeded.
        /// </summary>
        public byte[] UpdatedDefaultFundraisingImage { get; set; }

        /// <summary>
        /// Init reads this to skip the "Loading details" indicator when no cached page exists.
        /// </summary>
        private bool _showDonationsImmediately;
        public bool ShowDonationsImmediately
        {
            get { return _showDonationsImmediately; }
            set
            {
                _showDonationsImmediately = value;
                RaisePropertyChanged(() => ShowDonationsImmediately);
            }
        }

        /// <summary>
        /// Init sets this to false for previews and to true otherwise.
        /// </summary>
        private bool _isUserInteractionEnabled;
        public bool IsUserInteractionEnabled
        {
            get { return _isUserInteractionEnabled; }
            set
            {
                _isUserInteractionEnabled = value;
                RaisePropertyChanged(() => IsUserInteractionEnabled);
            }
        }

        public bool ShowPostAnUpdate { get; set; }


        private int _donationId;
        public int DonationId
        {
            get { return _donationId; }
            set { _donationId = value; }
        }

        /// <summary>
        /// Init sets this to the title it receives, or to "Loading donations..." when a donation
        /// refresh is requested and no title is given.
        /// </summary>
        public string PageTitleFromExternalSource { get; set; }

        private SubscribeNotificationsViewModel _subscribeNotificationsViewModel;
        public SubscribeNotificationsViewModel SubscribeNotificationsViewModel
        {
            get
            {
                // Created on first use and then reused for the lifetime of this view model.
                if (_subscribeNotificationsViewModel == null)
                    _subscribeNotificationsViewModel = new SubscribeNotificationsViewModel(Messenger, _config, _pushNotificationService, _notificationRegistrationService, _appInfoService);
                return _subscribeNotificationsViewModel;
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// As with every command in this class, a new MvxCommand is built on each read of the
        /// property. FundraisingPage must be set, because the analytics properties read PageId and
        /// PageShortName from it.
        /// </summary>
        public ICommand DonateCommand
        {
            get
            {
                return new MvxCommand(async () =>
                    {
                        // Analytics are published before the donation link is requested, so a tap
                        // is recorded even if fetching the link fails.
                        var donateTapped = new AnalyticsEventMessage(this, AnalyticsEvent.Donate_Tapped);
                        donateTapped.EventProperties.Add("source", "fundraisingview");
                        donateTapped.EventProperties.Add("page_id", FundraisingPage.PageId.ToString());
                        donateTapped.EventProperties.Add("pageShortName", FundraisingPage.PageShortName);
                        if(OwnPage.HasValue) donateTapped.EventProperties.Add("isPageOwner", string.Format("{0}", OwnPage.Value));
                        Messenger.Publish(donateTapped);
                        // The donation link is fetched from the link service by page id and opened
                        // through the browser service.
                        var donationLink = await _linkService.GetDonationLinkForFundraisingPage(FundraisingPage.PageId);
                        BrowserService.LoadUrl(donationLink);
                    });
            }
        }

        public ICommand ShowGallery
        {
            get
            {
                return new MvxCommand<int>((selectedImageIndex) =>
                    {
                        // selectedImageIndex indexes GalleryImages, which includes the owner's
                        // placeholder at 0. It is mapped by file name to a position in
                        // Media.Images. If there is no match, or the item is the placeholder,
                        // position 0 is used.
                        var galleryImage = GalleryImages[selectedImageIndex];
                        var selectedImageId = 0;
                        // For example, an owner's gallery [placeholder, A, B] with
                        // selectedImageIndex 2 picks B. If B's file name is at position 1 in
                        // Media.Images, the gallery opens at 1. Uploading items have no Image and
                        // open at 0.
                        if (galleryImage.Image != null)
                        {
                            var selectedImage = FundraisingPage.Media.Images.FirstOrDefault(i => i.FileName == galleryImage.Image.FileName);
                            if (selectedImage != null)
                                selectedImageId = FundraisingPage.Media.Images.IndexOf(selectedImage);
                        }
                        // The whole page is serialized into the navigation parameters. The gallery
                        // screen works on that copy and reports deletions and default-image
                        // changes back only through the messages subscribed below.
                        ShowViewModel<FundraisingGalleryViewModel>(new { serializedFundraisingPage = SerializationHelper.SerializeObject(FundraisingPage), selectedImageIndex = selectedImageId });
                            // These subscriptions are made on every open and overwrite the
                            // previous tokens. They are released when a GalleryDismissedMessage
                            // arrives for this page.
                            _imageDeletedToken = Messenger.Subscribe<FundraisingPageImageDeletedMessage>(HandleImageDeletedMessage);
                            _defaultImageUpdatedToken = Messenger.Subscribe<FundraisingPageDefaultImageUpdatedMessage>(HandleDefaultImageUpdatedMessage);
                            _galleryDismissedToken = Messenger.Subscribe<GalleryDismissedMessage>(HandleGalleryDismissedMessage);
                    });
            }
        }

        public ICommand ShowGalleryFromImage
        {
            get
            {
                // Same as ShowGallery, but the gallery item is passed in instead of an index.
                return new MvxCommand<GalleryImage>((galleryImage) =>
                {
                // This works like the index mapping in ShowGallery, so an item with no Image, such
                // as the placeholder or an upload in progress, opens the gallery at position 0.
                var selectedImageId = 0;
                if (galleryImage.Image != null)
                {
                    var selectedImage = FundraisingPage.Media.Images.FirstOrDefault(i => i.FileName == galleryImage.Image.FileName);
                    if (selectedImage != null)
                        selectedImageId = FundraisingPage.Media.Images.IndexOf(selectedImage);
                }
                // These subscriptions overwrite the tokens from any earlier opening.
                // HandleGalleryDismissedMessage releases them when the gallery for this page is
                // dismissed.
                ShowViewModel<FundraisingGalleryViewModel>(new { serializedFundraisingPage = SerializationHelper.SerializeObject(FundraisingPage), selectedImageIndex = selectedImageId });
                    _imageDeletedToken = Messenger.Subscribe<FundraisingPageImageDeletedMessage>(HandleImageDeletedMessage);
                    _defaultImageUpdatedToken = Messenger.Subscribe<FundraisingPageDefaultImageUpdatedMessage>(HandleDefaultImageUpdatedMessage);
                    _galleryDismissedToken = Messenger.Subscribe<GalleryDismissedMessage>(HandleGalleryDismissedMessage);
                });
            }
        }

        public ICommand AddImagesToGalleryCommand
        {
            get
            {
                // The flow is: placeholders appear at the top of the gallery, all uploads start
                // together, each result is written back into its own gallery slot, and the model's
                // image list is reloaded once if at least one upload succeeded.
                return new MvxCommand<List<byte[]>>(async (rawImages) =>
                                              {
                                                  //Upload in parallel
                                                  
                                                  //Step1: Insert place-holders into the gallery as images in the right order
                                                  var imagesToUpload = rawImages.Select(ri => new GalleryImage
                                                  {
                                                      RawImage = ri, IsUploading = true
                                                  }).ToList();
                                                  // Each item is inserted at index 1, just after the
                                                  // add-image placeholder, so later items end up above
                                                  // earlier ones. Uploading [A, B] gives [placeholder,
                                                  // B, A, ...]. This relies on the owner's placeholder
                                                  // being at index 0.
                                                  foreach (var image in imagesToUpload)
                                                  {
                                                      MvvmCross.Platform.Core.MvxSingleton<MvvmCross.Platform.Core.IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
                                                      {
                                                          GalleryImages.Insert(1, image);
                                                      });
                                                  }

                                                  //Step2: Create upload tasks for all images and add them to a dictionary with the Image object as the key.
                                                  var uploadTasks = new Dictionary<GalleryImage, Task>();
                                                  // This flag becomes true as soon as any awaited
                                                  // image reports UploadFailed as false. Only then
                                                  // does GetLatestImages run.
                                                  bool anyImagesUploadedSuccesfully = false;
                                                  
                                                  foreach (var image in imagesToUpload)
                                                  {
                                                      // Every upload starts before any is awaited, so all
                                                      // images upload at the same time.
                                                      uploadTasks[image] = UploadGalleryImage(image);
                                                  }

                                                  // Step 3. Handle each of the images when uploaded
                                                  foreach (var image in uploadTasks.Keys)
                                                  {
                                                      // Results are handled in dictionary key order, not
                                                      // in completion order. The dictionary's enumeration
                                                      // order is not guaranteed.
                                                      await uploadTasks[image];
                                                      
                                                      if(!image.UploadFailed)
                                                        anyImagesUploadedSuccesfully = true;
                                                      
                                                      // The index is read before the dispatched
                                                      // assignment. Reassigning the same item makes the
                                                      // view redraw that cell.
                                                      var index = GalleryImages.IndexOf(image);
                                                      MvvmCross.Platform.Core.MvxSingleton<MvvmCross.Platform.Core.IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
                                                      {
                                                          GalleryImages[index] = image;
                                                          RaisePropertyChanged(() => GalleryImages);
                                                      });
                                                  }
                                                // refresh gated by having atleast one image upload succeed to limit the number of service calls made
                                                // behind the scenes.
                                                if (anyImagesUploadedSuccesfully)
                                                  await GetLatestImages();
                                              });
            }
        }

        public ICommand RetryFailedImageUpload
        {
            get
            {
                return new MvxCommand<int>(async (index) =>
                {
                    // ElementAtOrDefault returns null for an index outside the gallery, and the
                    // null-conditional check below then skips the retry.
                    var image = GalleryImages.ElementAtOrDefault(index);
                    // Only a failed upload that still has its raw bytes and is not already
                    // uploading is retried. index refers to GalleryImages, placeholder included.
                    if (image?.RawImage != null && !image.IsUploading && image.UploadFailed)
                    {
                        // The flags are reset before uploading. Writing the same item back to its
                        // index makes the collection report a replacement, so the cell redraws in
                        // its uploading state.
                        image.UploadFailed = false;
                        image.IsUploading = true;
                        GalleryImages[index] = image;

                        await UploadGalleryImage(image);
                        
                        // The item is written back again after the upload, so the cell redraws
                        // with whatever state the upload has left on it.
                        GalleryImages[index] = image;

                        // refresh gated by having atleast one image upload succeed to limit the number of service calls made
                        // behind the scenes.
                        if (!image.UploadFailed)
                            await GetLatestImages();
                    }
                });
            }
        }

        public ICommand ShowEditStoryView
        {
            get
            {
                // The source string is passed in by the caller and recorded only in the analytics
                // event.
                return new MvxCommand<string>((source) =>
                {
                    var analyticsEvent = new AnalyticsEventMessage(this, AnalyticsEvent.Fundraising_Page_Edit_Story_Tapped);
                    analyticsEvent.EventProperties.Add("pageShortName", FundraisingPage?.PageShortName);
                    analyticsEvent.EventProperties.Add("source", source);
                    Messenger?.Publish(analyticsEvent);

                    // The story passed on is the converted display text held in Story, not the
                    // page's raw HTML.
                    ShowViewModel<EditStoryViewModel>(new { pageShortName = PageShortName, story = Story });
                    // The story screen tells of a saved story; the page reloads to show it.
                    _storySavedToken = Messenger.Subscribe<Messages.UI.Fundraising.FundraisingPageUpdatedMessage>(m => { if (m.Sender is EditStoryViewModel && m.PageShortName == PageShortName) RefreshPage.Execute(null); });
                });
            }
        }

        public ICommand RemoveProfilePicture
        {
            get
            {
                // This action needs OwnerProfileImageUrls to be set, because it writes an empty
                // string into Size150x150Face with no null check.
                return new MvxCommand(() =>
                    {
                        var analyticsEvent = new AnalyticsEventMessage(this, AnalyticsEvent.Profile_Image_Removed);
                        Messenger.Publish(analyticsEvent);
                        
                        // The photo is removed only locally here. The removal is sent to the
                        // server by PublishPageEdits through the _profilePictureRemoved flag.
                        FundraisingPage.OwnerProfileImageUrls.Size150x150Face = "";
                        _profilePictureRemoved = true;
                        UpdatedProfileImage = null;
                    });
            }
        }

        public ICommand SavePageTitle
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    // The network check comes first, so a tap while offline only publishes the
                    // no-network message and leaves the edit mode and pending title as they were.
                    if (!IsNetworkAvailable)
                    {
                        Messenger.Publish(new NoNetworkErrorMessage(this, "Please make sure you're connected before trying again."));
                        return;
                    }

                    // A blank title, or one equal to the current title, returns without saving. No
                    // indicator is shown and the edit mode stays on.
                    if (string.IsNullOrWhiteSpace(UpdatedPageTitle) || UpdatedPageTitle.Equals(PageTitle))
                        return;

                    // An exception from the service is reported through the messenger. The code
                    // then treats it like a failed response, because response stays null and the
                    // error branch runs.
                    _userInteraction.ShowActivityIndicator(global::VELDAZA.Mobile.Core.Strings.Saving_Changes);
                    ServiceResponse<FundraisingPageEdits> response = null;
                    try
                    {
                        response = await FundraisingService.SavePageTitle(PageShortName, UpdatedPageTitle);
                    }
                    catch (Exception ex)
                    {
                        Messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
                    }

                    // Success needs both a non-null response and Success true. The later lines
                    // assume response.Data is present in that case.
                    if (response != null && response.Success)
                    {
                        var fundrasingEditsResult = response.Data;
						// The server's title is applied only if it reported no title error. The
						// edit mode is closed either way.
						if (!string.IsNullOrEmpty(UpdatedPageTitle) && fundrasingEditsResult.PageTitleError == null)
                        {
							FundraisingPage.Title = fundrasingEditsResult.PageTitle;
							RaisePropertyChanged(() => PageTitle);
						}
                        EditingPageTitleMode = false;
                        UpdatedPageTitle = null;
                        Messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.Fundraising_Page_Title_Changed));
                        // Other listeners for this page are told about the change. This instance's
                        // own story subscription ignores it, because the sender is not
                        // EditStoryViewModel.
                        Messenger.Publish(new Messages.UI.Fundraising.FundraisingPageUpdatedMessage(this) { PageShortName = PageShortName });
                    }
                    else
                    {
                        Messenger.Publish(new ErrorRaisedMessage(this));
                    }
                    
                    _userInteraction.HideActivityIndicator();
                });
            }
        }

        public ICommand SavePageSummary
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    if (!IsNetworkAvailable)
                    {
                        Messenger.Publish(new NoNetworkErrorMessage(this, "Please make sure you're connected before trying again."));
                        return;
                    }

                    // When both summary fields are null, null is sent as the summary. A single
                    // field that was not edited keeps the page's current value.
                    var updatedSummary = UpdatedSummaryWhat == null && UpdatedSummaryWhy == null ? null : new FundraisingPageSummary();
                    // For example, with UpdatedSummaryWhat "X" and UpdatedSummaryWhy null, the
                    // request sends What "X" and the page's current Why text.
                    if (updatedSummary != null)
                    {
                        updatedSummary.PageSummaryWhat = UpdatedSummaryWhat ?? FundraisingPage.PageSummaryWhat;
                        updatedSummary.PageSummaryWhy = UpdatedSummaryWhy ?? FundraisingPage.PageSummaryWhy;
                    }

                    _userInteraction.ShowActivityIndicator(global::VELDAZA.Mobile.Core.Strings.Saving_Changes);
                    ServiceResponse<FundraisingPageEdits> response = null;
                    try
                    {
                        // When neither field was edited, updatedSummary is null here, and the save
                        // request is still made with it.
                        response = await FundraisingService.SavePageSummary(PageShortName, updatedSummary);
                    }
                    catch (Exception ex)
                    {
                        Messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
                    }

                    if (response != null && response.Success)
                    {
                        var fundrasingEditsResult = response.Data;
                        // The summary is copied from the server's result, not from the pending
                        // edits, so any change the server makes to the text is kept locally.
                        if (updatedSummary != null && fundrasingEditsResult.SummaryError == null)
                        {
                            FundraisingPage.PageSummaryWhat = fundrasingEditsResult.Summary.PageSummaryWhat;
                            FundraisingPage.PageSummaryWhy = fundrasingEditsResult.Summary.PageSummaryWhy;
                        }
                        EditingPageSummaryMode = false;
                        UpdatedSummaryWhat = null;
                        UpdatedSummaryWhy = null;
                        Messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.Fundraising_Page_Summary_Changed));
                        Messenger.Publish(new Messages.UI.Fundraising.FundraisingPageUpdatedMessage(this) { PageShortName = PageShortName });
                        // Unlike SavePageTitle, a successful summary save is followed by a full
                        // refresh of donations, page details and updates.
                        RefreshPage?.Execute(null);
                    }
                    else
                    {
                        Messenger.Publish(new ErrorRaisedMessage(this));
                    }

                    _userInteraction.HideActivityIndicator();
                });
            }
        }

        public ICommand SavePageTarget
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    if (!IsNetworkAvailable)
                    {
                        Messenger.Publish(new NoNetworkErrorMessage(this, "Please make sure you're connected before trying again."));
                        return;
                    }

                    // The target is saved only if the amount or the currency was changed. A part
                    // that was not edited falls back to the page's current value.
                    var updatedTarget = UpdatedTargetAmount == null && string.IsNullOrEmpty(UpdatedTargetCurrencyCode) ? null : new FundraisingTarget();
                    if (updatedTarget == null)
                        return;
                    {
                        // For example, with a page target of 500 in GBP and only the currency
                        // changed to EUR, the request sends Amount 500 and Currency EUR.
                        updatedTarget.Amount = UpdatedTargetAmount ?? FundraisingPage.FundraisingTarget;
                        updatedTarget.Currency = string.IsNullOrEmpty(UpdatedTargetCurrencyCode) ? FundraisingPage.CurrencyCode : UpdatedTargetCurrencyCode;
                    }

                    _userInteraction.ShowActivityIndicator(global::VELDAZA.Mobile.Core.Strings.Saving_Changes);
                    ServiceResponse<FundraisingPageEdits> response = null;
                    try
                    {
                        response = await FundraisingService.SavePageTarget(PageShortName, updatedTarget);
                    }
                    catch (Exception ex)
                    {
                        Messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
                    }

                    if (response != null && response.Success)
                    {
                        var fundrasingEditsResult = response.Data;
                        if (updatedTarget != null && fundrasingEditsResult.TargetError == null)
                        {
                            // CurrencySymbol, which TargetAmount uses, is not part of this result.
                            // The RefreshPage call below reloads the full page from the server.
                            FundraisingPage.FundraisingTarget = fundrasingEditsResult.Target.Amount;
                            FundraisingPage.CurrencyCode = fundrasingEditsResult.Target.Currency;
                            RaisePropertyChanged(() => TargetAmount);
                        }
                        EditingPageTargetMode = false;
                        UpdatedTargetAmount = null;
                        Messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.Fundraising_Page_Target_Changed));
                        Messenger.Publish(new Messages.UI.Fundraising.FundraisingPageUpdatedMessage(this) { PageShortName = PageShortName });
                        
                        RefreshPage?.Execute(null);
                    }
                    else
                    {
                        Messenger.Publish(new ErrorRaisedMessage(this));
                    }

                    _userInteraction.HideActivityIndicator();
                });
            }
        }

        public ICommand SavePageOfflineAmount
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    if (!IsNetworkAvailable)
                    {
                        Messenger.Publish(new NoNetworkErrorMessage(this, "Please make sure you're connected before trying again."));
                        return;
                    }

                    // Saving is skipped when no offline amount was entered.
                    if (UpdatedOfflineAmount == null || !UpdatedOfflineAmount.HasValue)
                        return;

                    // This indicator is shown only after both early returns have been passed, so
                    // skipped saves never display it.
                    _userInteraction.ShowActivityIndicator(global::VELDAZA.Mobile.Core.Strings.Saving_Changes);
                    ServiceResponse<FundraisingPageEdits> response = null;
                    try
                    {
                        // .Value is read only after the null check above, so it always has a value
                        // here.
                        response = await FundraisingService.SavePageOfflineAmount(PageShortName, UpdatedOfflineAmount.Value);
                    }
                    catch (Exception ex)
                    {
                        Messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
                    }

                    if (response != null && response.Success)
                    {
                        var fundrasingEditsResult = response?.Data;
                        if (fundrasingEditsResult != null && fundrasingEditsResult.OfflineAmountError == null)
                        {
                            // RaisedAmount is raised along with OfflineAmount. The RefreshPage
                            // call below then reloads the server's totals.
                            FundraisingPage.TotalRaisedOffline = fundrasingEditsResult.OfflineAmount;
                            RaisePropertyChanged(() => OfflineAmount);
                            RaisePropertyChanged(() => RaisedAmount);
                        }
                        EditingPageOfflineAmountMode = false;
                        UpdatedOfflineAmount = null;
                        Messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.Fundraising_Page_Amount_Raised_Offline_Changed));
                        Messenger.Publish(new Messages.UI.Fundraising.FundraisingPageUpdatedMessage(this) { PageShortName = PageShortName });

                        RefreshPage?.Execute(null);
                    }
                    else
                    {
                        Messenger.Publish(new ErrorRaisedMessage(this));
                    }

                    _userInteraction.HideActivityIndicator();
                });
            }
        }

        public ICommand PublishPageEdits
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    if (!IsNetworkAvailable)
                    {
                        Messenger.Publish(new NoNetworkErrorMessage(this, "Please make sure you're connected before trying again."));
                        return;
                    }

                    // Built in the same way as in SavePageTarget. It stays null when neither the
                    // amount nor the currency was edited, and the request then sends no target.
                    var updatedTarget = UpdatedTargetAmount == null && string.IsNullOrEmpty(UpdatedTargetCurrencyCode) ? null : new FundraisingTarget();
                    if (updatedTarget != null)
                    {
                        updatedTarget.Amount = UpdatedTargetAmount ?? FundraisingPage.FundraisingTarget;
                        updatedTarget.Currency = string.IsNullOrEmpty(UpdatedTargetCurrencyCode) ? FundraisingPage.CurrencyCode : UpdatedTargetCurrencyCode;
                    }

                    // Built in the same way as in SavePageSummary. An unedited field falls back to
                    // the page's current text.
                    var updatedSummary = UpdatedSummaryWhat == null && UpdatedSummaryWhy == null ? null : new FundraisingPageSummary();
                    if (updatedSummary != null)
                    {
                        updatedSummary.PageSummaryWhat = UpdatedSummaryWhat ?? FundraisingPage.PageSummaryWhat;
                        updatedSummary.PageSummaryWhy = UpdatedSummaryWhy ?? FundraisingPage.PageSummaryWhy;
                    }

                    // The activity indicator stays up until this token is cancelled at the end,
                    // whether the publish succeeded or failed.
                    var token = new CancellationTokenSource();
                    // Unlike the single-field saves, this indicator is tied to a cancellation
                    // token rather than paired Show and Hide calls.
                    _userInteraction.ActivityIndicator(token.Token, global::VELDAZA.Mobile.Core.Strings.Saving_Changes);

                    FundraisingPageEdits fundrasingEditsResult = null;
                    ServiceResponse<FundraisingPageEdits> response = null;
                    try
                    {

                        // All pending edits are sent in one call. Each part is applied to the page
                        // below only if the server reported no error for that part.
                        response = await FundraisingService.PublishFundraisingPageEdits(PageShortName, UpdatedPageTitle, updatedTarget, updatedSummary, UpdatedProfileImage, UpdatedDefaultFundraisingImage, _profilePictureRemoved);
                    }
                    catch (Exception ex)
                    {
                        Messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
                    }

                    if (response != null && response.Success)
                    {
                        fundrasingEditsResult = response.Data;
						// The pending title only signals that a title was edited. The title
						// applied is the one the server returned.
						if (!string.IsNullOrEmpty(UpdatedPageTitle) && fundrasingEditsResult.PageTitleError == null)
                        {
							FundraisingPage.Title = fundrasingEditsResult.PageTitle;
							RaisePropertyChanged(() => PageTitle);
						}
						// Each part is checked separately, so a target error does not stop the
						// title or summary from being applied.
						if (updatedTarget != null && fundrasingEditsResult.TargetError == null)
						{
							FundraisingPage.FundraisingTarget = fundrasingEditsResult.Target.Amount;
							FundraisingPage.CurrencyCode = fundrasingEditsResult.Target.Currency;
							RaisePropertyChanged(() => TargetAmount);
						}

                        if (updatedSummary != null && fundrasingEditsResult.SummaryError == null)
                        {
                            FundraisingPage.PageSummaryWhat = fundrasingEditsResult.Summary.PageSummaryWhat;
                            FundraisingPage.PageSummaryWhy = fundrasingEditsResult.Summary.PageSummaryWhy;
                        }
                        
                        try
                        {
                            // The page is reloaded after publishing so server-side changes, such
                            // as new image URLs, are picked up. If the reload fails, only the
                            // fields applied above are shown.
                            var reloadFundraisingPageResponse = await FundraisingService.GetFundraisingPageDetailsAsync(pageShortName: PageShortName);
                            // Assigning FundraisingPage here rebuilds GalleryImages and re-raises
                            // every derived property from the reloaded page, including image and
                            // profile changes from this publish.
                            if (reloadFundraisingPageResponse.Success)
                                FundraisingPage = reloadFundraisingPageResponse.Data;
                        }
                        catch (Exception ex)
                        {
                            LogException(ex);
                        }

                        // These three messages are sent after any successful publish, even when
                        // the reload above failed. The profile messages tell other screens about
                        // the profile image and its removal.
                        Messenger.Publish(new Messages.UI.Fundraising.FundraisingPageUpdatedMessage(this) { PageShortName = PageShortName });
                        Messenger.Publish(new CurrentUserProfilePhotoChangedMessage(this));
                        Messenger.Publish(new ProfileUpdatedMessage(this, false));
                    }
                    else
                        Messenger.Publish(new ErrorRaisedMessage(this));

                    // Pending edits are cleared even on failure, so unsaved changes are dropped.
                    // The summary fields are not cleared here.
                    UpdatedPageTitle = null;
                    // Without this reset, the next publish would send the same target, images and
                    // removal flag again.
                    UpdatedTargetAmount = null;
                    UpdatedTargetCurrencyCode = null;
                    UpdatedProfileImage = null;
                    UpdatedDefaultFundraisingImage = null;
                    _profilePictureRemoved = false;
                    token.Cancel();
                    // The result is null when publishing failed.
                    FinishedPublishingPageEdits?.Invoke(this, fundrasingEditsResult);
                });
            }
        }

        public ICommand BeginEditingCommand
        {
            get
            {
                // This command only records analytics. No editing-mode flag is changed here.
                return new MvxCommand<string>((source) =>
                {
                    var analyticsEvent = new AnalyticsEventMessage(this, AnalyticsEvent.Fundraising_View_Edit_Tapped);
                    analyticsEvent.EventProperties.Add("source", source);
                    Messenger.Publish(analyticsEvent);
                });
            }
        }

        public ICommand DoneEditingCommand
        {
            get
            {
                // The page is reloaded from the server. If the response fails or throws, the
                // current page stays, and the update message and the flag reset still happen.
                return new MvxCommand(async () =>
                {
                   try
                    {
                        var response = await FundraisingService.GetFundraisingPageDetailsAsync(pageShortName: PageShortName);
                        if (response.Success)
                            FundraisingPage = response.Data;
                    }
                    catch (Exception ex)
                    {
                        LogException(ex);
                    }
                    Messenger.Publish(new Messages.UI.Fundraising.FundraisingPageUpdatedMessage(this) { PageShortName = PageShortName });
                    // Clears the flag set by PageOptionsUpdated once the page has been reloaded.
                    _pageSettingsUpdated = false;
                });
            }
        }

        public ICommand PostUpdateTappedCommand
        {
            get
            {
                return new MvxCommand<string>((source) =>
                                              {
                    // Throws when ownership is unknown or belongs to someone else.
                    if (!OwnPage.HasValue || !OwnPage.Value)
                            throw new InvalidOperationException("Can only post updates to own page");
                        // The ownership check above throws inside the command's synchronous
                        // action, so the exception reaches whoever called Execute. Analytics and
                        // navigation happen only for the owner.
                        var analyticsEvent = new AnalyticsEventMessage(this, AnalyticsEvent.Post_Update_Tapped);
                        analyticsEvent.EventProperties.Add("page_id", FundraisingPage.PageId.ToString());
                        analyticsEvent.EventProperties.Add("pageShortName", FundraisingPage.PageShortName);
                        analyticsEvent.EventProperties.Add("source", source);
                        Messenger.Publish(analyticsEvent);
                    // The page is passed serialized, in the same way as for the other screens
                    // opened from this class.
                    ShowViewModel<PostFundraisingUpdateViewModel>(new { fundraisingPage = SerializationHelper.SerializeObject(FundraisingPage) });
                });
            }
        }
        
        /// <summary>
        /// Navigates to the notifications settings screen
        /// </summary>
        public ICommand EditNotificationsCommand
        {
            get
            {
                // The analytics lines read FundraisingPage with no null check, so the page must be
                // loaded before this command runs.
                return new MvxCommand<string>((source) =>
                {
                    var analyticsEvent = new AnalyticsEventMessage(this, AnalyticsEvent.Edit_Notifications_Tapped);
                    analyticsEvent.EventProperties.Add("page_id", FundraisingPage.PageId.ToString());
                    analyticsEvent.EventProperties.Add("pageShortName", FundraisingPage.PageShortName);
                    analyticsEvent.EventProperties.Add("source", source);
                    Messenger.Publish(analyticsEvent);
    
                    ShowViewModel<NotificationsViewModel>();
                });
            }
        }

        public ICommand ShowSecondaryFundraisingPage
        {
            get
            {
                // Opens the secondary page screen with a serialized copy of the current page. No
                // analytics event is sent.
                return new MvxCommand(
                                      () => ShowViewModel<SecondaryFundraisingPageViewModel>(new { fundraisingPage = SerializationHelper.SerializeObject(FundraisingPage) }));
            }
        }

        public ICommand ShowPageOptionsCommand
        {
            get
            {
                return new MvxCommand(
                                       () =>
                    {
                            // The analytics event is published before the network check, so a tap
                            // is recorded even while offline.
                            var message = new AnalyticsEventMessage(this, AnalyticsEvent.Page_Options_Tapped);
                            Messenger.Publish(message);
                        if (!IsNetworkAvailable)
                                Messenger.Publish(new NoNetworkErrorMessage(this, "You need to be connected to change your page options."));

                        else
                        {
                                // The token is released in PageOptionsUpdated on the first
                                // matching message. If the options screen closes without sending
                                // one, the subscription stays.
                                _pageOptionsToken = Messenger.Subscribe<FundraisingPageOptionsUpdatedMessage>(PageOptionsUpdated);
                                // The subscription is made before navigation, so an options
                                // message sent as the screen closes is not missed.
                                ShowViewModel<FundraisingPageOptionsViewModel>(new { fundraisingPage = SerializationHelper.SerializeObject(FundraisingPage) });
                        }
                    }
                );
            }
        }

        public ICommand RefreshPage
        {
            get
            {
                // Refreshes donations and page details first, then updates. A failure in the
                // updates request is logged and does not stop the completion event.
                return new MvxCommand<bool>(async (noAnalytics) =>
                    {
                        // RefreshDonations also reloads page details, raises PageNotRefreshed for
                        // its own failures and clears DonationIsRefreshing. It is awaited, so
                        // updates are fetched only after it finishes.
                        await RefreshDonations();

                        // Refresh updates
                        try
                        {
                            var response = await FundraisingService.GetUpdatesAsync(pageShortName: PageShortName);
                            // Failed responses still go to ProcessGetUpdatesResponse, which leaves
                            // Updates unchanged for them.
                            ProcessGetUpdatesResponse(response);
                        }
                        catch (Exception ex)
                        {
                            LogException(ex);
                        }

                        PageRefreshCompleted?.Invoke(this, EventArgs.Empty);

                        // Passing true skips the analytics event. The completion event has already
                        // been raised at this point either way.
                        if (!noAnalytics)
                        {
                            var analyticsMessage = new AnalyticsEventMessage(this, AnalyticsEvent.Fundraising_Page_Refreshed);
                            analyticsMessage.EventProperties.Add("pageShortName", PageShortName);
                            Messenger.Publish(analyticsMessage);
                        }
                    }
                );
            }
        }

        public ICommand ProfileImageTappedCommand
        {
            get
            {
                return new MvxCommand<string>((source) =>
                {
                    var analyticsEvent = new AnalyticsEventMessage(this, AnalyticsEvent.Profile_Image_Tapped);
                    analyticsEvent.EventProperties.Add("source", source);
                    Messenger.Publish(analyticsEvent);
                });
            }
        }

        public ICommand DeleteUpdateCommand
        {
            get
            {
                // The update object is removed from the local collection by reference, so it must
                // be the same instance held in Updates.Updates.
                return new MvxCommand<FundraisingUpdate>(async (update) =>
                     {
                         if (!IsNetworkAvailable)
                         {
                             Messenger.Publish(new NoNetworkErrorMessage(this, "Please make sure you're connected before trying again."));
                             return;
                         }
                         
                         // A null update does nothing after the network check, and no indicator is
                         // shown.
                         if (update != null)
                         {
                             try
                             {
                                 _userInteraction.ShowActivityIndicator("Deleting update...");
                                 ServiceResponse response = await FundraisingService.DeleteUpdateAsync(PageShortName, update.Id);
                                 // A failed response and an exception both raise
                                 // UpdateDeletionFailed with the update's id and publish the
                                 // standard error. Only the exception path also logs. The finally
                                 // block hides the indicator in every case.
                                 if (response.Success)
                                 {
                                     // The update is removed locally only after the server
                                     // confirms deletion, and the list is then rebuilt.
                                     Updates.Updates.Remove(update);
                                     RaisePropertyChanged(() => ItemsSource);
                                 }
                                 else
                                 {
                                     UpdateDeletionFailed?.Invoke(this, new DeleteUpdateEventArgs { UpdateId = update.Id });
                                     PublishStandardErrorMessage();
                                 }
                             }
                             catch (Exception ex)
                             {
                                 UpdateDeletionFailed?.Invoke(this, new DeleteUpdateEventArgs { UpdateId = update.Id });
                                 PublishStandardErrorMessage();
                                 LogException(ex);
                             }
                             finally
                             {
                                 _userInteraction.HideActivityIndicator();
                             }
                         }
                     });
            }
        }

        public ICommand ShowAllDonationsCommand
        {
            get
            {
                // The donations currently held, up to the first 50 plus any inserted by
                // LoadNewDonationFromService, are serialized and passed on together with the cover
                // image URL. Donations and FundraisingPage.Image must both be set.
                return new MvxCommand(() => ShowViewModel<AllFundraisingPageDonationsViewModel>(new
                                                                                                {
                                                                                                    pageShortName = PageShortName,
                                                                                                    donations = SerializationHelper.SerializeObject(Donations.Donations), 
                                                                                                    coverImageUrl = FundraisingPage.Image.AbsoluteUrl
                                                                                                }));
            }
        }
        
        public ICommand DisplayDonationConfirmationCommand
        {
            get
            {
                // A fixed thank-you toast shown at the top of the screen. No state in this class
                // changes.
                return new MvxCommand(() => _userInteraction.Toast("Thank you for your donation.", ToastStyle.Notice, duration: ToastDuration.Normal, position: ToastPosition.Top, positionOffset: 80));
            }
        }

        public ICommand ReopenPageByExtension
        {
            get
            {
                return new MvxCommand<ExtensionPeriod>(async (ExtensionPeriod period) =>
                    {
                        // Nothing is sent while offline, and PageReopened is not raised in that
                        // case.
                        if (!IsNetworkAvailable)
						{
							Messenger.Publish(new NoNetworkErrorMessage(this, "Please make sure you're connected before trying again."));
							return;
						}


						// If the event has passed, extend the expiry date from today, otherwise extend from the deadline of the page.
						var expiryDate = FundraisingPage.EventDate < DateTime.Today ? DateTime.Today : FundraisingPage.EventDate;

						// For example, if the event date has passed, Week gives today plus 7 days.
						// If the event is 3 days away, Week gives the event date plus 7, which is
						// 10 days from today. AddMonths on the 31st gives the last day of the next
						// month when that month is shorter. Any other period leaves the base date
						// unchanged.
						switch (period)
						{
							case ExtensionPeriod.Week:
								expiryDate = expiryDate.AddDays(7);
								break;
							case ExtensionPeriod.Month:
								expiryDate = expiryDate.AddMonths(1);
								break;
							case ExtensionPeriod.Year:
								expiryDate = expiryDate.AddYears(1);
								break;
						}
						await ReopenPage(expiryDate, period);
                    });
            }
        }

		public ICommand ReopenPageBySpecificDate
		{
			get
			{
					// The date is sent as given, with no check against today or the event date.
					// Validation, if any, is left to the server response.
					return new MvxCommand<DateTime>(async (DateTime expiryDate) =>
					{
						if (!IsNetworkAvailable)
						{
							Messenger.Publish(new NoNetworkErrorMessage(this, "Please make sure you're connected before trying again."));
							return;
						}
						
						await ReopenPage(expiryDate, ExtensionPeriod.SpecificDate);
					});
			}
		}

		/// <summary>
		/// Shared by both reopen commands, which have already checked the network. PageReopened is
		/// raised once for each call.
		/// </summary>
		private async Task ReopenPage(DateTime expiryDate, ExtensionPeriod period)
		{
			var success = false;
			try
			{
				// The page's own short name is used here, which the FundraisingPage setter keeps
				// equal to PageShortName.
				var serviceResponse = await FundraisingService.ReopenPage(FundraisingPage.PageShortName, expiryDate);
				if (serviceResponse.Success)
				{
					// The expiry date returned by the server is used, which can differ from the
					// date that was requested.
					FundraisingPage.ExpiryDate = serviceResponse.Data;
					// Status is set to Active locally, so the view changes without waiting for a
					// reload.
					FundraisingPage.Status = FundraisingPageStatus.Active;
                    // Raising FundraisingPage re-notifies bindings to the page object. The setter
                    // does not run, so the derived properties are not raised again.
                    RaisePropertyChanged(() => FundraisingPage);

					var analyticsMessage = new AnalyticsEventMessage(this, AnalyticsEvent.Fundraising_Page_Reopened);
					analyticsMessage.EventProperties.Add("pageShortName", FundraisingPage.PageShortName);
					analyticsMessage.EventProperties.Add("extensionPeriod", period.ToString());
					Messenger.Publish(analyticsMessage);

					success = true;
                    Messenger.Publish(new Messages.UI.Fundraising.FundraisingPageUpdatedMessage(this) { PageShortName = FundraisingPage.PageShortName });
				}
				else
				{
					PublishStandardErrorMessage();
				}
			}
			catch (Exception ex)
			{
				PublishStandardErrorMessage();
				LogException(ex);
			}
			finally
			{
                // Always raised, with Success false when the call failed or threw.
                PageReopened?.Invoke(this, new PageReopendEventArgs { Success = success });
			}
		}

		#endregion
        
        #region Initialiser

        /// <summary>
        /// Called from the View with the page short name.
        /// </summary>
        public async void Init(string pageShortName, bool refreshDonations = false, bool showDonationsImmediately = false, bool showPostAnUpdate = false, string pageTitle = "", bool showLoader = true, bool isPreview = false)
        {
            // The parameterless Init of the base class runs first. An empty short name then stops
            // everything below, leaving the view model unloaded.
            Init();
            
            if (string.IsNullOrEmpty(pageShortName))
                return;

			// Init is async void, so its caller cannot wait for it. Control returns to the caller
			// at the first await on the cache, by which time PageShortName, the flags and the
			// subscriptions are already set.
			IsUserInteractionEnabled = !isPreview;
			PageShortName = pageShortName;
            ShowDonationsImmediately = showDonationsImmediately;
            ShowPostAnUpdate = showPostAnUpdate;
			PageTitleFromExternalSource = pageTitle;

            // Unsubscribing first prevents duplicate handlers when Init runs again on the same
            // instance. The tokens belong to this instance, so other FundraisingViewModels keep
            // their subscriptions.
            UnsubscribeFromMessages();
            // Subscriptions are made after PageShortName is assigned above, because their tag is
            // read from it.
            SubscribeToMessages();

            // Later steps use this copy to tell whether RefreshDonations is already loading
            // donations, so they skip their own donation loads.
            var refreshRequested = refreshDonations;
            if (refreshRequested)
            {
				PageTitleFromExternalSource = (string.IsNullOrEmpty(pageTitle) ? "Loading donations..." : pageTitle);
				DonationIsRefreshing = true;
                // This call is not awaited, so cached data below can load while the loading mask
                // is showing. RefreshDonations clears DonationIsRefreshing when it finishes.
                RefreshDonations(); // Don't wait for this call, as we'll show a loading mask once the API calls happens
            }

            // Loads the data from the local cache first
            var fundraisingPageDetailsFromDb = await FundraisingService.GetFundraisingPageDetailsFromDBAsync(pageShortName);
            // With a cached page, the screen fills from the database first and no loading
            // indicator is shown. Without one, the indicator is shown unless showLoader is false
            // or donations are to be shown immediately.
            if (fundraisingPageDetailsFromDb != null)
            {
                FundraisingPage = fundraisingPageDetailsFromDb;
                
                var donationListsFromDb = await FundraisingService.GetDonationListFromDBAsync(pageShortName);
                // When a donation refresh is already running, cached donations are skipped so they
                // cannot overwrite fresher network results that arrive first.
                if(!refreshRequested)
                    ProcessGetDonationsResponse(donationListsFromDb);
                
                // Cached updates are applied whether or not a refresh was requested, because
                // RefreshDonations does not load updates.
                var updatesFromDb = await FundraisingService.GetUpdatesFromDBAsync(pageShortName);
                ProcessGetUpdatesResponse(updatesFromDb);
            }
            else if (showLoader && !ShowDonationsImmediately)
                ShowActivityIndicator("Loading details");
            
            // Set only when the network call throws. A failed response that is returned is
            // detected from pageDetailsResponse instead.
            bool pageLoadError = false;
            ServiceResponse<FundraisingPageDetails> pageDetailsResponse = null;
            
            
            // The indicator is hidden on both branches, so one shown above is removed whether or
            // not the network is reachable.
            if (IsNetworkAvailable)
            {
                Exception exceptionReceived = null;
                try
                {
                    pageDetailsResponse = await FundraisingService.GetFundraisingPageDetailsAsync(pageShortName);
                }
                catch (Exception ex)
                {
                    exceptionReceived = ex;
                    LogException(exceptionReceived);
                    pageLoadError = true;
                }
                finally
                {
                    HideActivityIndicator();
                }
            }
            else
                HideActivityIndicator();
            
            // A cancelled page is recognised only by this exact error text. Processing stops here,
            // so no updates, donations, notification prompt or currencies are loaded for it.
            if (pageDetailsResponse != null && !pageDetailsResponse.Success && pageDetailsResponse.ErrorText == "Page cancelled")
            {
                // The view is told through PageLoadedIsCancelled. The cached page assigned
                // earlier, if any, stays in FundraisingPage.
                PageLoadedIsCancelled?.Invoke(this, EventArgs.Empty);
                return;
            }
            
            // If the network call failed or never ran, the cached page is reapplied. This ensures
            // FundraisingPage is the cached copy even if something else changed it during the
            // await.
            if (pageDetailsResponse == null || !pageDetailsResponse.Success)
            {
                // Prevents retrieving any detail not yet stored
                if(fundraisingPageDetailsFromDb != null)
                    FundraisingPage = fundraisingPageDetailsFromDb;

                // PageNotRefreshed is raised only while online. Being offline is not reported as a
                // refresh failure.
                if (IsNetworkAvailable && (pageLoadError || (pageDetailsResponse != null && !pageDetailsResponse.Success)))
                    PageNotRefreshed?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                // A successful network page replaces the cached one. The charity's social networks
                // are then attached to it, and if that request fails the page is kept without
                // them.
                FundraisingPage = pageDetailsResponse.Data;

                if (FundraisingPage.Charity != null && FundraisingPage.Charity.Id.HasValue)
                {
                    try
                    {
                        // The list is set on the page object already assigned, so no property
                        // change is raised for it.
                        var socialNetworksResponse = await _charityService.GetCharitySocialNetworksAsync(FundraisingPage.Charity.Id.Value);
                        if (socialNetworksResponse.Success && socialNetworksResponse.Data != null)
                            FundraisingPage.Charity.SocialNetworkList = socialNetworksResponse.Data;
                    }
                    catch (Exception ex)
                    {
                        LogException(ex);
                    }
                }
            }
                

            // We should have the page details loaded now, so continue on with the other network calls
            if (FundraisingPage != null)
            {
                // Neither call below is awaited. Init moves on to the prompt and currency checks
                // while they run, and their results are processed through the class's
                // TaskScheduler.
                if (IsNetworkAvailable)
                {
                    // Load latest updates
                    FundraisingService.GetUpdatesAsync(pageShortName: pageShortName).ContinueWith(t =>
                                                                                                  {
                                                                                                      // If the fetch faulted, t.Result throws inside this
                                                                                                      // continuation and the updates stay as they were.
                                                                                                      ProcessGetUpdatesResponse(t.Result);
                                                                                                  }, TaskScheduler);



                    // Skipped when refreshDonations was requested, because RefreshDonations
                    // already fetches the first page of 50.
                    if (!refreshRequested) // Don't retrieve donations again if already requesting
                        FundraisingService.GetDonationListAsync(pageShortName, 1, 50).ContinueWith(t =>
                                                                                                   {
                                                                                                       // Like the updates continuation, a faulted fetch
                                                                                                       // throws at t.Result and leaves Donations unchanged.
                                                                                                       ProcessGetDonationsResponse(t.Result);
                                                                                                   }, TaskScheduler);
                }
            }

            // Both prompt flags come from one check. The in-donations prompt is shown only to the
            // page owner, and is false when ownership is unknown.
            var showNotificationPrompt = false;
            try
            {
                // If the check throws, both prompt flags are set to false below.
                showNotificationPrompt = await _pushNotificationService.CanPromptSubscribeNotifications();
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
            ShowNotificationPromptAfterDonation = showNotificationPrompt;
            if (OwnPage.HasValue)
            {
                ShowNotificationPromptInDonations = OwnPage.Value && showNotificationPrompt;
            }
            else
            {
                ShowNotificationPromptInDonations = false;
            }

            try
            {
                // This is the last step of Init. If it throws, Currencies keeps its previous
                // value, which is null on a first load.
                Currencies = await _currencyService.GetCurrenciesAsync();
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
        }
        
        

        private async void RefreshUpdates(FundraisingUpdatePostedMessage message)
		{
            // Refresh updates
            try
            {
                // This uses FundraisingPage.PageShortName rather than PageShortName. A null
                // FundraisingPage throws NullReferenceException, which the empty catch below
                // absorbs without logging.
                var response = await FundraisingService.GetUpdatesAsync(pageShortName: FundraisingPage.PageShortName);
                // Only a successful response with data replaces the updates. An empty successful
                // result is ignored here, unlike during Init.
                if (response != null && response.Success && response?.Data != null)
                    ProcessGetUpdatesResponse(response);
            }
            catch (NullReferenceException)
            {
            }
            catch (Exception ex)
            {
                LogException(ex);
            }

		    // Raised whether or not the reload succeeded.
		    PostedFundraisingUpdate?.Invoke(this, EventArgs.Empty);
		}
        #endregion
        
        #region Images Gallery

        private async Task UploadGalleryImage(GalleryImage image)
        {
            try
            {
                // An empty file name is sent, and the default image is never changed by a gallery
                // upload.
                var uploadResponse = await FundraisingService.UploadImage(pageShortName: PageShortName, caption: string.Empty, image: image.RawImage, isDefaultImage: false);
                
                    // The result is applied on the main thread, so the state of image changes
                    // after this method returns. Callers that read UploadFailed straight away may
                    // still see the value from before.
                    MvvmCross.Platform.Core.MvxSingleton<MvvmCross.Platform.Core.IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
                    {
                       if (uploadResponse.Success)
                       {
                          image.IsUploading = false;
                          // The new Image has only Url and AbsoluteUrl. FileName is not set, so
                          // handlers that match gallery items by file name skip this item until
                          // GalleryImages is rebuilt from a reloaded page.
                          image.Image = new Image
                          {
                              Url = uploadResponse.Data.Url, AbsoluteUrl = uploadResponse.Data.Url
                          };
                          // A successful upload is added to Media.Images only locally.
                          // GetLatestImages then replaces the list with the server's version.
                          FundraisingPage.Media.Images.Add(image.Image);
                          var uploadImageTapped = new AnalyticsEventMessage(this, AnalyticsEvent.New_FRP_Image_Uploaded);
                          uploadImageTapped.EventProperties.Add("pageShortName", FundraisingPage.PageShortName);
                          Messenger.Publish(uploadImageTapped);
                       }
                       else
                       {
                            image.IsUploading = false;
                            image.UploadFailed = true;
                       }
                       RaisePropertyChanged(() => GalleryImages);
                    });
            }
            catch(NullReferenceException)
            {
                // These paths set the flags directly rather than through the dispatcher, so a
                // caller sees UploadFailed as soon as the task completes.
                image.IsUploading = false;
                image.UploadFailed = true;
            }
            catch (Exception ex)
            {
                    image.IsUploading = false;
                    image.UploadFailed = true;
                LogException(ex);
            }
        }

        /// <summary>
        /// Runs after uploads in which at least one succeeded. Errors are logged, and the local
        /// image list stays as it was built during the uploads.
        /// </summary>
        private async Task GetLatestImages()
        {
            try
            {
                // A failed or empty response leaves FundraisingPage.Media.Images unchanged.
                var serviceResponse = await FundraisingService.GetFundraisingPageImagesAsync(PageShortName);
                if (serviceResponse.Success && serviceResponse.Data != null)
                {

                      // Replaces the model list only. GalleryImages is not rebuilt here.
                      FundraisingPage.Media.Images = serviceResponse.Data;
                  }
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
        }
        
        /// <summary>
        /// Subscribed only while the gallery is open, and with no tag, so the page-name check below
        /// does the filtering.
        /// </summary>
        private async void HandleImageDeletedMessage(FundraisingPageImageDeletedMessage message)
        {
            if (message.PageShortName == PageShortName)
            {
                // Images are matched by file name. Items still uploading, or placeholders with no
                // Image, are never removed.
                var image = GalleryImages.FirstOrDefault(i => i.Image != null && i.Image.FileName == message.DeletedImage.FileName);
                if (image != null)
                    GalleryImages.Remove(image);

                try
                {
                    // The full page is then reloaded. Assigning FundraisingPage rebuilds
                    // GalleryImages from the server's list when that list is present.
                    var response = await FundraisingService.GetFundraisingPageDetailsAsync(PageShortName);
                    if (response.Success)
                    {
                        FundraisingPage = response.Data;
                        Messenger.Publish(new Messages.UI.Fundraising.FundraisingPageUpdatedMessage(this) { PageShortName = PageShortName });
                    }
                }
                catch (Exception ex)
                {
                    LogException(ex);
                }
            }
        }
        
        /// <summary>
        /// Only the owner's gallery is rearranged. Index 1 assumes the placeholder at index 0,
        /// which the FundraisingPage setter adds only for owners.
        /// </summary>
        private async void HandleDefaultImageUpdatedMessage(FundraisingPageDefaultImageUpdatedMessage message)
        {
            if (message.PageShortName == PageShortName && OwnPage.HasValue && OwnPage.Value)
            {
                // Update the gallery
                var newDefaultImage = GalleryImages.FirstOrDefault(i => i.Image != null && i.Image.FileName == message.DefaultImage);
                if (newDefaultImage != null)
                {
                    // Moves the new default image to position 1, behind the add-image placeholder,
                    // before the reload refreshes the URL.
                    GalleryImages.Move(GalleryImages.IndexOf(newDefaultImage), 1);
                    RaisePropertyChanged(() => GalleryImages);
                    
                    // The primary image is swapped locally first, so the header changes before the
                    // reload returns.
                    FundraisingPage.Image = newDefaultImage.Image;
                    RaisePropertyChanged(() => PrimaryImage);
                }

                // Now reload the page and refetch the default image url
                try
                {
                    var response = await FundraisingService.GetFundraisingPageDetailsAsync(PageShortName);
                    if (response.Success)
                    {
                        // The reload replaces the locally moved gallery with the server's order
                        // and URLs.
                        FundraisingPage = response.Data;
                        Messenger.Publish(new Messages.UI.Fundraising.FundraisingPageUpdatedMessage(this) { PageShortName = PageShortName });
                    }
                }
                catch (Exception ex)
                {
                    LogException(ex);
                }
            }
        }
        
        /// <summary>
        /// Ends all three gallery subscriptions for this page. Dismissals for other pages leave
        /// them in place.
        /// </summary>
        private void HandleGalleryDismissedMessage(GalleryDismissedMessage message)
        {
            if (message.PageShortName == PageShortName)
            {
                if (_imageDeletedToken != null)
                {
                    Messenger.Unsubscribe<FundraisingPageImageDeletedMessage>(_imageDeletedToken);
                    _imageDeletedToken = null;
                }

                if (_defaultImageUpdatedToken != null)
                {
                    Messenger.Unsubscribe<FundraisingPageDefaultImageUpdatedMessage>(_defaultImageUpdatedToken);
                    _defaultImageUpdatedToken = null;
                }

                // No null check here. Repeated dismissals rely on Unsubscribe accepting a token
                // that was already released.
                Messenger.Unsubscribe<GalleryDismissedMessage>(_galleryDismissedToken);
            }
        }


        #endregion

        #region Data fetching

        /// <summary>
        /// The two requests run one after the other, not in parallel. A failure in the first does
        /// not stop the second.
        /// </summary>
        public async Task RefreshDonations()
        {
            var refreshFailed = false;

            // Donations
            try
            {
                // Only the first 50 donations are fetched. ProcessGetDonationsResponse uses the
                // pagination data to set MoreDonationsExist.
                var donationList = await FundraisingService.GetDonationListAsync(pageShortName: PageShortName, pageNumber: 1, pageSize: 50);
                ProcessGetDonationsResponse(donationList);
            }
            catch (Exception ex)
            {
                LogException(ex);
                refreshFailed = true;
            }

            // Fundraising page details
            try
            {
                // Assigning FundraisingPage re-raises the derived totals, such as RaisedAmount and
                // PercentageReached, with the server's latest figures.
                var response = await FundraisingService.GetFundraisingPageDetailsAsync(PageShortName);
                if (response.Success)
                    FundraisingPage = response.Data;
                else
                    refreshFailed = true;
            }
            catch (Exception ex)
            {
                LogException(ex);
                refreshFailed = true;
            }

            // Offline failures are not reported. The loading mask is cleared whether or not the
            // refresh succeeded.
            if (IsNetworkAvailable && refreshFailed)
                PageNotRefreshed?.Invoke(this, EventArgs.Empty);

            DonationIsRefreshing = false;
        }

        private async Task LoadNewDonationFromService(RefreshNewDonationOnFundraisingPageViewMessage message)
        {
            if (message == null)
            {
                return;
            }
                
            // A donation id of 0 means there is no new donation, and the message is ignored.
            if (message.NewDonationId != 0)
			{
                // DonationCompleted is raised before the details are fetched, so it fires even if
                // the lookup fails.
                DonationCompleted?.Invoke(this, new DonationCompletedEventArgs { NewDonationId = message.NewDonationId });
                DonationIsRefreshing = true;

				try
				{
					var response = await FundraisingService.GetDonationDetailsAsync(message.NewDonationId);
					if (response != null && response.Success && response.Data != null)
					{
						// The single donation is wrapped the same way ProcessGetDonationsResponse
						// wraps each one in a list.
						FundraisingDonationViewModel donationViewModel = new FundraisingDonationViewModel(_currencyService, response.Data);
                        var donations = Donations;
                        // The new donation is placed at the top. Donations must already hold a
                        // list, otherwise this throws and is logged.
                        donations.Donations.Insert(0, donationViewModel);
                        // Donations is reassigned to the same object so that its setter raises
                        // Donations and ItemsSource.
                        Donations = donations;
                        RaisePropertyChanged(() => ItemsSource);
	                    DonationIsRefreshing = false;
					}
				}
				catch (Exception ex)
				{
					LogException(ex);
				}
                finally
                {
                    // Wait for webhook to process
                    try
                    {
                        // Waits ten seconds before a full refresh so the server has time to record
                        // the new donation. The refresh runs only if the delay completes normally,
                        // and its failures are logged rather than raised here.
                        // DonationIsRefreshing is cleared after the refresh has been started, so
                        // the loading mask always goes away even when the details lookup above
                        // failed.
                        await Task.Delay(10000).ContinueWith(t => RefreshDonations().LogIfFailed(), TaskContinuationOptions.OnlyOnRanToCompletion); 
                        DonationIsRefreshing = false;
                    }
                    catch (NullReferenceException)
                    {
                    }
                }
            }
		}
        
        /// <summary>
        /// response itself must not be null, because Success is read without a check.
        /// </summary>
        private void ProcessGetUpdatesResponse(ServiceResponse<List<FundraisingUpdate>> response)
		{
			// Failed responses leave the current updates unchanged. An empty result replaces them
			// with text that depends on whether this is the owner's page.
			if (response.Success)
			{
			    if (response.Data != null && response.Data.Any())
			    {
			        Updates = new UpdatesViewModel
			        {
			            Updates = new ObservableCollection<FundraisingUpdate>(response.Data.OrderByDescending(d => d.CreatedDate).ToList())
			        };
			    }
			    else
			    {
			        // A new, empty UpdatesViewModel replaces any previous list, so updates shown
			        // before are cleared when the server returns none.
			        var updatesViewModel = new UpdatesViewModel();


			        // For example, a visitor to a page with no Owner value sees "The page owner
			        // hasn’t updated their story yet." The owner's own page gets the invitation
			        // text instead.
			        updatesViewModel.NoUpdatesText = (OwnPage.HasValue && OwnPage.Value) ? "Tell your friends what you’ve been up to." : string.Format("{0} hasn’t updated their story yet.", (FundraisingPage?.Owner != null) ? FundraisingPage.Owner : "The page owner");
			        
			        Updates = updatesViewModel;
			    }
			}
		}

		/// <summary>
		/// A failed response, or one without a donation list, leaves both Donations and
		/// NumberOfDonations unchanged. donationsResponse must not be null, and Pagination must be
		/// present whenever Donations is.
		/// </summary>
		private void ProcessGetDonationsResponse(ServiceResponse<DonationList> donationsResponse)
		{
		    if (donationsResponse.Success && donationsResponse.Data?.Donations != null)
		    {
                // NumberOfDonations holds the server's total across all pages, not the number of
                // donations in this list.
                NumberOfDonations = donationsResponse.Data.Pagination.TotalResults;

		        if (!donationsResponse.Data.Donations.Any())
		        {
		            // An empty list replaces any earlier donations with a view model that holds
		            // only the no-donations text.
		            var donationsViewModel = new DonationsViewModel();


                    // For example, an Owner value of X gives "Get X off to a great start and be
                    // the very first friend to support them." The owner's own page gets the
                    // shorter invitation.
                    donationsViewModel.NoDonationsText = (OwnPage.HasValue && OwnPage.Value) ? "Tell your friends what you're doing." : string.Format("Get {0} off to a great start and be the very first friend to support them.", (FundraisingPage?.Owner != null) ? FundraisingPage.Owner : "them");

		            Donations = donationsViewModel;
		        }
		        else
		        {
		            // MoreDonationsExist depends only on the page count the server reports.
		            // TotalPages 3 gives true and 1 gives false.
		            Donations = new DonationsViewModel
		                             {
		                                 Donations = donationsResponse.Data.Donations.OrderByDescending(d => d.DonationDate).Select(donation => new FundraisingDonationViewModel(_currencyService, donation)).ToList(),
		                                 MoreDonationsExist = donationsResponse.Data.Pagination.TotalPages > 1,
		                                 Pagination = donationsResponse.Data.Pagination
		                             };
		        }
		    }
		}

     
        
        /// <summary>
        /// The base class builds the details, and PrimaryImage replaces their image URL. The catch
        /// rethrows the same exception with its original stack trace.
        /// </summary>
        public override SharingDetails GetPageSharingDetails(SharingProvider sharingProvider)
        {
            try
            {
                var details = base.GetPageSharingDetails(sharingProvider);
                if (details != null)
                    details.ImageUrl = PrimaryImage;
                return details;
            }
            catch (Exception e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e).Throw(); return null; }
        }

        /// <summary>
        /// Works the same way as GetPageSharingDetails, but starts from the base class's donation
        /// sharing details.
        /// </summary>
        public override SharingDetails GetDonationSharingDetails(SharingProvider sharingProvider)
        {
            try
            {
                var details = base.GetDonationSharingDetails(sharingProvider);
                if (details != null)
                    details.ImageUrl = PrimaryImage;
                return details;
            }
            catch (Exception e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e).Throw(); return null; }
        }
        
        /// <summary>
        /// Subscribed with no tag each time the options screen opens, and released on the first
        /// message whatever page it names.
        /// </summary>
        void PageOptionsUpdated(FundraisingPageOptionsUpdatedMessage message)
        {
            // Unsubscribes before checking the page name, so a message for another page still ends
            // this subscription.
            Messenger.Unsubscribe<FundraisingPageOptionsUpdatedMessage>(_pageOptionsToken);

            if (message.PageShortName == PageShortName)
            {
                // A deleted page raises PageDeleted and broadcasts the deletion, with PageDeleted
                // set, to other listeners for this short name.
                if (message.PageDeleted)
                {
                    PageDeleted?.Invoke(this, EventArgs.Empty);
                    Messenger.Publish(new Messages.UI.Fundraising.FundraisingPageUpdatedMessage(this) { PageShortName = message.PageShortName, PageDeleted = true });
                }
                else
                {
                    // Only the expiry date and the offline amount are applied locally, with no
                    // change notifications. DoneEditingCommand then reloads the page and clears
                    // _pageSettingsUpdated.
                    if (message.UpdatedExpiryDate.HasValue)
                        FundraisingPage.ExpiryDate = message.UpdatedExpiryDate.Value;

                    if (message.UpdatedAmountRasiedOffline.HasValue)
                        FundraisingPage.TotalRaisedOffline = message.UpdatedAmountRasiedOffline.Value;

                    _pageSettingsUpdated = true;
                }
            }
        }

        #endregion

        #region Notifications

        private async void HandleDismissSubscribeNotificationsPrompt(DismissSubscribeNotificationsPromptMessage message)
        {
            // Only a Subscribed or Cancelled result dismisses the prompt. Other results leave both
            // flags unchanged. When ownership is unknown, the in-donations flag is left as it is.
            if(message.Result == DismissSubscribeNotificationsPromptMessage.NotificationsSubcriptionResult.Subscribed ||
               message.Result == DismissSubscribeNotificationsPromptMessage.NotificationsSubcriptionResult.Cancelled)
            {
                // The dismissal is awaited before CanPromptSubscribeNotifications is called again,
                // so the new answer is read after the dismissal completes.
                await _pushNotificationService.DismissPromptSubscribeNotifications();
                var showNotificationPrompt = await _pushNotificationService.CanPromptSubscribeNotifications();
                if (OwnPage.HasValue)
                    ShowNotificationPromptInDonations = OwnPage.Value && showNotificationPrompt;
                ShowNotificationPromptAfterDonation = showNotificationPrompt;
            }
        }

        #endregion
        
    }
}
