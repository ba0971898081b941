/*
 * App-wide settings flag recording whether the what's-new screen has been seen.
 */
namespace VELDAZA.Mobile.Core.Models
{
    public class AppSettings
    {
        public bool HasWhatsNewBeenSeen { get; set; }
    }
}
