// Stands in for Microsoft Excel and its interop assembly (Microsoft.Office.Interop.Excel), which are not available
// here, so that the Office integration (017) compiles and runs.
// The person at the stand-in Excel, and how a test plays them.
namespace Microsoft.Office.Interop.Excel
{
    using System;

    /// <summary>
    /// The user of the stand-in Excel. When an application is shown (Application.Visible = true), or a workbook is
    /// opened in a shown application, the user gets the open workbooks and is done with them at once: for each
    /// workbook opened for editing, UserEdits is called with the workbook's file path, and whatever it does to the
    /// file is what the user edited and saved in Excel (for example File.AppendAllText(path, "x")). Then the user
    /// closes every workbook that was handed over. A workbook opened read-only is closed without a call.
    /// While UserEdits is null (the default) the user closes the workbooks at once without saving.
    /// </summary>
    public static class ExcelStandIn
    {
        public static Action<string> UserEdits { get; set; }
    }
}
