/*
 * Sign-in by password or Facebook, registration, password reset, email availability checks and
 * logout, each returning a ServiceResponse.
 */
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Models.Domain;
using VELDAZA.Mobile.Core.Models.Responses;

namespace VELDAZA.Mobile.Core.Services
{
    public interface IAuthenticationService
	{
        Task<ServiceResponse<Authentication>> AuthenticateAsync(string email, string password);
        Task<ServiceResponse<LoginWithFacebookResponse>> LoginWithFacebookAsync(string email, string accessToken, string facebookUserId);
        Task<ServiceResponse<bool>> SendResetPasswordLinkAsync(string email);    
        Task<ServiceResponse<EmailAccountInfo>> CheckAccountAvailabilityAsync(string email);
        Task<ServiceResponse> RegisterAccount(string email, string password, string firstName, string lastName);
		Task<ServiceResponse> LogOutCurrentUserAsync();
		/// <summary>
		/// A plain read-write flag shared with callers; the interface does not tie it to
		/// LogOutCurrentUserAsync, so callers set and clear it themselves.
		/// </summary>
		bool UserIsLoggingOut { get; set; }
	}
}
