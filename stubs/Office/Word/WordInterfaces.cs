// Stands in for Microsoft Word and its interop assembly (Microsoft.Office.Interop.Word), which are not available
// here, so that the Office integration (017) compiles and runs.
// These are the Word interfaces that 017 calls, with only the members that 017 calls, in the call forms of Word's
// interop assembly (optional ref object parameters, which COM interfaces let callers leave out or pass by value).
// The GUIDs follow Word's type library as far as known; the stand-in does not depend on them.
namespace Microsoft.Office.Interop.Word
{
    using System.Collections;
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("00020970-0000-0000-C000-000000000046")]
    public interface _Application
    {
        /// <summary>
        /// Word's version, "16.0"
        /// </summary>
        string Version { get; }

        /// <summary>
        /// Whether Word's window is shown. Showing it hands the open documents to the user (see WordStandIn).
        /// </summary>
        bool Visible { get; set; }

        WdAlertLevel DisplayAlerts { get; set; }

        Documents Documents { get; }

        /// <summary>
        /// Ends Word: its documents close without saving, and the application answers no more calls.
        /// </summary>
        void Quit([Optional] ref object SaveChanges, [Optional] ref object OriginalFormat, [Optional] ref object RouteDocument);
    }

    public delegate void ApplicationEvents4_DocumentBeforeSaveEventHandler(Document Doc, ref bool SaveAsUI, ref bool Cancel);

    /// <summary>
    /// The application's events that 017 handles
    /// </summary>
    [ComVisible(false)]
    public interface ApplicationEvents4_Event
    {
        /// <summary>
        /// Raised before a document is saved; Doc.Saved is false when it has unsaved changes
        /// </summary>
        event ApplicationEvents4_DocumentBeforeSaveEventHandler DocumentBeforeSave;
    }

    /// <summary>
    /// The Word application. new Application() makes the managed stand-in ApplicationClass.
    /// </summary>
    [ComImport]
    [Guid("00020970-0000-0000-C000-000000000046")]
    [CoClass(typeof(ApplicationClass))]
    public interface Application : _Application, ApplicationEvents4_Event
    {
    }

    [ComImport]
    [Guid("0002096C-0000-0000-C000-000000000046")]
    public interface Documents : IEnumerable
    {
        int Count { get; }

        /// <summary>
        /// A new, empty document
        /// </summary>
        Document Add([Optional] ref object Template, [Optional] ref object NewTemplate, [Optional] ref object DocumentType,
            [Optional] ref object Visible);

        /// <summary>
        /// Opens a document file, which must exist
        /// </summary>
        Document Open(
            ref object FileName,
            [Optional] ref object ConfirmConversions,
            [Optional] ref object ReadOnly,
            [Optional] ref object AddToRecentFiles,
            [Optional] ref object PasswordDocument,
            [Optional] ref object PasswordTemplate,
            [Optional] ref object Revert,
            [Optional] ref object WritePasswordDocument,
            [Optional] ref object WritePasswordTemplate,
            [Optional] ref object Format,
            [Optional] ref object Encoding,
            [Optional] ref object Visible,
            [Optional] ref object OpenAndRepair,
            [Optional] ref object DocumentDirection,
            [Optional] ref object NoEncodingDialog,
            [Optional] ref object XMLTransform);
    }

    [ComImport]
    [Guid("0002096B-0000-0000-C000-000000000046")]
    public interface _Document
    {
        string FullName { get; }

        string Name { get; }

        /// <summary>
        /// False while the document has unsaved changes
        /// </summary>
        bool Saved { get; set; }

        Hyperlinks Hyperlinks { get; }

        /// <summary>
        /// The main text of the document
        /// </summary>
        Range Content { get; }

        void Close([Optional] ref object SaveChanges, [Optional] ref object OriginalFormat, [Optional] ref object RouteDocument);

        void ExportAsFixedFormat(
            string OutputFileName,
            WdExportFormat ExportFormat,
            bool OpenAfterExport,
            WdExportOptimizeFor OptimizeFor,
            WdExportRange Range,
            int From,
            int To,
            WdExportItem Item,
            bool IncludeDocProps,
            bool KeepIRM,
            WdExportCreateBookmarks CreateBookmarks,
            bool DocStructureTags,
            bool BitmapMissingFonts,
            bool UseISO19005_1,
            [Optional] ref object FixedFormatExtClassPtr);
    }

    [ComImport]
    [Guid("0002096B-0000-0000-C000-000000000046")]
    public interface Document : _Document
    {
    }

    [ComImport]
    [Guid("0002099C-0000-0000-C000-000000000046")]
    public interface Hyperlinks : IEnumerable
    {
        int Count { get; }
    }

    [ComImport]
    [Guid("0002099D-0000-0000-C000-000000000046")]
    public interface Hyperlink
    {
        string Address { get; set; }
    }

    [ComImport]
    [Guid("0002095E-0000-0000-C000-000000000046")]
    public interface Range
    {
        string Text { get; set; }
    }
}
