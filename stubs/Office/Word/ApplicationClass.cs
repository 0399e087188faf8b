// Stands in for Microsoft Word and its interop assembly (Microsoft.Office.Interop.Word), which are not available
// here, so that the Office integration (017) compiles and runs: the real ApplicationClass is Word's COM class,
// which cannot be created here (on Mono, new on a [ComImport] class throws DllNotFoundException: ole32.dll).
//
// This managed Word cannot lay out or render documents. Opening a document keeps the path of its file, which must
// exist. Its Content.Text is the file's text when the file is text (UTF-8 without NUL characters), else "". It has
// no hyperlinks. ExportAsFixedFormat to XPS writes an empty (0-byte) .xps file, since there are no pages to put in
// it; other formats throw NotSupportedException. Showing the application hands the open documents to the user, who
// is done at once (see WordStandIn). Quit closes the documents without saving, and then the application, like its
// documents once closed, answers every call with a COMException, as a gone Word does.
// Members that 017 does not need throw NotSupportedException("Word stand-in: ...").
namespace Microsoft.Office.Interop.Word
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// Managed stand-in of the Word application
    /// </summary>
    public class ApplicationClass : Application
    {
        private readonly List<DocumentStandIn> openDocuments = new List<DocumentStandIn>();
        private readonly DocumentsStandIn documents;
        private bool visible;
        private WdAlertLevel displayAlerts = WdAlertLevel.wdAlertsAll;
        private bool hasQuit;
        private int newDocumentCount;

        public ApplicationClass()
        {
            documents = new DocumentsStandIn(this);
        }

        public event ApplicationEvents4_DocumentBeforeSaveEventHandler DocumentBeforeSave;

        public string Version
        {
            get
            {
                CheckRunning();
                return "16.0";
            }
        }

        public bool Visible
        {
            get
            {
                CheckRunning();
                return visible;
            }
            set
            {
                CheckRunning();
                bool shown = value && !visible;
                visible = value;
                if (shown)
                {
                    HandOverToUser(new List<DocumentStandIn>(openDocuments));
                }
            }
        }

        public WdAlertLevel DisplayAlerts
        {
            get
            {
                CheckRunning();
                return displayAlerts;
            }
            set
            {
                CheckRunning();
                displayAlerts = value;
            }
        }

        public Documents Documents
        {
            get
            {
                CheckRunning();
                return documents;
            }
        }

        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            CheckRunning();
            foreach (DocumentStandIn document in new List<DocumentStandIn>(openDocuments))
            {
                document.CloseWithoutSaving();
            }
            hasQuit = true;
        }

        internal List<DocumentStandIn> OpenDocuments
        {
            get { return openDocuments; }
        }

        internal Document Add()
        {
            CheckRunning();
            DocumentStandIn document = new DocumentStandIn(this, null, "Document" + (++newDocumentCount), false);
            openDocuments.Add(document);
            return document;
        }

        internal Document Open(object fileName, object readOnly, object visibleDocument)
        {
            CheckRunning();
            string name = fileName as string;
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Word stand-in: no file name", "FileName");
            }
            string path = Path.GetFullPath(name);
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("Word stand-in: the document file does not exist", path);
            }
            DocumentStandIn document = new DocumentStandIn(this, path, Path.GetFileName(path), true.Equals(readOnly));
            openDocuments.Add(document);
            if (visible && !false.Equals(visibleDocument))
            {
                HandOverToUser(new List<DocumentStandIn>() { document });
            }
            return document;
        }

        internal void Closed(DocumentStandIn document)
        {
            openDocuments.Remove(document);
        }

        internal void CheckRunning()
        {
            if (hasQuit)
            {
                throw Gone("the application has quit");
            }
        }

        internal static COMException Gone(string what)
        {
            // RPC_E_DISCONNECTED, as from a Word that has gone
            return new COMException("Word stand-in: " + what, unchecked((int)0x80010108));
        }

        private void HandOverToUser(List<DocumentStandIn> shown)
        {
            Action<string> userEdits = WordStandIn.UserEdits;
            foreach (DocumentStandIn document in shown)
            {
                if (document.Path != null && !document.IsReadOnly && userEdits != null)
                {
                    FileStamp before = FileStamp.Of(document.Path);
                    userEdits(document.Path);
                    if (!before.Equals(FileStamp.Of(document.Path)))
                    {
                        document.Saved = false;
                        bool saveAsUI = false;
                        bool cancel = false;
                        ApplicationEvents4_DocumentBeforeSaveEventHandler handler = DocumentBeforeSave;
                        if (handler != null)
                        {
                            handler(document, ref saveAsUI, ref cancel);
                        }
                        document.Saved = true;
                    }
                }
                document.CloseWithoutSaving();
            }
        }

        private struct FileStamp
        {
            private DateTime lastWriteTimeUtc;
            private byte[] content;

            internal static FileStamp Of(string path)
            {
                FileStamp stamp = new FileStamp();
                if (File.Exists(path))
                {
                    stamp.lastWriteTimeUtc = File.GetLastWriteTimeUtc(path);
                    stamp.content = File.ReadAllBytes(path);
                }
                return stamp;
            }

            internal bool Equals(FileStamp other)
            {
                if (lastWriteTimeUtc != other.lastWriteTimeUtc)
                {
                    return false;
                }
                if (content == null || other.content == null)
                {
                    return content == other.content;
                }
                return content.SequenceEqual(other.content);
            }
        }
    }

    internal class DocumentsStandIn : Documents
    {
        private readonly ApplicationClass application;

        internal DocumentsStandIn(ApplicationClass application)
        {
            this.application = application;
        }

        public int Count
        {
            get
            {
                application.CheckRunning();
                return application.OpenDocuments.Count;
            }
        }

        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
        {
            if (Template != null && Template != Type.Missing)
            {
                throw new NotSupportedException("Word stand-in: Documents.Add from a template is not available");
            }
            return application.Add();
        }

        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible,
            ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        {
            return application.Open(FileName, ReadOnly, Visible);
        }

        public IEnumerator GetEnumerator()
        {
            application.CheckRunning();
            return new List<DocumentStandIn>(application.OpenDocuments).GetEnumerator();
        }
    }

    internal class DocumentStandIn : Document
    {
        private readonly ApplicationClass application;
        private readonly string name;
        private bool saved = true;
        private bool isClosed;

        internal DocumentStandIn(ApplicationClass application, string path, string name, bool readOnly)
        {
            this.application = application;
            this.name = name;
            Path = path;
            IsReadOnly = readOnly;
        }

        /// <summary>
        /// The file's path; null for a new document
        /// </summary>
        internal string Path { get; private set; }

        internal bool IsReadOnly { get; private set; }

        public string FullName
        {
            get
            {
                CheckOpen();
                return Path ?? name;
            }
        }

        public string Name
        {
            get
            {
                CheckOpen();
                return name;
            }
        }

        public bool Saved
        {
            get
            {
                CheckOpen();
                return saved;
            }
            set
            {
                CheckOpen();
                saved = value;
            }
        }

        public Hyperlinks Hyperlinks
        {
            get
            {
                CheckOpen();
                return new HyperlinksStandIn();
            }
        }

        public Range Content
        {
            get
            {
                CheckOpen();
                return new RangeStandIn(Path == null ? string.Empty : ReadText(Path));
            }
        }

        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            CheckOpen();
            bool saveOption = SaveChanges is int || SaveChanges is WdSaveOptions;
            if (true.Equals(SaveChanges) || (saveOption && Convert.ToInt32(SaveChanges) != (int)WdSaveOptions.wdDoNotSaveChanges))
            {
                throw new NotSupportedException("Word stand-in: Document.Close cannot save changes");
            }
            CloseWithoutSaving();
        }

        public void ExportAsFixedFormat(string OutputFileName, WdExportFormat ExportFormat, bool OpenAfterExport,
            WdExportOptimizeFor OptimizeFor, WdExportRange Range, int From, int To, WdExportItem Item, bool IncludeDocProps,
            bool KeepIRM, WdExportCreateBookmarks CreateBookmarks, bool DocStructureTags, bool BitmapMissingFonts,
            bool UseISO19005_1, ref object FixedFormatExtClassPtr)
        {
            CheckOpen();
            if (ExportFormat != WdExportFormat.wdExportFormatXPS)
            {
                throw new NotSupportedException("Word stand-in: ExportAsFixedFormat writes XPS only, not " + ExportFormat);
            }
            File.WriteAllBytes(OutputFileName, new byte[0]);
        }

        internal void CloseWithoutSaving()
        {
            isClosed = true;
            application.Closed(this);
        }

        private void CheckOpen()
        {
            application.CheckRunning();
            if (isClosed)
            {
                throw ApplicationClass.Gone("the document has been closed");
            }
        }

        private static string ReadText(string path)
        {
            try
            {
                string text = new UTF8Encoding(false, true).GetString(File.ReadAllBytes(path));
                return text.IndexOf('\0') >= 0 ? string.Empty : text.TrimStart('\uFEFF');
            }
            catch (DecoderFallbackException)
            {
                return string.Empty;
            }
        }
    }

    internal class HyperlinksStandIn : Hyperlinks
    {
        public int Count
        {
            get { return 0; }
        }

        public IEnumerator GetEnumerator()
        {
            return new Hyperlink[0].GetEnumerator();
        }
    }

    internal class RangeStandIn : Range
    {
        private readonly string text;

        internal RangeStandIn(string text)
        {
            this.text = text;
        }

        public string Text
        {
            get { return text; }
            set { throw new NotSupportedException("Word stand-in: Range.Text cannot be changed"); }
        }
    }
}
