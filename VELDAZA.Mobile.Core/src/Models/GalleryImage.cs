/*
 * One gallery slot: an image or raw bytes, a placeholder flag and upload state flags.
 */
namespace VELDAZA.Mobile.Core.Models
{
    public class GalleryImage
    {
        public Image Image { get; set; }
        public bool AddImagePlaceHolder { get; set; }
        public byte[] RawImage { get; set; }
        public bool IsUploading { get; set; }
        public bool UploadFailed { get; set; }
    }
}
