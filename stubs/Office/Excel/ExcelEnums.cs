// Stands in for Microsoft Excel and its interop assembly (Microsoft.Office.Interop.Excel), which are not available
// here, so that the Office integration (017) compiles and runs.
// The Xl* enums with the members that 017 uses, with Excel's values.
namespace Microsoft.Office.Interop.Excel
{
    public enum XlWindowState
    {
        xlMaximized = -4137,
        xlMinimized = -4140,
        xlNormal = -4143
    }

    public enum XlSheetVisibility
    {
        xlSheetVisible = -1,
        xlSheetHidden = 0,
        xlSheetVeryHidden = 2
    }

    public enum XlWindowView
    {
        xlNormalView = 1,
        xlPageBreakPreview = 2,
        xlPageLayoutView = 3
    }

    public enum XlPictureAppearance
    {
        xlScreen = 1,
        xlPrinter = 2
    }

    public enum XlCopyPictureFormat
    {
        xlBitmap = 2,
        xlPicture = -4147
    }

    public enum XlReferenceStyle
    {
        xlA1 = 1,
        xlR1C1 = -4150
    }

    public enum XlCutCopyMode
    {
        xlCopy = 1,
        xlCut = 2
    }
}
