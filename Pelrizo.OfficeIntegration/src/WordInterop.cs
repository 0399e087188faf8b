/*
 * Wraps a Word COM application and one edited document, exporting that document to an XPS file
 * beside its source and, when enabled, collecting its trimmed plain text and page and thumbnail
 * data from XpsToPng2. Results and failures are stored in the public imageAndAsciiContent object
 * rather than thrown, and its Error value tells success, too many pages or an unknown failure
 * apart. BeginEditDoc records the per-document options, Abort raises a flag, and the two events
 * report status and completion. A one-time static probe decides whether this Word installation can
 * export XPS. Dispose releases the COM wrappers and quits Word only when it has no documents open.
 */
using System;
using System.Linq;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Word;
using Processing = System.Diagnostics.Process;
using WdConstants = Microsoft.Office.Interop.Word.WdConstants;
using WdGoToItem = Microsoft.Office.Interop.Word.WdGoToItem;

namespace Pelrizo.OfficeIntegration
{
    public delegate void WordEditCompleteEventHandler(object sender, WordEditCompleteEventArgs e);
    public delegate void WordEditStatusUpdateEventHandler(object sender, WordEditStatusUpdateEventArgs e);

    public partial class WordInterop : IDisposable
    {
        const int wdGoToPage = 1;
        const int wdStory = 6;
        const int wdExtend = 1;
        const int wdCharacter = 1;
        static object oLockObject = new object();
        string editFileName = "";
        IntPtr handle = IntPtr.Zero;
        bool generateImagesAndAsciiContent = true;
        /// <summary>
        /// Extraction resets and refills this shared result object, and Dispose sets it to null, so
        /// it must not be read after disposal.
        /// </summary>
        public WordEditCompleteEventArgs imageAndAsciiContent = new WordEditCompleteEventArgs();
        /// <summary>
        /// Starts at 10 and is replaced by the maxPages passed to BeginEditDoc.
        /// </summary>
        int maxPages = 10;
        
        Application wordApp;
        Document editDocument;
        /// <summary>
        /// Static cache shared by every instance: it stays null until the first probe and then
        /// holds that probe's answer for the life of the process.
        /// </summary>
        static bool? _canExportToXPSFormat = null;

        bool isReadOnly;
        DateTime wordProcessStarttime;
        /// <summary>
        /// Set only by Abort.
        /// </summary>
        bool bAbortSignal;
        /// <summary>
        /// Raised by the before-save handler when Word reports unsaved changes, and seeded from
        /// setDirty.
        /// </summary>
        bool docIsDirty;
        bool gotSetDirty;

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern int SetForegroundWindow(int hwnd);
        
        /// <summary>
        /// Only stores the window handle and the rendering switch; no Word instance is created
        /// here.
        /// </summary>
        public WordInterop(IntPtr hwnd, bool generateImagesAndAsciiContent)
        {
            handle = hwnd;
            this.generateImagesAndAsciiContent = generateImagesAndAsciiContent;
        }

        public void BeginEditDoc(string fileName, int maxPages, bool isReadOnly, bool setDirty)
        {
            this.maxPages = maxPages;
            this.isReadOnly = isReadOnly;
            // Both dirty flags start from setDirty: gotSetDirty keeps the caller's request, while
            // docIsDirty can later be raised by wordApp_DocumentBeforeSave.
            this.gotSetDirty = setDirty;
            this.docIsDirty = setDirty;
            BeginEditDoc(fileName);
        }

        /// <summary>
        /// The first call runs the real probe with the given application and file name, and every
        /// later call, from any instance, returns the cached answer without touching Word.
        /// </summary>
        static bool CanExportToXPSFormat(Microsoft.Office.Interop.Word._Application wordApplication, string fileName)
        {
            if (!_canExportToXPSFormat.HasValue)
            {
                _canExportToXPSFormat = CheckExportToXPSFormat(wordApplication, fileName);
            }

            return _canExportToXPSFormat.Value;
        }

        /// <summary>
        /// Proves XPS support by exporting a new blank document rather than the user's file, so a
        /// failure cannot affect the edited document.
        /// </summary>
        static bool CheckExportToXPSFormat(Microsoft.Office.Interop.Word._Application wordApplication, string fileName)
        {
            bool canExport = false;

            string testXpsFile = string.Empty;
            Document testDocument = null;
            try
            {
                string documentPath = Directory.GetParent(fileName).FullName;
                string testXpsFileName = String.Format("{0}_test.xps", Path.GetFileNameWithoutExtension(fileName));
                // For a source named report.docx, the probe writes report_test.xps in the same
                // folder as the source.
                testXpsFile = Path.Combine(documentPath, testXpsFileName);

                Trace.WriteLine("WordInterop.CanExportToXPSFormat: XpsFile = " + testXpsFile, "DEBUG");
                testDocument = wordApplication.Documents.Add();
                Trace.WriteLine("WordInterop.CanExportToXPSFormat: Document created", "DEBUG");
                testDocument.ExportAsFixedFormat(
                    testXpsFile,
                    WdExportFormat.wdExportFormatXPS,
                    false,
                    WdExportOptimizeFor.wdExportOptimizeForOnScreen,
                    WdExportRange.wdExportAllDocument,
                    1,
                    1,
                    WdExportItem.wdExportDocumentContent,
                    true,
                    false,
                    WdExportCreateBookmarks.wdExportCreateNoBookmarks,
                    true,
                    true,
                    false,
                    Type.Missing);
                // Reached only if ExportAsFixedFormat returned without throwing, so any exception
                // in path building, document creation or export leaves the result false, and that
                // false is cached.
                canExport = true;
                Trace.WriteLine("WordInterop.CanExportToXPSFormat: XPS export successful", "DEBUG");
            }
            catch (Exception ex)
            {
                Trace.WriteLine(@"WordInterop: Exception while checking XPS export:
" + ex.ToString(), "DEBUG");
                canExport = false;
            }
            finally
            {
                try
                {
                    // The probe document is closed without saving and its wrapper is released even
                    // when the export failed; cleanup errors are only traced, so they cannot
                    // change the answer.
                    if(testDocument != null)
                        ((_Document)testDocument).Close(false, Type.Missing, Type.Missing);
                    NAR(testDocument);
                    WordHelper.DeleteFile(testXpsFile);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(@"WordInterop: Exception while closing/deleting the XPS export test document:
" + ex.ToString(), "DEBUG");
                }
            }

            return canExport;
        }

        void ExtractImagesAndAsciiContentFromWord()
        {

            try
            {
                // Clears any error from an earlier run before this run overwrites the shared
                // result.
                imageAndAsciiContent.Error = WordEditCompleteEventArgs.WordInteropError.None;
                imageAndAsciiContent.Path = editDocument.FullName;

                // Save the document as a XPS document in the same folder as the source document.
                string documentPath = Directory.GetParent(editDocument.FullName).FullName;
                // For a document named report.docx, the export goes to report.xps beside it,
                // overwriting an earlier export of the same name.
                string xpsFileName = string.Format("{0}.xps", Path.GetFileNameWithoutExtension(editDocument.Name));
                string xpsFile = Path.Combine(documentPath, xpsFileName);

                // Workaround for failed XPS export when encountering a bad hyperlink.
                foreach(Hyperlink hyperlink in editDocument.Hyperlinks)
                {
                    try
                    {
                        // Addresses that are not well formed are replaced with about:blank before
                        // export, and any error while reading or setting one link is ignored, so
                        // only the export itself can fail this step.
                        if (!Uri.IsWellFormedUriString(hyperlink.Address, UriKind.RelativeOrAbsolute))
                        {
                            hyperlink.Address = "about:blank";
                        }
                    }
                    catch(Exception)
                    {
                    }
                }

                // Runs even when image generation is off, so the XPS file is produced whenever
                // this method succeeds.
                editDocument.ExportAsFixedFormat(
                    xpsFile,
                    WdExportFormat.wdExportFormatXPS,
                    false,
                    WdExportOptimizeFor.wdExportOptimizeForOnScreen,
                    WdExportRange.wdExportAllDocument,
                    1,
                    1,
                    WdExportItem.wdExportDocumentContent,
                    true,
                    false,
                    WdExportCreateBookmarks.wdExportCreateNoBookmarks,
                    true,
                    true,
                    false,
                    Type.Missing);

                if (generateImagesAndAsciiContent)
                {
                    try
                    {
                        // The text is read before rendering starts, so it is still filled in if
                        // rendering later fails inside this block.
                        imageAndAsciiContent.AsciiContent = editDocument.Content.Text.Trim();

                        XpsToPng2 xpsToPng = new XpsToPng2()
                        {
                            XpsFilePath = xpsFile,
                            MaxPages = 0 // no maximum for Word
                        };

                        // A null page list with MaxPages 0 asks for every page with no page limit.
                        xpsToPng.CreateImagesAndThumbnails(null); // all pages

                        imageAndAsciiContent.Pages = xpsToPng.Pages;
                        imageAndAsciiContent.RenderedPages = xpsToPng.RenderedImages.ToArray();
                        imageAndAsciiContent.RenderedThumbnails = xpsToPng.RenderedThumbnails.ToArray();

                        // Page counts and image data are copied above even on failure, and only
                        // the error code marks the result as incomplete.
                        if (!xpsToPng.Success)
                        {
                            if (xpsToPng.TooManyPages)
                            {
                                imageAndAsciiContent.Error = WordEditCompleteEventArgs.WordInteropError.ToManyPages;
                            }
                            else
                            {
                                imageAndAsciiContent.Error = WordEditCompleteEventArgs.WordInteropError.UnknownError;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(@"WordInterop: Exception while creating images or asciicontent:
" + ex.ToString(),
                        "ERROR"
                        );                        
                        // An error here leaves the XPS export in place; only the text and images
                        // may be missing.
                        imageAndAsciiContent.Error = WordEditCompleteEventArgs.WordInteropError.UnknownError;
                    }


                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(@"WordInterop: Exception while creating images or asciicontent:
" + ex.ToString(),
                    "ERROR"
                    );                        
                // Reached when path lookup or the XPS export fails, in which case nothing after
                // the export has run.
                imageAndAsciiContent.Error = WordEditCompleteEventArgs.WordInteropError.UnknownError;
            }
        }

        // event declarations 
        public event WordEditCompleteEventHandler WordEditComplete = null;
        public event WordEditStatusUpdateEventHandler WordStatusUpdate = null;

        public void Abort()
        {
            // Handlers of the status event run synchronously on the caller's thread before the
            // flag is set.
            OnWordStatusUpdate(new WordEditStatusUpdateEventArgs("Abort signalled."));
            this.bAbortSignal = true;
        }

        public void Dispose()
        {
            try
            {
                if (wordApp != null)
                {
                    UnloadWord();
                }
                // Any exception during unloading is swallowed, so Dispose never throws.
                imageAndAsciiContent = null;
            }
            catch (Exception)
            {
            }

        }

        void UnloadWord()
        {
            // The document wrapper is released before the application is inspected or quit.
            NAR(editDocument);

            if (wordApp != null)
            {
                try
                {
                    // Word is quit only when the count is exactly 0; a failed count of -1 or open
                    // documents leave the user's Word session running.
                    int DocCount = GetDocumentCount(wordApp);
                    if (DocCount == 0)
                        ((_Application)wordApp).Quit(false, Type.Missing, Type.Missing);
                }
                catch (Exception)
                {
                    // ignore.
                }
            }

            NAR(wordApp);
            editDocument = null;
            wordApp = null;

            // After both references are nulled, the short pause and a forced collection let the
            // runtime collect any remaining unreferenced COM wrappers.
            Thread.Sleep(100);
            GC.Collect();
        }

        static int GetDocumentCount(Application app)
        {
            int count;
            Documents documents = null;
            try
            {
                documents = app.Documents;
                count = documents.Count;
            }
            catch(Exception)
            {
                // The value -1 marks an unknown count, which UnloadWord treats as not empty.
                count = -1;
            }
            finally
            {
                // The Documents collection is its own COM object, so its wrapper is released on
                // both the success and the failure path.
                NAR(documents);
            }

            return count;
        }

        static int NAR(object o)
        {
            int iReferenceCount = 0;
            try
            {
                // Null and non-COM values are skipped and return 0; otherwise the result is the
                // wrapper's remaining reference count after one release.
                if (o != null && Marshal.IsComObject(o))
                    iReferenceCount= Marshal.ReleaseComObject(o);
            }
            finally
            {
                o = null;
            }
            return iReferenceCount;
        }

        void wordApp_DocumentBeforeSave(Document Doc, ref bool SaveAsUI, ref bool Cancel)
        {
            try
            {
                // The handler never sets Cancel or changes SaveAsUI, so Word always continues with
                // the save; it only records that there were changes to save.
                if (!Doc.Saved)
                {
                    docIsDirty = true;
                }
            }
            catch (Exception)
            {
                // If the Saved state cannot be read, the document is treated as changed.
                docIsDirty = true;
            }

        }

        // WordEditComplete event trigger 
        protected void OnWordEditComplete(WordEditCompleteEventArgs e)
        {
            // Handlers run synchronously on the calling thread, and nothing is raised when no
            // handler is attached.
            if (WordEditComplete != null)
            {
                // Call the event 
                WordEditComplete(this, e);
            }
        }

        // WordEditStatus event trigger 
        protected void OnWordStatusUpdate(WordEditStatusUpdateEventArgs e)
        {
            if (WordStatusUpdate != null)
            {
                // Call the event 
                WordStatusUpdate(this, e);
            }
        }
    }

    public class WordEditStatusUpdateEventArgs : EventArgs
    {
        string statusMessage;
        bool ready;
        public WordEditStatusUpdateEventArgs(string statusMessage)
        {
            this.statusMessage = statusMessage;
            // A message-only status is never marked ready.
            this.ready = false;
        }
        public WordEditStatusUpdateEventArgs(string statusMessage, bool ready)
        {
            this.statusMessage = statusMessage;
            this.ready = ready;
        }
        public string StatusMessage
        {
            get { return statusMessage; }
        }
        public bool Ready
        {
            get { return ready; }
        }
    }

    public class WordEditCompleteEventArgs : EventArgs
    {
        private int[] _renderedPages = null;
        private int[] _renderedThumbnails = null;

        public string AsciiContent { get; set; }
        public int Pages { get; set; }
        public int[] RenderedPages 
        {
            get
            {
                // Returns a new empty array when nothing has been set, so callers can iterate
                // without a null check while the stored field stays null.
                return _renderedPages ?? new int[0];
            }
            set
            {
                _renderedPages = value;
            }
        }
        public int[] RenderedThumbnails
        {
            get
            {
                return _renderedThumbnails ?? new int[0];
            }
            set
            {
                _renderedThumbnails = value;
            }
        }

        public WordInteropError Error { get; set; }

        public WordEditCompleteEventArgs()
        {
            // The other fields keep their defaults: Path and XpsPath are null and Error is None.
            RenderedPages = new int[0];
            AsciiContent = "";
        }

        public WordEditCompleteEventArgs(int[] renderedPages, int[] renderedThumbnails, string asciiContent, string path, string xpsPath, WordInteropError error)
        {
            // A null page or thumbnail array is stored as null but still reads back as empty
            // through the getters.
            RenderedPages = renderedPages ?? new int[0];
            RenderedThumbnails = renderedThumbnails;
            AsciiContent = asciiContent;
            Path = path;
            XpsPath = xpsPath;
            Error = error;
        }

        /// <summary>
        /// This form suits error reports: AsciiContent stays null and the rendered arrays read back
        /// as empty.
        /// </summary>
        public WordEditCompleteEventArgs(string path, WordInteropError error)
        {
            Path = path;
            Error = error;
        }

        public enum WordInteropError
        {
            /// <summary>
            /// Callers may rely on these explicit numeric values.
            /// </summary>
            None = 0,
            ToManyPages = 1,
            UnknownError = 2,
            MissingRequirement = 3
        }
        public string Path { get; set; }
        public string XpsPath { get; set; }
    }
}
