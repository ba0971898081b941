/*
 * Result of an image upload, carrying only the resulting URL.
 */
namespace VELDAZA.Mobile.Core.Models
{
    public class ImageUploadResult
    {
        public string Url { get; set; }
    }
}
