/*
 * Reply to a password change, reporting only success or failure.
 */
namespace VELDAZA.Mobile.Core.Models.Responses
{
    public class ChangePasswordResponse
    {
        public bool Success { get; set; }
    }
}
