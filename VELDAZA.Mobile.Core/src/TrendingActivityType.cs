/*
 * Trending time windows with explicit values one to three and EnumMember codes such as
 * "TRENDING_WEEK"; Unknown is zero and carries no code.
 */
using System.Runtime.Serialization;
using VELDAZA.Mobile.Core.Converters;
using Newtonsoft.Json;

namespace VELDAZA.Mobile.Core
{
    [JsonConverter(typeof(StringEnumWithDefaultValueConverter))]
    [DataContract]
    public enum TrendingActivityType
    {
		Unknown = 0,
        [EnumMember(Value = "TRENDING_YESTERDAY")]
        YesterDay = 1,
        [EnumMember(Value = "TRENDING_WEEK")]
        Week = 2,
        [EnumMember(Value = "TRENDING_MONTH")]
        Month = 3
    }
}
