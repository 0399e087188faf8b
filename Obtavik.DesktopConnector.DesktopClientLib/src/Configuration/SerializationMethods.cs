namespace Obtavik.DesktopConnector.DesktopClientLib.Configuration
{
    public enum SerializationMethods
    {
        Default,    // use default method for serialization
        ByteArray,  // serialize to byte[]
        String,     // serialize to string (assumes UTF-8 encoding)
        Xml,        // serialize to xml
        Serialize   // serialize class instance (data is serialized, complete class instance is created upon deserialization)
    }
}
