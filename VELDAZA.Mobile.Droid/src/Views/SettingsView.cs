/*
 * Opens the configured help-desk URL in the browser each time the view model reports that help was
 * asked for. Everything else on the screen comes from the layout's bindings.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using MvvmCross.Platform;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.ViewModels;

namespace VELDAZA.Mobile.Droid.Views
{
    /// <summary>
    /// The settings: profile, details, notifications, help, rating, invites, terms, privacy and
    /// logging out. The help centre opens in the browser.
    /// </summary>
    [Activity(Label = "BraneNo", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SettingsView : BaseView
    {
        public SettingsView()
        {
            ResourceId = Resource.Layout.settings_page;
        }

        SettingsViewModel SettingsViewModel
        {
            get { return ViewModel as SettingsViewModel; }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SettingsViewModel.ShowHelpCenterFinished += ShowHelpCenter;
        }

        void ShowHelpCenter(object sender, EventArgs e)
        {
            // The URL is resolved from the container on each event rather than held. It goes
            // unchanged, with no query added, into an ACTION_VIEW intent for whichever app handles
            // it.
            var helpCenterUrl = Mvx.Resolve<IEnvironmentConfigurationSettings>().ZendeskUrl;
            StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(helpCenterUrl)));
        }

        protected override void OnDestroy()
        {
            SettingsViewModel.ShowHelpCenterFinished -= ShowHelpCenter;
            base.OnDestroy();
        }
    }
}
