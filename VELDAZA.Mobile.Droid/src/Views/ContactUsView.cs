/*
 * Opens the help desk's site in the browser, carrying the user's e-mail, each time the view model
 * reports a finished request. The handler is attached in OnCreate and detached in OnDestroy, so
 * the event stops calling into a destroyed activity.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using MvvmCross.Platform;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.ViewModels;

namespace VELDAZA.Mobile.Droid.Views
{
    /// <summary>
    /// Contact form: once the e-mail is valid, the request goes to the help desk's website in the
    /// browser.
    /// </summary>
    [Activity(Label = "BraneNo", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class ContactUsView : BaseView
    {
        public ContactUsView()
        {
            ResourceId = Resource.Layout.contact_us_page;
        }

        ContactUsViewModel ContactUsViewModel
        {
            get { return ViewModel as ContactUsViewModel; }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            ContactUsViewModel.SendRequestFinished += SendRequest;
        }

        void SendRequest(object sender, string email)
        {
            var requestUrl = new UriBuilder(Mvx.Resolve<IEnvironmentConfigurationSettings>().ZendeskUrl) { Query = "email=" + Uri.EscapeDataString(email) };
            StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(requestUrl.Uri.AbsoluteUri)));
        }

        protected override void OnDestroy()
        {
            ContactUsViewModel.SendRequestFinished -= SendRequest;
            base.OnDestroy();
        }
    }
}
