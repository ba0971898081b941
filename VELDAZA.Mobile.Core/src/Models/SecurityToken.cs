/*
 * Represents a security token: a key, an expiry checked against the helper clock, and the email
 * and password or Facebook credentials that go with it.
 */
using System;
using VELDAZA.Mobile.Core.Helpers;

namespace VELDAZA.Mobile.Core.Models
{
    public class SecurityToken
    {
        public Guid Key { get; set; }

        public DateTime Expiry { get; set; }

        /// <summary>
        /// True only when Expiry is strictly earlier than SystemDate.Now, so a token expiring
        /// exactly now does not count as expired.
        /// </summary>
        public bool HasExpired
        {
            get
            {
                return Expiry < SystemDate.Now;
            }
        }

        public Credentials Credentials { get; set; }

        public FacebookCredentials FacebookCredentials { get; set; }
    }

    public class FacebookCredentials
    {
        public string Email { get; set; }

        public string JGAccessToken { get; set; }

        public string FacebookUserId { get; set; }

        public string FacebookAccessToken { get; set; }
    }

    /// <summary>
    /// Email and password are fixed by the constructor, as both setters are private.
    /// </summary>
    public class Credentials
    {
        public string Email { get; private set; }

        public string Password { get; private set; }

        public Credentials(string email, string password)
        {
            Email = email;
            Password = password;
        }
    }
}
