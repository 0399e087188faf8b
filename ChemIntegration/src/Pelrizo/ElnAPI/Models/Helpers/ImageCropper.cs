using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace Pelrizo.ElnAPI.Models.Helpers
{
    /// <summary>
    /// Provides API for cropping a picture by a specific color.
    /// </summary>
    public class ImageCropper
    {
        /// <summary>
        /// Crops the image provided by removing "white space" (background)
        /// </summary>
        /// <returns>Cropped image</returns>
        /// <param name="original">Original image to be processed.</param>
        /// <param name="threshold">Threshold.</param>
        /// <param name="suggestedPadding">Padding size for the remained image</param>
        /// <param name="direction">Direction to crop the white space</param>
        public static byte[] CropWhiteSpace(
            byte[] original,
            int threshold = 240,
            int suggestedPadding = 0,
            Direction direction = Direction.Both)
        {
#region base cases

            if (original == null)
                return null;

#endregion

            byte[] result = null;
            Bitmap originalBitmap = null, croppedBitmap = null; // those two bitmap objects needs to be disposed
            try
            {
                using (var originalStream = new MemoryStream(original))
                {
                    originalBitmap = new Bitmap(originalStream);
                    croppedBitmap = CropWhiteSpace(
                        originalBitmap, threshold, suggestedPadding, direction);
                }
                using (var resultStream = new MemoryStream())
                {
                    croppedBitmap.Save(resultStream, originalBitmap.RawFormat);
                    result = resultStream.ToArray();
                }
            }
            finally
            {
                if (originalBitmap != null)
                    originalBitmap.Dispose();
                if (croppedBitmap != null)
                    croppedBitmap.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Crops the image provided by removing "white space" (background)
        /// </summary>
        /// <returns>Cropped image</returns>
        /// <param name="original">Original bitmap to be processed.</param>
        /// <param name="threshold">Threshold.</param>
        /// <param name="suggestedPadding">Padding size for the remained image</param>
        /// <param name="direction">Direction to crop the white space</param>
        public static Bitmap CropWhiteSpace(
            Bitmap original,
            int threshold = 240,
            int suggestedPadding = 0,
            Direction direction = Direction.Both)
        {
            Point topLeft = Point.Empty, bottomRight = Point.Empty;

            // Firstly, lock the bitmap and load the pixels inside it to an array of integers
            var bitmapData = original.LockBits(new Rectangle(Point.Empty, original.Size),
                ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            var pixels = new int[original.Height * original.Width];
            Marshal.Copy(bitmapData.Scan0, pixels, 0, pixels.Length);
            original.UnlockBits(bitmapData);

            // Secondly, find the bounding rectangle of white space
            #region Scan for starting and ending index

            int width = bitmapData.Width, height = bitmapData.Height;
            int right = 0, bottom = 0; // starting point
            for (int index = 0; index < pixels.Length; index++)
            {
                var color = pixels[index];
                if (IsWhiteSpace(color, threshold))
                    continue; // this pixel is white space
                int x = index / bitmapData.Width, y = index % bitmapData.Width;
                bottom = x;
                height = x; // set default height and bottom to the same location as starting point
                if (width > y)
                    width = y;
                if (right < y)
                    right = y;
                else
                    break;
                break;
            }
            for (int index = pixels.Length - 1; index >= 0; index--)
            {
                var color = pixels[index];
                if (IsWhiteSpace(color, threshold))
                    continue; // this pixel is white space
                int x = index / bitmapData.Width, y = index % bitmapData.Width;
                bottom = x;
                if (width > y)
                    width = y;
                if (right < y)
                    right = y;
                else
                    break;
                break;
            }

            #endregion

            #region Scan for all Pixels Inside the boarder

            int i;
            int j;
            if (bottom >= height)
            {
                for (i = height; i <= bottom; i++)
                {
                    for (j = 0; j < width; j++)
                    {
                        var color = pixels[i * bitmapData.Width + j];
                        if (IsWhiteSpace(color, threshold))
                            continue; // this pixel is white space
                        width = j;
                        break;
                    }
                    for (int w = bitmapData.Width - 1; w > right; w--)
                    {
                        var color = pixels[i * bitmapData.Width + w];
                        if (IsWhiteSpace(color, threshold))
                            continue; // this pixel is white space
                        right = w;
                        break;
                    }
                }
            }
            else
            { // This is a weird case if the inner pixels are all white, we set the right-down point to be the center so that the whole image will be dropped
                width = right = bitmapData.Width / 2;
                height = bottom = bitmapData.Height / 2;
            }

            #endregion

            // construct the cropped image
            topLeft = new Point(width, height);
            bottomRight = new Point(right, bottom);
            int croppedWidth = bottomRight.X - topLeft.X + 1;
            int croppedHeight = bottomRight.Y - topLeft.Y + 1;
            var croppedPixels = new int[croppedWidth * croppedHeight];
            for (int row = height; row <= bottom; row++)
                Array.Copy(pixels, row * bitmapData.Width + topLeft.X,
                    croppedPixels, (row - height) * croppedWidth, croppedWidth);

            Rectangle region = new Rectangle
                               {
                                   X = (((direction & Direction.Horizontal) > 0) ? topLeft.X : 0),
                                   Y = (((direction & Direction.Vertical) > 0) ? topLeft.Y : 0),
                                   Width = (((direction & Direction.Horizontal) > 0) ? croppedWidth : bitmapData.Width),
                                   Height = (((direction & Direction.Vertical) > 0) ? croppedHeight : bitmapData.Height)
                               };
            region = AddPadding(region, original.Size, suggestedPadding, direction);
            return original.Clone(region, original.PixelFormat);
        }

        public enum Direction
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Both = Horizontal | Vertical
        }

        private static bool IsWhiteSpace(int colorValue, int threshold)
        {
            int r = (colorValue & 0x00ff0000) >> 16;
            int g = ((colorValue & 0x0000ff00) >> 8);
            int b = ((colorValue & 0x000000ff));
            return (r >= threshold) && (g >= threshold) && (b >= threshold);
        }

        private static Rectangle AddPadding(Rectangle cropped, Size originalSize, int suggestedPadding, Direction direction)
        {
            var result = new Rectangle(cropped.Location, cropped.Size);
            if (suggestedPadding <= 0)
                return result;
            if ((direction & Direction.Horizontal) > 0)
            {
                int limitation = Math.Min(cropped.Left, originalSize.Width - cropped.Right);
                int padding = Math.Min(limitation, suggestedPadding);
                result.X = cropped.Left - padding;
                result.Width = cropped.Width + 2 * padding;
            }
            if ((direction & Direction.Vertical) > 0)
            {
                int limitation = Math.Min(cropped.Top, originalSize.Height - cropped.Bottom);
                int padding = Math.Min(limitation, suggestedPadding);
                result.Y = cropped.Top - padding;
                result.Height = cropped.Height + 2 * padding;
            }
            return result;
        }
    }
}
