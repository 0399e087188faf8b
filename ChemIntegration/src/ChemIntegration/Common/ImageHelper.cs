namespace ChemIntegration.Common {
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.IO;

    public static class ImageHelper {

        /// <summary>
        /// Converts the supplied image to a bitmap
        /// </summary>
        /// <param name="image">The image to convert.</param>
        /// <param name="imageFormat">The format to use when creating the bitmap.</param>
        /// <returns>The image as a bitmap</returns>
        public static byte[] ImageToBitmapBytes(Image image, ImageFormat imageFormat) {
            byte[] results = null;
            if (image is Metafile) {
                results = MetafileToBitmapBytes((Metafile)image, imageFormat);
            } else if (image is Bitmap) {
                using (MemoryStream ms = new MemoryStream()) {
                    ((Bitmap)image).Save(ms, imageFormat);
                    results = ms.ToArray();
                }
            }
            return results;
        }

        /// <summary>
        /// Converts a Metafile to a bitmap
        /// </summary>
        /// <param name="mf">The metafile to convert</param>
        /// <param name="imageFormat">The image format.</param>
        /// <returns>The metafile image as bitmap</returns>
        private static byte[] MetafileToBitmapBytes(Metafile mf, ImageFormat imageFormat) {
            byte[] results = null;
            int width = 5;
            int height = 5;
            if (mf != null) {
                width = mf.Width;
                height = mf.Height;
            }
            using (Bitmap metafileAsBitmap = new Bitmap( width, height, PixelFormat.Format32bppArgb)) {
                using (Graphics g = Graphics.FromImage(metafileAsBitmap)) {
                    g.Clear(Color.White);
                    if (mf != null) {
                        GraphicsUnit gu = GraphicsUnit.Pixel;
                        g.DrawImage(mf, metafileAsBitmap.GetBounds(ref gu), mf.GetBounds(ref gu), gu);
                    }
                }
                using (MemoryStream ms = new MemoryStream()) {
                    metafileAsBitmap.Save(ms, imageFormat);
                    results = ms.ToArray();
                }
            }
            return results;
        }

        /// <summary>
        /// Scale an image using bicubic interpolation
        /// </summary>
        /// <param name="originalImagePath">The path to the original image (supports those file types supported by the Image.FromFile() method)</param>
        /// <param name="rescaledImagePath">The path where the rescaled image will be saved</param>
        /// <param name="scale">The scale factor</param>
        public static void RescaleImageFile(string originalImagePath, string rescaledImagePath, float scale) {
            Image imgOriginal = null;
            Bitmap rescaledBitmap = null;
            try {
                imgOriginal = Image.FromFile(originalImagePath);
                Size imgSize = new Size((int)System.Math.Round(scale * imgOriginal.Width), (int)System.Math.Round(scale * imgOriginal.Height));
                rescaledBitmap = new Bitmap(imgSize.Width, imgSize.Height);
                rescaledBitmap.SetResolution(imgOriginal.HorizontalResolution, imgOriginal.VerticalResolution);
                using (Graphics g = Graphics.FromImage(rescaledBitmap)) {
                    g.Clear(Color.White);
                    g.CompositingQuality = CompositingQuality.HighQuality;
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    g.DrawImage(imgOriginal, 0, 0, rescaledBitmap.Width, rescaledBitmap.Height);
                }
                rescaledBitmap.Save(rescaledImagePath);
            } finally {
                if (imgOriginal != null) {
                    imgOriginal.Dispose();
                }
                if (rescaledBitmap != null) {
                    rescaledBitmap.Dispose();
                }
            }
        }
    }
}
