/*
 * Builds donation links for a fundraising page, a charity or a crowdfunding page on the configured
 * link service root, letting the browser service add an exit URL for the destination kind and a
 * donation reference to the query string.
 */
using System;
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Models;

namespace VELDAZA.Mobile.Core.Services
{
    public class LinkService : ILinkService
    {
        /// <summary>
        /// One builder is shared by every call: each call replaces its Path, which drops any path
        /// the root URL had, while the query is not reset here, so its content depends on what the
        /// browser service does with it.
        /// </summary>
        private readonly UriBuilder _donationLinkBuilder;
        private readonly IBrowserService _browserService;

        public LinkService(IEnvironmentConfigurationSettings config, IBrowserService browserService)
        {
            _browserService = browserService;
            _donationLinkBuilder = new UriBuilder(config.LinkServiceRootUrl);
        }

        /// <summary>
        /// Runs synchronously, as nothing is awaited, and returns a completed task; page id 123
        /// gives the link path /v1/fundraisingpage/donate/pageid/123.
        /// </summary>
        public async Task<string> GetDonationLinkForFundraisingPage(long pageId)
        {
            var url = string.Format("v1/fundraisingpage/donate/pageid/{0}", pageId);
            _donationLinkBuilder.Path = url;
            _browserService.AddExitUrlToQueryString(_donationLinkBuilder, DonationDestination.Fundraiser);
            _browserService.AddDonationReferenceToQueryString(_donationLinkBuilder);
            return _donationLinkBuilder.ToString();
        }

        public async Task<string> GetDonationLinkForCharity(int charityId)
        {
            var url = string.Format("v1/charity/donate/charityId/{0}", charityId);
            _donationLinkBuilder.Path = url;
            _browserService.AddExitUrlToQueryString(_donationLinkBuilder, DonationDestination.Charity);
            _browserService.AddDonationReferenceToQueryString(_donationLinkBuilder);
            return _donationLinkBuilder.ToString();
        }

        public async Task<string> GetDonationLinkForCrowdfundingPage(string pageId)
        {
            var url = string.Format("v1/crowdfundingpage/donate/pageid/{0}", pageId);
            _donationLinkBuilder.Path = url;
            _browserService.AddExitUrlToQueryString(_donationLinkBuilder, DonationDestination.Crowdfunding);
            _browserService.AddDonationReferenceToQueryString(_donationLinkBuilder);
            return _donationLinkBuilder.ToString();
        }
    }
}
