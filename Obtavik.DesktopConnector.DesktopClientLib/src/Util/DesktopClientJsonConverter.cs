/*
 * Reads JSON text into string-keyed dictionaries and turns every nested JSON object into another
 * dictionary. ToDictionary hands one shared converter to the serializer. The serializer consults
 * CanConvert for each value, and matching values reach ReadJson, which uses Create for objects.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Obtavik.DesktopConnector.DesktopClientLib.Util
{
    /// <summary>
    /// Extends the JSON converter functionality to handle JObjects.
    /// </summary>
    public class DesktopClientJsonConverter : CustomCreationConverter<IDictionary<string, object>>
    {
        private static DesktopClientJsonConverter instance;

        private DesktopClientJsonConverter() {}

        /// <summary>
        /// Created on first use and reused by every ToDictionary call.
        /// </summary>
        private static DesktopClientJsonConverter Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DesktopClientJsonConverter();
                }
                return instance;
            }
        }
        
        public override IDictionary<string, object> Create(System.Type objectType)
        {
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// Without the object case, dictionary values would come back as generic JSON objects.
        /// </summary>
        public override bool CanConvert(System.Type objectType)
        {
            // in addition to handling IDictionary<string, object>
            // we want to handle the deserialization of dict value
            // which is of type object
            return objectType == typeof(object) || base.CanConvert(objectType);
        }

        public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
        {
            // For {"a":{"b":1}}, the inner value arrives here as StartObject, so Create supplies a
            // new Dictionary and the base converter fills it with "b".
            if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.Null)
            {
                return base.ReadJson(reader, objectType, existingValue, serializer);
            }
            
            // if the next token is not an object
            // then fall back on standard deserializer (strings, numbers etc.)
            return serializer.Deserialize(reader);
        }

        /// <summary>
        /// A helper to support converting a JSON string to Dictionary type.
        /// </summary>
        /// <returns>JSON as IDictionary</returns>
        public static IDictionary<TKey, TValue> ToDictionary<TKey, TValue>(string json)
        {
            // With object values, nested objects come back as dictionaries through this converter.
            return JsonConvert.DeserializeObject<IDictionary<TKey, TValue>>(json, Instance);
        }
    }
}
