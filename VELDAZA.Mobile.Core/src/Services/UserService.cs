/*
 * Saves users to the storage repository and finds the current user by the email held in the stored
 * token.
 */
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services.DataAccess;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Core.Services
{
    public class UserService : IUserService
    {
        private readonly ITokenService tokenService;
        private readonly IStorageRepository storageRepository;

        public UserService(ITokenService tokenService, IStorageRepository storageRepository)
        {
            this.storageRepository = storageRepository;
            this.tokenService = tokenService;
        }

        public async Task SaveUser(User user)
        {
            await storageRepository.SaveUserAsync(user);
        }

        /// <summary>
        /// Returns null when no token is stored or the token reports HasExpired. Otherwise it
        /// returns whatever the repository gives for the token's Credentials email.
        /// </summary>
        public async Task<User> GetCurrentUser()
        {
            var token = tokenService.GetToken();

            if (token != null && !token.HasExpired)
            {
                var user = await storageRepository.GetUserAsync(token.Credentials.Email);
                return user;
            }
            return null;
        }
    }
}
