/*
 * Feed activity kinds. EnumMember attributes map five members to short wire codes, for example
 * "SD" for SupporterDonation; the other members carry no code. Unknown is zero, and the type is
 * serialized through a custom Newtonsoft converter.
 */
using System.Runtime.Serialization;
using VELDAZA.Mobile.Core.Converters;
using Newtonsoft.Json;

namespace VELDAZA.Mobile.Core
{
    [DataContract]
    [JsonConverter(typeof(StringEnumWithDefaultValueConverter))]
    public enum FeedActivityType
    {
        Unknown = 0,
        [EnumMember(Value = "SD")]
        SupporterDonation,
        [EnumMember(Value = "DD")]
        DirectDonation,
        [EnumMember(Value = "FRP")]
        Fundraising,
        Trending,
        Campaign,
        [EnumMember(Value = "YIM_AC")]
        CrowdFundingActive,
        [EnumMember(Value = "YIM_PD")]
        CrowdFundingFunded,
        CurrencyEvent
    }
}
