/*
 * Carries the outcome of a Facebook login: a success flag, plus either an access token or error,
 * description and reason texts, all fixed at construction because the setters are private.
 */
namespace VELDAZA.Mobile.Core.Models
{
    public class FacebookLoginResult
    {
        public bool Success { get; private set; }

        public string Error { get; private set; }

        public string ErrorDescription { get; private set; }

        public string ErrorReason { get; private set; }

        public string AccessToken { get; private set; }

        /// <summary>
        /// Chains to the two-argument constructor with an empty access token, so a result built
        /// here has AccessToken "" rather than null.
        /// </summary>
        public FacebookLoginResult(bool success, string error, string errorDescription, string errorReason)
            :this(success, string.Empty)
        {
            Error = error;
            ErrorDescription = errorDescription;
            ErrorReason = errorReason;
        }

        public FacebookLoginResult(bool success, string accessToken)
        {
            Success = success;
            AccessToken = accessToken;
        }
    }
}
