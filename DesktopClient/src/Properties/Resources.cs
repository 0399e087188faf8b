using System.IO;

namespace DesktopClient.Properties
{
    /// <summary>
    /// The client's resources, embedded in its assembly
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The certificate (PKCS #12) of the local wss server, for 127.0.0.1
        /// </summary>
        internal static byte[] bioviapluginlocal
        {
            get
            {
                using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("DesktopClient.Properties.bioviapluginlocal.pfx"))
                using (var buffer = new MemoryStream())
                {
                    stream.CopyTo(buffer);
                    return buffer.ToArray();
                }
            }
        }
    }
}
