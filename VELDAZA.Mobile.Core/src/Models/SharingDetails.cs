/*
 * Carries what is shared: title, text content, image and link, with a flag saying whether the
 * content is HTML.
 */
namespace VELDAZA.Mobile.Core.Models
{
    public class SharingDetails
    {
        public string Title { get; set; }

        public string Content { get; set; }

        public string ImageUrl { get; set; }

        public string Url { get; set; }

        public bool ContentIsHTML { get; set; }
    }
}
