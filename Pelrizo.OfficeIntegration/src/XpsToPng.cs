using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Xps.Packaging;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Threading;
using System.Diagnostics;
using System.Drawing;

namespace Pelrizo.OfficeIntegration
{
    public class XpsToPng : IDisposable
    {
        private XpsDocument xpsDocument;
        private FixedDocumentSequence documentPageSequence;

        private bool disposed;

        public XpsToPng(string xpsFilePath, int maxPages)
        {
            this.xpsDocument = new XpsDocument(xpsFilePath, FileAccess.Read);
            try
            {
                this.documentPageSequence = xpsDocument.GetFixedDocumentSequence();
                this.Pages = this.documentPageSequence.DocumentPaginator.PageCount;
            }
            catch
            {
                this.xpsDocument.Close();
                throw;
            }
            this.MaxPages = maxPages;
        }

        public int Pages
        {
            get;
            private set;
        }

        public int MaxPages
        {
            get;
            private set;
        }

        public void Dispose()
        {
            if (!this.disposed)
            {
                this.disposed = true;

                this.documentPageSequence = null;

                if (this.xpsDocument != null)
                {
                    this.xpsDocument.Close();
                }
                this.xpsDocument = null;
            }
        }

        public List<byte[]> GetImages(List<int> pageNumberList, bool overrideMaxPagesCheck = false, double imageQualityRatio = 1.0)
        {
            return this.GetImages(pageNumberList, overrideMaxPagesCheck, imageQualityRatio, 0, 0);
        }

        public List<byte[]> GetImages(List<int> pageNumberList, bool overrideMaxPagesCheck, double imageQualityRatio, int maxWidth, int maxHeight)
        {
            List<byte[]> imageDataList = new List<byte[]>();

            // Validate that we have what should be some pages and that we aren't 
            // being asked to convert too many of them.
            if (this.Pages > 0)
            {
                int pageCount = (pageNumberList == null) ? this.Pages : pageNumberList.Count;
                if ((overrideMaxPagesCheck == false) && (this.MaxPages > 0) && (pageCount > this.MaxPages))
                {
                    throw new ApplicationException(string.Format("Too many pages ({0}) requested, max {1} allowed", pageCount, this.MaxPages));
                }

                // Calculate the effective image ratio
                PageSetSpec pageSetSpec = (maxWidth > 0 || maxHeight > 0) ? MeasurePageSet(pageNumberList) : null;
                double effectiveImageQualityRatio = GetMaxImageQualityRatio(pageSetSpec, imageQualityRatio, maxWidth, maxHeight);

                // Add each requested page to the image list
                if (pageNumberList == null)
                {
                    for (int pageIndex = 0; pageIndex < this.Pages; pageIndex++)
                    {
                        imageDataList.Add(this.GetImage(pageIndex, effectiveImageQualityRatio));
                    }
                }
                else
                {
                    foreach (int pageNumber in pageNumberList)
                    {
                        imageDataList.Add(this.GetImage(pageNumber-1, effectiveImageQualityRatio));
                    }
                }
            }

            return imageDataList;
        }

        private byte[] GetImage(int pageIndex, double imageQualityRatio)
        {
            byte[] imageData = null;

            // Obtain the visual for the required page.
            using (DocumentPage documentPage = this.documentPageSequence.DocumentPaginator.GetPage(pageIndex))
            {
                // Through experimentation, it was discovered that 
                // the image sometimes loaded does not display correctly
                // in applications.  User reports of not all content being
                // available were received.  This is because the page has not 
                // completed its layout cycle and the visual is "incompletely 
                // measured." To fix this problem, this method has to be called 
                // so that the laying out of the page content completes 
                // before the visual is rendered.
                ((FixedPage)documentPage.Visual).UpdateLayout();

                // Create the Png image from the page visual.
                double dpi = 96.0 * imageQualityRatio;
                int width = (int)(documentPage.Size.Width * imageQualityRatio);
                int height = (int)(documentPage.Size.Height * imageQualityRatio);
                RenderTargetBitmap renderTarget = new RenderTargetBitmap(width, height, dpi, dpi, PixelFormats.Pbgra32);
                renderTarget.Render(documentPage.Visual);
                renderTarget.Freeze();
                PngBitmapEncoder pngEncoder = new PngBitmapEncoder();
                pngEncoder.Frames.Add(BitmapFrame.Create(renderTarget));

                // Save the encoder output to the stream.
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    pngEncoder.Save(memoryStream);
                    imageData = memoryStream.ToArray();
                }
            }

            // Return the image data.
            return imageData;
        }

        public class PageSetSpec
        {
            public PageSetSpec()
            {
                PageList = new List<int>();
            }

            public double PageWidth { get; set; }
            public double PageHeight { get; set; }
            public List<int> PageList { get; private set; }
            public int PageCount { get { return this.PageList.Count; } }
        }

        private PageSetSpec MeasurePageSet(List<int> pages)
        {
            PageSetSpec pageSetSpec = new PageSetSpec();

            try
            {
                // Create a list of page numbers based on whether the caller wants to 
                // specify which pages should be measured, and calculate the maximum 
                // width and height of those pages respectively.
                if (pages == null)
                {
                    for (int index = 1; index <= this.Pages; ++index)
                    {
                        pageSetSpec.PageList.Add(index);
                    }
                }
                else
                {
                    pageSetSpec.PageList.AddRange(pages);
                }

                foreach (int pageNumber in pageSetSpec.PageList)
                {
                    // Get the page at the given index
                    using (DocumentPage documentPage = this.documentPageSequence.DocumentPaginator.GetPage(pageNumber-1))
                    {
                        // Update the running maximum for page width and height
                        pageSetSpec.PageWidth = Math.Max(pageSetSpec.PageWidth, documentPage.Size.Width);
                        pageSetSpec.PageHeight = Math.Max(pageSetSpec.PageHeight, documentPage.Size.Height);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(String.Format("XPSHelper::MeasurePageSet exception: {0}", ex.Message), "ERROR");
                throw ex;
            }

            return pageSetSpec;
        }

        private static double GetMaxImageQualityRatio(PageSetSpec pageSetSpec, double suggestedQualityRatio, int maxWidth, int maxHeight)
        {
            List<double> possibleRatios = new List<double>();
            if (suggestedQualityRatio > 0)
            {
                possibleRatios.Add(suggestedQualityRatio);
            }
            if (maxWidth > 0 && pageSetSpec.PageWidth > 0)
            {
                possibleRatios.Add(maxWidth / pageSetSpec.PageWidth);
            }
            if (maxHeight > 0 && pageSetSpec.PageHeight > 0)
            {
                possibleRatios.Add(maxHeight / pageSetSpec.PageHeight);
            }

            return possibleRatios.Count > 0 ? possibleRatios.Min() : 1.0;
        }
    }

    public class XpsToPngMTA
    {
        public static List<byte[]> GetImageData(string xpsFilePath, List<int> pageNumbers, int maxPages, double imageQualityRatio = 0, int maxWidth = 0, int maxHeight = 0)
        {
            List<byte[]> imageData = new List<byte[]>();
            Exception exception = null;

            // We are reluctant to call XpsDocument from anything other than STA thread.
            Thread workerThread = new Thread(() =>
            {
                GetImageDataWorkerFunction(xpsFilePath, pageNumbers, maxPages, imageQualityRatio, maxWidth, maxHeight, imageData, out exception);
            });
            workerThread.SetApartmentState(ApartmentState.STA);
            workerThread.Start();
            workerThread.Join();

            if (exception != null)
            {
                throw exception;
            }

            return imageData;
        }

        private static void GetImageDataWorkerFunction(string xpsFilePath, List<int> pageNumbers, int maxPages, double imageQualityRatio, int maxWidth, int maxHeight, List<byte[]> imageData, out Exception exception)
        {
            exception = null;

            if (maxPages > 0 && pageNumbers != null && pageNumbers.Count > maxPages)
            {
                exception = new ApplicationException(string.Format("Too many pages ({0}) requested, max {1} specified", pageNumbers.Count, maxPages));
                return;
            }

            XpsToPng renderer = null;
            try
            {
                // Get the number of the pages in the presentation.  Use this value to 
                // determine if a valid range of pages (1-pageCount) was specified and 
                // if not, increase/decrease to lie within the range.
                renderer = new XpsToPng(xpsFilePath, maxPages);
                bool overrideMaxPagesCheck = maxPages <= 0; // have already checked the pageNumbers count above
                List<byte[]> pageImages = renderer.GetImages(pageNumbers, overrideMaxPagesCheck, imageQualityRatio, maxWidth, maxHeight);

                // Add given the images to the result set.
                imageData.AddRange(pageImages);
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            finally
            {
                if (renderer != null)
                {
                    renderer.Dispose();
                    renderer = null;
                }
            }
        }
    }
}
