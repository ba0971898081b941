/*
 * Opens URLs in the device's browser or, after a Setup call, in an in-app donation view started
 * for a result. It also edits donation URL query strings. A Setup call stores the page's key and
 * request code, and LoadUrl then reads Context and that code to pick which path to take. The query
 * helpers all go through Add, which replaces a parameter rather than repeating it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.ViewModels;

namespace VELDAZA.Mobile.Droid.Services
{
    /// <summary>
    /// Opens web pages in the device's browser. A view showing a page that takes donations gives
    /// it its Activity and the page (SetupFor...Donation), so the donation page opens in the app's
    /// WebDonationView for a result that comes back to that activity with the IntentRequestCode of
    /// its kind.
    /// </summary>
    public class BrowserService : IBrowserService
    {
        private readonly IEnvironmentConfigurationSettings _config;
        /// <summary>
        /// Unknown until a Setup call; LoadUrl does not reset it, so the last setup applies to
        /// later loads.
        /// </summary>
        private IntentRequestCode _requestCode = IntentRequestCode.Unknown;

        public BrowserService(IEnvironmentConfigurationSettings config)
        {
            _config = config;
        }

        public Context Context { get; set; }

        public string PageShortName { get; private set; }

        public int CharityId { get; private set; }

        public string CrowdfundingPageName { get; private set; }

        public void SetupForFundraisingDonation(string pageShortName)
        {
            PageShortName = pageShortName;
            _requestCode = IntentRequestCode.RequestBrowserForFundraisingDonation;
        }

        public void SetupForCharityDonation(int charityId)
        {
            CharityId = charityId;
            _requestCode = IntentRequestCode.RequestBrowserForCharityDonation;
        }

        public void SetupForCrowdfundingDonation(string crowdfundingPageName)
        {
            CrowdfundingPageName = crowdfundingPageName;
            _requestCode = IntentRequestCode.RequestBrowserForCrowdfundingDonation;
        }

        public void LoadUrl(string url)
        {
            var activity = Context as Activity;
            // The in-app view needs both an Activity to return the result to and a request code
            // from a setup.
            if (activity != null && _requestCode != IntentRequestCode.Unknown)
            {
                // The view gets the page to show, and the app-scheme URL is passed as its
                // dismissal URL.
                var parameters = new Dictionary<string, string> { { "donationUrl", url }, { "dismissalUrl", _config.JGUrlScheme + "://" } };
                var request = new MvxViewModelRequest<WebDonationViewModel>(new MvxBundle(parameters), null, MvxRequestedBy.UserAction);
                // The result comes back to the activity with this request code, which tells it
                // which kind of donation ran.
                activity.StartActivityForResult(Mvx.Resolve<IMvxAndroidViewModelRequestTranslator>().GetIntentFor(request), (int)_requestCode);
                return;
            }
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
            // NewTask is needed when the fallback is the application context rather than an
            // activity.
            intent.AddFlags(ActivityFlags.NewTask);
            (Context ?? Application.Context).StartActivity(intent);
        }

        public void AddGATrackingInfoToQueryString(UriBuilder uriBuilder, string trackingId)
        {
            uriBuilder.Query = Add(uriBuilder.Query, "utm_id", trackingId);
        }

        public void AddExitUrlToQueryString(UriBuilder uriBuilder, DonationDestination destination)
        {
            // The destination's enum name, in lower case, becomes the host after the app scheme.
            uriBuilder.Query = Add(uriBuilder.Query, "exitUrl", string.Format("{0}://{1}", _config.JGUrlScheme, destination.ToString().ToLowerInvariant()));
        }

        public void AddDonationReferenceToQueryString(UriBuilder builder)
        {
            // Each call adds a fresh 32-hex-digit GUID without hyphens.
            builder.Query = Add(builder.Query, "reference", Guid.NewGuid().ToString("N"));
        }

        public string WithParameter(string url, string paramName, string paramValue)
        {
            // A null URL gives null instead of a builder error.
            if (url == null)
                return null;
            var builder = new UriBuilder(url);
            builder.Query = Add(builder.Query, paramName, paramValue);
            return builder.Uri.ToString();
        }

        /// <summary>
        /// Sets the parameter, replacing any value it had, so a builder used again gets no
        /// repeats.
        /// </summary>
        private static string Add(string query, string name, string value)
        {
            var key = Uri.EscapeDataString(name);
            // A leading ? from the builder is trimmed, and other pairs are kept as written. With
            // a=1&utm_id=old and utm_id set to new, the result is a=1&utm_id=new.
            var others = (query ?? string.Empty).TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries).Where(p => p.Split('=')[0] != key);
            // The new pair goes last, and a null value is sent as empty.
            return string.Join("&", others.Concat(new[] { key + "=" + Uri.EscapeDataString(value ?? string.Empty) }));
        }
    }
}
