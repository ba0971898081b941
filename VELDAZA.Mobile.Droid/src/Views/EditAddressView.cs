/*
 * Lets the user type an address, pick one of the suggested addresses, or pick a country from two
 * lists that open over the form. Each list writes the picked item to the view model and then hides
 * itself. The country list opens from a tap on the country field. The suggestion list opens when
 * the view model raises its suggestions event. A validation failure becomes one alert that names
 * each invalid field.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Core.ViewModels;
using VELDAZA.Mobile.Core.ViewModels;

namespace VELDAZA.Mobile.Droid.Views
{
    /// <summary>
    /// The account's address: typed in, or picked from the addresses found for a postcode. The
    /// country is picked from the list that opens when it is tapped.
    /// </summary>
    [Activity(Label = "BraneNo", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class EditAddressView : BaseView
    {
        MvxListView _suggestions;
        MvxListView _countries;

        public EditAddressView()
        {
            ResourceId = Resource.Layout.edit_address_page;
        }

        EditAddressViewModel EditAddressViewModel
        {
            get { return ViewModel as EditAddressViewModel; }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            _suggestions = FindViewById<MvxListView>(Resource.Id.edit_address_suggestions);
            // A tapped suggestion goes to the view model, and the list stays hidden until the next
            // suggestions event shows it again.
            _suggestions.ItemClick = new MvxCommand<string>(address =>
            {
                EditAddressViewModel.SelectedAddressSuggestion = address;
                _suggestions.Visibility = ViewStates.Gone;
            });

            _countries = FindViewById<MvxListView>(Resource.Id.edit_address_countries);
            _countries.ItemClick = new MvxCommand<string>(country =>
            {
                EditAddressViewModel.SelectedCountry = country;
                _countries.Visibility = ViewStates.Gone;
            });
            FindViewById<TextView>(Resource.Id.edit_address_country).Click += (sender, e) => _countries.Visibility = ViewStates.Visible;

            EditAddressViewModel.DisplayAddressSuggestions += DisplayAddressSuggestions;
            EditAddressViewModel.ValidationFailed += ValidationFailed;
        }

        void DisplayAddressSuggestions(object sender, DisplayAddressSuggestionsEventArgs e)
        {
            // The visibility change goes through RunOnUiThread, so the event can be raised from
            // any thread.
            RunOnUiThread(() => _suggestions.Visibility = ViewStates.Visible);
        }

        void ValidationFailed(object sender, EditAddressViewModel.AddressValidationEventArgs e)
        {
            // Invalid fields are gathered in the order address line, town, postcode. If the
            // address line and postcode both fail, the alert reads "Please check: " followed by
            // those two names joined by a comma.
            var missing = new List<string>();
            if (!e.Address1Valid) missing.Add(EditAddressViewModel.Address1ItemName);
            if (!e.TownValid) missing.Add(EditAddressViewModel.TownItemName);
            if (!e.PostCodeValid) missing.Add(EditAddressViewModel.PostCodeItemName);
            UIInteraction.Alert("Please check: " + string.Join(", ", missing), (Action)null);
        }

        protected override void OnDestroy()
        {
            EditAddressViewModel.DisplayAddressSuggestions -= DisplayAddressSuggestions;
            EditAddressViewModel.ValidationFailed -= ValidationFailed;
            base.OnDestroy();
        }
    }
}
