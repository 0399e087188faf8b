using System;
using System.Drawing;
using System.IO;
using Pelrizo.ElnAPI.Models.Helpers;

namespace LordaTix
{
    /// <summary>
    /// Holds image bytes together with the image loaded from them.
    /// </summary>
    public class ImageSpec : IDisposable
    {
        private byte[] fldImageData;
        private Image fldImage;

        /// <summary>
        /// The raw image bytes. Setting them reloads the image.
        /// </summary>
        public byte[] ImageData
        {
            get
            {
                return fldImageData;
            }
            set
            {
                if (fldImage != null)
                {
                    fldImage.Dispose();
                }
                fldImageData = value;
                fldImage = Image.FromStream(new MemoryStream(fldImageData));
            }
        }

        /// <summary>
        /// Processes the image, limiting it to the given size.
        /// </summary>
        public void Process(int maxWidth = 0, int maxHeight = 0, bool forceBitmap = false, bool throwExceptions = false)
        {
            byte[] processedData = ImageHelper.ProcessImage(ImageData, maxWidth, maxHeight, forceBitmap, throwExceptions, false);
            ImageData = processedData;
        }

        public void Dispose()
        {
            if (fldImage != null)
            {
                fldImage.Dispose();
                fldImage = null;
            }
        }
    }
}
