/*
 * Wraps Newtonsoft JSON conversion. Serialization errors propagate to the caller. A
 * deserialization failure is published as an error-reporting message and returns default(T): null
 * for reference types and zero values for value types. Callers therefore cannot tell bad input
 * from a serialized default.
 */
using MvvmCross.Platform;
using Newtonsoft.Json;
using VELDAZA.Mobile.Core.Messages;
using System;

namespace VELDAZA.Mobile.Core.Helpers
{
    public class SerializationHelper : ISerializationHelper
    {
        public string SerializeObject(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public T DeserializeObject<T>(string str)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(str);
            }
            catch (Exception ex)
            {
                Mvx.Resolve<MvvmCross.Plugins.Messenger.IMvxMessenger>().Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
                var result = default(T);
                return result;
            }
        }
    }
}
