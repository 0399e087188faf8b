using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using System.Xml.Serialization;

namespace Obtavik.DesktopConnector.DesktopClientLib.Configuration
{
    /// <summary>
    /// Helper for binary serialization
    /// </summary>
    public static class SerializationHelper
    {
        /// <summary>
        /// Serialize an object returning a byte array
        /// </summary>
        /// <param name="obj">the object to serialize</param>
        /// <param name="ignoreArgumentNullException">true if ignore ArgumentNullException for null objects</param>
        /// <returns>the object serialized</returns>
        public static byte[] Serialize(Object obj, bool ignoreArgumentNullException)
        {
            if (ignoreArgumentNullException && null == obj)
            {
                return null;
            }

            // If we're given a byte array
            // simply serialize the entire array to a byte[]
            if (obj is Byte[])
            {
                // Create a memory stream with some breathing room
                using (MemoryStream ms = new MemoryStream(((byte[]) obj).Length + 30))
                {
                    // Serialize our object
                    BinaryFormatter serializer = new BinaryFormatter();
                    serializer.Serialize(ms, obj);

                    // Return our serialized stream
                    return ms.ToArray();
                }
            }
            else
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // Create the serializer for the stream using binary formatter
                    BinaryFormatter serializer = new BinaryFormatter();

                    // Serialize the object to the stream
                    serializer.Serialize(ms, obj);

                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Tries to serialize object
        /// </summary>
        /// <param name="obj">the object to serialize</param>
        /// <param name="bytes">the object serialized</param>
        /// <param name="exception">the exception (null if ignored)</param>
        /// <returns>true if serialized correctly</returns>
        public static bool TrySerialize(Object obj, out byte[] bytes, out Exception exception)
        {
            bool returnValue = true;
            bytes = null;
            exception = null;
            try
            {
                bytes = Serialize(obj, false);
            }
            catch (Exception e)
            {
                returnValue = false;
                exception = e;
            }

            return returnValue;
        }

        /// <summary>
        /// Tries to serialize object
        /// </summary>
        /// <param name="obj">the object to serialize</param>
        /// <param name="bytes">the object serialized</param>
        /// <returns>true if serialized correctly</returns>
        public static bool TrySerialize(Object obj, out byte[] bytes)
        {
            Exception exception = null;
            return TrySerialize(obj, out bytes, out exception);
        }

        /// <summary>
        /// Deserialize a byte array to get the corresponding object
        /// </summary>
        /// <param name="bytes">the array of bytes</param>
        /// <param name="binder">the binder</param>
        /// <returns>the object deserialized</returns>
        public static Object Deserialize(Byte[] bytes, SerializationBinder binder = null)
        {
            MemoryStream memoryStream = new MemoryStream(bytes);
            Object ret = new BinaryFormatter()
            {
                Binder = binder
            }.Deserialize(memoryStream);
            return ret;
        }

        /// <summary>
        /// Tries to deserialize an object
        /// </summary>
        /// <param name="bytes">the bytes to be deserialized</param>
        /// <param name="obj">the object deserialized</param>
        /// <param name="exception">the exception (null if ignored)</param>
        /// <param name="binder">the binder</param>
        /// <returns>true if deserialized correctly</returns>
        public static bool TryDeserialize(Byte[] bytes, out Object obj, out Exception exception,
            SerializationBinder binder = null)
        {
            bool returnValue = true;
            obj = null;
            exception = null;
            try
            {
                obj = Deserialize(bytes, binder);
            }
            catch (Exception e)
            {
                returnValue = false;
                exception = e;
            }

            return returnValue;
        }

        /// <summary>
        /// Tries to deserialize an object
        /// </summary>
        /// <param name="bytes">the bytes to be deserialized</param>
        /// <param name="obj">the object deserialized</param>
        /// <param name="binder">the binder</param>
        /// <returns>true if deserialized correctly</returns>
        public static bool TryDeserialize(Byte[] bytes, out Object obj, SerializationBinder binder = null)
        {
            Exception exception = null;
            return TryDeserialize(bytes, out obj, out exception, binder);
        }

        /// <summary>
        /// Serialize the object in simple Xml String
        /// </summary>
        /// <param name="obj">the object to be serialized</param>
        /// <returns>the serialized XML String</returns>
        public static string GetSimpleXmlString(object obj)
        {
            if (null == obj)
            {
                throw new ArgumentNullException("obj", "Cannot serialize null");
            }
            XmlWriterSettings settings = new XmlWriterSettings
            {
                Indent = false,
                OmitXmlDeclaration = true,
                NewLineChars = string.Empty,
                NewLineHandling = NewLineHandling.None
            };

            StringWriter stream = new StringWriter();
            XmlWriter writer = XmlWriter.Create(stream, settings);
            XmlSerializerNamespaces xSerializerNamespaces = new XmlSerializerNamespaces();
            xSerializerNamespaces.Add(string.Empty, string.Empty);
            XmlSerializer x = new XmlSerializer(obj.GetType());
            x.Serialize(writer, obj, xSerializerNamespaces);
            string xmlString = stream.ToString();
            return xmlString;
        }

        /// <summary>
        /// Serialize the object in XML array of byte
        /// </summary>
        /// <param name="obj">the object to serialize</param>
        /// <param name="ignoreArgumentNullException">true if ignore ArgumentNullException for null objects</param>
        /// <returns>the serialized object</returns>
        public static byte[] XmlSerialize(object obj, bool ignoreArgumentNullException)
        {
            if (null == obj)
            {
                if (ignoreArgumentNullException)
                {
                    return null;
                }
                throw new ArgumentNullException("obj", "Cannot serialize null");
            }
            using (MemoryStream stream = new MemoryStream())
            {
                using (TextWriter writer = new StreamWriter(stream))
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());
                    xmlSerializer.Serialize(writer, obj);
                    return stream.ToArray();
                }
            }
        }

        /// <summary>
        /// Tries to serialize object
        /// </summary>
        /// <param name="obj">the object to serialize</param>
        /// <param name="bytes">the object serialized</param>
        /// <param name="exception">the exception (null if ignored)</param>
        /// <returns>true if serialized correctly</returns>
        public static bool TryXmlSerialize(object obj, out byte[] bytes, out Exception exception)
        {
            bool returnValue = true;
            bytes = null;
            exception = null;
            try
            {
                bytes = XmlSerialize(obj, false);
            }
            catch (Exception e)
            {
                returnValue = false;
                exception = e;
            }

            return returnValue;
        }

        /// <summary>
        /// Tries to serialize object
        /// </summary>
        /// <param name="obj">the object to serialize</param>
        /// <param name="bytes">the object serialized</param>
        /// <returns>true if serialized correctly</returns>
        public static bool TryXmlSerialize(object obj, out byte[] bytes)
        {
            Exception exception = null;
            return TryXmlSerialize(obj, out bytes, out exception);
        }

        /// <summary>
        /// Deserialize Xml to object in the specified type
        /// </summary>
        /// <param name="bytes">an array of bytes</param>
        /// <param name="type">the type</param>
        /// <returns>the object deserialized</returns>
        public static Object XmlDeserialize(Byte[] bytes, Type type)
        {
            XmlSerializer serializer = new XmlSerializer(type);
            MemoryStream stream = new MemoryStream(bytes);
            XmlReaderSettings readerSettings = new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Prohibit,
                XmlResolver = null
            };
            XmlReader reader = XmlReader.Create(stream, readerSettings);
            Object obj = serializer.Deserialize(reader);
            return obj;
        }

        /// <summary>
        /// Tries to deserialize an object from an XML stream
        /// </summary>
        /// <param name="bytes">the bytes to be deserialized</param>
        /// <param name="type">the type of object to be deserialized</param>
        /// <param name="obj">the object deserialized</param>
        /// <param name="exception">the exception (null if ignored)</param>
        /// <returns>true if deserialized correctly</returns>
        public static bool TryXmlDeserialize(Byte[] bytes, Type type, out Object obj, out Exception exception)
        {
            bool returnValue = true;
            obj = null;
            exception = null;
            try
            {
                obj = XmlDeserialize(bytes, type);
            }
            catch (Exception e)
            {
                returnValue = false;
                exception = e;
            }

            return returnValue;
        }

        /// <summary>
        /// Tries to deserialize an object from an XML stream
        /// </summary>
        /// <param name="bytes">the bytes to be deserialized</param>
        /// <param name="type">the type of object to be deserialized</param>
        /// <param name="obj">the object deserialized</param>
        /// <returns>true if deserialized correctly</returns>
        public static bool TryXmlDeserialize(Byte[] bytes, Type type, out Object obj)
        {
            Exception exception = null;
            return TryXmlDeserialize(bytes, type, out obj, out exception);
        }
    }
}
