// Stands in for Microsoft Word and its interop assembly (Microsoft.Office.Interop.Word), which are not available
// here, so that the Office integration (017) compiles and runs.
// The person at the stand-in Word, and how a test plays them.
namespace Microsoft.Office.Interop.Word
{
    using System;

    /// <summary>
    /// The user of the stand-in Word. When an application is shown (Application.Visible = true), or a document is
    /// opened in a shown application, the user gets the open documents and is done with them at once: for each
    /// document opened from a file for editing, UserEdits is called with the file's path, and whatever it does to
    /// the file is what the user edited and saved in Word (for example File.AppendAllText(path, "x")). When the file
    /// changed (its content or last-write time), the application raises DocumentBeforeSave for the document, with
    /// Saved false, as Word does when the user saves changes. Then the user closes every document that was handed
    /// over. A document opened read-only is closed without a call.
    /// While UserEdits is null (the default) the user closes the documents at once without saving.
    /// </summary>
    public static class WordStandIn
    {
        public static Action<string> UserEdits { get; set; }
    }
}
