/*
 * Carries the outcome of a Facebook share as a success flag and an error description, both set
 * once by the constructor.
 */
namespace VELDAZA.Mobile.Core.Models
{
    public class FacebookShareResult
    {
        public bool Success { get; private set; }

        public string ErrorDescription { get; private set; }

        public FacebookShareResult(bool success, string errorDescription)
        {
            Success = success;
            ErrorDescription = errorDescription;
        }
    }
}
