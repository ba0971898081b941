/*
 * Extends Json.NET's StringEnumConverter so that an enum value which cannot be read, such as an
 * unrecognised name, yields a fallback instead of failing deserialization.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace VELDAZA.Mobile.Core.Converters
{
    public class StringEnumWithDefaultValueConverter : StringEnumConverter
    {
        /// <summary>
        /// The parameterless constructor leaves this at 0.
        /// </summary>
        private readonly int defaultValue;

        public StringEnumWithDefaultValueConverter() { }

        public StringEnumWithDefaultValueConverter(int defaultValue)
        {
            this.defaultValue = defaultValue;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            try
            {
                return base.ReadJson(reader, objectType, existingValue, serializer);
            }
            catch (JsonSerializationException)
            {
                return defaultValue;
            }
        }
    }
}
