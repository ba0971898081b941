/*
 * Account operations for the signed-in user: fetching and updating the account, changing the
 * password, managing the profile image, listing and viewing donations, and connecting Facebook.
 * Remote calls return ServiceResponse wrappers. The FromDB methods instead return stored model
 * objects directly, with no wrapper to check.
 */
using System;
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Models.Domain;
using VELDAZA.Mobile.Core.Models.Responses;

namespace VELDAZA.Mobile.Core.Services
{
	public interface IAccountService
	{
		Task<ServiceResponse<Account>> GetAccountAsync();
		Task<Account> GetAccountFromDBAsync();
		Task<ServiceResponse<Account>> UpdateAccountAsync(Account account);
		Task<ServiceResponse<bool>> RemoveProfileImageAsync();
		Task<ServiceResponse<bool>> ChangePasswordAsync(string oldPassword, string newPassword);
		Task<ServiceResponse> UploadProfileImageAsync(byte[] image);
		Task<ServiceResponse<DonationList>> GetDonationListForUserAsync(int pageNumber = 1, int? charityId = null);
		/// <summary>
		/// Stored donations are looked up by email, whereas the remote list above can be filtered
		/// by charity.
		/// </summary>
		Task<DonationList> GetDonationsFromDBAsync(string email, int pageNumber = 1);
		Task<ServiceResponse<ConnectWithFacebookResponse>> ConnectWithFacebookAsync(Guid userId, string accessToken);
		Task<ServiceResponse<Donation>> GetDonationDetailsAsync(int donationId);
		Task<Donation> GetDonationDetailsFromDBAsync(int donationId);
	}
}
