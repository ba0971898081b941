/*
 * Shows every donation to a fundraising page as a list that grows as the user asks for more. Init
 * takes the page's short name, its cover image and the donations already loaded as a serialized
 * list. From these it works out how many 50-item pages that list covers and whether more may
 * follow. LoadMoreDonationsCommand asks for the next page number and appends it, while
 * RefreshDonationsCommand asks for page 1 and replaces the list. Both go through LoadPage, which
 * updates the page count and the more-pages flag; LoadingMoreDonations serves as the busy flag
 * that keeps the two commands from overlapping.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Messages.UI;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Core.ViewModels.Fundraising
{
    /// <summary>
    /// All donations of a page. It starts from the donations the page had loaded and fetches the
    /// following pages of the list one at a time.
    /// </summary>
    public class AllFundraisingPageDonationsViewModel : BaseViewModel, IAllFundraisingPageDonationsViewModel
    {
        /// <summary>
        /// The page loads its first 50 donations, so later pages are counted in fifties too.
        /// </summary>
        private const int DonationsPerPage = 50;

        private readonly IFundraisingService _fundraisingService;
        private readonly ICurrencyService _currencyService;
        private readonly ISerializationHelper _serializationHelper;
        /// <summary>
        /// Set to true for the length of a LoadPage call, after its network check; both commands
        /// return early while it is set.
        /// </summary>
        private bool _loadingMoreDonations;
        private string _imageUrl;
        private ObservableCollection<FundraisingDonationViewModel> _donations = new ObservableCollection<FundraisingDonationViewModel>();
        /// <summary>
        /// Highest page number held in Donations; the next load asks for this number plus one.
        /// </summary>
        private int _pagesLoaded;
        /// <summary>
        /// Cleared when the server reports no later page; Init sets it from the donation count
        /// instead.
        /// </summary>
        private bool _moreDonationsExist = true;

        public event EventHandler DataRefreshCompleted;
        public event EventHandler MoreDonationsLoaded;

        public AllFundraisingPageDonationsViewModel(IMvxMessenger messenger, IUserService userService, INetworkReachabilityService networkReachabilityService, IFundraisingService fundraisingService, ICurrencyService currencyService, ISerializationHelper serializationHelper)
            : base(messenger, userService, networkReachabilityService)
        {
            _fundraisingService = fundraisingService;
            _currencyService = currencyService;
            _serializationHelper = serializationHelper;
        }

        public string PageShortName { get; set; }

        public bool LoadingMoreDonations
        {
            get { return _loadingMoreDonations; }
            set
            {
                _loadingMoreDonations = value;
                RaisePropertyChanged(() => LoadingMoreDonations);
            }
        }

        public string ImageUrl
        {
            get { return _imageUrl; }
            set
            {
                _imageUrl = value;
                RaisePropertyChanged(() => ImageUrl);
            }
        }

        public ObservableCollection<FundraisingDonationViewModel> Donations
        {
            get { return _donations; }
            set
            {
                _donations = value;
                RaisePropertyChanged(() => Donations);
            }
        }

        /// <summary>
        /// Appends the next page of donations. Nothing is asked for while a load runs or once the
        /// last page is in.
        /// </summary>
        public ICommand LoadMoreDonationsCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    if (LoadingMoreDonations || !_moreDonationsExist)
                        return;

                    // MoreDonationsLoaded is raised only when the page arrived; a failure has
                    // already published its own message.
                    if (await LoadPage(_pagesLoaded + 1))
                        MoreDonationsLoaded?.Invoke(this, EventArgs.Empty);
                });
            }
        }

        /// <summary>
        /// Loads the first page again in place of the list.
        /// </summary>
        public ICommand RefreshDonationsCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    if (LoadingMoreDonations)
                        return;

                    // DataRefreshCompleted is raised whatever LoadPage returned, so a failed
                    // refresh still completes for the view.
                    await LoadPage(1);
                    DataRefreshCompleted?.Invoke(this, EventArgs.Empty);
                });
            }
        }

        private async Task<bool> LoadPage(int pageNumber)
        {
            // When offline, the load returns false before touching the busy flag or the list.
            if (!IsNetworkAvailable)
            {
                Messenger.Publish(new NoNetworkErrorMessage(this, "Please make sure you're connected before trying again."));
                return false;
            }

            LoadingMoreDonations = true;
            try
            {
                var response = await _fundraisingService.GetDonationListAsync(PageShortName, pageNumber, DonationsPerPage);
                // A failed response, or one without a donation list, leaves the list and the page
                // count as they were.
                if (!response.Success || response.Data?.Donations == null)
                {
                    PublishStandardErrorMessage();
                    return false;
                }

                var donations = response.Data.Donations.Select(d => new FundraisingDonationViewModel(_currencyService, d));
                // Page 1 replaces the collection, which raises Donations. Later pages are added
                // one by one, so the bound list sees each insert.
                if (pageNumber == 1)
                    Donations = new ObservableCollection<FundraisingDonationViewModel>(donations);
                else
                    foreach (var donation in donations)
                        Donations.Add(donation);

                _pagesLoaded = pageNumber;
                // Example: after page 2 of 3, more remain. After page 3, or when no pagination
                // data came back, the list counts as complete.
                _moreDonationsExist = response.Data.Pagination != null && response.Data.Pagination.TotalPages > pageNumber;
                return true;
            }
            catch (Exception ex)
            {
                LogException(ex);
                PublishStandardErrorMessage();
                return false;
            }
            finally
            {
                LoadingMoreDonations = false;
            }
        }

        /// <summary>
        /// The donations come as the page's serialized list items, rebuilt here around this screen's
        /// currency service. A list that is not a whole number of pages is already complete.
        /// </summary>
        public void Init(string pageShortName, string donations, string coverImageUrl)
        {
            PageShortName = pageShortName;
            ImageUrl = coverImageUrl;

            // Empty text, or a null result from deserializing, gives an empty list; null entries
            // and entries without a Donation are dropped.
            var donationItems = string.IsNullOrEmpty(donations) ? null : _serializationHelper.DeserializeObject<List<FundraisingDonationViewModel>>(donations);
            Donations = new ObservableCollection<FundraisingDonationViewModel>((donationItems ?? new List<FundraisingDonationViewModel>())
                .Where(d => d?.Donation != null)
                .Select(d => new FundraisingDonationViewModel(_currencyService, d.Donation)));

            // The page count rounds up. 120 donations count as 3 pages, and 120 % 50 = 20, so no
            // more are expected. 100 donations count as 2 pages and page 3 is still tried; 0 count
            // as 0 pages, so the first load asks for page 1.
            _pagesLoaded = (Donations.Count + DonationsPerPage - 1) / DonationsPerPage;
            _moreDonationsExist = Donations.Count % DonationsPerPage == 0;
        }
    }
}
