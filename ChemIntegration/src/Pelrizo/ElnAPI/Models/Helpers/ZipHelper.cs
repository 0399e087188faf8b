using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Encryption;
using ICSharpCode.SharpZipLib.Zip;
using System.Text;

namespace Pelrizo.ElnAPI.Models.Helpers
{
    /// <summary>
    /// Helper class for zipping and unzipping a stream.
    /// </summary>
    public static class ZipHelper
    {
        /// <summary>
        /// Zip a string and return the zipped byte array.
        /// </summary>
        public static byte[] Zip(string stringToZip)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(stringToZip);
            MemoryStream ms = new MemoryStream();
            ZipOutputStream zipOutputStream = new ZipOutputStream(ms);
            ZipEntry entry = new ZipEntry("ZippedFile");
            zipOutputStream.PutNextEntry(entry);
            zipOutputStream.Write(bytes, 0, bytes.Length);
            zipOutputStream.Finish();
            zipOutputStream.Close();
            return ms.ToArray();
        }

        /// <summary>
        /// Unzip the byte array
        /// </summary>
        public static byte[] Unzip(MemoryStream ms)
        {
            MemoryStream outputMemoryStream = new MemoryStream();
            ZipInputStream zipInputStream = new ZipInputStream(ms);

            zipInputStream.GetNextEntry();

            int size = 2048;
            byte[] data = new byte[size];

            while (true) {
                size = zipInputStream.Read(data, 0, data.Length);
                if (size > 0) {
                    outputMemoryStream.Write(data, 0, size);
                } else {
                    break;
                }
            }
            return outputMemoryStream.ToArray();
        }

        /// <summary>
        /// Returns whether the binary array itself is a Zip archive.
        /// </summary>
        public static bool IsZipArchive(byte[] buffer)
        {
            return buffer[0] == (byte)'P' && buffer[1] == (byte)'K' && buffer[2] == 3 && buffer[3] == 4;
        }
    }
}
