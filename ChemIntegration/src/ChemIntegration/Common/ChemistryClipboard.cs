using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ChemIntegration.Common.Model;

namespace ChemIntegration.Common
{
    /// <summary>
    /// Reads the chemistry formats that an editor put on the clipboard
    /// </summary>
    public static class ChemistryClipboard
    {
        public const string CHEMDRAWFORMAT = "ChemDraw Interchange Format";
        public const string MDLCTFORMAT = "MDLCT";

        /// <summary>
        /// The structure on the clipboard: its native ChemDraw data, its molfile, and its picture scaled up to at
        /// least the given factor; null when there is no chemistry on the clipboard. Must run on an STA thread.
        /// </summary>
        public static Compound GetCompound(double minScaleFactor)
        {
            var dataObject = Clipboard.GetDataObject();
            if (dataObject == null)
            {
                return null;
            }

            var compound = new Compound
            {
                NativeFile = GetBytes(dataObject, CHEMDRAWFORMAT)
            };
            var mdlct = GetBytes(dataObject, MDLCTFORMAT);
            if (mdlct != null)
            {
                compound.Structure = ChemistryDataObject.ConvertCStyleBytes(mdlct, false);
            }
            if (dataObject.GetDataPresent(DataFormats.Bitmap))
            {
                using (var image = (Image)dataObject.GetData(DataFormats.Bitmap))
                {
                    var scale = Math.Max(1, minScaleFactor);
                    using (var scaled = new Bitmap(image, (int)(image.Width * scale), (int)(image.Height * scale)))
                    {
                        compound.ImageByteArray = ImageHelper.ImageToBitmapBytes(scaled, System.Drawing.Imaging.ImageFormat.Png);
                    }
                }
            }
            return compound.NativeFile == null && compound.Structure == null ? null : compound;
        }

        private static byte[] GetBytes(IDataObject dataObject, string format)
        {
            if (!dataObject.GetDataPresent(format))
            {
                return null;
            }
            var data = dataObject.GetData(format);
            var stream = data as MemoryStream;
            if (stream != null)
            {
                return stream.ToArray();
            }
            return data as byte[];
        }

        /// <summary>
        /// The clipboard's MDLCT format: a molfile as lines that each start with their length in one byte
        /// </summary>
        public static class ChemistryDataObject
        {
            /// <summary>
            /// MDLCT bytes to molfile text; strict: the molfile ends at its "M  END" line
            /// </summary>
            public static string ConvertCStyleBytes(byte[] data, bool strict)
            {
                var lines = new List<string>();
                for (var i = 0; i < data.Length; )
                {
                    int length = data[i++];
                    length = Math.Min(length, data.Length - i);
                    lines.Add(Encoding.ASCII.GetString(data, i, length));
                    i += length;
                }
                if (strict)
                {
                    var end = lines.FindIndex(x => x.StartsWith("M  END", StringComparison.Ordinal));
                    if (end >= 0)
                    {
                        lines = lines.Take(end + 1).ToList();
                    }
                }
                return string.Join("\n", lines);
            }

            /// <summary>
            /// Molfile text to MDLCT bytes
            /// </summary>
            public static byte[] ConvertToCStyleBytes(string molfile)
            {
                var bytes = new List<byte>();
                foreach (var line in molfile.Replace("\r\n", "\n").Split('\n'))
                {
                    var text = Encoding.ASCII.GetBytes(line.Length > 255 ? line.Substring(0, 255) : line);
                    bytes.Add((byte)text.Length);
                    bytes.AddRange(text);
                }
                return bytes.ToArray();
            }
        }
    }
}
