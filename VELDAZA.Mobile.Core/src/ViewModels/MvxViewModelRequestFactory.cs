/*
 * Static helpers that build MvvmCross navigation requests, all marked as user actions. The home
 * request carries no bundles. Each page request packs its arguments into a parameter bundle of
 * string pairs, with booleans written as "True" or "False" by interpolation, and puts the tab name
 * under STRAIGHT_TO_PAGE in a separate presentation bundle.
 */
using VELDAZA.Mobile.Core.ThreadsafeCollections;
using VELDAZA.Mobile.Core.ViewModels.Crowdfunding;
using VELDAZA.Mobile.Core.ViewModels.Fundraising;
using VELDAZA.Mobile.Core.ViewModels.Tabs;
using MvvmCross.Core.ViewModels;
using System.Collections.Generic;

namespace VELDAZA.Mobile.Core.ViewModels
{
    public class MvxViewModelRequestFactory
    {
        public static MvxViewModelRequest GetHomeRequest()
        {
            // Home takes no arguments, so both bundles are null.
            var bundle = default(MvxBundle);

            return new MvxViewModelRequest<HomeViewModel>(null, bundle, MvxRequestedBy.UserAction);
        }

        public static MvxViewModelRequest GetCrowdfundingRequest(string pageShortName
            ,bool showDonationsImmediately = false
            ,bool refreshDonations = false
            ,SelectedTab tab = SelectedTab.Feed
            ,LoaderOptions loaderOptions = LoaderOptions.Show
            ,bool isPreview = false)
        {

            // These keys are what the crowdfunding view model receives as navigation parameters.
            // showLoader is "True" only for LoaderOptions.Show; for example, LoaderOptions other
            // than Show gives "False".
            var openPageFromUrlParams = new Dictionary<string, string>
            {
                { "projectShortName", pageShortName },
                { "showDonationsImmediately", $"{showDonationsImmediately}" },
                { "showLoader", $"{loaderOptions == LoaderOptions.Show}" },
                { "isPreview", $"{isPreview}" },
                { "refreshDonations", $"{refreshDonations}" }
            };

            // The tab's enum name, such as Feed for the default, is the only entry in the
            // presentation bundle.
            var bundle = new Dictionary<string, string>
            {
                { "STRAIGHT_TO_PAGE", tab.ToString() }
            };

            var parameters = new MvxBundle(openPageFromUrlParams);

            return new MvxViewModelRequest<CrowdfundingViewModel>(parameters, new MvxBundle(bundle), MvxRequestedBy.UserAction);
        }

        public static MvxViewModelRequest GetFundraisingRequest(string pageShortName
            ,FundraisingPageScrollToSection scrollTo = FundraisingPageScrollToSection.None
            ,SelectedTab tab = SelectedTab.Feed
            ,LoaderOptions loaderOptions = LoaderOptions.Show
            ,bool isPreview = false)
        {
            // Same layout as the crowdfunding request, but the page is keyed as pageShortName and
            // the donation keys are optional rather than always present.
            var bundle = new ThreadSafeDictionary<string, string>
            {
                { "STRAIGHT_TO_PAGE", tab.ToString() }
            };

            var openPageFromUrlParams = new ThreadSafeDictionary<string, string>
            {
                { "pageShortName", pageShortName },
                { "showLoader", $"{loaderOptions == LoaderOptions.Show}" },
                { "isPreview", $"{isPreview}" }
            };


            // scrollTo adds keys only when needed. Donations sets both refreshDonations and
            // showDonationsImmediately to "true", Updates sets showPostAnUpdate, and None adds
            // nothing, so those keys are absent rather than "False".
            if (scrollTo == FundraisingPageScrollToSection.Donations)
            {
                openPageFromUrlParams.Add("refreshDonations", "true");
                openPageFromUrlParams.Add("showDonationsImmediately", "true");
            }

            if (scrollTo == FundraisingPageScrollToSection.Updates)
                openPageFromUrlParams.Add("showPostAnUpdate", "true");

            var parameters = new MvxBundle(openPageFromUrlParams);

            return new MvxViewModelRequest<FundraisingViewModel>(parameters, new MvxBundle(bundle), MvxRequestedBy.UserAction);
        }

        public static MvxViewModelRequest GetCharityRequest(string charityId
            ,SelectedTab tab = SelectedTab.Feed
            ,LoaderOptions loaderOptions = LoaderOptions.Show
            ,bool isPreview = false)
        {
            // A charity is identified by charityId rather than a short name, and no donation keys
            // are sent.
            var openPageFromUrlParams = new Dictionary<string, string>
            {
                { "charityId", charityId },
                { "showLoader", $"{loaderOptions == LoaderOptions.Show}" },
                { "isPreview", $"{isPreview}" }
            };

            var bundle = new Dictionary<string, string>
            {
                { "STRAIGHT_TO_PAGE", tab.ToString() }
            };

            return new MvxViewModelRequest<CharityProfileViewModel>(
                new MvxBundle(openPageFromUrlParams), 
                new MvxBundle(bundle),
                MvxRequestedBy.UserAction);
        }

        public static MvxViewModelRequest GetCampaignRequest(string pageUrl
            ,string campaignImageUrl
            ,SelectedTab tab = SelectedTab.Feed)
        {

            // Null URLs become empty strings, so this bundle never holds a null value.
            var openPageFromUrlParams = new Dictionary<string, string>
            {
                { "pageUrl", pageUrl ?? "" },
                { "campaignImageUrl", campaignImageUrl ?? "" }
            };

            var bundle = new Dictionary<string, string>
            {
                { "STRAIGHT_TO_PAGE", tab.ToString() }
            };

            return new MvxViewModelRequest<CampaignViewModel>(
                new MvxBundle(openPageFromUrlParams),
                new MvxBundle(bundle),
                MvxRequestedBy.UserAction);
        }
    }
}
