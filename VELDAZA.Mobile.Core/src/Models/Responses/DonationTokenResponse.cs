/*
 * Reply holding a single donation token string.
 */
namespace VELDAZA.Mobile.Core.Models.Responses
{
    public class DonationTokenResponse
    {
        public DonationTokenResponse()
        {
        }

        public string Token { get; set; }
    }
}
