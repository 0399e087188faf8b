/*
 * Extension methods that read typed values out of loosely typed dictionaries and lists, such as
 * those produced from JSON, and move dictionaries through base64-encoded JSON. GetValue returns
 * the default for a missing key or index; otherwise it passes the raw object to ConvertValue.
 * ConvertValue tries a direct cast, then conversion of a JSON token, then enum conversion, then
 * Convert.ChangeType, and falls back to the default whenever the chosen step fails. Encoding and
 * decoding both use UTF-8 JSON wrapped in base64.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LordaTix;
using Newtonsoft.Json;

namespace System.Collections.Generic
{
    /// <summary>
    /// Gets a value from the list or IDictionary if it exists.  Otherwise, returns the defaultValue.
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>
        /// Returns a value from the dictionary if the key exists, otherwise returns the default
        /// value.
        /// </summary>
        public static T GetValue<T>(this IDictionary<string, object> dictionary, string key, T defaultValue)
        {
            // A key that is present with a null value counts as found; the conversion path decides
            // what comes back (see TryChangeType<T>).
            if ((dictionary == null) ||
                (!dictionary.ContainsKey(key)))
            {
                return defaultValue;
            }

            return ConvertValue<T>(dictionary[key], defaultValue);
        }

        /// <summary>
        /// Returns a value from the List if the index exists, otherwise returns the default
        /// value.
        /// </summary>
        public static T GetValue<T>(this IList<object> list, int index, T defaultValue)
        {
            // Out-of-range indexes give the default: with 3 items, index 3 and index -1 both
            // return defaultValue.
            if ((list == null) ||
                (index < 0) ||
                (index >= list.Count))
            {
                return defaultValue;
            }

            return ConvertValue<T>(list[index], defaultValue);
        }

        /// <summary>
        /// Use when passing a Dictionary as json data in a lightweight transport protocol.
        /// </summary>
        public static string ToBase64EncodedJson(this IDictionary<string, object> dictionary)
        {
            if (dictionary == null) { return null; }
            // The JSON is UTF-8 encoded and then base64 encoded, the exact reverse of
            // ReadBase64EncodedJson.
            var json = JsonConvert.SerializeObject(dictionary, new Newtonsoft.Json.Converters.KeyValuePairConverter());
            var base64Json = GetBase64FromString(json);
            return base64Json;
        }

        public static void ReadBase64EncodedJson(this IDictionary<string, object> dictionary, string base64EncodedJson)
        {
            // Null or empty input leaves the dictionary unchanged; text that is not valid base64
            // throws FormatException from GetStringFromBase64.
            if (string.IsNullOrEmpty(base64EncodedJson)) { return; }
            var json = GetStringFromBase64(base64EncodedJson);
            var additionalParams = Obtavik.DesktopConnector.DesktopClientLib.Util.DesktopClientJsonConverter.ToDictionary<string, object>(json);
            dictionary.AddAll(additionalParams);
        }

        public static void AddAll(this IDictionary<string, object> dictionary, IDictionary<string, object> values)
        {
            if (values == null) { return; }
            foreach (var pair in values)
            {
                // Assigning through the indexer makes incoming values overwrite existing keys
                // instead of throwing on duplicates.
                dictionary[pair.Key] = pair.Value;
            }
        }

        private static string GetStringFromBase64(string value)
        {
            var bytes = Convert.FromBase64String(value);
            return Encoding.UTF8.GetString(bytes);
        }

        private static string GetBase64FromString(string value)
        {
            var bytes = Encoding.UTF8.GetBytes(value);
            return Convert.ToBase64String(bytes);
        }

        private static T ToObject<T>(this Newtonsoft.Json.Linq.JToken jToken, T defaultValue)
        {
            try
            {
                // Conversion failures, such as a string token holding "abc" requested as int,
                // return the default instead of throwing.
                return jToken.ToObject<T>();
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        private static T ConvertValue<T>(object value, T defaultValue)
        {
            // See if we can do a direct cast
            var returnValue = defaultValue;
            // This test is false for null, so a null value falls through to the later steps.
            if (value is T)
            {
                returnValue = (T)value;
            }
            // See if we can deserialize due to json complexity
            else if (value is Newtonsoft.Json.Linq.JToken)
            {
                // Covers structured JSON, for example a JArray requested as List<string>, which a
                // plain cast cannot produce.
                returnValue = ((Newtonsoft.Json.Linq.JToken)value).ToObject<T>(defaultValue);
            }
            else if (typeof(T).IsEnum)
            {
                // Enums are handled here because Convert.ChangeType cannot produce an enum type.
                returnValue = ConvertToEnum<T>(value, defaultValue);
            }
            else
            {
                // Try anything else
                T tempValue;
                // Covers IConvertible values, for example a long 5 or the string "5" requested as
                // int; anything that throws leaves the default.
                if (TryChangeType<T>(value, out tempValue))
                {
                    returnValue = tempValue;
                }
            }

            return returnValue;
        }

        private static T ConvertToEnum<T>(object value, T defaultValue)
        {
            var enumType = typeof(T);
            if (!enumType.IsEnum || value == null) { return defaultValue; }

            // Numbers are tried first: for an enum with Red = 1, an input of 1L or "1" becomes int
            // 1 and maps to Red, while an undefined value such as 7 falls through to the name
            // check.
            var underlyingType = Enum.GetUnderlyingType(enumType);
            object underlyingValue;
            if (TryChangeType(value, underlyingType, out underlyingValue)
                && Enum.IsDefined(enumType, underlyingValue))
            {
                return (T)Enum.ToObject(enumType, underlyingValue);
            }

            // Enum.IsDefined matches names case-sensitively, so "Red" maps to Red but "red"
            // returns the default.
            if (Enum.IsDefined(enumType, value.ToString()))
            {
                return (T)Enum.Parse(enumType, value.ToString());
            }
            
            return defaultValue;
        }

        private static bool TryChangeType(object value, Type newType, out object newValue)
        {
            try
            {
                newValue = Convert.ChangeType(value, newType);
                return true;
            }
            catch (Exception) { }

            newValue = null;
            return false;
        }

        private static bool TryChangeType<T>(object value, out T newValue)
        {
            try
            {
                // Convert.ChangeType turns null into null for reference types, so GetValue<string>
                // on a key holding null returns null rather than the default; for value types it
                // throws, and default(T) comes back with false.
                newValue = (T)Convert.ChangeType(value, typeof(T));
                return true;
            }
            catch (Exception) { }

            newValue = default(T);
            return false;
        }
    }
}
