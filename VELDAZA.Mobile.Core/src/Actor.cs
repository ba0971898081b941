/*
 * Actor kinds, serialized through a custom Newtonsoft.Json converter; Unknown is the zero value.
 */
using VELDAZA.Mobile.Core.Converters;
using Newtonsoft.Json;

namespace VELDAZA.Mobile.Core
{
    [JsonConverter(typeof(StringEnumWithDefaultValueConverter))]
    public enum Actor
    {
        Unknown = 0,
        PYMK,
        CTH,
        CTH_SY,
        Owner
    }
}
