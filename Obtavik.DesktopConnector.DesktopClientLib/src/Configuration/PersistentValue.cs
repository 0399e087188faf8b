using Obtavik.DesktopConnector.Common.Configuration;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Obtavik.DesktopConnector.DesktopClientLib.Configuration
{
    /// <summary>
    /// Class to store stateful data to a file in the user's data folder
    /// </summary>
    public class PersistentValue<T>
    {
        #region Constants

        public const string FILENAMEPREFIX = "dc_data_";

        #endregion

        #region Members

        /// <summary>
        /// Internal value
        /// </summary>
        private T _defaultValue;

        /// <summary>
        /// Internal value
        /// </summary>
        private T _value;

        /// <summary>
        /// Internal value
        /// </summary>
        private SerializationMethods _serializationMethod = SerializationMethods.Serialize;

        #endregion

        #region Constructors

        static PersistentValue()
        {
            StorageFolderPath = GetOrCreateStorageFolder();
        }

        public PersistentValue(string name)
            : this(name, default(T), SerializationMethods.Default)
        {}

        public PersistentValue(string name, T defaultValue)
            : this(name, defaultValue, SerializationMethods.Default)
        {}

        public PersistentValue(string name, SerializationMethods serializationMethod)
            : this(name, default(T), serializationMethod)
        {}

        public PersistentValue(string name, T defaultValue, SerializationMethods serializationMethod)
        {
            SerializationMethod = serializationMethod.Equals(SerializationMethods.Default)
                                      ? GetDefaultSerializationMethod()
                                      : serializationMethod;

            Name = name;
            DefaultValue = defaultValue;
            try
            {
                if (!File.Exists(FilePath))
                    throw new FileNotFoundException("Storage file not found", FilePath);
                _value = ReadValue();
            }
            catch (FileNotFoundException)
            {
                //// Try to create the storage file if it doesn't exist
                try
                {
                    Value = DefaultValue;
                    Trace.WriteLine(
                        string.Format(
                            "Created storage file \"{0}\"", FilePath),
                        "INFO");
                }
                catch (Exception exInner)
                {
                    Trace.WriteLine(
                        string.Format(
                            "Failed to create storage file \"{0}\": {1}", FilePath, exInner.Message),
                        "ERROR");
                }
            }
            catch (Exception ex)
            {
                _value = DefaultValue;
                Trace.WriteLine(
                    string.Format(
                        "Failed to read storage file \"{0}\": {1}", FilePath, ex.Message),
                    "ERROR");
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Full path to stateful data storage folder
        /// </summary>
        public static string StorageFolderPath { get; private set; }

        /// <summary>
        /// Serialization method used by private method
        /// </summary>
        public SerializationMethods SerializationMethod
        {
            get { return _serializationMethod; }
            private set
            {
                if (ValidateSerializationMethod(value, true))
                    _serializationMethod = value;
            }
        }

        /// <summary>
        /// Name of this storage (also used as part of the file name)
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Full path to the storage file
        /// </summary>
        public string FilePath
        {
            get
            {
                return Path.Combine(StorageFolderPath, FILENAMEPREFIX + Name);
            }
        }

        /// <summary>
        /// The default storage object.  If the stateful object doesn't exist, this object will be saved.
        /// </summary>
        public T DefaultValue
        {
            get
            {
                return _defaultValue;
            }
            private set
            {
                _defaultValue = value;
            }
        }

        /// <summary>
        /// The current storage object.
        /// </summary>
        public T Value
        {
            get
            {
                return _value;
            }

            set
            {
                _value = value;
                Flush();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Saves the current value of the data to disk
        /// </summary>
        public void Flush()
        {
            WriteValue();
        }

        /// <summary>
        /// Get the type to use during serialization
        /// <para>When the Value type is NOT directly serializable, this method should be overriden to return a surrogate type that is serializable</para>
        /// </summary>
        /// <returns></returns>
        protected virtual System.Type GetSerializationType()
        {
            return typeof(T);
        }

        /// <summary>
        /// Convert the Value into a type that can be serialized to disk
        /// </summary>
        /// <returns></returns>
        protected virtual object ConvertToSerializationType()
        {
            return Value;
        }

        /// <summary>
        /// Convert a serialized value from disk into a Value type
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected virtual T ConvertFromSerializationType(object value)
        {
            return (T)value;
        }

        /// <summary>
        /// Retrieves the path to the stateful data storage folder
        /// </summary>
        /// <param name="pathSegments">Additional folders to create off of the default folder path</param>
        /// <returns></returns>
        private static string GetOrCreateStorageFolder(params string[] pathSegments)
        {
            var folderPath = string.Empty;
            try
            {
                folderPath = Common.Configuration.Config.GetUserAppFolderPath(pathSegments);
                Directory.CreateDirectory(folderPath);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(
                    string.Format(
                        "Failed to create storage folder \"{0}\": {1}", folderPath, ex.Message),
                    "ERROR");
                throw;
            }
            return folderPath;
        }

        /// <summary>
        /// Determine the default serialization method to use based on the type used for stateful data
        /// </summary>
        /// <returns></returns>
        private SerializationMethods GetDefaultSerializationMethod()
        {
            var storageType = GetSerializationType();

            if (storageType == typeof(byte[]))
                return SerializationMethods.ByteArray;
            if (StringConverter.CanConvertTo(storageType))
                return SerializationMethods.String;

            return SerializationMethods.Serialize;
        }

        /// <summary>
        /// Validate that the specified serialization method is supported by the stateful data type
        /// </summary>
        /// <param name="serializationMethod"></param>
        /// <param name="throwExceptions">If true, exceptions are thrown when an invalid combination of stateful data type and serialization method are detected.</param>
        /// <returns></returns>
        private bool ValidateSerializationMethod(SerializationMethods serializationMethod, bool throwExceptions)
        {
            var isValid = false;
            var storageType = GetSerializationType();

            object storageSample;
            switch (serializationMethod)
            {
                case SerializationMethods.ByteArray:
                    isValid = storageType == typeof (byte[]);
                    break;
                case SerializationMethods.String:
                    isValid = StringConverter.CanConvertTo(storageType);
                    break;
                case SerializationMethods.Xml:
                    byte[] xmlBuffer;
                    isValid = TryCreateSample(storageType, out storageSample) &&
                              SerializationHelper.TryXmlSerialize(storageSample, out xmlBuffer);
                    break;
                case SerializationMethods.Serialize:
                    byte[] buffer;
                    isValid = TryCreateSample(storageType, out storageSample) &&
                              SerializationHelper.TrySerialize(storageSample, out buffer);
                    break;
            }

            if (!isValid && throwExceptions)
                throw new ArgumentException(string.Format("Serialization type {0} is not valid for Value type {1}",
                                                          serializationMethod, storageType.Name));

            return isValid;
        }

        private static bool TryCreateSample(System.Type type, out object value)
        {
            value = type.IsValueType ? Activator.CreateInstance(type) : null;
            
            if(value == null)
            {
                try
                {
                    value = Activator.CreateInstance(type);
                }
                catch (Exception)
                {}
            }

            return value != null;
        }

        /// <summary>
        /// Read the stateful data from the data source
        /// </summary>
        /// <returns></returns>
        private T ReadValue()
        {
            return ReadValue(DefaultValue);
        }

        /// <summary>
        /// Read the  stateful data from the data source
        /// </summary>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        private T ReadValue(T defaultValue)
        {
            object value = null;
            Exception exception = null;
            if (TryReadAndDeserialize(FilePath, SerializationMethod, GetSerializationType(), out value, out exception))
                return ConvertFromSerializationType(value);

            if (exception != null)
                Trace.WriteLine(exception.Message, "WARNING");

            return defaultValue;
        }

        private static bool TryReadAndDeserialize(string filePath, SerializationMethods serializationMethod, System.Type valuetype, out object value, out Exception exception)
        {
            value = null;
            exception = null;

            byte[] fileBuffer;
            if (!TryReadFile(filePath, out fileBuffer))
                return false;

            switch (serializationMethod)
            {
                case SerializationMethods.ByteArray:
                    value = fileBuffer;
                    return true;
                case SerializationMethods.String:
                    var stringValue = Encoding.UTF8.GetString(fileBuffer);
                    return StringConverter.TryConvertTo(stringValue, valuetype, out value, out exception);
                case SerializationMethods.Xml:
                    return SerializationHelper.TryXmlDeserialize(fileBuffer, valuetype, out value, out exception);
                case SerializationMethods.Serialize:
                    return SerializationHelper.TryDeserialize(fileBuffer, out value, out exception, null);
                default:
                    exception = new InvalidOperationException("Unknown serialization type");
                    return false;
            }
        }

        /// <summary>
        /// Save the stateful data to the data source
        /// </summary>
        private void WriteValue()
        {
            Exception exception = null;
            var valueObj = ConvertToSerializationType();

            if (!TrySerializeAndWrite(valueObj, FilePath, SerializationMethod, out exception) && exception != null)
                Trace.WriteLine(exception.Message, "WARNING");
        }

        private static bool TrySerializeAndWrite(object value, string filePath, SerializationMethods serializationMethod, out Exception exception)
        {
            exception = null;
            try
            {
                byte[] buffer = new byte[] { };

                // Handle serialization of any valid value.  Null implies empty persistent data.
                if (value != null)
                {
                    switch (serializationMethod)
                    {
                        case SerializationMethods.ByteArray:
                            buffer = (value as byte[]) ?? buffer;
                            break;
                        case SerializationMethods.String:
                            var stringValue = StringConverter.ToString(value);
                            buffer = Encoding.UTF8.GetBytes(stringValue);
                            break;
                        case SerializationMethods.Xml:
                            buffer = SerializationHelper.XmlSerialize(value, false);
                            break;
                        case SerializationMethods.Serialize:
                            buffer = SerializationHelper.Serialize(value, false);
                            break;
                        default:
                            exception = new InvalidOperationException("Unknown serialization type");
                            return false;
                    }
                }

                return TryWriteFile(filePath, buffer);
            }
            catch (Exception ex)
            {
                exception = ex;
                return false;
            }
        }

        /// <summary>
        /// Attempts to read data from the data source as a string encoded in UTF8
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private static bool TryReadFile(string filePath, out string value)
        {
            value = null;
            try
            {
                value = File.ReadAllText(filePath);
                return true;
            }
            catch (FileNotFoundException ex)
            {
                Trace.WriteLine(string.Format("Failed to read string from file \"{0}\": {1}", filePath, ex.Message),
                                "WARNING");
                return false;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("Failed to read string from file \"{0}\": {1}", filePath, ex.Message),
                                "ERROR");
                throw;
            }
        }

        /// <summary>
        /// Attempts to read data from the data source as a buffer of bytes
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private static bool TryReadFile(string filePath, out byte[] value)
        {
            value = null;
            try
            {
                value = File.ReadAllBytes(filePath);
                return true;
            }
            catch (FileNotFoundException ex)
            {
                Trace.WriteLine(string.Format("Failed to read byte array from file \"{0}\": {1}", filePath, ex.Message), "WARNING");
                return false;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("Failed to read byte array from file \"{0}\": {1}", filePath, ex.Message), "ERROR");
                throw;
            }
        }

        private static bool TryWriteFile(string filePath, byte[] value)
        {
            try
            {
                File.WriteAllBytes(filePath, value);
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("Failed to write byte array to file \"{0}\": {1}", filePath, ex.Message), "ERROR");
                throw;
            }
        }

        #endregion
    }
}
