/*
 * Contract for editing an address on an Account: field labels, the country list and selection,
 * postcode search with suggestions, and save and dismiss commands. It also has events for showing
 * suggestions and for failed validation.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using VELDAZA.Mobile.Core.Models;

namespace VELDAZA.Mobile.Core.ViewModels
{
  public interface IEditAddressViewModel
  {
    string Title { get; }
    string AddressSectionName { get; }
    string Address1ItemName { get; }
    string Address2ItemName { get; }
    string TownItemName { get; }
    string CountyItemName { get; }
    string PostCodeItemName { get; }
    string CountryItemName { get; }
    string PostCodeLookupSectionName { get; }
    Account Account { get; set; }

    event EventHandler<DisplayAddressSuggestionsEventArgs> DisplayAddressSuggestions;
    /// <summary>
    /// Its argument type is nested in the concrete EditAddressViewModel class, so this interface
    /// depends on that class.
    /// </summary>
    event EventHandler<EditAddressViewModel.AddressValidationEventArgs> ValidationFailed;

    List<string> AddressSuggestions { get; }
    string SelectedAddressSuggestion { get; set; }
    string SearchablePostCode { get; set; }
    List<string> Countries { get; set; }
    string SelectedCountry { get; set; }
    ICommand DismissChangeAddressCommand { get; }
    ICommand SaveChangesCommand { get; }
    ICommand GetSuggestedAddressesCommand { get; }
    bool IsNetworkAvailable { get; }

    void Init();
  }
}
