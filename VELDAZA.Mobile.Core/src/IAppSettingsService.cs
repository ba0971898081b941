/*
 * Records and queries, asynchronously, whether the what's-new screen has been shown.
 */
using System.Threading.Tasks;

namespace VELDAZA.Mobile.Core
{
    public interface IAppSettingsService
	{
        Task WhatsNewHasBeenDisplayedAsync();
        Task<bool> HasWhatsNewBeenDisplayedAsync();
	}
}
