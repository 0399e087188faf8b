/*
 * Pairs a System.Drawing Image with a name and owns that image, so disposing the object disposes
 * the image and ignores any exception the image throws while doing so.
 */
using System;
using System.Drawing;

namespace Pelrizo.OfficeIntegration
{
    public class ImageObject : IDisposable
    {
        private bool disposed;

        public ImageObject(Image image, string name)
        {
            Name = name;
            Image = image;
        }

        public string Name { get; set; }

        public Image Image { get; set; }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Later calls return here, so the image is disposed at most once.
            if (disposed)
            {
                return;
            }

            try
            {
                if (Image != null)
                {
                    Image.Dispose();
                }
            }
            catch (Exception)
            {
            }

            disposed = true;
        }
    }
}
