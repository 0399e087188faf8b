/*
 * Renders pages of an XPS file to PNG files, writing full images into an "images" folder and
 * thumbnails into a "thumbnails" folder under a base folder. All three public Create methods lead
 * into the private CreateImagesAndThumbnails, which checks the file, resolves default sizes and
 * runs the rendering on an STA thread. RenderPagesToFiles opens the document, applies the MaxPages
 * limit and measures the largest requested page so that every page shares one scaled target size.
 * It then renders each page through RenderPageToFiles and RenderPageToFile. Results are reported
 * through Success, Exception, Pages, TooManyPages and the Rendered lists instead of being thrown;
 * those lists are appended to and never cleared, and TooManyPages is never reset.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Xps.Packaging;

namespace Pelrizo.OfficeIntegration
{

    public class XpsToPng2
    {
        /// <summary>
        /// Static and settable, so a change here affects every instance that later renders without
        /// an explicit size.
        /// </summary>
        public static Size DefaultImageMaxSize { get; set; }

        public static Size DefaultThumbnailMaxSize { get; set; }

        /// <summary>
        /// With the paper size shown, the image default works out to 1234 x 1696.
        /// </summary>
        static XpsToPng2()
        {
            Size xpsToPngPaperSizes = new Size(617, 848); //hard coded!!! This value represents xps paper size.
            DefaultImageMaxSize = new Size(xpsToPngPaperSizes.Width * 2, xpsToPngPaperSizes.Height * 2);  //increased by factor of 2 to avoid blurry images when zoomed in.
            DefaultThumbnailMaxSize = new Size(200, 200);
        }

        public XpsToPng2()
        {
            RenderedImages = new List<int>();
            RenderedThumbnails = new List<int>();
        }

        public string XpsFilePath
        {
            get;
            set;
        }

        /// <summary>
        /// When no base folder is set, or it is set to an empty string, files go beside the XPS
        /// file.
        /// </summary>
        public string BaseFolderPath
        {
            get
            {
                if (!string.IsNullOrEmpty(_baseFolderPath))
                {
                    return _baseFolderPath;
                }
                else
                {
                    return Path.GetDirectoryName(XpsFilePath);
                }
            }
            set
            {
                _baseFolderPath = value;
            }
        }
        private string _baseFolderPath;

        /// <summary>
        /// Zero or a negative value means no limit on how many pages may be requested.
        /// </summary>
        public int MaxPages
        {
            get;
            set;
        }

        /// <summary>
        /// The total page count of the document, set on each render once the file has been opened.
        /// </summary>
        public int Pages
        {
            get;
            private set;
        }

        /// <summary>
        /// These are 1-based page numbers, in the order the pages were rendered.
        /// </summary>
        public List<int> RenderedImages
        {
            get;
            private set;
        }

        public List<int> RenderedThumbnails
        {
            get;
            private set;
        }

        public bool Success
        {
            get;
            private set;
        }

        public bool TooManyPages
        {
            get;
            private set;
        }

        public Exception Exception
        {
            get;
            private set;
        }

        /// <summary>
        /// A null page list means every page, and a null or empty size means the default size.
        /// </summary>
        public void CreateImages(List<int> pageNumberList, Size? maxSize = null)
        {
            CreateImagesAndThumbnails(pageNumberList, true, maxSize, false, null);
        }

        public void CreateThumbnails(List<int> pageNumberList, Size? maxThumbnailSize = null)
        {
            CreateImagesAndThumbnails(pageNumberList, false, null, true, maxThumbnailSize);
        }

        public void CreateImagesAndThumbnails(List<int> pageNumberList, Size? maxSize = null, Size? maxThumbnailSize = null)
        {
            CreateImagesAndThumbnails(pageNumberList, true, maxSize, true, maxThumbnailSize);
        }


        /// <summary>
        /// A missing file sets Success to false and records the error without throwing, leaving
        /// Pages and the Rendered lists as they were.
        /// </summary>
        private void CreateImagesAndThumbnails(List<int> pageNumberList, bool createImages, Size? maxSize, bool createThumbnails, Size? maxThumbnailSize)
        {
            if (!File.Exists(this.XpsFilePath))
            {
                this.Success = false;
                this.Exception = new InvalidOperationException("Invalid XpsFilePath");
                return;
            }

            var maxSizeOrDefault = SizeOrDefault(maxSize, DefaultImageMaxSize);
            var maxThumbnailSizeOrDefault = SizeOrDefault(maxThumbnailSize, DefaultThumbnailMaxSize);

            // WPF rendering needs an STA thread, so the current thread is used when it is already
            // STA; otherwise a dedicated STA thread runs the work and is joined, which makes the
            // call synchronous either way.
            if (ApartmentState.STA.Equals(Thread.CurrentThread.GetApartmentState()))
            {
                RenderPagesToFiles(pageNumberList, createImages, maxSizeOrDefault, createThumbnails, maxThumbnailSizeOrDefault);
            }
            else
            {
                var getThread = new Thread(delegate () { RenderPagesToFiles(pageNumberList, createImages, maxSizeOrDefault, createThumbnails, maxThumbnailSizeOrDefault); });
                getThread.SetApartmentState(ApartmentState.STA);
                getThread.Start();
                getThread.Join();
            }
        }

        private void RenderPagesToFiles(List<int> pageNumberList, bool createImages, Size maxSize, bool createThumbnails, Size maxThumbnailSize)
        {
            try
            {
                using (var xpsDoc = new XpsDocument(this.XpsFilePath, FileAccess.Read))
                {
                    var documentPageSequence = xpsDoc.GetFixedDocumentSequence();

                    this.Pages = documentPageSequence.DocumentPaginator.PageCount;
                    // A document with no pages renders nothing and still ends with Success set to
                    // true.
                    if (this.Pages > 0)
                    {
                        if (pageNumberList == null)
                        {
                            pageNumberList = Enumerable.Range(1, this.Pages).ToList();
                        }

                        // The count includes duplicate page numbers, so with MaxPages 10 a request
                        // for 12 entries fails; the exception is caught below and lands in
                        // Exception.
                        if (this.MaxPages > 0 && pageNumberList.Count > this.MaxPages)
                        {
                            this.TooManyPages = true;
                            throw new ApplicationException(string.Format("Too many pages ({0}) requested, max {1} allowed", pageNumberList.Count, this.MaxPages));
                        }

                        // All pages share one target size, taken from the widest and tallest
                        // requested pages shrunk to fit the maximum.
                        var pageSetSpec = MeasurePageSet(documentPageSequence, pageNumberList);

                        var scaledSize = ShrinkToFit(pageSetSpec.PageSize, (System.Drawing.SizeF)maxSize);
                        var scaledThumbnailSize = ShrinkToFit(pageSetSpec.PageSize, (System.Drawing.SizeF)maxThumbnailSize);
                        foreach (var page in pageNumberList)
                        {
                            RenderPageToFiles(documentPageSequence, page, createImages, scaledSize, createThumbnails, scaledThumbnailSize);
                        }
                    }
                }

                // These are set only after every page has rendered, so a failure partway leaves
                // the earlier files and their Rendered entries in place.
                this.Exception = null;
                this.Success = true;
            }
            catch (Exception exc)
            {
                this.Exception = exc;
                this.Success = false;
            }
        }

        private void RenderPageToFiles(System.Windows.Documents.FixedDocumentSequence documentPageSequence, int pageNumber, bool createImage, System.Drawing.SizeF size, bool createThumbnail, System.Drawing.SizeF thumbnailSize)
        {
            // Page numbers are 1-based, while GetPage takes a 0-based index.
            using (var documentPage = documentPageSequence.DocumentPaginator.GetPage(pageNumber - 1))
            {
                var fixedPage = (FixedPage)documentPage.Visual;
                // Brings the page's layout up to date before it is rendered.
                fixedPage.UpdateLayout();
                // The number is padded to three digits (page 7 gives image007.png), and the same
                // name is used in both folders.
                var fileName = string.Format("image{0:000}.png", pageNumber);
                if (createImage)
                {
                    var folderPath = Path.Combine(this.BaseFolderPath, "images");
                    var start = DateTime.Now;
                    RenderPageToFile(documentPage, folderPath, fileName, size);
                    this.RenderedImages.Add(pageNumber);
                    Trace.WriteLine($"XpsToPng2: Created image for page {pageNumber}, {(DateTime.Now - start).TotalMilliseconds}", "DEBUG");
                }
                if (createThumbnail)
                {
                    var folderPath = Path.Combine(this.BaseFolderPath, "thumbnails");
                    var start = DateTime.Now;
                    RenderPageToFile(documentPage, folderPath, fileName, thumbnailSize);
                    this.RenderedThumbnails.Add(pageNumber);
                    Trace.WriteLine($"XpsToPng2: Created thumbnail for page {pageNumber}, {(DateTime.Now - start).TotalMilliseconds}", "DEBUG");
                }
            }
        }

        /// <summary>
        /// The zoom comes only from the target height, so every page is stretched to that same
        /// pixel height. For example, an 800 x 1000 page with a target height of 500 gives zoom
        /// 0.5, 48 dpi and a 400 x 500 bitmap.
        /// </summary>
        private static void RenderPageToFile(DocumentPage documentPage, string folderPath, string fileName, System.Drawing.SizeF size)
        {
            Directory.CreateDirectory(folderPath);
            var path = Path.Combine(folderPath, fileName);


            var zoom = size.Height / (float)documentPage.Size.Height;

            var dpi = 96d * zoom;

            // The casts truncate fractional pixels.
            var width = (int)(documentPage.Size.Width * zoom);
            var height = (int)(documentPage.Size.Height * zoom);

            var renderBitmap = new RenderTargetBitmap(width, height, dpi, dpi, PixelFormats.Pbgra32);

            renderBitmap.Render(documentPage.Visual);
            renderBitmap.Freeze();

            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(renderBitmap));
            // FileMode.Create overwrites any existing file with the same name.
            using (var fileStream = new FileStream(path, FileMode.Create))
            {
                encoder.Save(fileStream);
            }
        }

        /// <summary>
        /// Scales originalSizeF down, keeping its aspect ratio, so that it fits within maxSizeF,
        /// and never enlarges it. A zero or negative maximum leaves that dimension unbounded. For
        /// example, 816 x 1056 against 200 x 200 gives the ratios 0.245 and 0.189, so the factor is
        /// 0.189 and the result is about 154.5 x 200. The same page against the default 1234 x 1696
        /// already fits and is returned unchanged.
        /// </summary>
        private static System.Drawing.SizeF ShrinkToFit(System.Drawing.SizeF originalSizeF, System.Drawing.SizeF maxSizeF)
        {
            if (maxSizeF.Width <= 0)
            {
                maxSizeF.Width = originalSizeF.Width;
            }

            if (maxSizeF.Height <= 0)
            {
                maxSizeF.Height = originalSizeF.Height;
            }

            if (originalSizeF.IsEmpty || (maxSizeF.Width >= originalSizeF.Width && maxSizeF.Height >= originalSizeF.Height))
            {
                return originalSizeF;
            }

            // Starting at 1 caps the factor, so the size can only shrink.
            var scaleFactor = 1f;
            if (originalSizeF.Width > 0)
            {
                scaleFactor = Math.Min(scaleFactor, maxSizeF.Width / originalSizeF.Width);
            }
            if (originalSizeF.Height != 0)
            {
                scaleFactor = Math.Min(scaleFactor, maxSizeF.Height / originalSizeF.Height);
            }

            var newSize = new System.Drawing.SizeF(originalSizeF.Width * scaleFactor, originalSizeF.Height * scaleFactor);
            // This covers an original with one zero side. For example, 0 x 2000 against 200 x 200
            // scales to 0 x 200, and the width is then set from the maximum's aspect ratio to 200.
            if (newSize.Width == 0 && newSize.Height != 0 && maxSizeF.Width != 0 && maxSizeF.Height != 0)
            {
                newSize.Width = (newSize.Height / maxSizeF.Height) * maxSizeF.Width;
            }
            else if (newSize.Height == 0 && newSize.Width != 0 && maxSizeF.Width != 0 && maxSizeF.Height != 0)
            {
                newSize.Height = (newSize.Width / maxSizeF.Width) * maxSizeF.Height;
            }

            // The final clamp keeps both sides inside the maximum after the fallback above.
            newSize.Width = Math.Min(maxSizeF.Width, newSize.Width);
            newSize.Height = Math.Min(maxSizeF.Height, newSize.Height);

            return newSize;
        }

        /// <summary>
        /// Finds the bounding size of the requested pages; the width and height can come from
        /// different pages. Any error is logged under ERROR and rethrown to RenderPagesToFiles,
        /// which records it.
        /// </summary>
        private static PageSetSpec MeasurePageSet(System.Windows.Documents.FixedDocumentSequence documentPageSequence, List<int> pages)
        {
            var pageSetSpec = new PageSetSpec();
            try
            {
                if (pages == null)
                {
                    for (int i = 1; i <= documentPageSequence.DocumentPaginator.PageCount; i++)
                    {
                        pageSetSpec.PageList.Add(i);
                    }
                }
                else
                {
                    pageSetSpec.PageList.AddRange(pages);
                }

                foreach (var page in pageSetSpec.PageList)
                {
                    using (var documentPage = documentPageSequence.DocumentPaginator.GetPage(page - 1))
                    {
                        pageSetSpec.PageWidth = Math.Max(pageSetSpec.PageWidth, documentPage.Size.Width);
                        pageSetSpec.PageHeight = Math.Max(pageSetSpec.PageHeight, documentPage.Size.Height);
                    }
                }

            }
            catch (Exception exc)
            {
                Trace.WriteLine(string.Format("XPSHelper::MeasurePageSet exception: {0}", exc.Message), "ERROR");
                throw exc;
            }

            return pageSetSpec;
        }

        /// <summary>
        /// Starts at 0 x 0, so if no pages are measured PageSize is empty and ShrinkToFit returns
        /// it unchanged.
        /// </summary>
        private class PageSetSpec
        {
            public PageSetSpec()
            {
                PageList = new List<int>();
            }

            public double PageWidth
            {
                get;
                set;
            }

            public double PageHeight
            {
                get;
                set;
            }

            public SizeF PageSize
            {
                get
                {
                    return new SizeF((float)this.PageWidth, (float)this.PageHeight);
                }
            }

            public List<int> PageList
            {
                get;
                private set;
            }

            public int PageCount
            {
                get
                {
                    return this.PageList.Count;
                }
            }
        }

        /// <summary>
        /// IsEmpty is true only when both sides are zero, so a size such as 0 x 300 passes through,
        /// and ShrinkToFit then treats its zero width as unbounded.
        /// </summary>
        private static Size SizeOrDefault(Size? size, Size defaultSize)
        {
            if (size == null || size.Value.IsEmpty)
            {
                return defaultSize;
            }
            else
            {
                return size.Value;
            }
        }
    }
}
