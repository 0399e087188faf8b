// Stands in for Microsoft Word and its interop assembly (Microsoft.Office.Interop.Word), which are not available
// here, so that the Office integration (017) compiles and runs.
// The Wd* enums with the members that 017 uses, with Word's values.
namespace Microsoft.Office.Interop.Word
{
    public enum WdExportFormat
    {
        wdExportFormatPDF = 17,
        wdExportFormatXPS = 18
    }

    public enum WdExportOptimizeFor
    {
        wdExportOptimizeForPrint = 0,
        wdExportOptimizeForOnScreen = 1
    }

    public enum WdExportRange
    {
        wdExportAllDocument = 0
    }

    public enum WdExportItem
    {
        wdExportDocumentContent = 0
    }

    public enum WdExportCreateBookmarks
    {
        wdExportCreateNoBookmarks = 0
    }

    public enum WdAlertLevel
    {
        wdAlertsAll = -1,
        wdAlertsMessageBox = -2,
        wdAlertsNone = 0
    }

    public enum WdSaveOptions
    {
        wdDoNotSaveChanges = 0
    }

    /// <summary>
    /// WordInterop.cs names this enum in a using alias and uses no member of it.
    /// </summary>
    public enum WdConstants
    {
        wdUndefined = 9999999
    }

    /// <summary>
    /// WordInterop.cs names this enum in a using alias; it keeps the value as its own constant wdGoToPage.
    /// </summary>
    public enum WdGoToItem
    {
        wdGoToPage = 1
    }
}
