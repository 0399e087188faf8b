// Stands in for Microsoft Excel and its interop assembly (Microsoft.Office.Interop.Excel), which are not available
// here, so that the Office integration (017) compiles and runs.
// These are the Excel interfaces that 017 calls and that its own Interop.Excel4.cs does not declare, with only the
// members that 017 calls. The GUIDs follow Excel's type library as far as known; the stand-in does not depend on
// them.
//
// Interop.Excel4.cs (compiled into 017) declares Range, Sheets, Areas, ChartObject(s) and AddIn(s), and they stay
// there: this assembly cannot name them, since 017 references this assembly and not the other way round, and a
// second declaration here would be another type (Mono has no COM type equivalence). So the members whose Excel type
// is one of them return dynamic, as members returning a VARIANT do in an embedded interop type: Workbook.Sheets,
// _Worksheet.UsedRange and Window.RangeSelection. What they return becomes 017's interface when 017 assigns it
// (see LateBound.cs).
namespace Microsoft.Office.Interop.Excel
{
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Excel application. new Application() makes the managed stand-in ApplicationClass.
    /// </summary>
    [ComImport]
    [Guid("000208D5-0000-0000-C000-000000000046")]
    [CoClass(typeof(ApplicationClass))]
    public interface Application
    {
        /// <summary>
        /// Whether Excel's window is shown. Showing it hands the open workbooks to the user (see ExcelStandIn).
        /// </summary>
        bool Visible { get; set; }

        /// <summary>
        /// Excel's version, "16.0"
        /// </summary>
        string Version { get; }

        bool DisplayAlerts { get; set; }

        bool Interactive { get; set; }

        XlWindowState WindowState { get; set; }

        Workbooks Workbooks { get; }

        Window ActiveWindow { get; }

        XlCutCopyMode CutCopyMode { get; set; }

        /// <summary>
        /// Ends Excel: its workbooks close without saving, and the application answers no more calls.
        /// </summary>
        void Quit();
    }

    [ComImport]
    [Guid("000208DB-0000-0000-C000-000000000046")]
    public interface Workbooks : IEnumerable
    {
        int Count { get; }

        [IndexerName("_Default")]
        Workbook this[object Index] { get; }

        /// <summary>
        /// Opens a workbook file, which must exist
        /// </summary>
        Workbook Open(
            string Filename,
            [Optional] object UpdateLinks,
            [Optional] object ReadOnly,
            [Optional] object Format,
            [Optional] object Password,
            [Optional] object WriteResPassword,
            [Optional] object IgnoreReadOnlyRecommended,
            [Optional] object Origin,
            [Optional] object Delimiter,
            [Optional] object Editable,
            [Optional] object Notify,
            [Optional] object Converter,
            [Optional] object AddToMru,
            [Optional] object Local,
            [Optional] object CorruptLoad);
    }

    [ComImport]
    [Guid("000208DA-0000-0000-C000-000000000046")]
    public interface Workbook
    {
        string FullName { get; }

        /// <summary>
        /// The active worksheet or chart
        /// </summary>
        object ActiveSheet { get; }

        /// <summary>
        /// The sheets; 017 assigns them to its Sheets (Interop.Excel4.cs)
        /// </summary>
        dynamic Sheets { get; }

        void Close([Optional] object SaveChanges, [Optional] object Filename, [Optional] object RouteWorkbook);
    }

    [ComImport]
    [Guid("000208D8-0000-0000-C000-000000000046")]
    public interface _Worksheet
    {
        string Name { get; }

        XlSheetVisibility Visible { get; set; }

        /// <summary>
        /// The used range; 017 assigns it to its Range (Interop.Excel4.cs)
        /// </summary>
        dynamic UsedRange { get; }

        void Activate();

        /// <summary>
        /// The embedded charts (a ChartObjects collection, or one ChartObject with an Index)
        /// </summary>
        object ChartObjects([Optional] object Index);
    }

    [ComImport]
    [Guid("000208D8-0000-0000-C000-000000000046")]
    public interface Worksheet : _Worksheet
    {
    }

    [ComImport]
    [Guid("000208D6-0000-0000-C000-000000000046")]
    public interface Chart
    {
        string Name { get; }

        /// <summary>
        /// Saves the chart as a picture file (FilterName "PNG", "GIF", "JPG"); true when it was written
        /// </summary>
        bool Export(string Filename, [Optional] object FilterName, [Optional] object Interactive);

        /// <summary>
        /// Copies the chart as a picture to the clipboard
        /// </summary>
        void CopyPicture(XlPictureAppearance Appearance, XlCopyPictureFormat Format, XlPictureAppearance Size);
    }

    [ComImport]
    [Guid("00020893-0000-0000-C000-000000000046")]
    public interface Window
    {
        XlWindowView View { get; set; }

        /// <summary>
        /// The selected cells; 017 assigns them to its Range (Interop.Excel4.cs)
        /// </summary>
        dynamic RangeSelection { get; }
    }
}
