using System;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace ChemIntegration.ClipboardUtils
{
    /// <summary>
    /// Reads the enhanced metafile on the clipboard (CF_ENHMETAFILE), which the managed clipboard does not hand out as a metafile
    /// </summary>
    public static class ClipboardMetafileHandler
    {
        private const uint CF_ENHMETAFILE = 14;

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool OpenClipboard(IntPtr hWndNewOwner);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool CloseClipboard();

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr GetClipboardData(uint uFormat);

        [DllImport("gdi32.dll")]
        private static extern uint GetEnhMetaFileBits(IntPtr hemf, uint cbBuffer, byte[] lpbBuffer);

        /// <summary>
        /// The clipboard's enhanced metafile as the bytes of an EMF file, or drawn in another image format
        /// </summary>
        public static byte[] GetImageBytes(ImageFormat format)
        {
            if (!OpenClipboard(IntPtr.Zero))
            {
                throw new InvalidOperationException("The clipboard cannot be opened");
            }
            try
            {
                var handle = GetClipboardData(CF_ENHMETAFILE);
                if (handle == IntPtr.Zero)
                {
                    throw new InvalidOperationException("The clipboard holds no enhanced metafile");
                }
                if (ImageFormat.Emf.Equals(format))
                {
                    var bytes = new byte[GetEnhMetaFileBits(handle, 0, null)];
                    GetEnhMetaFileBits(handle, (uint)bytes.Length, bytes);
                    return bytes;
                }
                // the handle stays the clipboard's
                using (var metafile = new Metafile(handle, false))
                using (var stream = new MemoryStream())
                {
                    metafile.Save(stream, format);
                    return stream.ToArray();
                }
            }
            finally
            {
                CloseClipboard();
            }
        }
    }
}
