/*
 * Authentication reply: whether the credentials were valid and the consumer id.
 */
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Core.Models.Responses
{
    public class AuthenticateResponse
    {
        public bool IsValid { get; set; }

        public int ConsumerId { get; set; }
    }
}
