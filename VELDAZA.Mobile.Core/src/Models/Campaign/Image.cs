/*
 * Campaign image metadata: file name, caption, alt and title text, and a hero image flag.
 */
namespace VELDAZA.Mobile.Core.Models.Campaign
{
    public class Image
    {
        public string Alt { get; set; }

        public string Caption { get; set; }

        public string Filename { get; set; }

        public bool IsHeroImage { get; set; }

        public string Title { get; set; }
    }
}
