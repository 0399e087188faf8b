/*
 * Produces icons for the UI in two ways. From an executable's associated icon, it returns a GDI+
 * Icon, a Bitmap that can be faded by an opacity factor, or a WPF ImageSource. From PNG files
 * embedded under Resources in this assembly, it returns an image chosen by the Applications enum.
 * The executable-path methods fall back to the shared system application icon when extraction
 * fails and do not dispose that shared instance. The assembly name is read once in the static
 * constructor and used to build pack URIs for the embedded images.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO.Packaging;
using System.Reflection;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Obtavik.DesktopConnector.DesktopClientLib.Util
{
    public static class IconUtil
    {
        #region Data members

        /// <summary>
        /// Short name of the assembly containing this class, used as the component part of resource
        /// pack URIs.
        /// </summary>
        private static readonly string _assemblyName;

        #endregion

        #region Constructor

        static IconUtil()
        {
            _assemblyName = Assembly.GetAssembly(typeof(IconUtil)).GetName().Name;
        }

        #endregion

        #region Icon Methods

        public static Icon GetApplicationIcon(string exePath)
        {
            try
            {
                // Throws for a missing file or an invalid path, which the catch turns into the
                // generic application icon.
                return Icon.ExtractAssociatedIcon(exePath);
            }
            catch (Exception)
            {
                return SystemIcons.Application;
            }
        }

        public static Bitmap GetApplicationIconAsBitmap(string exePath, float opacity=1.0f)
        {
            Icon icon = GetApplicationIcon(exePath);
            Bitmap bitmap = icon.ToBitmap();
            // The fallback is compared by reference, so the shared system icon is never disposed
            // while an extracted icon is.
            if (icon != SystemIcons.Application)
                icon.Dispose();
            // Exactly 1.0 skips the redraw; for example, 0.5 redraws the image with every pixel's
            // alpha halved.
            if (opacity != 1.0f)
            {
                Bitmap opaque = bitmap.CreateOpaqueImage(opacity);
                // CreateOpaqueImage returns its input on failure, so the unfaded bitmap is
                // disposed only when a new bitmap came back.
                if (opaque != bitmap)
                    bitmap.Dispose();
                return opaque;
            }
            else
                return bitmap;
        }

        public enum Applications
        {
            ObtavikDraw,
            ChemDraw,
            Marvin,
            Excel,
            Word
        }

        public static ImageSource GetApplicationIconAsImageSource(string exePath)
        {
            Icon icon = GetApplicationIcon(exePath);
            try
            {
                // The finally block disposes a non-shared icon once the source has been created
                // from its handle, sized to the icon's own width and height.
                return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, new Int32Rect(0, 0, icon.Width, icon.Height), BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                if (icon != SystemIcons.Application)
                    icon.Dispose();
            }
        }

        public static ImageSource GetApplicationIcon(Applications application)
        {
            string fileName = GetApplicationIconFilename(application);
            return CreateImageSourceFromResourceFile(fileName);
        }

        private static string GetApplicationIconFilename(Applications application)
        {
            switch (application)
            {
                case Applications.ObtavikDraw:
                    return "bioviadraw.png";
                case Applications.ChemDraw:
                    return "chemdraw.png";
                case Applications.Marvin:
                    return "marvin.png";
                case Applications.Excel:
                    return "excel.png";
                case Applications.Word:
                    return "word.png";
                default:
                    // Any value outside the five named members maps to blank.png.
                    return "blank.png";
            }
        }

        private static ImageSource CreateImageSourceFromResourceFile(string fileName)
        {
            string uriString = $"/{_assemblyName};component/Resources/{fileName}";
            // Combines the application package URI with the relative component path into a pack
            // URI for a resource compiled into this assembly; there is no exception handling here,
            // so a missing resource file surfaces to the caller.
            Uri appUri = PackUriHelper.Create(new Uri("application://"), new Uri(uriString, UriKind.Relative));
            ImageSource imageSource = BitmapFrame.Create(appUri);
            return imageSource;
        }

        /// <summary>
        /// Draws the image through a color matrix onto a new bitmap of the same size; if anything
        /// fails it returns the input itself, so callers must compare references before disposing.
        /// </summary>
        private static Bitmap CreateOpaqueImage(this Bitmap image, float opacity)
        {
            try
            {
                //create a Bitmap the size of the image provided  
                Bitmap bmp = new Bitmap(image.Width, image.Height);

                //create a graphics object from the image  
                using (Graphics gfx = Graphics.FromImage(bmp))
                {
                    //create a color matrix object  
                    ColorMatrix matrix = new ColorMatrix();
                    // Matrix33 scales the alpha channel, and the other diagonal entries stay at
                    // the identity value 1, so colors are unchanged; for example, opacity 0.25
                    // turns alpha 200 into 50.
                    matrix.Matrix33 = opacity;

                    //create image attributes  
                    ImageAttributes attributes = new ImageAttributes();

                    //set the color(opacity) of the image  
                    attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

                    //now draw the image  
                    gfx.DrawImage(image, new Rectangle(0, 0, bmp.Width, bmp.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
                }

                return bmp;
            }
            catch (Exception)
            {
                // Returns the original instance rather than a copy.
                return image;
            }
        }

        #endregion
    }
}
