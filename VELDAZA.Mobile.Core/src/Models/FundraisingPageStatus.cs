/*
 * Fundraising page states with explicit values zero to three, serialized through a custom
 * Newtonsoft converter; Unknown is zero.
 */
using System.Runtime.Serialization;
using VELDAZA.Mobile.Core.Converters;
using Newtonsoft.Json;

namespace VELDAZA.Mobile.Core.Models
{
    [DataContract]
    [JsonConverter(typeof(StringEnumWithDefaultValueConverter))]
    public enum FundraisingPageStatus
    {
        Unknown = 0,
        Active = 1,
        Completed = 2,
        Cancelled = 3
    }
}
