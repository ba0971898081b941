/*
 * Init records the charity id and loads the charity's details with the symbol of its currency. It
 * then calls RefreshDonations, which uses CreateDonationsViewModel to build one DonationsViewModel
 * of donations to the charity and, for a signed-in user, one of that user's own donations to it.
 * Setting Charity raises change notices for the texts derived from it. DonateCommand gets the
 * donation link from the link service and opens it in BrowserService, and the two sharing methods
 * build SharingDetails for a provider from Charity and publish an analytics event. All of these
 * read CharityId and Charity, so before Init sets them they work with 0 and null.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Messages.UI;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Models.Responses;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;
using VELDAZA.Mobile.Core.ViewModels.Fundraising;

namespace VELDAZA.Mobile.Core.ViewModels
{
    /// <summary>
    /// A charity's profile: its details, the latest donations to it, the user's own donations to
    /// it, sharing and donating.
    /// </summary>
    public class CharityProfileViewModel : BaseViewModel, ICharityProfileViewModel
    {
        readonly ICharityService _charityService;
        readonly IAccountService _accountService;
        readonly ICurrencyService _currencyService;
        readonly ILinkService _linkService;
        readonly IUserInteraction _userInteraction;

        /// <summary>
        /// Null until a load succeeds; every reader in this class allows for that with a null check
        /// or ?.
        /// </summary>
        CharityDetails _charity;
        string _currencySymbol;
        DonationsViewModel _donations;
        DonationsViewModel _ownDonations;
        /// <summary>
        /// Stays true unless Init is asked for a preview.
        /// </summary>
        bool _isUserInteractionEnabled = true;
        CharityProfileContext _charityProfileContext;

        public CharityProfileViewModel(IMvxMessenger messenger,
                                       IUserService userService,
                                       INetworkReachabilityService networkReachabilityService,
                                       ICharityService charityService,
                                       IAccountService accountService,
                                       ICurrencyService currencyService,
                                       ILinkService linkService,
                                       IBrowserService browserService,
                                       IUserInteraction userInteraction)
            : base(messenger, userService, networkReachabilityService)
        {
            _charityService = charityService;
            _accountService = accountService;
            _currencyService = currencyService;
            _linkService = linkService;
            _userInteraction = userInteraction;
            BrowserService = browserService;
        }

        /// <summary>
        /// The view prepares it for the charity's donation before the donate button is used.
        /// </summary>
        public IBrowserService BrowserService { get; private set; }

        public int CharityId { get; set; }

        public CharityDetails Charity
        {
            get { return _charity; }
            set
            {
                _charity = value;
                // ImpactStatement and RegistrationDetails are computed from Charity and have no
                // setters, so their notices are raised here; any new property derived from Charity
                // needs its own notice here.
                RaisePropertyChanged(() => Charity);
                RaisePropertyChanged(() => ImpactStatement);
                RaisePropertyChanged(() => RegistrationDetails);
            }
        }

        public string CurrencySymbol
        {
            get { return _currencySymbol; }
            set { _currencySymbol = value; RaisePropertyChanged(() => CurrencySymbol); }
        }

        public string ImpactStatement
        {
            get
            {
                if (Charity == null)
                    return null;
                // With What "feed families" and Why "end hunger" the result is "We feed families
                // to end hunger"; if either part is blank, the charity's Description is used.
                return string.IsNullOrWhiteSpace(Charity.ImpactStatementWhat) || string.IsNullOrWhiteSpace(Charity.ImpactStatementWhy)
                    ? Charity.Description
                    : string.Format("We {0} to {1}", Charity.ImpactStatementWhat, Charity.ImpactStatementWhy);
            }
        }

        public string RegistrationDetails
        {
            get
            {
                // Registration number "1234567" gives "Registered charity number 1234567"; a blank
                // number or no charity gives null.
                return string.IsNullOrWhiteSpace(Charity?.RegistrationNumber) ? null : string.Format("Registered charity number {0}", Charity.RegistrationNumber);
            }
        }

        public DonationsViewModel Donations
        {
            get { return _donations; }
            set { _donations = value; RaisePropertyChanged(() => Donations); }
        }

        public DonationsViewModel OwnDonations
        {
            get { return _ownDonations; }
            set { _ownDonations = value; RaisePropertyChanged(() => OwnDonations); }
        }

        /// <summary>
        /// False for a preview, where the page is only looked at.
        /// </summary>
        public bool IsUserInteractionEnabled
        {
            get { return _isUserInteractionEnabled; }
            private set { _isUserInteractionEnabled = value; RaisePropertyChanged(() => IsUserInteractionEnabled); }
        }

        /// <summary>
        /// Which of the two donation lists the view shows.
        /// </summary>
        public CharityProfileContext CharityProfileContext
        {
            get { return _charityProfileContext; }
            set { _charityProfileContext = value; RaisePropertyChanged(() => CharityProfileContext); }
        }

        public ICommand DonateCommand
        {
            get
            {
                // A new command is built on every read of the property; the analytics event goes
                // out before the link is fetched, so it is sent even if fetching fails.
                return new MvxCommand(async () =>
                {
                    var donateTapped = new AnalyticsEventMessage(this, AnalyticsEvent.Donate_Tapped);
                    donateTapped.EventProperties.Add("source", "charityProfileView");
                    donateTapped.EventProperties.Add("charity_id", CharityId.ToString());
                    Messenger.Publish(donateTapped);

                    // Uses CharityId, so with Init not yet run the link is asked for charity 0.
                    var donationLink = await _linkService.GetDonationLinkForCharity(CharityId);
                    BrowserService.LoadUrl(donationLink);
                });
            }
        }

        public ICommand DisplayDonationConfirmationCommand
        {
            get
            {
                // Only shows a toast; nothing here records the donation.
                return new MvxCommand(() => _userInteraction.Toast("Thank you for your donation.", ToastStyle.Notice, duration: ToastDuration.Normal, position: ToastPosition.Top, positionOffset: 80));
            }
        }

        /// <summary>
        /// The details come first; the two donation lists follow once the charity is known.
        /// </summary>
        public async void Init(int charityId, bool showLoader = true, bool isPreview = false)
        {
            // Set before any await, so commands used during loading already carry the id.
            CharityId = charityId;
            IsUserInteractionEnabled = !isPreview;

            // With showLoader false no indicator is shown, though the hide calls below still run.
            if (showLoader)
                ShowActivityIndicator(Strings.FetchCharityProfile);

            try
            {
                var response = await _charityService.GetCharityDetailsAsync(charityId);
                if (response.Success && response.Data != null)
                {
                    // The symbol is fetched before Charity is set, so the view already has it when
                    // the change notice for Charity arrives.
                    CurrencySymbol = await _currencyService.GetCurrencySymbolAsync(response.Data.CurrencyCode);
                    Charity = response.Data;
                }
                else
                {
                    // A failed or empty response ends Init here without loading donations; the
                    // error uses the response's own title.
                    HideActivityIndicator();
                    Messenger.Publish(new ErrorRaisedMessage(this, response.ErrorTitle, Strings.CharityProfileError));
                    return;
                }
            }
            catch (Exception ex)
            {
                // An exception from either service gets the default title instead, and donations
                // are not loaded.
                HideActivityIndicator();
                LogException(ex);
                Messenger.Publish(new ErrorRaisedMessage(this, Strings.DefaultErrorMessageTitle, Strings.CharityProfileError));
                return;
            }

            // The indicator is hidden before the donations load, so the page shows while the lists
            // are still coming.
            HideActivityIndicator();
            await RefreshDonations();
        }

        public async Task RefreshDonations()
        {
            try
            {
                // The empty-list text names the charity; with Charity null it reads "Be the first
                // to donate to ." because the name formats as empty.
                Donations = CreateDonationsViewModel(await _charityService.GetCharityDonationsAsync(CharityId),
                    string.Format("Be the first to donate to {0}.", Charity?.Name));

                // Own donations are fetched only for a signed-in user, first page only, filtered
                // by CharityId; otherwise OwnDonations keeps whatever it held before.
                if (await UserService.GetCurrentUser() != null)
                    OwnDonations = CreateDonationsViewModel(await _accountService.GetDonationListForUserAsync(1, CharityId),
                        "You haven't donated to this charity yet.");
            }
            catch (Exception ex)
            {
                // Errors are only logged, so Donations may already be replaced when the own list
                // fails.
                LogException(ex);
            }
        }

        private DonationsViewModel CreateDonationsViewModel(ServiceResponse<DonationList> response, string noDonationsText)
        {
            // A failed call or a missing list gives null rather than an empty model, so the view
            // gets no list at all.
            if (!response.Success || response.Data?.Donations == null)
                return null;

            // Three donations over two pages give no empty text, newest first, and
            // MoreDonationsExist true; zero donations set the empty text, and a null Pagination
            // always gives false.
            return new DonationsViewModel
            {
                NoDonationsText = response.Data.Donations.Any() ? null : noDonationsText,
                Donations = response.Data.Donations.OrderByDescending(d => d.DonationDate).Select(d => new FundraisingDonationViewModel(_currencyService, d)).ToList(),
                MoreDonationsExist = response.Data.Pagination != null && response.Data.Pagination.TotalPages > 1,
                Pagination = response.Data.Pagination
            };
        }

        /// <summary>
        /// The link to share is the charity's profile page; texts that carry the link put it in
        /// the content as well.
        /// </summary>
        public SharingDetails GetPageSharingDetails(SharingProvider sharingProvider)
        {
            // Null when Charity is null, as are the name in the title and the image.
            var url = Charity?.ProfilePageUrl;
            var details = new SharingDetails
            {
                Title = string.Format(Strings.SharingCharityPageTitle, Charity?.Name),
                ImageUrl = Charity?.LogoUrl,
                Url = url
            };

            // Facebook, Messenger and Twitter texts take ImpactClause, while Message, Email and
            // Whatsapp take the url; only Email is marked as HTML, and a provider not listed
            // leaves Content null.
            switch (sharingProvider)
            {
                case SharingProvider.Facebook:
                    details.Content = string.Format(Strings.SharingCharityFacebookContent, Charity?.Name, ImpactClause);
                    break;
                case SharingProvider.FacebookMessenger:
                    details.Content = string.Format(Strings.SharingCharityFacebookMessengerContent, Charity?.Name, ImpactClause);
                    break;
                case SharingProvider.Twitter:
                    details.Content = string.Format(Strings.SharingCharityTwitterContent, Charity?.Name, ImpactClause);
                    break;
                case SharingProvider.Message:
                    details.Content = string.Format(Strings.SharingCharityMessageContent, Charity?.Name, url);
                    break;
                case SharingProvider.Email:
                    details.Content = string.Format(Strings.SharingCharityEmailContent, Charity?.Name, url);
                    details.ContentIsHTML = true;
                    break;
                case SharingProvider.Whatsapp:
                    details.Content = string.Format(Strings.SharingCharityWhatsappContent, Charity?.Name, url);
                    break;
            }

            // The event is published on every call, whatever the provider.
            PublishShareEvent(AnalyticsEvent.Share_Tapped, sharingProvider);
            return details;
        }

        public SharingDetails GetDonationSharingDetails(SharingProvider sharingProvider)
        {
            var url = Charity?.ProfilePageUrl;
            var details = new SharingDetails
            {
                Title = string.Format(Strings.SharingCharityPageDonationTitle, Charity?.Name),
                ImageUrl = Charity?.LogoUrl,
                Url = url
            };

            // Unlike the page texts, Message and Email have no donation text here and leave
            // Content null.
            switch (sharingProvider)
            {
                case SharingProvider.Facebook:
                    details.Content = string.Format(Strings.SharingCharityPageDonationFacebookContent, Charity?.Name, ImpactClause);
                    break;
                case SharingProvider.FacebookMessenger:
                    details.Content = string.Format(Strings.SharingCharityPageDonationFacebookMessengerContent, Charity?.Name, ImpactClause);
                    break;
                case SharingProvider.Twitter:
                    details.Content = string.Format(Strings.SharingCharityPageDonationTwitterContent, Charity?.Name, ImpactClause);
                    break;
                case SharingProvider.Whatsapp:
                    details.Content = string.Format(Strings.SharingCharityPageDonationWhatsappContent, Charity?.Name, url);
                    break;
            }

            PublishShareEvent(AnalyticsEvent.Share_Donation_Tapped, sharingProvider);
            return details;
        }

        public ShareType GetShareType()
        {
            // The same value goes into the analytics event as "shareType".
            return ShareType.CharityPage;
        }

        /// <summary>
        /// What the charity does, to follow "who" in the sharing texts, e.g. "help children to
        /// learn".
        /// </summary>
        private string ImpactClause
        {
            get
            {
                // The same rule as ImpactStatement without the "We": "feed families" and "end
                // hunger" give "feed families to end hunger"; a blank part falls back to
                // Description, and no charity gives null.
                return string.IsNullOrWhiteSpace(Charity?.ImpactStatementWhat) || string.IsNullOrWhiteSpace(Charity?.ImpactStatementWhy)
                    ? Charity?.Description
                    : string.Format("{0} to {1}", Charity.ImpactStatementWhat, Charity.ImpactStatementWhy);
            }
        }

        private void PublishShareEvent(AnalyticsEvent analyticsEvent, SharingProvider sharingProvider)
        {
            // Every share event carries the charity id, a fixed source, the share type and the
            // provider name, so both sharing methods report in the same form.
            var message = new AnalyticsEventMessage(this, analyticsEvent);
            message.EventProperties.Add("charity_id", CharityId.ToString());
            message.EventProperties.Add("source", "CharityProfile");
            message.EventProperties.Add("shareType", GetShareType().ToString());
            message.EventProperties.Add("sharingProvider", sharingProvider.ToString());
            Messenger.Publish(message);
        }
    }
}
