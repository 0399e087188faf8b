using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Office.Interop.Word;

namespace Pelrizo.OfficeIntegration
{
    /// <summary>
    /// The Word edit session. BeginEditDoc starts it on a thread of its own and returns: Word opens the document for
    /// the user (WordStatusUpdate with Ready once it is open), the session waits until the user has closed it, and
    /// then, when the document was opened for editing and the user saved changes (or setDirty), it exports the
    /// document to XPS beside it and renders the pages to images/imageNNN.png and thumbnails/imageNNN.png there
    /// (ExtractImagesAndAsciiContentFromWord). WordEditComplete ends every session, also a failed or aborted one.
    /// </summary>
    public partial class WordInterop
    {
        const int pollInterval = 500;
        Thread editThread;

        /// <summary>
        /// True when the user saved changes to the document in the session (or the session was told to treat it
        /// as changed)
        /// </summary>
        public bool DocumentChanged
        {
            get { return docIsDirty; }
        }

        /// <summary>
        /// What made the last session fail, or null
        /// </summary>
        public Exception LastException { get; private set; }

        public void BeginEditDoc(string fileName)
        {
            lock (oLockObject)
            {
                if (editThread != null && editThread.IsAlive)
                {
                    throw new InvalidOperationException("WordInterop: a Word session is running already");
                }

                editFileName = fileName;
                bAbortSignal = false;
                LastException = null;
                imageAndAsciiContent = new WordEditCompleteEventArgs(fileName, WordEditCompleteEventArgs.WordInteropError.None);

                editThread = new Thread(EditDoc);
                editThread.Name = "WordInterop";
                editThread.IsBackground = true;
                editThread.SetApartmentState(ApartmentState.STA);
                editThread.Start();
            }
        }

        void EditDoc()
        {
            WordEditCompleteEventArgs result = imageAndAsciiContent;
            try
            {
                if (!File.Exists(editFileName))
                {
                    throw new FileNotFoundException("The document file does not exist", editFileName);
                }

                OnWordStatusUpdate(new WordEditStatusUpdateEventArgs("Starting Word"));
                StartWord();
                ((ApplicationEvents4_Event)wordApp).DocumentBeforeSave += wordApp_DocumentBeforeSave;
                editDocument = OpenDocument(wordApp, editFileName, isReadOnly, true);
                wordApp.Visible = true;
                OnWordStatusUpdate(new WordEditStatusUpdateEventArgs(Path.GetFileName(editFileName) + " is open in Word.", true));

                while (!bAbortSignal && IsDocumentOpen())
                {
                    Thread.Sleep(pollInterval);
                }

                try
                {
                    ((ApplicationEvents4_Event)wordApp).DocumentBeforeSave -= wordApp_DocumentBeforeSave;
                }
                catch (Exception)
                {
                    // Word has gone
                }
                UnloadWord();

                Trace.WriteLine(string.Format("WordInterop: Document closed after {0:0} s (abort={1}), changed={2}",
                    (DateTime.Now - wordProcessStarttime).TotalSeconds, bAbortSignal, docIsDirty), "DEBUG");
                if (!bAbortSignal && !isReadOnly && docIsDirty)
                {
                    ExtractFromSavedDocument();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("WordInterop: Exception in the Word session:\r\n" + ex.ToString(), "ERROR");
                LastException = ex;
                result.Error = wordApp == null && !(ex is FileNotFoundException)
                    ? WordEditCompleteEventArgs.WordInteropError.MissingRequirement
                    : WordEditCompleteEventArgs.WordInteropError.UnknownError;
            }
            finally
            {
                try
                {
                    if (wordApp != null)
                    {
                        UnloadWord();
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("WordInterop: Exception while unloading Word:\r\n" + ex.ToString(), "DEBUG");
                }

                BringCallerToFront();
                OnWordEditComplete(result ?? new WordEditCompleteEventArgs(editFileName, WordEditCompleteEventArgs.WordInteropError.UnknownError));
            }
        }

        /// <summary>
        /// Opens the saved document in a Word of its own, unseen, for the XPS export and the page images
        /// </summary>
        void ExtractFromSavedDocument()
        {
            OnWordStatusUpdate(new WordEditStatusUpdateEventArgs("Creating images of the document"));
            StartWord();
            try
            {
                wordApp.DisplayAlerts = WdAlertLevel.wdAlertsNone;
            }
            catch (Exception)
            {
            }

            if (!CanExportToXPSFormat(wordApp, editFileName))
            {
                imageAndAsciiContent.Error = WordEditCompleteEventArgs.WordInteropError.MissingRequirement;
                LastException = new NotSupportedException("Word cannot export documents to XPS");
                return;
            }

            editDocument = OpenDocument(wordApp, editFileName, true, false);
            try
            {
                ExtractImagesAndAsciiContentFromWord();
                string xpsPath = Path.Combine(Path.GetDirectoryName(editFileName), Path.GetFileNameWithoutExtension(editFileName) + ".xps");
                imageAndAsciiContent.XpsPath = File.Exists(xpsPath) ? xpsPath : null;
                if (imageAndAsciiContent.Error != WordEditCompleteEventArgs.WordInteropError.None && LastException == null)
                {
                    LastException = new InvalidOperationException("The pages of the document could not be rendered as images (" + imageAndAsciiContent.Error + ")");
                }
            }
            finally
            {
                ((_Document)editDocument).Close(WdSaveOptions.wdDoNotSaveChanges, Type.Missing, Type.Missing);
                UnloadWord();
            }
        }

        void StartWord()
        {
            wordApp = new Application();
            wordProcessStarttime = DateTime.Now;
        }

        static Document OpenDocument(Application app, string fileName, bool readOnly, bool visible)
        {
            Documents documents = app.Documents;
            try
            {
                return documents.Open(fileName, ReadOnly: readOnly, AddToRecentFiles: false, Visible: visible);
            }
            finally
            {
                NAR(documents);
            }
        }

        /// <summary>
        /// True while the document is open in Word; false once the user has closed it, or Word
        /// </summary>
        bool IsDocumentOpen()
        {
            Documents documents = null;
            try
            {
                documents = wordApp.Documents;
                foreach (Document document in documents)
                {
                    try
                    {
                        if (IsSameFile(document.FullName, editFileName))
                        {
                            return true;
                        }
                    }
                    finally
                    {
                        NAR(document);
                    }
                }
                return false;
            }
            catch (COMException ex) when (IsBusy(ex))
            {
                // The user is busy in Word (a dialog is open)
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("WordInterop: Word has gone: " + ex.Message, "DEBUG");
                return false;
            }
            finally
            {
                try
                {
                    NAR(documents);
                }
                catch (Exception)
                {
                }
            }
        }

        static bool IsBusy(COMException ex)
        {
            // RPC_E_CALL_REJECTED, RPC_E_SERVERCALL_RETRYLATER
            return ex.ErrorCode == unchecked((int)0x80010001) || ex.ErrorCode == unchecked((int)0x8001010A);
        }

        static bool IsSameFile(string path1, string path2)
        {
            try
            {
                return string.Equals(Path.GetFullPath(path1), Path.GetFullPath(path2), StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return string.Equals(path1, path2, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Gives the focus back to the caller's window, if it gave one
        /// </summary>
        void BringCallerToFront()
        {
            if (handle == IntPtr.Zero)
            {
                return;
            }

            try
            {
                SetForegroundWindow(handle.ToInt32());
            }
            catch (Exception ex)
            {
                // No user32 (Mono)
                Trace.WriteLine("WordInterop: Cannot bring the caller to front: " + ex.Message, "DEBUG");
            }
        }
    }
}
