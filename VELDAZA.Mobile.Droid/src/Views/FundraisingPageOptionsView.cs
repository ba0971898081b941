/*
 * Wires the page-options buttons and switches to the view model's commands. The fixed-period
 * buttons pass a week, month or year. The date button opens a picker that starts at the current
 * expiry, and the offline-amount button parses the typed text first. Each notification switch
 * saves the whole preferences object.
 */
using System.Globalization;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using VELDAZA.Mobile.Core.ViewModels;
using VELDAZA.Mobile.Core.ViewModels.Fundraising;

namespace VELDAZA.Mobile.Droid.Views
{
    /// <summary>
    /// The owner's options for a fundraising page: expiry, closing, the amount raised offline, the
    /// thank-you message, e-mail notification preferences and deleting the page.
    /// </summary>
    [Activity(Label = "BraneNo", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class FundraisingPageOptionsView : BaseView
    {
        public FundraisingPageOptionsView()
        {
            ResourceId = Resource.Layout.fundraising_page_options_page;
        }

        FundraisingPageOptionsViewModel OptionsViewModel
        {
            get { return ViewModel as FundraisingPageOptionsViewModel; }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            FindViewById<Button>(Resource.Id.options_extend_week).Click += (sender, e) => OptionsViewModel.ExtendPageByPeriod.Execute(ExtensionPeriod.Week);
            FindViewById<Button>(Resource.Id.options_extend_month).Click += (sender, e) => OptionsViewModel.ExtendPageByPeriod.Execute(ExtensionPeriod.Month);
            FindViewById<Button>(Resource.Id.options_extend_year).Click += (sender, e) => OptionsViewModel.ExtendPageByPeriod.Execute(ExtensionPeriod.Year);
            FindViewById<Button>(Resource.Id.options_extend_date).Click += (sender, e) =>
            {
                var expiry = OptionsViewModel.FundraisingPage.ExpiryDate;
                // DatePickerDialog counts months from 0, so the expiry's month is lowered by one:
                // an expiry of 15 March opens the picker at month index 2, day 15. The picked date
                // then goes to the by-date command.
                new DatePickerDialog(this, (s, d) => OptionsViewModel.ExtendPageByDate.Execute(d.Date), expiry.Year, expiry.Month - 1, expiry.Day).Show();
            };

            var offlineAmount = FindViewById<EditText>(Resource.Id.options_offline_amount);
            FindViewById<Button>(Resource.Id.options_update_offline_amount).Click += (sender, e) =>
            {
                decimal amount;
                // Parsing uses the device's culture with NumberStyles.Number, so where a comma
                // groups thousands, "1,234.50" parses as 1234.50. Empty or unparseable text runs
                // nothing and shows no message.
                if (decimal.TryParse(offlineAmount.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out amount))
                    OptionsViewModel.UpdateOfflineAmount.Execute(amount);
            };

            // The switches write the preferences through their bindings; a tap then saves them.
            foreach (var id in new[] { Resource.Id.options_donation_alerts, Resource.Id.options_fundraising_tips, Resource.Id.options_regular_updates })
                FindViewById<Switch>(id).Click += (sender, e) => OptionsViewModel.UpdateNotificationPreferences.Execute(OptionsViewModel.NotificationPreferences);
        }
    }
}
