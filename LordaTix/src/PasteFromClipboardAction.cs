/*
 * Reads one requested clipboard format and stores its content, base64 encoded by GetBase64, under
 * MSG_KEY_BASE64 in ContentMap. Run wraps _Run, which takes "type", "maxwidth" and "maxheight"
 * from the nested parameters, holds the clipboard lock and calls GetClipboardContent. A false
 * result becomes an ArgumentException, and any exception ends as an Error status carrying its
 * message. GetClipboardContent dispatches on the format name. Images are rebuilt from DIB data or
 * read with Clipboard.GetImage, encoded as PNG with a JPEG fallback above 2 MB, and scaled when
 * over the limits. HTML is cut to its fragment, and chemistry and other formats are copied as raw
 * bytes or text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Obtavik.DesktopConnector.Common.Message;
using ChemIntegration.ChemDraw;
using ChemIntegration.ClipboardUtils;
using ChemIntegration.Common;
using System.Drawing.Imaging;
using Image = System.Drawing.Image;
using Clipboard = System.Windows.Forms.Clipboard;
using DataFormats = System.Windows.Forms.DataFormats;
using IDataObject = System.Windows.Forms.IDataObject;
using TextDataFormat = System.Windows.Forms.TextDataFormat;
using Bitmap = System.Drawing.Bitmap;
using Rectangle = System.Drawing.Rectangle;
using Encoder = System.Drawing.Imaging.Encoder;
using ChemistryDataObject = ChemIntegration.Common.ChemistryClipboard.ChemistryDataObject;

namespace LordaTix
{
    public class PasteFromClipboardAction : ActionBase
    {
        /// <summary>
        /// Size threshold in megabytes (bytes / 1024 / 1024) above which PNG output is replaced by
        /// JPEG; for example a 3,145,728-byte PNG measures 3.0 and is re-encoded.
        /// </summary>
        private const float PngConversionLimit = 2f;

        /// <summary>
        /// Pack = 2 keeps the layout at 2+4+2+2+4 = 14 bytes, as in the BMP file header; with
        /// default alignment bfSize would be padded to offset 4, Marshal.SizeOf would report 16,
        /// and the DIB written after it in ImageFromClipboardDib would be misplaced.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        private struct BITMAPFILEHEADER
        {
#pragma warning disable 169
            public short bfType;
#pragma warning restore 169
#pragma warning disable 169
            public int bfSize;
#pragma warning restore 169
#pragma warning disable 169
            public short bfReserved1;
#pragma warning restore 169
#pragma warning disable 169
            public short bfReserved2;
#pragma warning restore 169
#pragma warning disable 169
            public int bfOffBits;
#pragma warning restore 169
            /// <summary>
            /// The signature "BM" as a little-endian short, so the bytes written are 'B' then 'M'.
            /// </summary>
            public static readonly short BM = 0x4d42; // BM
        }

        /// <summary>
        /// Mirrors the 40-byte info header at the start of a clipboard DIB; ImageFromClipboardDib
        /// reads it from the buffer's first bytes to size the file header it builds. The two shorts
        /// sit side by side between ints, so sequential layout adds no padding.
        /// </summary>
        private struct BITMAPINFOHEADER
        {
#pragma warning disable 169
            public int biSize;
#pragma warning restore 169
#pragma warning disable 169
            public int biWidth;
#pragma warning restore 169
#pragma warning disable 169
            public int biHeight;
#pragma warning restore 169
#pragma warning disable 169
            public short biPlanes;
#pragma warning restore 169
#pragma warning disable 169
            public short biBitCount;
#pragma warning restore 169
#pragma warning disable 169
            public int biCompression;
#pragma warning restore 169
#pragma warning disable 169
            public int biSizeImage;
#pragma warning restore 169
#pragma warning disable 169
            public int biXPelsPerMeter;
#pragma warning restore 169
#pragma warning disable 169
            public int biYPelsPerMeter;
#pragma warning restore 169
#pragma warning disable 169
            public int biClrUsed;
#pragma warning restore 169
#pragma warning disable 169
            public int biClrImportant;
#pragma warning restore 169
        }

        public PasteFromClipboardAction(Guid bid, int transactionId, Action<Guid, int, int, int, string> callback,
            string cmd, IDictionary<string, object> parameters) : base(bid, transactionId, callback, cmd, parameters)
        {
        }

        public PasteFromClipboardAction(Guid desktopId, RequestMessage requestMessage,
            Action<ResponseMessage> callback, IDictionary<string, object> parameters)
            : base(desktopId, requestMessage, callback, parameters)
        {
        }

        /// <summary>
        /// Returning true asks for the action to run on a single-threaded apartment thread, which
        /// Windows Forms clipboard calls require.
        /// </summary>
        public override bool IsSta()
        {
            return true;
        }

        /// <summary>
        /// The same object as the desktop clipboard listener's SyncRoot, so the read in _Run does
        /// not interleave with other code locking it.
        /// </summary>
        private static object lockObject = Obtavik.DesktopConnector.DesktopClientLib.Desktop.ClipboardListener.SyncRoot;

        /// <summary>
        /// Returns 0 when the key is absent. A present value must be a boxed long for the unboxing
        /// cast to succeed; another type throws InvalidCastException, which reaches Run and becomes
        /// an Error status.
        /// </summary>
        private static int getParamValueAsInt(IDictionary<string, object> param, string key)
        {
            long ret = 0;
            try
            {
                ret = (long)param[key];
            }
            catch (KeyNotFoundException)
            {
                ret = 0;
            }
            return (int)ret;
        }

        // special exception handling:
        // .NET clipboard will throw a generic exception if an error occurs when accessing the clipboard
        public override void Run()
        {
            // ResultStatus becomes Success only if _Run returns without throwing; any exception,
            // including the ArgumentException _Run raises for missing content, sets Error and
            // passes its message back.
            try
            {
                _Run();
                ResultStatus = Result.ResultStatus.Success;
            }
            catch (Exception e)
            {
                ResultStatus = Result.ResultStatus.Error;
                ErrorMessage = e.Message;
            }
        }

        private void _Run()
        {
            // The request's own parameters are nested under MSG_KEY_PARAMETERS; a missing "type"
            // key throws KeyNotFoundException, which Run catches.
            var param = (IDictionary<string, object>) Parameters[MSG_KEY_PARAMETERS];
            var format = (string) (param["type"]);

            int maxwidth = 0, maxheight = 0;

            // Zero for either limit means that dimension is not constrained in
            // GetImageBytesAsPngOrJpeg.
            maxwidth = getParamValueAsInt(param, "maxwidth");
            maxheight = getParamValueAsInt(param, "maxheight");

            // The lock spans the whole lookup, so the presence checks and reads inside
            // GetClipboardContent run as one step with respect to other holders of the same lock.
            lock (lockObject) 
            {
                // False means a known format name was absent or unreadable; unknown names throw
                // from GetClipboardContent instead.
                if (!GetClipboardContent(format, maxwidth, maxheight))
                {
                    throw new ArgumentException("Clipboard format " + format + " not found");
                }
            }
        }

        private bool GetClipboardContent(string format, int maxwidth, int maxheight)
        {
            IDataObject ido = null;
            string val = null;
            bool blnFound = false;
            var wantedFormat = format;
            switch (wantedFormat)
            {
                case "Bitmap":
                case "System.Drawing.Bitmap":
                    // DataFormats.Dib is "DeviceIndependentBitmap", so this recursive call takes
                    // the DIB branch below; only when no DIB is present does TryBitmapFormats read
                    // the clipboard image another way.
                    if (GetClipboardContent(DataFormats.Dib, maxwidth, maxheight))
                        blnFound = true;
                    else if (TryBitmapFormats(maxwidth, maxheight))
                        blnFound = true;
                    break;

                case "DeviceIndependentBitmap":
                case "System.Windows.Media.Imaging.BitmapSource":
                case "MetaFilePict":
                    // All three names are served from the DIB data, not from their own formats:
                    // ImageFromClipboardDib rebuilds a full BMP, then GetClipboardImage scales and
                    // encodes it.
                    if (Clipboard.ContainsData(DataFormats.Dib))
                    {
                        GetClipboardImage(ImageFromClipboardDib(), maxwidth, maxheight);
                        blnFound = true;
                    }
                    break;

                case "EnhancedMetafile":
                    if (Clipboard.ContainsData(DataFormats.EnhancedMetafile))
                    {
                        try
                        {
                            // Any exception here leaves blnFound false, so _Run reports the format
                            // as not found rather than the metafile error.
                            var base64 = ClipboardMetafileHandler.GetImageBytes(ImageFormat.Emf);
                            ContentMap[MSG_KEY_BASE64] = GetBase64(base64);
                            blnFound = true;
                        }
                        catch (Exception)
                        {
                            // Cannot paste
                        }
                    }
                    break;

                case "HTML Format":
                case "text/html":
                    IDataObject html = Clipboard.GetDataObject();
                    var formats = html.GetFormats();
                    // Format names are compared case-insensitively, and the first of either HTML
                    // name ends the method through the returns below.
                    foreach (var s in formats)
                    {
                        if (s.ToUpper() == "HTML FORMAT" || s.ToUpper() == "TEXT/HTML")
                        {
                            var html_val = Clipboard.GetText(TextDataFormat.Html);
                            // Example:
                            // "Version...<!--StartFragment--><b>x</b><!--EndFragment-->..." splits
                            // on the start marker into header and tail; the tail's part before the
                            // end marker, "<b>x</b>", is kept. If the start marker opens the
                            // string, RemoveEmptyEntries leaves one part, and only the end-marker
                            // split trims the text.
                            if (html_val.Contains("<!--StartFragment-->"))
                            {
                                var match = html_val.Split(new[] {"<!--StartFragment-->"}, StringSplitOptions.RemoveEmptyEntries);
                                if(match.Length > 1)
                                    html_val = match[1].Trim();
                                match = html_val.Split(new[] { "<!--EndFragment-->" }, StringSplitOptions.RemoveEmptyEntries);
                                html_val = match[0].Trim();
                            }
                            else if (html_val.Contains("<html"))
                            {
                                var match = html_val.Split(new[] { "<html" }, StringSplitOptions.RemoveEmptyEntries);
                                if (match.Length > 1)
                                    html_val = "<html" + match[1].Trim();
                            }
                            // When the fragment is a single img tag, the image itself is taken
                            // from a bitmap format on the clipboard and returned wrapped in HTML,
                            // instead of the tag text.
                            if (CheckIfOnlyImageTag(html_val))
                            {
                                foreach (var imageFormat in formats)
                                {
                                    // Formats are tried in the order the clipboard lists them; the
                                    // first bitmap-type name with an image present wins, and if
                                    // none matches, the img tag text is returned below.
                                    switch (imageFormat)
                                    {
                                        case "Bitmap":
                                        case "System.Drawing.Bitmap":
                                            if (Clipboard.ContainsImage())
                                            {
                                                GetClipboardImage(Clipboard.GetImage(), maxwidth, maxheight, true);
                                                blnFound = true;
                                                return blnFound;
                                            }
                                            break;
                                        case "DeviceIndependentBitmap":
                                        case "System.Windows.Media.Imaging.BitmapSource":
                                        case "MetaFilePict":
                                            if (Clipboard.ContainsImage())
                                            {
                                                GetClipboardImage(ImageFromClipboardDib(), maxwidth, maxheight, true);
                                                blnFound = true;
                                                return blnFound;
                                            }
                                            break;
                                    }
                                }
                            }
                            ContentMap[MSG_KEY_BASE64] = GetBase64(html_val);
                            blnFound = true;
                            return blnFound;
                        }
                    }
                    break;

                case "CTFile":
                    ido = Clipboard.GetDataObject();
                    // Whether MRV data is also present switches ConvertCStyleBytes to strict mode;
                    // the converted string, not the raw bytes, is encoded.
                    if (ido.GetDataPresent("MDLCT"))
                    {
                        var data = GetBinaryContent(ido, "MDLCT");
                        bool strict = ido.GetDataPresent("MRV");
                        if (data != null)
                        {
                            var strcorrectmol = ChemistryDataObject.ConvertCStyleBytes(data, strict);
                            ContentMap[MSG_KEY_BASE64] = GetBase64(strcorrectmol);
                            blnFound = true;
                        }
                    }
                    break;

                case "MDLCT":
                    ido = Clipboard.GetDataObject();
                    if (ido.GetDataPresent("MDLCT"))
                    {
                        var data = GetBinaryContent(ido, "MDLCT");
                        if (data != null)
                        {
                            var strict = ido.GetDataPresent("MRV");
                            // Raw MDLCT bytes pass through unchanged unless MRV data is also
                            // present; then they are round-tripped through ConvertCStyleBytes in
                            // strict mode and ConvertToCStyleBytes back to bytes.
                            if (strict)
                            {
                                var strcorrectmol = ChemistryDataObject.ConvertCStyleBytes(data, strict);
                                data = ChemistryDataObject.ConvertToCStyleBytes(strcorrectmol);
                            }
                            ContentMap[MSG_KEY_BASE64] = GetBase64(data);
                            blnFound = true;
                        }
                    }
                    break;

                case "MRV":
                    {
                        ido = Clipboard.GetDataObject();
                        // TryGetString decodes stream or byte data as UTF-8; the bytes are
                        // re-encoded from the string so the trimmed text below can replace them.
                        if (ido.GetDataPresent("MRV") && TryGetString(ido, "MRV", out val, Encoding.UTF8))
                        {
                            var bytes = Encoding.UTF8.GetBytes(val);

                            // remove excess content after closing cml tag that was causing mrv -> cdx conversion to throw an error
                            int index = val.IndexOf("</cml>", StringComparison.OrdinalIgnoreCase);
                            if (index >= 0)
                            {
                                // Adding 6, the length of "</cml>", keeps the closing tag; a tag
                                // found at index 100 keeps the first 106 characters. The search
                                // ignores case.
                                val = val.Substring(0, index + 6);
                                bytes = Encoding.UTF8.GetBytes(val);
                            }
                            ContentMap[MSG_KEY_BASE64] = GetBase64(bytes);
                            blnFound = true;
                        }
                        break;
                    }

                case "Text":
                case "UnicodeText":
                case "System.String":
                case "OEMText":
                    // Clipboard.GetText() with no argument reads Unicode text, so all four names
                    // return the same text.
                    if (Clipboard.ContainsText())
                    {
                        val = Clipboard.GetText();
                        ContentMap[MSG_KEY_BASE64] = GetBase64(val);
                        blnFound = true;
                    }
                    break;

                case "Rich Text Format":
                case "Annotationdata":
                case "SMILES":
                case "SLNSTRING":
                case "Csv":
                case "DataInterchangeFormat":
                case "Locale":
                case "MDLSK":
                case "ChemDraw Interchange Format":
                case "PNG":
                case "JFIF":
                case "GIF":
                case "Object Descriptor":
                case "Embedded Object":
                case "Embed Source":

                    // These formats are copied as bytes without interpretation, except that
                    // ChemDraw Interchange Format data is first passed through
                    // ChemdrawNestedGroupsHelper.TryRemoveNestedGroups.
                    var binary_ido = Clipboard.GetDataObject();
                    if (binary_ido.GetDataPresent(format))
                    {
                        var binary_data = GetBinaryContent(binary_ido, format);
                        if (format == "ChemDraw Interchange Format")
                            binary_data = ChemdrawNestedGroupsHelper.TryRemoveNestedGroups(binary_data, true);
                        if (binary_data != null)
                        {
                            ContentMap[MSG_KEY_BASE64] = GetBase64(binary_data);
                            blnFound = true;
                        }
                    }
                    break;

                default:
                    // A null format also lands here, because a switch on a null string matches no
                    // case; it is reported as "null".
                    var formatStr = (format ?? "null");
                    throw new ArgumentException("Unknown clipboard format: " + formatStr);
            }
            return blnFound;
        }

        /// <summary>
        /// Tries Clipboard.GetImage as a Bitmap encoded by ImageHelper, PNG first and JPEG above
        /// PngConversionLimit, without applying maxWidth or maxHeight. If that throws or yields no
        /// Bitmap, it falls back to GetClipboardImage, which does apply the limits.
        /// </summary>
        private bool TryBitmapFormats(int maxWidth, int maxHeight)
        {
            try
            {
                // The using disposes the bitmap after encoding; an image that is not a Bitmap
                // becomes null and skips to the fallback.
                using (var bitmap = System.Windows.Forms.Clipboard.GetImage() as Bitmap)
                if (bitmap != null)
                {
                    var bytes = ImageHelper.ImageToBitmapBytes(bitmap, ImageFormat.Png);
                    if (bytes.Length / 1024f / 1024f > PngConversionLimit)
                    {
                        bytes = ImageHelper.ImageToBitmapBytes(bitmap, ImageFormat.Jpeg);
                    }
                    ContentMap[MSG_KEY_BASE64] = GetBase64(bytes);
                    return true;
                }
            }
            catch (Exception)
            {
                // Ignore exception and try the image that the clipboard offers
            }

            if (Clipboard.ContainsImage())
            {
                GetClipboardImage(Clipboard.GetImage(), maxWidth, maxHeight);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Turns the three data shapes the clipboard may return into a byte array: arrays as they
        /// are, streams through ToArray, strings as UTF-8. Any other type, a null result, or an
        /// exception from GetData yields null.
        /// </summary>
        private static byte[] GetBinaryContent(IDataObject dataObject, string formatName)
        {
            try
            {
                var data = dataObject.GetData(formatName);
                switch (data)
                {
                    case byte[] _:
                        return (byte[])data;
                    case MemoryStream _:
                        return ((MemoryStream)data).ToArray();
                    case string _:
                        return Encoding.UTF8.GetBytes((string)data);
                }
            }
            catch (Exception)
            {
                // Return null if exception
            }
            return null;
        }

        /// <summary>
        /// Like GetBinaryContent but decodes to text with the given encoding; returns false when
        /// the format is absent or the data has another type. Exceptions from GetData are not
        /// caught here.
        /// </summary>
        private static bool TryGetString(IDataObject dataObject,
            string formatName, out string value, Encoding encoding)
        {
            value = null;
            if (!dataObject.GetDataPresent(formatName))
            {
                return false;
            }

            var data = dataObject.GetData(formatName);
            switch (data)
            {
                case string _:
                    value = (string) data;
                    return true;
                case MemoryStream _:
                    var stream = (MemoryStream) data;
                    value = encoding.GetString(stream.ToArray());
                    return true;
                case byte[] _:
                    var bytes = (byte[]) data;
                    value = encoding.GetString(bytes);
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the installed GDI+ encoder whose FormatID matches the format's Guid, or null
        /// when none does.
        /// </summary>
        private static ImageCodecInfo GetImageEncoder(ImageFormat format)
        {
            var encoders = ImageCodecInfo.GetImageEncoders();
            foreach (var encoder in encoders)
            {
                if (encoder.FormatID == format.Guid)
                    return encoder;
            }
            return null;
        }

        /// <summary>
        /// Encodes as 32-bit PNG and returns it when it measures at most PngConversionLimit
        /// megabytes; otherwise re-encodes the same bitmap as JPEG at quality 100 and returns that
        /// whatever its size. Null input gives null.
        /// </summary>
        public static byte[] BitmapToBytes(Bitmap bitmap)
        {
            if (bitmap == null)
                return null;

            byte[] bytes = null;
            using (var stream = new MemoryStream())
            {
                var pngEncoder = GetImageEncoder(ImageFormat.Png);
                var bitmapEncoderParameters = new EncoderParameters(1);
                bitmapEncoderParameters.Param[0] = new EncoderParameter(Encoder.ColorDepth, 32L);
                bitmap.Save(stream, pngEncoder, bitmapEncoderParameters);
                bytes = stream.ToArray();
                float size = bytes.Length;
                size = size / 1024 / 1024;
                if (size <= PngConversionLimit)
                {
                    return bytes;
                }
            }
            using (var stream = new MemoryStream())
            {
                var jpegEncoder = GetImageEncoder(ImageFormat.Jpeg);
                var bitmapEncoderParameters = new EncoderParameters(2);
                bitmapEncoderParameters.Param[0] = new EncoderParameter(Encoder.ColorDepth, 32L);
                bitmapEncoderParameters.Param[1] = new EncoderParameter(Encoder.Quality, 100L);
                bitmap.Save(stream, jpegEncoder, bitmapEncoderParameters);
                bytes = stream.ToArray();
            }
            return bytes;
        }

        /// <summary>
        /// True only for a string, compared in lower case, that starts with "&lt;img", ends with
        /// "&gt;" and contains exactly one "&lt;img" and one "&gt;". For example "&lt;img
        /// src='a.png'&gt;" passes, while "&lt;img src='a'&gt;&lt;br&gt;" fails on its second
        /// "&gt;"; null and strings of four or fewer characters fail.
        /// </summary>
        private bool CheckIfOnlyImageTag(string html)
        {
            // Check if only image on HTML
            if (html != null && html.Length > 4)
            {
                html = html.ToLower();
                if (html.Substring(0, 4) == "<img" && html.Substring(html.Length - 1, 1) == ">" && 
                    Regex.Matches(html, "<img").Count  == 1 && Regex.Matches(html, ">").Count == 1)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Encodes as PNG and, if the result after any scaling exceeds PngConversionLimit
        /// megabytes, re-encodes as JPEG and switches the MIME type to match. With
        /// asBodyTextImageTag the base64 image sits in a data URI, and the whole HTML string is
        /// base64 encoded again, so the image data is encoded twice.
        /// </summary>
        private void GetClipboardImage(Image bitmapSource, int maxwidth, int maxheight, bool asBodyTextImageTag = false)
        {
            string mimeType = "image/png";
            byte[] imageBytes;
            imageBytes = GetImageBytesAsPngOrJpeg("PNG", bitmapSource, maxwidth, maxheight);
            if ((imageBytes.Length / 1024f / 1024f) > PngConversionLimit)
            {
                imageBytes = GetImageBytesAsPngOrJpeg("JPEG", bitmapSource, maxwidth, maxheight);
                mimeType = "image/jpeg";
            }

            if (asBodyTextImageTag)
            {
                // embed image in HTML format with span tag with ID checked by Notebook Editor for paste/drop of image as object
                string html = string.Format(@"<span id='SeltezoNotebookBodyText'>" +
                    "<img src=\"data:{0};base64,{1}\" />" +
                    "</span>", mimeType, GetBase64(imageBytes));
                ContentMap[MSG_KEY_BASE64] =  GetBase64(html);
            }
            else
                ContentMap[MSG_KEY_BASE64] = GetBase64(imageBytes);
        }

        /// <summary>
        /// Encodes in the chosen format, PNG for any name other than "JPEG", and scales only when a
        /// positive limit is exceeded. Example: a 1200 by 800 image with maxwidth 600 and maxheight
        /// 0 goes through ImageSpec.Process(600, 0) and its ImageData replaces the bytes; a 500 by
        /// 400 image is returned as encoded.
        /// </summary>
        private static byte[] GetImageBytesAsPngOrJpeg(string format, Image bitmapSource, int maxwidth, int maxheight)
        {
            var imageStream = new MemoryStream();

            if (format == "JPEG")
            {
                var encoderParameters = new EncoderParameters(1);
                encoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, 100L);
                imageStream = new MemoryStream();
                bitmapSource.Save(imageStream, GetImageEncoder(ImageFormat.Jpeg), encoderParameters);
            }
            else // default to PNG even if "PNG" format is not input
            {
                imageStream = new MemoryStream();
                bitmapSource.Save(imageStream, ImageFormat.Png);
            }

            var thumAndImageResults = imageStream.ToArray();

            // The size check uses the source image's dimensions, not anything read back from the
            // encoded bytes.
            int w = bitmapSource.Width;
            int h = bitmapSource.Height;
            if ((maxwidth > 0 && w > maxwidth) || (maxheight > 0 && h > maxheight))
            {
                var spec = new ImageSpec();
                spec.ImageData = thumAndImageResults;
                spec.Process(maxwidth, maxheight);
                thumAndImageResults = spec.ImageData;
            }
            return thumAndImageResults;
        }

        /// <summary>
        /// Clipboard DIB data lacks the 14-byte BMP file header that the Bitmap stream constructor
        /// expects, so one is built and written in front of the DIB. Returns null when the DIB data
        /// is missing or not a MemoryStream.
        /// </summary>
        private Image ImageFromClipboardDib()
        {
            var ms = Clipboard.GetData("DeviceIndependentBitmap") as MemoryStream;
            if (ms != null)
            {
                var dibBuffer = new byte[ms.Length];
                ms.Read(dibBuffer, 0, dibBuffer.Length);

                // use the ChemIntegration version of BinaryStructConverter - which handles
                //both 32 and 64 bit images
                BITMAPINFOHEADER infoHeader = BinaryStructConverter.FromByteArray<BITMAPINFOHEADER>(dibBuffer);
                int fileHeaderSize = Marshal.SizeOf(typeof(BITMAPFILEHEADER));
                int infoHeaderSize = infoHeader.biSize;
                // bfSize counts the file header, the info header and biSizeImage; the palette and
                // masks are counted only in bfOffBits below.
                int fileSize = fileHeaderSize + infoHeader.biSize + infoHeader.biSizeImage;

                var fileHeader = new BITMAPFILEHEADER();
                fileHeader.bfType = BITMAPFILEHEADER.BM;
                fileHeader.bfSize = fileSize;
                fileHeader.bfReserved1 = 0;
                fileHeader.bfReserved2 = 0;
                // When biClrUsed is 0, an image of 8 or fewer bits per pixel carries a full
                // palette of 2^bits entries; 8 bits gives 256 colors, 1024 bytes at 4 bytes each.
                int colorCount = infoHeader.biClrUsed;
                if (colorCount == 0 && infoHeader.biBitCount > 0 && infoHeader.biBitCount <= 8)
                    colorCount = 1 << infoHeader.biBitCount;
                // Compression 3 (BI_BITFIELDS) with a 40-byte header stores three 4-byte color
                // masks after the header; larger headers hold the masks inside, so they add
                // nothing here.
                int maskSize = (infoHeader.biCompression == 3 && infoHeaderSize == 40) ? 12 : 0;
                // Example: an 8-bit uncompressed image with a 40-byte header gives 14 + 40 + 0 +
                // 1024 = 1078; a 32-bit BI_BITFIELDS image gives 14 + 40 + 12 + 0 = 66.
                fileHeader.bfOffBits = fileHeaderSize + infoHeaderSize + maskSize + colorCount * 4;

                byte[] fileHeaderBytes = BinaryStructConverter.ToByteArray(fileHeader);

                //write dib with file header to stream
                var msBmp = new MemoryStream();
                // Only fileHeaderSize bytes are written, the 14 that Pack = 2 gives; the stream is
                // then rewound so the Bitmap constructor starts at the header.
                msBmp.Write(fileHeaderBytes, 0, fileHeaderSize);
                msBmp.Write(dibBuffer, 0, dibBuffer.Length);
                msBmp.Seek(0, SeekOrigin.Begin);

                return new Bitmap(msBmp);
            }
            return null;
        }
    }
}
