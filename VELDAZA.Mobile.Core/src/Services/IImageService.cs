/*
 * Loads image bytes from a URL, and gets or saves the current user's profile photo.
 */
using System.Threading.Tasks;

namespace VELDAZA.Mobile.Core.Services
{
    public interface IImageService
    {
        Task<byte[]> LoadFromUrl(string url);
        Task<byte[]> GetCurrentUserProfilePhoto();
        void SaveCurrentUserProfilePhoto(string url);
    }
}
