/*
 * Fetches a charity's details, social networks and donations by its integer id, each wrapped in a
 * ServiceResponse; no FromDB variant is declared.
 */
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Models.Responses;

namespace VELDAZA.Mobile.Core.Services
{
    public interface ICharityService
	{
        Task<ServiceResponse<CharityDetails>> GetCharityDetailsAsync(
            int id);

        Task<ServiceResponse<SocialNetworkList>> GetCharitySocialNetworksAsync(
            int id);

        Task<ServiceResponse<DonationList>> GetCharityDonationsAsync(int id);
	}
}
