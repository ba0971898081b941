/*
 * Same fields as the campaign Image type, in the general models namespace.
 */
using VELDAZA.Mobile.Core.Extensions;

namespace VELDAZA.Mobile.Core.Models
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
