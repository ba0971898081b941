/*
 * SQLite rows holding serialized text: one keyed by email with user JSON, and a generic one keyed
 * by a string with serialized data.
 */
using SQLite.Net.Attributes;

namespace VELDAZA.Mobile.Core.Models
{
    public class Storage
    {
        [PrimaryKey]
        public string Email { get; set; }

        public string UserJson { get; set; }
    }

    public class Storage<T> where T : new()
    {
        private T data;
        private Helpers.ISerializationHelper _serializationHelper;

        [PrimaryKey]
        public string Key { get; set; }

        public string SerializedData { get; set; }
    }
}
