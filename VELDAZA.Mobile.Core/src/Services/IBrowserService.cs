/*
 * Opens URLs and builds query strings. Three void methods add to a UriBuilder passed in, while
 * WithParameter returns a new URL string.
 */
using VELDAZA.Mobile.Core.Models;
using System;

namespace VELDAZA.Mobile.Core.Services
{
    public interface IBrowserService
    {
        void LoadUrl(string url);
		void AddGATrackingInfoToQueryString(UriBuilder uriBuilder, string trackingId);
		void AddExitUrlToQueryString(UriBuilder uriBuilder, DonationDestination destination);
		void AddDonationReferenceToQueryString(UriBuilder builder);
		string WithParameter(string url, string paramName, string paramValue);
    }
}
