/*
 * Fetches a charity campaign's details from the API client and wraps the result as a service
 * response, publishing messages that show and then hide the network activity indicator around the
 * call.
 */
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Messages.Api;
using VELDAZA.Mobile.Core.Models.Campaign;
using VELDAZA.Mobile.Core.Models.Responses;
using MvvmCross.Plugins.Messenger;

#pragma warning disable 1591
// ReSharper disable PossibleInvalidOperationException

namespace VELDAZA.Mobile.Core.Services.Campaign
{
    public class CampaignService : ICampaignService
    {
        private readonly IJGApiClient _apiClient;
        private readonly IMvxMessenger _messenger;

        public CampaignService(IJGApiClient apiClient, IMvxMessenger messenger)
        {
            _apiClient = apiClient;
            _messenger = messenger;
        }

        /// <summary>
        /// The hide message is published after the await resumes, which with ConfigureAwait(false)
        /// may be on a thread-pool thread. A failed API response becomes an error response labelled
        /// "Get Campaign Details" with the API's error text; a success wraps response.Data.
        /// </summary>
        public async Task<ServiceResponse<CampaignDetails>> GetCampaignDetails(string charityName, string campaignName)
        {
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            var response = await _apiClient.GetCampaignDetails(charityName, campaignName).ConfigureAwait(false);
            _messenger.Publish(new HideNetworkActivityIndicatorMessage(this));

            if (!response.Success)
                return new ServiceResponse<CampaignDetails>("Get Campaign Details", response.ErrorText);

            return new ServiceResponse<CampaignDetails>(response.Data);
        }
    }
}
