/*
 * Records one device belonging to a consumer, with its token, platform, opt-in flag and user id;
 * the JSON attributes fix camel-case key names, while Id has none and follows the serializer's
 * default naming.
 */
using Newtonsoft.Json;
using System;

namespace VELDAZA.Mobile.Core.Models
{
    public class ConsumerDevice
    {
        public string Id { get; set; }

        [JsonProperty("consumerId")]
        public long ConsumerId { get; set; }

        [JsonProperty("deviceToken")]
        public string DeviceToken { get; set; }

        [JsonProperty("mobilePlatform")]
        public string MobilePlatform { get; set; }

        [JsonProperty("optedin")]
        public bool OptedIn { get; set; }

        [JsonProperty("userId")]
        public Guid UserId { get; set; }
    }
}
