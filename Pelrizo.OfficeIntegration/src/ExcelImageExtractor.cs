/*
 * Opens an Excel workbook read-only in a hidden Excel instance through COM interop and collects
 * images from it into ImageObjects. Run drives the flow: it waits until the file can be read,
 * starts and configures Excel, opens the workbook, walks every sheet through
 * ExtractImagesFromExcel, validates the result, and then closes the workbook, quits Excel and
 * releases the COM objects in its finally block. Visible worksheets pass their selected areas or
 * used range to GetImages, falling back to up to five embedded charts, while chart sheets yield
 * one chart image. Chart images come first from a PNG export to a temporary folder beside the
 * workbook, and otherwise from a clipboard copy. Every level checks the shared cancellation token
 * and reports progress through the status callback.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using Application = Microsoft.Office.Interop.Excel.Application;
using Window = Microsoft.Office.Interop.Excel.Window;
using DataFormats = System.Windows.Forms.DataFormats;

namespace Pelrizo.OfficeIntegration
{
    public partial class ExcelImageExtractor : IDisposable
    {
        /// <summary>
        /// Pixel limits checked by ValidateRangeSize and used as the base height in
        /// CalculateMaxHeight.
        /// </summary>
        private const Int32 MAX_EXCEL_IMAGE_SIZE = 2000000;
        private const Int32 MAX_EXCEL_IMAGE_HEIGHT = 850;
        private const Int32 MAX_EXCEL_IMAGE_WIDTH = 1150;
        /// <summary>
        /// Excel reports range sizes in points; multiplying by 20 gives twips, which
        /// ConvertTwipsToPixels turns into pixels at 1440 twips per inch.
        /// </summary>
        private const Int32 TWIPS_PER_POINT = 20;
        /// <summary>
        /// GetDeviceCaps indexes for the screen's logical pixels per inch, horizontally (88) and
        /// vertically (90).
        /// </summary>
        private const Int32 WU_LOGPIXELSX = 88;
        private const Int32 WU_LOGPIXELSY = 90;
        private const Int32 CF_ENHMETAFILE = 14;

        /// <summary>
        /// GetDC, GetDeviceCaps and ReleaseDC are used together by ConvertTwipsToPixels to read the
        /// screen DPI.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hDc, int nIndex);

        [System.Runtime.InteropServices.DllImportAttribute("user32.dll")]
        private static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDc);

        [System.Runtime.InteropServices.DllImportAttribute("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hWnd);

        [System.Runtime.InteropServices.DllImportAttribute("user32.dll")]
        private static extern Boolean OpenClipboard(IntPtr h);

        [System.Runtime.InteropServices.DllImportAttribute("user32.dll")]
        private static extern Boolean CloseClipboard();

        [System.Runtime.InteropServices.DllImportAttribute("user32.dll")]
        private static extern IntPtr GetClipboardData(Int32 type);

        [System.Runtime.InteropServices.DllImportAttribute("user32.dll", ExactSpelling = true, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        private static extern short IsClipboardFormatAvailable(int uFormat);

        [System.Runtime.InteropServices.DllImportAttribute("gdi32.dll")]
        private static extern IntPtr CopyEnhMetaFile(IntPtr hemfSrc, IntPtr hNULL);

        /// <summary>
        /// Holds the wrapped exception from the last failed Run; Run resets it to null at its start
        /// and on success.
        /// </summary>
        public Exception Exception { get; private set; }
        private IntPtr _handle = IntPtr.Zero;
        /// <summary>
        /// Created lazily, so reading this property never returns null; ExtractImagesFromExcel
        /// replaces the whole collection with the one built from the sheets.
        /// </summary>
        public ImageObjectCollection ImageObjects {
            get
            {
                if (_imageObjects== null)
                {
                    _imageObjects = new ImageObjectCollection();
                }
                return _imageObjects;
            }
            private set { _imageObjects = value; }
        }
        public Boolean IsCancelled { get { return _cancellationToken.IsCancellationRequested; } }
        /// <summary>
        /// A run that completed but was cancelled still reports failure, because the token is
        /// checked on every read.
        /// </summary>
        public Boolean IsSuccess { get { return _isSuccess && !IsCancelled; } }

        /// <summary>
        /// Only stores its arguments; Excel is not started until Run. The status callback may be
        /// null, since OnStatusUpdate checks for it.
        /// </summary>
        public ExcelImageExtractor(String filePath, IntPtr hwnd, Action<String, String, bool> statusUpdateAction, CancellationToken cancellationToken)
        {
            _filePath = filePath;
            _handle = hwnd;
            _statusUpdateAction = statusUpdateAction;
            _cancellationToken = cancellationToken;
        }

        public void Run()
        {
            // Reset so that a repeated Run does not report the outcome of the previous one.
            _isSuccess = false;
            Exception = null;

            // Switches the current thread to en-US before any Excel call; the thread keeps that
            // culture after Run returns.
            ChangeToExcelCompatibleCulture();

            try
            {
                // Polls every 200 ms for up to 30 s. The exception thrown here is caught by the
                // general catch below, so Run records the failure rather than throwing.
                if(!WaitForFileUnlock(_filePath, FileAccess.Read, 200, 30 * 1000))
                {
                    string msg = string.Format("File {0} is locked, cannot extract images", _filePath);
                    throw new InvalidOperationException(msg);
                }

                // Excel's coclass (CLSID 00024500-0000-0000-C000-000000000046), as ExcelHelper makes it
                _excelApplication = new Application();
                // Each property set goes through ExcelInterop.ExecuteCOM with a 10-second timeout;
                // alerts and interactivity are turned off so Excel does not wait on prompts while
                // hidden.
                ExcelInterop.ExecuteCOM<bool>(() => _excelApplication.DisplayAlerts = false, timeoutMilliseconds: 10 * 1000);
                ExcelInterop.ExecuteCOM<bool>(() => _excelApplication.Interactive = false, timeoutMilliseconds: 10 * 1000);
                ExcelInterop.ExecuteCOM<XlWindowState>(() => _excelApplication.WindowState = XlWindowState.xlMinimized, timeoutMilliseconds: 10 * 1000);
                ExcelInterop.ExecuteCOM<bool>(() => _excelApplication.Visible = false, timeoutMilliseconds: 10 * 1000);

                OnStatusUpdate("Opening " + _filePath, "VERBOSE");
                // The second and third arguments are UpdateLinks = false and ReadOnly = true, and
                // every other Open parameter keeps Excel's default.
                _currentWorkbook = _excelApplication.Workbooks.Open(_filePath,
                                                                    false,
                                                                    true,
                                                                    Type.Missing,
                                                                    Type.Missing,
                                                                    Type.Missing,
                                                                    Type.Missing,
                                                                    Type.Missing,
                                                                    Type.Missing,
                                                                    Type.Missing,
                                                                    Type.Missing,
                                                                    Type.Missing,
                                                                    Type.Missing,
                                                                    Type.Missing,
                                                                    Type.Missing);
                // ExtractImagesFromExcel catches and logs its own exceptions, so a failure there
                // usually surfaces here as a ValidationException when ValidateImages finds no
                // images.
                ExtractImagesFromExcel();
                ValidateImages();

                _isSuccess = true;
                Exception = null;
            }
            catch (ValidationException e)
            {
                // Validation failures get their own log message; the images gathered so far are
                // disposed because the run counts as failed.
                OnStatusUpdate("Image validation exception: " + e.Message, "ERROR");
                _isSuccess = false;
                Exception = new Exception("Image validation exception: " + e.Message, e);
                DisposeImages();
            }
            catch (Exception e)
            {
                OnStatusUpdate("Exception while extracting images:\r\n" + e.ToString(), "ERROR");
                _isSuccess = false;
                Exception = new Exception("Exception while extracting images: " + e.Message, e);
                DisposeImages();
            }
            finally
            {
                // Callers always receive at least one image: when nothing was extracted (failure,
                // cancellation or an empty workbook) the placeholder is added under the name
                // "default".
                if(ImageObjects.Count == 0)
                {
                    ImageObjects.AddImage(DefaultImages.NoImage, "default");
                }

                Thread.Sleep(500);

                if (_currentWorkbook != null)
                {
                    try
                    {
                        // Closes without saving; the workbook was opened read-only anyway.
                        _currentWorkbook.Close(false, Type.Missing, Type.Missing);
                    }
                    catch (Exception e)
                    {
                        OnStatusUpdate("Could not close Excel workbook:\r\n" + e.ToString(), "ERROR");
                    }
                    finally
                    {
                        // Released in finally so the COM reference is dropped even when Close
                        // throws.
                        NAR(_currentWorkbook);
                    }
                }

                if (_excelApplication != null)
                {
                    try
                    {
                        // Quit failures are only logged, and the application object is still
                        // released afterwards.
                        _excelApplication.Quit();
                    }
                    catch (Exception e)
                    {
                        OnStatusUpdate("Could not Quit Excel application:\r\n" + e.ToString(), "ERROR");
                    }
                    finally
                    {
                        NAR(_excelApplication);
                    }
                }
            }
        }

        /// <summary>
        /// Returns without checking when cancelled, so a cancelled run is never reported as a
        /// validation error.
        /// </summary>
        private void ValidateImages()
        {
            if(IsCancelled) { return; }

            try
            {
                if (ImageObjects == null || ImageObjects.Count == 0)
                {
                    throw new ValidationException("No images were generated");
                }

                // Finds the first null entry; for example, with entries [img, null, img] it
                // reports "Image[1] is null".
                int i = ImageObjects.ToList().FindIndex(x => x == null);
                if(i >= 0)
                {
                    throw new ValidationException(string.Format("Image[{0}] is null", i));
                }
            }
            catch(Exception e)
            {
                // Rewraps every exception, including the ValidationExceptions thrown above, so
                // callers only have to catch ValidationException; the message is kept.
                throw new ValidationException(e.Message, e);
            }
        }

        /// <summary>
        /// Non-throwing variant of ValidateImages: it logs, hands back the exception and disposes
        /// the images when validation fails.
        /// </summary>
        private bool TryValidateImages(out Exception exception)
        {
            try
            {
                ValidateImages();
                exception = null;
                return true;
            }
            catch(ValidationException e)
            {
                OnStatusUpdate("Image validation exception: " + e.Message, "ERROR");
                exception = e;
                DisposeImages();
                return false;
            }
        }

        private void ExtractImagesFromExcel()
        {
            OnStatusUpdate("ExtractImagesFromExcel Start", "DEBUG");

            // The active sheet is read before the loop because activating each worksheet during
            // extraction changes it; ExtractImageobjectsFromSheets uses it to mark the sheet that
            // was active when the workbook opened.
            object preActiveSheet = _currentWorkbook.ActiveSheet;
            Sheets sheets = _currentWorkbook.Sheets;

            if (IsCancelled) { return; }

            try
            {
                // If extraction throws, ImageObjects keeps its previous contents and the error is
                // only logged.
                this.ImageObjects = ExtractImageobjectsFromSheets(sheets, preActiveSheet);
            }
            catch (Exception e)
            {
                OnStatusUpdate("Exception while extracting images:\r\n" + e.ToString(), "ERROR");
            }
            finally
            {
                NAR(preActiveSheet);
                NAR(sheets);
            }

            OnStatusUpdate("ExtractImagesFromExcel End", "DEBUG");
        }

        /// <summary>
        /// The Sheets COM collection is 1-based, so the loop runs from 1 to Count inclusive and
        /// stops early on cancellation.
        /// </summary>
        private ImageObjectCollection ExtractImageobjectsFromSheets(Sheets sheets, object preActiveSheet)
        {
            OnStatusUpdate("ExtractImageobjectsFromSheets Start", "DEBUG");
            OnStatusUpdate("Actve Sheet: " + GetWorksheetOrChartName(preActiveSheet), "DEBUG");

            ImageObjectCollection imageObjects = new ImageObjectCollection();

            object sheet = null;
            for (int i = 1; i <= sheets.Count && !IsCancelled; i++)
            {
                try
                {
                    sheet = sheets[i];

                    if (sheet is Worksheet)
                    {
                        // Compares the two runtime-callable wrappers by reference to decide
                        // whether this sheet was the one active at open.
                        bool isActiveSheet = preActiveSheet == sheet;
                        imageObjects.AddRange(ExtractImageobjectsFromWorksheet((Worksheet)sheet, isActiveSheet));
                    }
                    else if (sheet is Chart)
                    {
                        System.Drawing.Image image = ExtractImageFromChart((Chart)sheet);
                        imageObjects.AddImage(image, ((Chart)sheet).Name);
                    }
                }
                finally
                {
                    // Each sheet's wrapper is released at the end of its own iteration, including
                    // when extraction throws.
                    NAR(sheet);
                }
            }

            OnStatusUpdate("ExtractImageobjectsFromSheets End", "DEBUG");

            return imageObjects;
        }

        /// <summary>
        /// Hidden and very hidden sheets are skipped and yield an empty collection. The sheet is
        /// activated first so that ActiveWindow shows it and RangeSelection is this sheet's
        /// selection.
        /// </summary>
        private ImageObjectCollection ExtractImageobjectsFromWorksheet(Worksheet wSheet, bool isActiveSheet)
        {
            OnStatusUpdate("ExtractImageobjectsFromWorksheet Start: " + GetWorksheetOrChartName(wSheet) + ", isActiveSheet=" + isActiveSheet, "DEBUG");

            ImageObjectCollection imageObjects = new ImageObjectCollection();

            Range selectedRange = null;
            Window window = null;
            if (wSheet != null && !IsCancelled)
            {
                try
                {
                    if (wSheet.Visible == XlSheetVisibility.xlSheetVisible)
                    {
                        ExcelInterop.ExecuteCOM(() => wSheet.Activate(), timeoutMilliseconds: 10 * 1000);

                        try
                        {
                            window = _excelApplication.ActiveWindow;
                            // Forces Normal view when the window is in another view; if that
                            // fails, the error is logged and extraction continues.
                            if (!XlWindowView.xlNormalView.Equals(window.View))
                            {
                                ExcelInterop.ExecuteCOM(() => window.View = XlWindowView.xlNormalView, timeoutMilliseconds: 10 * 1000);
                            }
                        }
                        catch (Exception e)
                        {
                            OnStatusUpdate("ExtractImageobjectsFromWorksheet: Cannot set view to Normal:\r\n" + e.ToString(), "DEBUG");
                        }

                        selectedRange = window.RangeSelection;
                        ImageCollection images = _ExtractImagesFromWorksheet(wSheet, selectedRange, isActiveSheet);
                        // Embedded charts (at most five) are tried only when the range-based
                        // extraction produced no image.
                        if(images.Count == 0)
                        {
                            images = ExtractImagesFromEmbeddedCharts(wSheet, 5);
                        }
                        imageObjects.AddImages(images, wSheet.Name);
                    }
                }
                catch (Exception e)
                {
                    OnStatusUpdate("ExtractImageobjectsFromWorksheet exception:\r\n" + e.ToString(), "DEBUG");
                }
                finally
                {
                    NAR(selectedRange);
                    NAR(window);
                }
            }

            OnStatusUpdate("ExtractImageobjectsFromWorksheet End", "DEBUG");

            return imageObjects;
        }

        /// <summary>
        /// Chooses what to render from the selection. With no selection, it uses the used range,
        /// but only on the sheet that was active at open. A multi-cell selection that is not the
        /// whole sheet gives one GetImages call per area. A single cell or a whole-sheet selection
        /// gives the used range, on the active sheet or when the whole sheet is selected. Null
        /// images are dropped by ImageCollection.
        /// </summary>
        private ImageCollection _ExtractImagesFromWorksheet(Worksheet wSheet, Range selectedRange, bool isActiveSheet)
        {
            ImageCollection images = new ImageCollection();
            if (wSheet == null || IsCancelled) { return images; }

            OnStatusUpdate("_ExtractImagesFromWorksheet Start: Name=" + wSheet.Name + ", isActiveSheet=" + isActiveSheet, "DEBUG");

            // Label passed to GetImages, e.g. ' (Sheet "Data")' for a sheet named Data.
            string wSheetName = " (Sheet \"" + wSheet.Name + "\")";

            Range workingRange = null;
            try
            {
                if (selectedRange == null)
                {
                    if (isActiveSheet)
                    {
                        workingRange = wSheet.UsedRange;
                        images.AddRange(GetImages(workingRange, wSheetName));
                    }
                }
                else
                {
                    bool isWholeSheetSelected = false;
                    try
                    {
                        // 16384 columns by 1048576 rows is the full grid of a modern worksheet,
                        // which is what selecting all cells returns; any error while reading the
                        // counts leaves the flag false.
                        if (selectedRange.Columns.Count == 16384
                            && selectedRange.Rows.Count == 1048576)
                        {
                            isWholeSheetSelected = true;
                            OnStatusUpdate("_ExtractImagesFromWorksheet: Whole sheet selected", "DEBUG");
                        }
                    }
                    catch (Exception e) { }

                    // The whole-sheet test comes first so that Count, whose total here would be
                    // 16384 × 1048576 and exceed Int32, is not read. For example, a selection of
                    // A1:C3 plus E5 has two areas and produces two GetImages calls.
                    if (!isWholeSheetSelected && selectedRange.Count > 1)
                    {
                        Areas areas = selectedRange.Areas;
                        OnStatusUpdate("_ExtractImagesFromWorksheet: Getting " + areas.Count + " area(s)", "DEBUG");
                        try
                        {
                            if (areas.Count > 1)
                            {
                                for (int i = 0; i < areas.Count && !IsCancelled; ++i)
                                {
                                    Range range = null;
                                    try
                                    {
                                        // Areas is a 1-based COM collection, hence i + 1.
                                        range = areas[i + 1];
                                        images.AddRange(GetImages(range, wSheetName));
                                    }
                                    finally
                                    {
                                        NAR(range);
                                    }
                                }
                            }
                            else
                            {
                                images.AddRange(GetImages(selectedRange, wSheetName));
                            }
                        }
                        finally
                        {
                            NAR(areas);
                        }
                    }
                    else if (isActiveSheet || isWholeSheetSelected)
                    {
                        try
                        {
                            workingRange = wSheet.UsedRange;
                            // An empty sheet's used range is a single empty cell, for which both
                            // Value and Value2 are null, so nothing is rendered.
                            if (workingRange.Value != null || workingRange.Value2 != null)
                            {
                                OnStatusUpdate("_ExtractImagesFromWorksheet: Getting used range", "DEBUG");
                                images.AddRange(GetImages(workingRange, wSheetName));
                            }
                        }
                        catch(Exception) { }
                    }
                }
            }
            finally
            {
                NAR(workingRange);
                NAR(selectedRange);
            }

            OnStatusUpdate("_ExtractImagesFromWorksheet End: Count=" + images.Count, "DEBUG");

            return images;
        }

        /// <summary>
        /// Activates the embedded chart's container before reading its Chart. Any error yields
        /// null, which ImageCollection.Add then drops.
        /// </summary>
        private Image ExtractImageFromChartObject(ChartObject chartObject)
        {
            OnStatusUpdate("ExtractImageFromChartObject Start", "DEBUG");

            Chart chart = null;
            System.Drawing.Image image = null;
            if (chartObject != null && !IsCancelled)
            {
                try
                {
                    chartObject.Activate();
                    chart = chartObject.Chart;

                    image = GetImage(chart);
                }
                catch (Exception) { }
                finally
                {
                    NAR(chart);
                }
            }

            OnStatusUpdate("ExtractImageFromChartObject End", "DEBUG");

            return image;
        }

        /// <summary>
        /// Chart-sheet counterpart of ExtractImageFromChartObject; errors are swallowed and give
        /// null.
        /// </summary>
        private System.Drawing.Image ExtractImageFromChart(Chart chart)
        {
            OnStatusUpdate("ExtractImageFromChart Start", "DEBUG");

            System.Drawing.Image image = null;
            if (chart != null && !IsCancelled)
            {
                try
                {
                    image = GetImage(chart);
                }
                catch (Exception) { }
            }

            OnStatusUpdate("ExtractImageFromChart End", "DEBUG");

            return image;
        }

        /// <summary>
        /// Visits chart objects 1 to min(maxCount, Count); with 8 charts and the default of 5, only
        /// the first five are tried. Null results are not added.
        /// </summary>
        private ImageCollection ExtractImagesFromEmbeddedCharts(Worksheet worksheet, int maxCount = 5)
        {
            OnStatusUpdate("ExtractImageobjectFromEmbeddedCharts Start", "DEBUG");

            ImageCollection images = new ImageCollection();
            if (worksheet != null && !IsCancelled)
            {
                ChartObjects chartObjects = GetChartObjects(worksheet);
                if (chartObjects != null)
                {
                    ChartObject chartObject = null;
                    Chart chart = null;

                    // The bound is re-evaluated on each pass, so it reads chartObjects.Count
                    // through COM every iteration.
                    for (int i = 1; i <= Math.Min(maxCount, chartObjects.Count); i++)
                    {
                        if (IsCancelled) { break; }

                        try
                        {
                            chartObject = chartObjects.Item(i) as ChartObject;
                            Image image = ExtractImageFromChartObject(chartObject);
                            images.Add(image);
                        }
                        catch (Exception) { }
                        finally
                        {
                            NAR(chart);
                            NAR(chartObject);
                        }
                    }
                    NAR(chartObjects);
                }
            }

            OnStatusUpdate("ExtractImageobjectFromEmbeddedCharts End", "DEBUG");

            return images;
        }

        /// <summary>
        /// The ChartObjects method is called through the _Worksheet interface with Missing.Value,
        /// which asks for the whole collection rather than one item; any failure gives null.
        /// </summary>
        private static ChartObjects GetChartObjects(Worksheet worksheet)
        {
            ChartObjects chartObjects = null;

            try
            {
                chartObjects = (worksheet as _Worksheet).ChartObjects(Missing.Value) as ChartObjects;
            }
            catch (Exception) { }

            return chartObjects;
        }

        /// <summary>
        /// Used only for log messages; returns null for other sheet types, for null input, or when
        /// reading the name fails.
        /// </summary>
        private static string GetWorksheetOrChartName(object sheet)
        {
            string name = null;
            if (sheet != null)
            {
                try
                {
                    if (sheet is Worksheet)
                    {
                        name = ((Worksheet)sheet).Name;
                    }
                    else if (sheet is Chart)
                    {
                        name = ((Chart)sheet).Name;
                    }
                }
                catch(Exception) { }
            }

            return name;
        }

        private System.Drawing.Image GetImage(Chart chart)
        {
            OnStatusUpdate("GetImage(chart) Start", "DEBUG");

            // The file export is tried first, and the clipboard route runs only when the export
            // returns null.
            return GetImageViaFile(chart) ?? GetImageViaClipboard(chart);
        }

        /// <summary>
        /// Saves the current clipboard contents, copies the chart as a screen bitmap, reads the
        /// Bitmap format back and restores the saved contents in finally. Windows Forms clipboard
        /// access needs an STA thread; otherwise the exception is caught and logged and null is
        /// returned.
        /// </summary>
        private System.Drawing.Image GetImageViaClipboard(Chart chart)
        {
            OnStatusUpdate("GetImageViaClipboard(chart) Start", "DEBUG");

            System.Drawing.Image image = null;
            System.Windows.IDataObject data = null;
            if (chart != null && !IsCancelled)
            {
                try
                {
                    data = ClipboardHelper.BackupClipboard();

                    chart.CopyPicture(XlPictureAppearance.xlScreen, XlCopyPictureFormat.xlBitmap, XlPictureAppearance.xlScreen);

                    // get data from clipboard
                    var dataObj = System.Windows.Forms.Clipboard.GetDataObject();
                    if (dataObj.GetDataPresent(DataFormats.Bitmap, true))
                    {
                        image = dataObj.GetData(DataFormats.Bitmap, true) as System.Drawing.Image;
                    }
                }
                catch (Exception e) 
                {
                    OnStatusUpdate("GetImageViaClipboard exception: " + e.Message, "DEBUG");
                }
                finally
                {
                    // Setting CutCopyMode to 0 clears Excel's copy mode before the user's
                    // clipboard is restored; errors are ignored.
                    try { _excelApplication.CutCopyMode = 0; }
                    catch (Exception) { }

                    // Runs even when the copy failed, so the earlier clipboard contents are put
                    // back whenever the backup succeeded.
                    ClipboardHelper.RestoreClipboard(data);
                }
            }

            OnStatusUpdate("GetImageViaClipboard(chart) End: success=" + !(image == null), "DEBUG");

            return image;
        }

        /// <summary>
        /// Exports to chart{n}.png in a "chart_export" folder beside the workbook, where n comes
        /// from a per-instance counter, e.g. chart1.png and then chart2.png. A returned value of
        /// false from Export, or any exception, gives null.
        /// </summary>
        private System.Drawing.Image GetImageViaFile(Chart chart)
        {
            OnStatusUpdate("GetImageViaFile(chart) Start", "DEBUG");

            System.Drawing.Image image = null;
            if (chart != null && !IsCancelled)
            {
                string dir = null;
                string tempFilePath = null;
                try
                {
                    dir = Path.Combine(Path.GetDirectoryName(_currentWorkbook.FullName), "chart_export");
                    Directory.CreateDirectory(dir);
                    tempFilePath = Path.Combine(dir, string.Format("chart{0}.png", ++chartExportIndex));
                    bool success = chart.Export(tempFilePath, "PNG", Missing.Value);
                    if (success)
                    {
                        using (System.Drawing.Image fileImage = System.Drawing.Image.FromFile(tempFilePath))
                        {
                            // The Bitmap copy is made because Image.FromFile keeps the file locked
                            // until that image is disposed; copying lets the temporary file be
                            // deleted below.
                            image = new System.Drawing.Bitmap(fileImage);
                        }
                    }
                }
                catch (Exception e) 
                {
                    OnStatusUpdate("GetImageViaFile exception: " + e.Message, "DEBUG");
                }
                finally
                {
                    try
                    {
                        if (tempFilePath != null && File.Exists(tempFilePath))
                        {
                            File.Delete(tempFilePath);
                        }
                        // The folder is removed only when it is empty, so entries already present
                        // there are left alone.
                        if (dir != null && Directory.Exists(dir) && !Directory.EnumerateFileSystemEntries(dir).Any())
                        {
                            Directory.Delete(dir);
                        }
                    }
                    catch (Exception) { }
                }
            }

            OnStatusUpdate("GetImageViaFile(chart) End: success=" + !(image == null), "DEBUG");

            return image;
        }

        /// <summary>
        /// Converts using the screen's DPI from GetDeviceCaps and truncates toward zero: 600 twips
        /// (30 pt) at 96 DPI gives 600 / 1440 × 96 = 40 pixels. The screen DC is fetched and
        /// released on every call.
        /// </summary>
        private static Int32 ConvertTwipsToPixels(Int32 iTwips, Boolean bHorizontal)
        {
            IntPtr screenhDC;
            Int32 pixelsPerInch;
            Int32 twipsPerInch = 1440;

            screenhDC = GetDC(IntPtr.Zero);
            if (bHorizontal)
                pixelsPerInch = GetDeviceCaps(screenhDC, WU_LOGPIXELSX);
            else // Vertical
                pixelsPerInch = GetDeviceCaps(screenhDC, WU_LOGPIXELSY);
            screenhDC = ReleaseDC(IntPtr.Zero, screenhDC);
            return (Int32)(((float)iTwips) / (float)twipsPerInch * pixelsPerInch);
        }

        /// <summary>
        /// Converts the range's size from points to twips to pixels and rejects it when the height
        /// exceeds 850, the width exceeds 1150, or the area reaches 2,000,000. For example, 600 ×
        /// 400 pt at 96 DPI becomes 800 × 533 px and passes.
        /// </summary>
        private bool ValidateRangeSize(Range range)
        {
            double rangeHeight = range.Height;
            double rangeWidth = range.Width;

            rangeHeight *= TWIPS_PER_POINT;
            rangeWidth *= TWIPS_PER_POINT;

            rangeHeight = (double)ConvertTwipsToPixels((Int32)rangeHeight, false);
            rangeWidth = (double)ConvertTwipsToPixels((Int32)rangeWidth, true);

            // The product is taken of the truncated pixel values.
            Int32 imageSize = (int)rangeHeight * (int)rangeWidth;

            if (rangeHeight > MAX_EXCEL_IMAGE_HEIGHT)
            {
                return false;
            }

            if (rangeWidth > MAX_EXCEL_IMAGE_WIDTH)
            {
                return false;
            }

            if (imageSize >= MAX_EXCEL_IMAGE_SIZE)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Keeps 850 for narrow ranges and scales it by width / 627 for wider ones: a range 940.5
        /// px wide gives 1.5 × 850 = 1275.
        /// </summary>
        private static Int32 CalculateMaxHeight(Range range)
        {
            SizeF size = GetRangeSize(range);
            float temp = size.Width / 627.0f;
            if (temp > 1.0)
                return (int)((float)MAX_EXCEL_IMAGE_HEIGHT * temp);
            else
                return MAX_EXCEL_IMAGE_HEIGHT;
        }

        private static SizeF GetRangeSize(Range range)
        {
            double rangeHeight = range.Height;
            double rangeWidth = range.Width;

            rangeHeight = rangeHeight * TWIPS_PER_POINT;
            rangeWidth = rangeWidth * TWIPS_PER_POINT;

            rangeHeight = ConvertTwipsToPixels((Int32)rangeHeight, false);
            rangeWidth = ConvertTwipsToPixels((Int32)rangeWidth, true);

            return new SizeF((float)rangeWidth, (float)rangeHeight);
        }

        /// <summary>
        /// With final set, it keeps calling ReleaseComObject until the wrapper's count reaches 0,
        /// so every reference held through that wrapper is dropped at once. Null or non-COM
        /// arguments throw inside and are ignored. Returns the last count, which is 0 when the
        /// first call failed.
        /// </summary>
        private static Int32 NAR(Object o, bool final = true)
        {
            Int32 counter = 0;
            try
            {
                do
                {
                    counter = System.Runtime.InteropServices.Marshal.ReleaseComObject(o);
                } while (final && counter > 0);
            }
            catch
            {
            }
            finally
            {
                o = null;
            }
            return (counter);
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// The disposed flag makes repeated calls do nothing. Only the images are disposed here;
        /// Excel objects are released at the end of Run.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            if (disposing)
            {
                DisposeImages();
            }
            disposed = true;
        }

        private void DisposeImages()
        {
            if (this.ImageObjects != null)
            {
                this.ImageObjects.Dispose();
            }
        }

        /// <summary>
        /// Prefixes every message with the class name and does nothing when no callback was given;
        /// every call in this class uses the default notifyMonitor = false.
        /// </summary>
        protected void OnStatusUpdate(String message, String category, bool notifyMonitor = false)
        {
            if (_statusUpdateAction != null)
            {
                _statusUpdateAction("ExcelImageExtractor: " + message, category, notifyMonitor);
            }
        }

        /// <summary>
        /// Tries to open the file with the requested access. An IOException, such as a sharing
        /// violation, counts as locked; FileNotFoundException derives from IOException, so a
        /// missing file also reads as locked. Other exceptions, e.g. UnauthorizedAccessException,
        /// propagate.
        /// </summary>
        private static Boolean FileIsLocked(string filename, FileAccess accessType)
        {
            try
            {
                using (new FileStream(filename, FileMode.Open, accessType))
                {
                    return false;
                }
            }
            catch (IOException)
            {
                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Polls on a background thread and waits for it with Join(timeout). It returns true when
        /// the thread ended within the timeout and false otherwise; with a 200 ms interval and a 30
        /// s timeout, that is at most about 150 polls.
        /// </summary>
        private static Boolean WaitForFileUnlock(string filePath, FileAccess accessType, int interval, int timeout)
        {
            Exception error = null;
            int stop = 0;
            Thread thread = new Thread(() =>
            {
                try
                {
                    while (Thread.VolatileRead(ref stop) == 0 && FileIsLocked(filePath, accessType))
                    {
                        Thread.Sleep(interval);
                    }
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            thread.IsBackground = true;
            thread.Start();
            bool isCompleted = thread.Join(timeout);
            // Tells the polling thread to stop after its current sleep once the wait is over;
            // being a background thread, it also cannot keep the process alive.
            Thread.VolatileWrite(ref stop, 1);
            // An exception raised on the polling thread is rethrown on the caller's thread; the
            // thread had ended, so the wait did complete.
            if (error != null)
            {
                throw error;
            }
            return isCompleted;  // true if unlocked, false if still locked
        }

        /// <summary>
        /// Changes the culture only when it is not already en-US; the change is not undone
        /// afterwards.
        /// </summary>
        private void ChangeToExcelCompatibleCulture()
        {
            if (Thread.CurrentThread.CurrentCulture.Name != "en-US")
            {
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("en-US");
            }
        }

        /// <summary>
        /// Converts a 1-based column number to letters by recursing on (n − 1) / 26 and appending
        /// the letter for (n − 1) % 26. For example, 26 gives 'Z' ('@' + 26), 27 gives "AA", and 52
        /// gives "AZ". Zero or negative input is not handled.
        /// </summary>
        private String ExcelColumnToString(Int32 iColumn)
        {
            String cellString = "";

            if (iColumn > 26)
            {
                cellString = ExcelColumnToString((iColumn - 1) / 26) + (char)(((iColumn - 1) % 26) + 'A');
            }
            else
            {
                Char cellChar = (char)(iColumn + '@');
                cellString = new String(new Char[] { cellChar });
            }
            return (cellString);
        }

        /// <summary>
        /// Supplies the placeholder image that Run adds when no image was extracted.
        /// </summary>
        private static class DefaultImages
        {
            private static string base64Image = "iVBORw0KGgoAAAANSUhEUgAAAGkAAAAgCAIAAACet8HJAAAAAXNSR0IArs4c6QAAAARnQU1BAACx" +
                                                "jwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAALDSURBVGhD7ZpLctswDIaVHiWZbkwfJ0yPI+o4" +
                                                "tnIcS4sk7lVaAiAl8CVRtDWduPwWGYeBAPAXAWIyfvr4ujaVIkC7ny/P5rdKNp/X3z/Mx8p2qnbl" +
                                                "VO3KqdqVU7Urp2pXTtWunKpdOaF2Q3d8Qo7dYJYY/VvqL5swQW539C9ZOHeD+vWtt7Y7Ke2EEHuq" +
                                                "J9rLH82l1VG+LclzJ1uF6nW9Waj4pLQ7HGTbSv2h77KOHvZBxtuK5GTPrLADYv+bGq5mMmD+I675" +
                                                "I0Csj/o2Bu7NM1nbQ/PxdYXqmbnAeWvkefrYCIUFhpxBT74wWYWgjwToh1ugFyFl4Euq0D/3TJ4C" +
                                                "3BwTRhrrKr4L1wsH/ne3pN3kcc410M7GdKLYVPkeXeLaIdaTsxtraTyzaLjiBAqSNgvzQ+SFOQke" +
                                                "iTzksq7dlKyTexA0DBBJxoHcsj/HHoilv+YY8JPyk7YWk5PQAPCMXLRuCzMKIc/oONH2hvdeLwv5" +
                                                "ihtiiFesvnHMaZYzUqKmBnE4wE/HO635uJ3qqLZFHcYRfiqvIZKb9BZWtdP7MTfutnklvscdQNmW" +
                                                "1TrQwDWPDH0H9kLclmKGdnoYO5F6W+YVepf7QzJE63pCmJFhuqvxBtWDhGMW1CyRnkFztJuDd50n" +
                                                "CJ2uoX/3XzsVsx51UoHvBL0ioU4LU7Y+mVosnPYtoBO1XMDsYtj4tvO0s21vUMo7etSgdKvgI5VO" +
                                                "FotIKJR8f/jLs8FnxgFykSd+Ml2paRf6XLojHRzUhSEvVzvb9gLMXQLymYKw3Wf5MNwJUxEsetj6" +
                                                "MMXgJnBksbtgI7hmQTcgXzvb9gLgEvc7DK7trxygQznRoRy9dPo+KoIWaq4WyHiuYsKt7JBgvns4" +
                                                "aPfBTZBYziVnvnsU/FvLzAE3XWaPf+4Wyq741P035y7Wyu7Rkuv3UQqp30e5ifodslKa5i/fMbMv" +
                                                "cAJypwAAAABJRU5ErkJggg==";

            /// <summary>
            /// Decodes the embedded base64 image again on each access and returns a new Bitmap,
            /// which the caller owns and must dispose.
            /// </summary>
            public static System.Drawing.Image NoImage
            {
                get
                {                    System.Drawing.Image image; ;
                    using (Stream stream = new MemoryStream(Convert.FromBase64String(base64Image)))
                    using (System.Drawing.Image streamImage = System.Drawing.Image.FromStream(stream))
                    {
                        // Copied into a Bitmap because an image from Image.FromStream needs its
                        // stream open for its whole lifetime; the copy lets both the stream and
                        // the decoded image be disposed here.
                        image = new System.Drawing.Bitmap(streamImage);
                    }

                    return image;
                }
            }
        }

        /// <summary>
        /// List wrapper whose Add and AddRange silently skip nulls, so Count only counts real
        /// images and the emptiness checks in the worksheet path see only successful extractions.
        /// </summary>
        private class ImageCollection : IEnumerable<System.Drawing.Image>
        {
            private readonly List<System.Drawing.Image> _internalList;

            public ImageCollection()
            {
                _internalList = new List<Image>();
            }
            public Int32 Count { get { return _internalList.Count; } }

            public System.Drawing.Image this[int i]
            {
                get { return _internalList[i]; }
            }

            public IEnumerator<System.Drawing.Image> GetEnumerator()
            {
                return this._internalList.GetEnumerator();
            }


            IEnumerator IEnumerable.GetEnumerator()
            {
                return this._internalList.GetEnumerator();
            }

            public void Add(System.Drawing.Image item)
            {
                if (item != null)
                {
                    _internalList.Add(item);
                }
            }

            public void AddRange(IEnumerable<System.Drawing.Image> items)
            {
                if (items != null)
                {
                    _internalList.AddRange(items.Where(x => x != null));
                }
            }
        }

        /// <summary>
        /// Marks failures of the image-list checks so that Run and TryValidateImages can report
        /// them apart from other errors.
        /// </summary>
        public class ValidationException : Exception
        {
            public ValidationException(string message) : base(message) { }
            public ValidationException(string message, Exception innerException) : base(message, innerException) { }
        }


        #region Excel App Management Fields
        /// <summary>
        /// Set by the constructor and by Run; _excelApplication and _currentWorkbook are only valid
        /// between Run's startup and its finally block, and the extraction methods rely on them
        /// then.
        /// </summary>
        private readonly String _filePath;
        private Application _excelApplication = null;
        private Workbook _currentWorkbook = null;
        private CancellationToken _cancellationToken;
        private readonly Action<String, String, bool> _statusUpdateAction;
        /// <summary>
        /// Counter for export file names; it is never reset, so names stay distinct across repeated
        /// runs of one instance.
        /// </summary>
        private int chartExportIndex = 0;
        #endregion

        #region Instance Fields
        /// <summary>
        /// Set to true only after extraction and validation both succeed; IsSuccess also requires
        /// that no cancellation was requested.
        /// </summary>
        private bool _isSuccess = false;
        private Boolean disposed = false;
        private ImageObjectCollection _imageObjects;
        #endregion

    }
}
