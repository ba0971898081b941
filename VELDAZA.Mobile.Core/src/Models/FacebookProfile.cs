/*
 * Email and user id taken from a Facebook profile.
 */
namespace VELDAZA.Mobile.Core.Models
{
    public class FacebookProfile
    {
        public FacebookProfile() { }

        public string Email { get; set; }

        public string UserId { get; set; }
    }
}
