using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Pelrizo.ElnAPI.Helper
{
    /// <summary>
    /// Utility class to allow (de)-serialization.
    /// </summary>
    public static class SerializationHelper
    {
        #region Binary

        /// <summary>
        /// Serialize any Object to a byte array.
        /// </summary>
        /// <param name="obj">Object to be serialized</param>
        /// <param name="ignoreArgumentNullException">Indicates whether an ArgumentNullException
        /// should be thrown if <paramref name="obj"/> is null</param>
        /// <returns>Byte array after serialization</returns>
        public static byte[] Serialize(Object obj, bool ignoreArgumentNullException)
        {
            if (ignoreArgumentNullException && obj == null)
                return null;

            if (obj is byte[])
            {
                // When we try to serialize a byte[] object, the serailized data size is usually bigger than the original object size
                // because of the serialization headers.
                // To optimize serialization performance so that we don't need to reallocate memory,
                // we allocate a memory stream with 30 more bytes than the size of the original byte[] object.
                // We need to serialize the object to get the actual length of the serialized object.
                using (var memoryStream = new MemoryStream(((byte[])obj).Length + 30))
                {
                    var binaryFormatter = new BinaryFormatter();
                    binaryFormatter.Serialize(memoryStream, obj);
                    return memoryStream.ToArray();
                }
            }
            else
            {
                // Directly allocate a memory stream for serialization.
                using (var memoryStream = new MemoryStream())
                {
                    var binaryFormatter = new BinaryFormatter();
                    binaryFormatter.Serialize(memoryStream, obj);
                    return memoryStream.ToArray();
                }
            }
        }

        /// <summary>
        /// Serialize any Object to a byte array and catches all exceptions occured.
        /// </summary>
        /// <param name="obj">Object to be serialized</param>
        /// <param name="bytes">The byte[] in which serialized result will be stored</param>
        /// <param name="exception">Exception has been thrown while serialization</param>
        /// <returns>If the operation has been performed successfully.</returns>
        public static bool TrySerialize(Object obj, out byte[] bytes, out Exception exception)
        {
            try
            {
                bytes = Serialize(obj, false);
                exception = null;
                return true;
            }
            catch (Exception ex)
            {
                bytes = null;
                exception = ex;
                return false;
            }
        }

        /// <summary>
        /// Serialize any Object to a byte array and catches all exceptions occurred.
        /// </summary>
        /// <param name="obj">Object to be serialized</param>
        /// <param name="bytes">The byte[] in which serialized result will be stored</param>
        /// <returns>If the serialization is performed successfully.</returns>
        public static bool TrySerialize(Object obj, out byte[] bytes)
        {
            Exception exception = null;
            return TrySerialize(obj, out bytes, out exception);
        }

        /// <summary>
        /// Deserialize a byte array to an Object.
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="binder"></param>
        /// <returns></returns>
        public static object Deserialize(Byte[] bytes, SerializationBinder binder = null)
        {
            var memoryStream = new MemoryStream(bytes);
            var binaryFormatter = new BinaryFormatter {Binder = binder};
            return binaryFormatter.Deserialize(memoryStream);
        }

        /// <summary>
        /// Deserialize a byte array to an Object and cast it to type <typeparamref name="T"/>.
        /// </summary>
        /// <typeparam name="T">Type of the object serialized in the byte array.</typeparam>
        /// <param name="bytes">The Byte[] to be deserialized</param>
        /// <param name="defaultOnError">Should the operation return null if failed?</param>
        /// <param name="binder"></param>
        /// <returns>The object deserialized from the byte array.</returns>
        public static T Deserialize<T>(Byte[] bytes, bool defaultOnError, SerializationBinder binder = null)
        {
            try
            {
                object obj = Deserialize(bytes, binder);
                return (T) obj;
            }
            catch (Exception ex)
            {
                if (defaultOnError)
                    return default(T);
                throw ex;
            }
        }

        /// <summary>
        /// Deserialize a byte array to an Object and cast it to type <typeparamref name="T"/>
        /// and catches all exceptions occurred.
        /// </summary>
        /// <typeparam name="T">Type of the object serialized in the byte array.</typeparam>
        /// <param name="bytes">The Byte[] to be deserialized</param>
        /// <param name="obj">The deserialized object</param>
        /// <param name="exception">Exception has been thrown while deserialization</param>
        /// <param name="binder"></param>
        /// <returns>If the operation has been performed successfully.</returns>
        public static bool TryDeserialize<T>(Byte[] bytes, out T obj, out Exception exception, SerializationBinder binder = null)
        {
            try
            {
                obj = Deserialize<T>(bytes, false, binder);
                exception = null;
                return true;
            }
            catch (Exception ex)
            {
                obj = default(T);
                exception = ex;
                return false;
            }
        }

        /// <summary>
        /// Deserialize a byte array to an Object and cast it to type <typeparamref name="T"/>
        /// and ignores all exceptions occurred.
        /// </summary>
        /// <typeparam name="T">Type of the object serialized in the byte array.</typeparam>
        /// <param name="bytes">The Byte[] to be deserialized</param>
        /// <param name="obj">The deserialized object</param>
        /// <param name="binder"></param>
        /// <returns>If the operation has been performed successfully.</returns>
        public static bool TryDeserialize<T>(Byte[] bytes, out T obj, SerializationBinder binder = null)
        {
            Exception exception = null;
            return TryDeserialize(bytes, out obj, out exception, binder);
        }

        #endregion

        #region XML format string

        /// <summary>
        /// Serialize an Object into a text string without header and other formatting
        /// </summary>
        public static string GetSimpleXmlString(object obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj", "Cannot serialize null");

            // create XML writer settings
            var settings = new XmlWriterSettings {
                Indent = false, 
                OmitXmlDeclaration = true, 
                NewLineChars = string.Empty, 
                NewLineHandling = NewLineHandling.None
            };

            var stringWriter = new StringWriter();
            XmlWriter xmlWriter = XmlWriter.Create(stringWriter, settings);

            // Remove all namespaces
            var namespaces = new XmlSerializerNamespaces();
            namespaces.Add(string.Empty, string.Empty);

            // to remove all namespaces, we need the instance form
            var serializer = new XmlSerializer(obj.GetType());
            serializer.Serialize(xmlWriter, obj, namespaces); // 3rd arg option for clean xml

            return stringWriter.ToString();
        }

        #endregion

        #region Xml format

        /// <summary>
        /// Serialize an object into byte[] in XML format
        /// </summary>
        /// <param name="obj">Object to be serialized</param>
        /// <param name="ignoreArgumentNullException">Indicates whether an ArgumentNullException
        /// should be thrown if <paramref name="obj"/> is null</param>
        /// <returns>Byte array after serialization</returns>
        public static byte[] XmlSerialize(object obj, bool ignoreArgumentNullException)
        {
            if (obj == null)
            {
                if (ignoreArgumentNullException)
                {
                    return null;
                }
                throw new ArgumentNullException("obj", "Cannot serialize null");
            }
            
            using (var memoryStream = new MemoryStream())
            using (TextWriter textWriter = new StreamWriter(memoryStream))
            {
                var serializer = new XmlSerializer(obj.GetType());
                serializer.Serialize(textWriter, obj);
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Serialize any Object to a byte array and catch all exceptions occurred.
        /// </summary>
        /// <param name="obj">Object to be serialized</param>
        /// <param name="bytes">The byte[] in which serialized result will be stored</param>
        /// <param name="exception">Exception has been thrown while serialization</param>
        /// <returns>If the operation has been performed successfully.</returns>
        public static bool TryXmlSerialize(Object obj, out byte[] bytes, out Exception exception)
        {
            try
            {
                bytes = XmlSerialize(obj, false);
                exception = null;
                return true;
            }
            catch (Exception ex)
            {
                bytes = null;
                exception = ex;
                return false;
            }
        }

        /// <summary>
        /// Serialize any Object to a byte array and catch all exceptions occurred.
        /// </summary>
        /// <param name="obj">Object to be serialized</param>
        /// <param name="bytes">The byte[] in which serialized result will be stored</param>
        /// <returns>If the serialization is performed successfully.</returns>
        public static bool TryXmlSerialize(Object obj, out byte[] bytes)
        {
            Exception exception = null;
            return TryXmlSerialize(obj, out bytes, out exception);
        }

        /// <summary>
        /// Deserialize XML-parseable byte array to an Object and cast it to type <typeparamref name="T"/>.
        /// </summary>
        /// <typeparam name="T">Type of the object serialized into the byte array.</typeparam>
        /// <param name="bytes">The Byte[] to be deserialized</param>
        /// <param name="defaultOnError">Should the operation return null if fails?</param>
        /// <returns>The object deserialized from the byte array.</returns>
        public static T XmlDeserialize<T>(Byte[] bytes, bool defaultOnError)
        {
            try
            {
                var serializer = new XmlSerializer(typeof(T));
                var memoryStream = new MemoryStream(bytes);
                object obj = serializer.Deserialize(memoryStream);
                return (T) obj;
            }
            catch (Exception ex)
            {
                if (defaultOnError)
                    return default(T);
                throw ex;
            }
        }

        /// <summary>
        /// Deserialize XML-parseable byte array to an Object and cast it to type <typeparamref name="T"/>
        /// and catch all exceptions occurred.
        /// </summary>
        /// <typeparam name="T">Type of the object serialized in the byte array.</typeparam>
        /// <param name="bytes">The Byte[] to be deserialized</param>
        /// <param name="obj">The deserialized object</param>
        /// <param name="exception">Exception has been thrown while deserialization</param>
        /// <returns>If the deserialization is performed successfully.</returns>
        public static bool TryXmlDeserialize<T>(Byte[] bytes, out T obj, out Exception exception)
        {
            try
            {
                obj = XmlDeserialize<T>(bytes, false);
                exception = null;
                return true;
            }
            catch (Exception ex)
            {
                obj = default(T);
                exception = ex;
                return false;
            }
        }

        /// <summary>
        /// Deserialize XML-parseable byte array to an Object and cast it to type <typeparamref name="T"/>
        /// and catch all exceptions occurred.
        /// </summary>
        /// <typeparam name="T">Type of the object serialized in the byte array.</typeparam>
        /// <param name="bytes">The Byte[] to be deserialized</param>
        /// <param name="obj">The deserialized object</param>
        /// <returns>If the deserialization is performed successfully.</returns>
        public static bool TryXmlDeserialize<T>(Byte[] bytes, out T obj)
        {
            Exception exception = null;
            return TryXmlDeserialize(bytes, out obj, out exception);
        }
        #endregion

        #region Json format

        /// <summary>
        /// Serialize an object into byte[] in JSON format
        /// </summary>
        /// <param name="obj">Object to be serialized</param>
        /// <param name="ignoreArgumentNullException">Indicates whether an ArgumentNullException
        /// should be thrown if <paramref name="obj"/> is null</param>
        /// <returns>Byte array after serialization</returns>
        public static byte[] JsonSerialize(Object obj, bool ignoreArgumentNullException)
        {
            if (obj == null)
            {
                if (ignoreArgumentNullException)
                {
                    return null;
                }
                throw new ArgumentNullException("obj", "Cannot serialize null");
            }

            using (var memoryStream = new MemoryStream())
            using (var jsonWriter = new JsonTextWriter(new StreamWriter(memoryStream)) { CloseOutput = false })
            {
                jsonWriter.Formatting = Newtonsoft.Json.Formatting.Indented;
                var serializer = JsonSerializer.Create(CreateDefaultJsonSerializerSettings());
                serializer.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
                serializer.Serialize(jsonWriter, obj);
                jsonWriter.Flush();
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Serialize any Object to a byte array and catch all exceptions occurred.
        /// </summary>
        /// <param name="obj">Object to be serialized</param>
        /// <param name="bytes">The byte[] in which serialized result will be stored</param>
        /// <param name="exception">Exception has been thrown while deserialization</param>
        /// <returns>If the operation has been performed successfully.</returns>
        public static bool TryJsonSerialize(Object obj, out byte[] bytes, out Exception exception)
        {
            try
            {
                bytes = JsonSerialize(obj, false);
                exception = null;
                return true;
            }
            catch (Exception ex)
            {
                bytes = null;
                exception = ex;
                return false;
            }
        }

        /// <summary>
        /// Serialize any Object to a byte array and catch all exceptions occurred.
        /// </summary>
        /// <param name="obj">Object to be serialized</param>
        /// <param name="bytes">The byte[] in which serialized result will be stored</param>
        /// <returns>If the serialization is performed successfully.</returns>
        public static bool TryJsonSerialize(Object obj, out byte[] bytes)
        {
            Exception exception = null;
            return TryJsonSerialize(obj, out bytes, out exception);
        }

        /// <summary>
        /// Deserialize JSON byte array to an Object and cast it to type <typeparamref name="T"/>.
        /// </summary>
        /// <typeparam name="T">Type of the object serialized into the byte array.</typeparam>
        /// <param name="bytes">The Byte[] to be deserialized</param>
        /// <param name="defaultOnError">Should the operation return null if fails?</param>
        /// <returns>The object deserialized from the byte array.</returns>
        public static T JsonDeserialize<T>(Byte[] bytes, bool defaultOnError)
        {
            try
            {
                string jsonString = Encoding.UTF8.GetString(bytes);
                var obj = JsonConvert.DeserializeObject(jsonString, typeof(T), CreateDefaultJsonSerializerSettings());
                return (T)obj;
            }
            catch (Exception ex)
            {
                if (defaultOnError)
                    return default(T);
                throw ex;
            }
        }

        /// <summary>
        /// Deserialize JSON-parseable byte array to an Object and cast it to type <typeparamref name="T"/>
        /// and catch all exceptions occurred.
        /// </summary>
        /// <typeparam name="T">Type of the object serialized in the byte array.</typeparam>
        /// <param name="bytes">The Byte[] to be deserialized</param>
        /// <param name="obj">The deserialized object</param>
        /// <param name="exception">Exception has been thrown while deserialization</param>
        /// <returns>If the deserialization is performed successfully.</returns>
        public static bool TryJsonDeserialize<T>(Byte[] bytes, out T obj, out Exception exception)
        {
            try
            {
                obj = JsonDeserialize<T>(bytes, false);
                exception = null;
                return true;
            }
            catch (Exception ex)
            {
                obj = default(T);
                exception = ex;
                return false;
            }
        }

        /// <summary>
        /// Deserialize JSON-parseable byte array to an Object and cast it to type <typeparamref name="T"/>
        /// and catch all exceptions occurred.
        /// </summary>
        /// <typeparam name="T">Type of the object serialized in the byte array.</typeparam>
        /// <param name="bytes">The Byte[] to be deserialized</param>
        /// <param name="obj">The deserialized object</param>
        /// <returns>If the deserialization is performed successfully.</returns>
        public static bool TryJsonDeserialize<T>(Byte[] bytes, out T obj)
        {
            Exception exception = null;
            return TryJsonDeserialize(bytes, out obj, out exception);
        }

        private static JsonSerializerSettings CreateDefaultJsonSerializerSettings()
        {
            return new JsonSerializerSettings
            {
                MissingMemberHandling = MissingMemberHandling.Ignore,
                TypeNameHandling = TypeNameHandling.None,
                DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind,
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
            };
        }

        #endregion
    }
}
