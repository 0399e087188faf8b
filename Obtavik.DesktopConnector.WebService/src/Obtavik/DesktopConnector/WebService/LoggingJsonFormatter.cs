using Obtavik.DesktopConnector.WebService.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Reflection;
using System.Threading.Tasks;

namespace Obtavik.DesktopConnector.WebService
{
    /// <summary>
    /// Extends the JsonMediaTypeFormatter class to provide additional logging
    /// of JSon serialization problems.
    /// </summary>
    public class LoggingJsonFormatter : JsonMediaTypeFormatter
    {
        /// <summary>
        /// Initializes an instance of the LoggingJsonFormatter class
        /// </summary>
        /// <param name="dateTimeZoneHandling">optional ordinal value specifies
        /// how the dates are handled. Defaults to DateTimeZoneHandling.Utc
        /// which serializes dates as UTC strings.
        /// </param>
        /// <param name="dateFormatHandling">optional ordinal value specifies
        /// how the dates are formatted. Defaults to DateFormatHandling.IsoDateFormat
        /// which converts the dates to a readable string. Specify
        /// DateFormatHandling.MicrosoftDateFormat to serialize dates as Microsoft strings.
        /// </param>
        public LoggingJsonFormatter(DateTimeZoneHandling dateTimeZoneHandling = DateTimeZoneHandling.Utc,
            DateFormatHandling dateFormatHandling = DateFormatHandling.IsoDateFormat)
        {
            SerializerSettings.DateTimeZoneHandling = dateTimeZoneHandling;
            SerializerSettings.DateFormatHandling = dateFormatHandling;

            try
            {
                var resolver = (JsonContractResolver)SerializerSettings.ContractResolver;
                resolver.IgnoreSerializableAttribute = true; // SerializableAttribute bug workaround
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Overrides the base ReadFromStreamAsync method to log errors that may occur
        /// during deserialization.
        /// </summary>
        public override Task<object> ReadFromStreamAsync(Type type, Stream readStream,
            HttpContent content, IFormatterLogger formatterLogger)
        {
            var wrapper = new FormatterLoggerWrapper(formatterLogger, true);
            return base.ReadFromStreamAsync(type, readStream, content, wrapper);
        }

        /// <summary>
        /// Overrides the base WriteToStreamAsync method to enable link serialization
        /// before serializing the value.
        /// </summary>
        public override Task WriteToStreamAsync(Type type, object value,
            Stream writeStream, HttpContent content, TransportContext transportContext)
        {
            EnableSerializeLinks(value, true);

            return base.WriteToStreamAsync(type, value, writeStream, content, transportContext);
        }

        private static void EnableSerializeLinks(object value, bool enabled)
        {
            if (value != null)
            {
                if (value is IEnumerable)
                {
                    foreach (var item in (IEnumerable)value)
                    {
                        EnableSerializeLinks(item, enabled);
                    }
                }
                else
                {
                    var type = value.GetType();
                    var method = type.GetMethod("EnableSerializeLinks", BindingFlags.Instance | BindingFlags.Public);
                    if (method != null)
                    {
                        method.Invoke(value, new object[] { enabled });
                    }
                }
            }
        }
    }
}
