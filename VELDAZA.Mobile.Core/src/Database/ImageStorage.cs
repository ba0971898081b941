/*
 * An SQLite row holding raw image bytes under a unique string Id.
 */
using SQLite.Net.Attributes;

namespace VELDAZA.Mobile.Core.Database
{
    public class ImageStorage
    {
        [PrimaryKey]
        public string Id { get; set; }

        public byte[] Image { get; set; }
    }
}
