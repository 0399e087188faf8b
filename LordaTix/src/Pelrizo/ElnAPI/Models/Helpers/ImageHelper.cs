using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace Pelrizo.ElnAPI.Models.Helpers
{
    /// <summary>
    /// Prepares images for the notebook
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>
        /// Shrinks the image to fit into maxWidth x maxHeight (0: no limit), keeping its aspect ratio, and its format when it is
        /// a JPEG, else as PNG (always PNG when forceBitmap). An image that fits is returned as it is, unless allowUpscale.
        /// On an error it throws when throwExceptions, else the data come back as they are.
        /// </summary>
        public static byte[] ProcessImage(byte[] imageData, int maxWidth, int maxHeight, bool forceBitmap, bool throwExceptions, bool allowUpscale)
        {
            try
            {
                using (var image = Image.FromStream(new MemoryStream(imageData)))
                {
                    var scale = Math.Min(maxWidth > 0 ? (double)maxWidth / image.Width : double.MaxValue,
                        maxHeight > 0 ? (double)maxHeight / image.Height : double.MaxValue);
                    if (scale == double.MaxValue || (scale >= 1 && !allowUpscale))
                    {
                        return imageData;
                    }
                    var width = Math.Max(1, (int)Math.Round(image.Width * scale));
                    var height = Math.Max(1, (int)Math.Round(image.Height * scale));
                    using (var resized = new Bitmap(width, height))
                    using (var stream = new MemoryStream())
                    {
                        using (var graphics = Graphics.FromImage(resized))
                        {
                            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                            graphics.DrawImage(image, 0, 0, width, height);
                        }
                        resized.Save(stream, !forceBitmap && ImageFormat.Jpeg.Equals(image.RawFormat) ? ImageFormat.Jpeg : ImageFormat.Png);
                        return stream.ToArray();
                    }
                }
            }
            catch (Exception) when (!throwExceptions)
            {
                return imageData;
            }
        }
    }
}
