/*
 * Converts objects to strings and back, with the target type given generically.
 */
using Newtonsoft.Json;

namespace VELDAZA.Mobile.Core.Helpers
{
    public interface ISerializationHelper
    {
        string SerializeObject(object obj);
        T DeserializeObject<T>(string str);
    }
}
