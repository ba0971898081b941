/*
 * Fetches a charity's profile, social networks and donations through the API client, publishing a
 * show message before each call and a hide message after it so a network-activity indicator can
 * follow the request. Failed responses become error ServiceResponses titled "Charity profile".
 * Successful ones carry the API data, and for the profile the donation amounts are filtered and
 * sorted and the logo URL is prefixed from environment settings.
 */
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Messages.Api;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Models.Responses;
using MvvmCross.Plugins.Messenger;
using System.Linq;
namespace VELDAZA.Mobile.Core.Services
{
	public class CharityService:ICharityService
	{
		private readonly IMvxMessenger _messenger;
		private readonly IEnvironmentConfigurationSettings _settings;
        private readonly IJGApiClient _jgApiClient;
        public CharityService (
			IMvxMessenger messenger,
            IJGApiClient jgApiClient, IEnvironmentConfigurationSettings settings)
		{
			_messenger = messenger;
			_settings = settings;
            _jgApiClient = jgApiClient;
		}

		public async Task<ServiceResponse<CharityDetails>> GetCharityDetailsAsync (int id)
		{
			// The hide message is published as soon as the awaited call returns and before the
			// success check, so error and success responses both clear the indicator.
			_messenger.Publish (new ShowNetworkActivityIndicatorMessage (this));

            // ConfigureAwait(false) lets the continuation run off the captured context, so the
            // publish and data shaping below may run on a thread-pool thread.
            var response = await _jgApiClient.GetCharityDetailsAsync(id).ConfigureAwait(continueOnCapturedContext:false);
			_messenger.Publish (new HideNetworkActivityIndicatorMessage (this));

			if ( !response.Success )
				return new ServiceResponse<CharityDetails>("Charity profile", response.ErrorText);
			if (response.Data != null ) {
				// Keeps only one-off prompts, largest first: amounts 5, 20 and 10 become 20, 10
				// and 5. A null or empty list is left as it is.
				if (response.Data.DonationDisplayAmounts != null
				    && response.Data.DonationDisplayAmounts.Count > 0)
					response.Data.DonationDisplayAmounts = response.Data.DonationDisplayAmounts.Where (amount => amount.Prompt == DonationPromptTypes.OneOff).OrderByDescending (a=>a.Amount).ToList ();

				// The API's logo value is used as a suffix. In C#, a null LogoUrl concatenates as
				// empty, which leaves just the settings prefix.
				response.Data.LogoUrl = _settings.BraneNoCharityLogoImageUrlPrefix + response.Data.LogoUrl;
			}

            // Also reached when Data is null, so this wraps whatever Data holds, including null.
            return new ServiceResponse <CharityDetails>(response.Data);
		}

        public async Task<ServiceResponse<SocialNetworkList>> GetCharitySocialNetworksAsync(int id)
		{
            _messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
            var response = await _jgApiClient.GetCharitySocialNetworksAsync(id).ConfigureAwait(continueOnCapturedContext: false);
			_messenger.Publish (new HideNetworkActivityIndicatorMessage (this));

            if (!response.Success)
                return new ServiceResponse<SocialNetworkList>("Charity profile", response.ErrorText);

            return new ServiceResponse<SocialNetworkList>(response.Data);
		}


        public async Task<ServiceResponse<DonationList>> GetCharityDonationsAsync (int id)
		{
			_messenger.Publish (new ShowNetworkActivityIndicatorMessage(this));

            var response = await _jgApiClient.GetCharityDonationsAsync(id).ConfigureAwait(continueOnCapturedContext:false);
			_messenger.Publish (new HideNetworkActivityIndicatorMessage (this));

            if (!response.Success)
                return new ServiceResponse<DonationList>("Charity profile", response.ErrorText);
            return new ServiceResponse<DonationList>(response.Data);
		}
	}
}
