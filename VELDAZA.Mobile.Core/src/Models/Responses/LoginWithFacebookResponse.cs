/*
 * Reply to a Facebook login, carrying the access token issued.
 */
namespace VELDAZA.Mobile.Core.Models.Responses
{
    public class LoginWithFacebookResponse
    {
        public string JGAccessToken { get; set; }
    }
}
