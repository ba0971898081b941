/*
 * Loads the account's address and lets the user edit it by hand or fill it from a postcode lookup.
 * It then checks the address field by field and saves it through the account service. Init fills
 * Account from the local store first and then from the server. GetSuggestedAddressesCommand fills
 * AddressSuggestions and raises DisplayAddressSuggestions, and the view's pick comes back through
 * SelectedAddressSuggestion, which rebuilds Account.Address. SaveChangesCommand reports bad fields
 * through ValidationFailed; otherwise it updates the account, announces the change over the
 * messenger and closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Messages.UI;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Core.ViewModels
{
    /// <summary>
    /// Raised when the postcode lookup has suggestions in AddressSuggestions to show.
    /// </summary>
    public class DisplayAddressSuggestionsEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Edits the account's postal address. A UK postcode can be looked up to pick the address from
    /// suggestions; the address is checked before it is saved.
    /// </summary>
    public class EditAddressViewModel : BaseViewModel, IEditAddressViewModel
    {
        /// <summary>
        /// Compared by exact string equality with Address.Country, both to pick the postcode rule
        /// on save and as the default country for new addresses.
        /// </summary>
        const string UnitedKingdom = "United Kingdom";

        /// <summary>
        /// Per-field result of address validation, so the view can flag only the fields in error.
        /// </summary>
        public class AddressValidationEventArgs : EventArgs
        {
            public bool Address1Valid { get; private set; }
            public bool TownValid { get; private set; }
            public bool PostCodeValid { get; private set; }

            public AddressValidationEventArgs(bool address1Valid, bool townValid, bool postCodeValid)
            {
                Address1Valid = address1Valid;
                TownValid = townValid;
                PostCodeValid = postCodeValid;
            }
        }

        readonly IAccountService _accountService;
        readonly IGetAddressApiClient _getAddressApiClient;
        readonly ICountryService _countryService;
        readonly IUserInteraction _userInteraction;

        Account _account;
        List<string> _addressSuggestions;
        string _selectedAddressSuggestion;
        string _searchablePostCode;
        List<string> _countries;

        public event EventHandler<DisplayAddressSuggestionsEventArgs> DisplayAddressSuggestions;
        public event EventHandler<AddressValidationEventArgs> ValidationFailed;

        public EditAddressViewModel(IMvxMessenger messenger,
                                    IUserService userService,
                                    INetworkReachabilityService networkReachabilityService,
                                    IAccountService accountService,
                                    IGetAddressApiClient getAddressApiClient,
                                    ICountryService countryService,
                                    IUserInteraction userInteraction)
            : base(messenger, userService, networkReachabilityService)
        {
            _accountService = accountService;
            _getAddressApiClient = getAddressApiClient;
            _countryService = countryService;
            _userInteraction = userInteraction;
            // A placeholder account with a UK address gives bindings a non-null Account and
            // Address before Init's async loads finish.
            Account = new Account { Address = new Address { Country = UnitedKingdom } };
        }

        public string Title { get { return Strings.EditProfile_EditAddress; } }
        public string AddressSectionName { get { return Strings.Edit_Profile_Address; } }
        public string Address1ItemName { get { return Strings.Edit_Profile_Address1; } }
        public string Address2ItemName { get { return Strings.Edit_Profile_Address2; } }
        public string TownItemName { get { return Strings.Edit_Profile_Town; } }
        public string CountyItemName { get { return Strings.Edit_Profile_County; } }
        public string PostCodeItemName { get { return Strings.Edit_Profile_PostCode; } }
        public string CountryItemName { get { return Strings.Edit_Profile_Country; } }
        public string PostCodeLookupSectionName { get { return Strings.PostCode_Lookup_SectionName; } }

        public Account Account
        {
            get { return _account; }
            set { _account = value; RaisePropertyChanged(() => Account); }
        }

        public List<string> AddressSuggestions
        {
            get { return _addressSuggestions; }
            private set { _addressSuggestions = value; RaisePropertyChanged(() => AddressSuggestions); }
        }

        /// <summary>
        /// Suggestions come as comma-separated fields: four address lines, locality, town and
        /// county. The first line stays line 1, the other non-empty lines and the locality become
        /// line 2.
        /// </summary>
        public string SelectedAddressSuggestion
        {
            get { return _selectedAddressSuggestion; }
            set
            {
                _selectedAddressSuggestion = value;
                RaisePropertyChanged(() => SelectedAddressSuggestion);
                // A cleared selection only raises the change and keeps the address already shown.
                if (string.IsNullOrEmpty(value))
                    return;

                // Example: "1 Mill Lane, Flat 2, , , Eastfield, Northtown, Westshire" splits into
                // 7 trimmed parts. Take(7 - 3 = 4) keeps parts 1 to 4 and the empty ones are
                // dropped, so Line2 is "Flat 2, Eastfield", the town is "Northtown" and the county
                // is "Westshire". With only two parts, Line2 is empty, the town is null and the
                // second part becomes the county.
                var parts = value.Split(',').Select(p => p.Trim()).ToArray();
                Account.Address = new Address
                {
                    Line1 = parts[0],
                    Line2 = string.Join(", ", parts.Skip(1).Take(Math.Max(0, parts.Length - 3)).Where(p => p.Length > 0)),
                    TownOrCity = parts.Length > 2 ? parts[parts.Length - 2] : null,
                    CountyOrState = parts.Length > 1 ? parts[parts.Length - 1] : null,
                    PostcodeOrZipcode = SearchablePostCode?.Trim().ToUpperInvariant(),
                    Country = UnitedKingdom
                };
                // Account itself is not replaced, so both properties are raised by hand for
                // bindings to read the new Address again; SelectedCountry reads through
                // Account.Address.
                RaisePropertyChanged(() => Account);
                RaisePropertyChanged(() => SelectedCountry);
            }
        }

        public string SearchablePostCode
        {
            get { return _searchablePostCode; }
            set { _searchablePostCode = value; RaisePropertyChanged(() => SearchablePostCode); }
        }

        public List<string> Countries
        {
            get { return _countries; }
            set { _countries = value; RaisePropertyChanged(() => Countries); }
        }

        public string SelectedCountry
        {
            get { return Account.Address?.Country; }
            set
            {
                // Creates an Address when none exists, so a country picked first still has
                // somewhere to go.
                if (Account.Address == null)
                    Account.Address = new Address();
                Account.Address.Country = value;
                RaisePropertyChanged(() => SelectedCountry);
            }
        }

        public ICommand DismissChangeAddressCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    Messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.Edit_Address_Dismissed));
                    Close(this);
                });
            }
        }

        public ICommand GetSuggestedAddressesCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    // The lookup takes UK postcodes only, written in capitals.
                    var postCode = SearchablePostCode?.Trim().ToUpperInvariant();
                    // The check runs on the trimmed, upper-cased text, so lower-case or padded
                    // input still passes. A failure shows an error and sends no request.
                    if (string.IsNullOrEmpty(postCode) || !Regexes.UKPostCode.IsMatch(postCode))
                    {
                        Messenger.Publish(new ErrorRaisedMessage(this, Strings.PostCode_Lookup_SectionName, "Please enter a valid UK postcode."));
                        return;
                    }

                    if (!IsNetworkAvailable)
                    {
                        Messenger.Publish(new NoNetworkErrorMessage(this));
                        return;
                    }

                    Messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.PostCode_LookedUp));
                    try
                    {
                        // Spaces are stripped before the call, so "AB1 2CD" goes out as "AB12CD".
                        var response = await _getAddressApiClient.GetSuggestedAddresses(postCode.Replace(" ", string.Empty));
                        // A failed response, a null list and an empty list all get the same
                        // not-found message; only a non-empty list is shown.
                        if (response.Success && response.Data != null && response.Data.Count > 0)
                        {
                            AddressSuggestions = response.Data;
                            DisplayAddressSuggestions?.Invoke(this, new DisplayAddressSuggestionsEventArgs());
                        }
                        else
                            Messenger.Publish(new ErrorRaisedMessage(this, Strings.PostCode_Lookup_SectionName, "We couldn't find any addresses for this postcode."));
                    }
                    catch (Exception e)
                    {
                        // Exceptions from the client are logged and turned into the standard error
                        // message instead of escaping the async lambda.
                        LogException(e);
                        PublishStandardErrorMessage();
                    }
                });
            }
        }

        /// <summary>
        /// Line 1 and town are required; a UK address needs a valid UK postcode, other countries
        /// any postcode.
        /// </summary>
        public ICommand SaveChangesCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    // A null Address is checked as if all its fields were missing, rather than
                    // throwing.
                    var address = Account.Address ?? new Address();
                    var address1Valid = !string.IsNullOrWhiteSpace(address.Line1);
                    var townValid = !string.IsNullOrWhiteSpace(address.TownOrCity);
                    var postCode = address.PostcodeOrZipcode?.Trim().ToUpperInvariant();
                    // Example: country "United Kingdom" with postcode " ab1 2cd " is checked as
                    // "AB1 2CD" against the UK pattern. Any other country, including a null one,
                    // only needs a non-blank postcode.
                    var postCodeValid = address.Country == UnitedKingdom
                        ? postCode != null && Regexes.UKPostCode.IsMatch(postCode)
                        : !string.IsNullOrWhiteSpace(postCode);
                    // Validation runs before the network check, so field errors show even when
                    // offline.
                    if (!address1Valid || !townValid || !postCodeValid)
                    {
                        ValidationFailed?.Invoke(this, new AddressValidationEventArgs(address1Valid, townValid, postCodeValid));
                        return;
                    }

                    if (!IsNetworkAvailable)
                    {
                        Messenger.Publish(new NoNetworkErrorMessage(this));
                        return;
                    }

                    // The normalised postcode is written back, and the address is attached to
                    // Account because a null Address was replaced by a fresh one above.
                    address.PostcodeOrZipcode = postCode;
                    Account.Address = address;
                    var cancellationTokenSource = new CancellationTokenSource();
                    // The indicator gets this token, and the token is cancelled once the update
                    // call returns or throws.
                    _userInteraction.ActivityIndicator(cancellationTokenSource.Token, Strings.Saving_Changes);
                    try
                    {
                        var response = await _accountService.UpdateAccountAsync(Account);
                        cancellationTokenSource.Cancel();
                        if (response.Success)
                        {
                            // The server's copy replaces the edited one before
                            // ProfileUpdatedMessage goes out, and then the view model closes.
                            Account = response.Data;
                            Messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.Address_Saved));
                            Messenger.Publish(new ProfileUpdatedMessage(this));
                            Close(this);
                        }
                        else
                            Messenger.Publish(new ErrorRaisedMessage(this, response.ErrorTitle, response.ErrorText ?? Strings.DefaultErrorMessageText));
                    }
                    catch (Exception e)
                    {
                        cancellationTokenSource.Cancel();
                        LogException(e);
                        PublishStandardErrorMessage();
                    }
                });
            }
        }

        /// <summary>
        /// The stored account shows first, then the server copy; an account with no address starts
        /// a UK one.
        /// </summary>
        public async void Init()
        {
            // The method is async void, so this catch is the only place its exceptions are
            // handled. A failure leaves whatever Account had been set up to that point.
            try
            {
                // The stored copy shows at once. The server copy replaces it only on success, so
                // when offline the stored copy stays.
                var account = await _accountService.GetAccountFromDBAsync();
                if (account != null)
                    Account = account;
                var response = await _accountService.GetAccountAsync();
                if (response.Success)
                    Account = response.Data;
                // A blank country also resets the address, which drops every other field of it.
                if (Account.Address == null || string.IsNullOrWhiteSpace(Account.Address.Country))
                    Account.Address = new Address { Country = UnitedKingdom };
                // Seeds the lookup box with the saved postcode. SelectedCountry is raised by hand
                // because it reads through Account.Address.
                SearchablePostCode = Account.Address.PostcodeOrZipcode;
                RaisePropertyChanged(() => SelectedCountry);

                // The current reachability is passed to the country service, and a null result
                // leaves Countries null.
                var countries = await _countryService.GetSupportedCountriesAsync(IsNetworkAvailable);
                Countries = countries?.Select(c => c.Name).ToList();
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }
    }
}
