/*
 * Stores, reads and removes the authentication token in secure storage, and every method uses the
 * same fixed key. The two save methods differ only in whether Facebook credentials are attached.
 */
using System;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Core.Services
{
    public class TokenService : ITokenService
    {
        private const string StorageKey = "AuthToken";
        private readonly ISecureStorageService _secureStorageService;

        public TokenService(ISecureStorageService secureStorageService)
        {
            _secureStorageService = secureStorageService;
        }

        public SecurityToken GetToken()
        {
            return _secureStorageService.Get<SecurityToken>(StorageKey);
        }

        /// <summary>
        /// Expiry is set ten years after the current local time, so it is checked against local
        /// time.
        /// </summary>
        public void CreateAndSaveToken(Credentials credentials)
        {
            _secureStorageService.Add(StorageKey, new SecurityToken
            {
                Credentials = credentials,
                Expiry = DateTime.Now.AddYears(10),
            });
        }

        /// <summary>
        /// The Facebook variant still puts the email inside Credentials, so UserService can look up
        /// the user by email the same way for both kinds of token.
        /// </summary>
        public void CreateAndSaveToken(string email, FacebookCredentials facebookCredentials)
        {
            _secureStorageService.Add(StorageKey, new SecurityToken
            {
                Credentials= new Credentials(email, string.Empty),
                FacebookCredentials = facebookCredentials,
                Expiry = DateTime.Now.AddYears(10),
            });
        }

        public void RemoveToken()
        {
            _secureStorageService.Remove(StorageKey);
        }
    }
}
