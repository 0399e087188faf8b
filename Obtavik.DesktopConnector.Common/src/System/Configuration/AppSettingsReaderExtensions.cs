using System;
using System.Configuration;

namespace System.Configuration
{
    /// <summary>
    /// This class extends the functions of <see cref="AppSettingsReader"/> to handle conversion internally.
    /// </summary>
    public static class AppSettingsReaderExtensions
    {
        /// <summary>
        /// Get the value for the given key converted to the given type
        /// </summary>
        /// <typeparam name="T">The type</typeparam>
        /// <param name="appSettingsReader">The AppSettingsReader</param>
        /// <param name="key">The key</param>
        public static T GetValue<T>(this AppSettingsReader appSettingsReader, string key)
        {
            return GetValue<T>(appSettingsReader, key, default(T));
        }

        /// <summary>
        /// Get the value for the given key converted to the given type and return a default value if something goes wrong.
        /// </summary>
        /// <typeparam name="T">The type</typeparam>
        /// <param name="appSettingsReader">The AppSettingsReader</param>
        /// <param name="key">The key</param>
        /// <param name="defaultValue">The default value to return if conversion fails</param>
        public static T GetValue<T>(this AppSettingsReader appSettingsReader, string key, T defaultValue)
        {
            return GetValue<T>(appSettingsReader, key, defaultValue, null);
        }

        /// <summary>
        /// Get the value for the given key converted with the given function and a default value if something goes wrong.
        /// </summary>
        /// <typeparam name="T">The type</typeparam>
        /// <param name="appSettingsReader">The AppSettingsReader</param>
        /// <param name="key">The key</param>
        /// <param name="defaultValue">The default value to return if conversion fails</param>
        /// <param name="convertFunc">A custom conversion function</param>
        public static T GetValue<T>(this AppSettingsReader appSettingsReader, string key, T defaultValue, Func<string, T> convertFunc)
        {
            // try to convert the value and return a default if fails
            T value;
            if (!appSettingsReader.TryGetValue(key, convertFunc, out value))
            {
                return defaultValue;
            }
            return value;
        }

        /// <summary>
        /// Tries to get the value for the given key converted to the given type
        /// </summary>
        /// <typeparam name="T">The type</typeparam>
        /// <param name="appSettingsReader">The AppSettingsReader</param>
        /// <param name="key">The key</param>
        /// <param name="value">Final converted value if successful</param>
        public static bool TryGetValue<T>(this AppSettingsReader appSettingsReader, string key, out T value)
        {
            return appSettingsReader.TryGetValue(key, null, out value);
        }

        /// <summary>
        /// Tries to get the value for the given key converted to the given type. Uses the given Func to do the conversion.
        /// </summary>
        /// <typeparam name="T">The type</typeparam>
        /// <param name="appSettingsReader">The AppSettingsReader</param>
        /// <param name="key">The key</param>
        /// <param name="convertFunc">A function to use for custom type conversion</param>
        /// <param name="value">Final converted value if successful</param>
        public static bool TryGetValue<T>(this AppSettingsReader appSettingsReader, string key, Func<string, T> convertFunc, out T value)
        {
            try
            {
                // lookup value from app settings
                string stringValue = (string)appSettingsReader.GetValue(key, typeof(string));

                // if conversion func provided, use it
                if (convertFunc != null)
                {
                    value = convertFunc(stringValue);
                    return true;
                }

                // see if there is a custom convert function
                Func<string, object> convertObjFunc = GetConverter<T>();
                object convertedByFunc = convertObjFunc == null ? stringValue : convertObjFunc(stringValue);

                value = (T)Convert.ChangeType(convertedByFunc, typeof(T));
                return true;
            }
            catch (Exception)
            {
                value = default(T);
                return false;
            }
        }

        /// <summary>
        /// Get custom converters for us with AppSettings values
        /// </summary>
        /// <typeparam name="T">The type</typeparam>
        private static Func<string, object> GetConverter<T>()
        {
            if (typeof(T).IsEnum)
            {
                return (string s) => Enum.Parse(typeof(T), s);
            }

            switch (typeof(T).FullName)
            {
                case "System.TimeSpan":
                    return (string s) => TimeSpan.Parse(s);
                case "System.Uri":
                    return (string s) => new Uri(s);
                default:
                    return null;
            }
        }
    }
}
