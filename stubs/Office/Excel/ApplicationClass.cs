// Stands in for Microsoft Excel and its interop assembly (Microsoft.Office.Interop.Excel), which are not available
// here, so that the Office integration (017) compiles and runs: the real ApplicationClass is Excel's COM class,
// which cannot be created here (on Mono, new on a [ComImport] class throws DllNotFoundException: ole32.dll).
//
// This managed Excel cannot read or write workbooks. Opening a workbook keeps the path of its file, which must
// exist, and shows it as two sheets: an empty worksheet "Sheet1" (the active sheet, with A1 selected) and a chart
// sheet "Chart1", whose Export writes a small PNG picture. Showing the application hands the open workbooks to the
// user, who is done at once (see ExcelStandIn). Quit closes the workbooks without saving, and then the
// application, like its workbooks once closed, answers every call with a COMException, as a gone Excel does.
// Members that 017 does not need throw NotSupportedException("Excel stand-in: ...").
namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Managed stand-in of the Excel application
    /// </summary>
    public class ApplicationClass : Application
    {
        private readonly List<WorkbookStandIn> openWorkbooks = new List<WorkbookStandIn>();
        private readonly WorkbooksStandIn workbooks;
        private bool visible;
        private bool displayAlerts = true;
        private bool interactive = true;
        private XlWindowState windowState = XlWindowState.xlNormal;
        private bool hasQuit;

        public ApplicationClass()
        {
            workbooks = new WorkbooksStandIn(this);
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
                    HandOverToUser(new List<WorkbookStandIn>(openWorkbooks));
                }
            }
        }

        public string Version
        {
            get
            {
                CheckRunning();
                return "16.0";
            }
        }

        public bool DisplayAlerts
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

        public bool Interactive
        {
            get
            {
                CheckRunning();
                return interactive;
            }
            set
            {
                CheckRunning();
                interactive = value;
            }
        }

        public XlWindowState WindowState
        {
            get
            {
                CheckRunning();
                return windowState;
            }
            set
            {
                CheckRunning();
                windowState = value;
            }
        }

        public Workbooks Workbooks
        {
            get
            {
                CheckRunning();
                return workbooks;
            }
        }

        public Window ActiveWindow
        {
            get
            {
                CheckRunning();
                return openWorkbooks.Count > 0 ? openWorkbooks[openWorkbooks.Count - 1].Window : null;
            }
        }

        public XlCutCopyMode CutCopyMode
        {
            get
            {
                CheckRunning();
                return 0;
            }
            set
            {
                CheckRunning();
            }
        }

        public void Quit()
        {
            CheckRunning();
            foreach (WorkbookStandIn workbook in new List<WorkbookStandIn>(openWorkbooks))
            {
                workbook.Close(false, Type.Missing, Type.Missing);
            }
            hasQuit = true;
        }

        internal List<WorkbookStandIn> OpenWorkbooks
        {
            get { return openWorkbooks; }
        }

        internal Workbook Open(string fileName, object readOnly)
        {
            CheckRunning();
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException("Excel stand-in: no file name", "Filename");
            }
            string path = Path.GetFullPath(fileName);
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("Excel stand-in: the workbook file does not exist", path);
            }
            WorkbookStandIn workbook = new WorkbookStandIn(this, path, true.Equals(readOnly));
            openWorkbooks.Add(workbook);
            if (visible)
            {
                HandOverToUser(new List<WorkbookStandIn>() { workbook });
            }
            return workbook;
        }

        internal void Closed(WorkbookStandIn workbook)
        {
            openWorkbooks.Remove(workbook);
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
            // RPC_E_DISCONNECTED, as from a Excel that has gone
            return new COMException("Excel stand-in: " + what, unchecked((int)0x80010108));
        }

        private static void HandOverToUser(List<WorkbookStandIn> shown)
        {
            Action<string> userEdits = ExcelStandIn.UserEdits;
            foreach (WorkbookStandIn workbook in shown)
            {
                if (!workbook.IsReadOnly && userEdits != null)
                {
                    userEdits(workbook.FullName);
                }
                workbook.Close(false, Type.Missing, Type.Missing);
            }
        }
    }

    internal class WorkbooksStandIn : Workbooks
    {
        private readonly ApplicationClass application;

        internal WorkbooksStandIn(ApplicationClass application)
        {
            this.application = application;
        }

        public int Count
        {
            get
            {
                application.CheckRunning();
                return application.OpenWorkbooks.Count;
            }
        }

        [IndexerName("_Default")]
        public Workbook this[object Index]
        {
            get
            {
                application.CheckRunning();
                if (Index is string)
                {
                    foreach (WorkbookStandIn workbook in application.OpenWorkbooks)
                    {
                        if (string.Equals(Path.GetFileName(workbook.FullName), (string)Index, StringComparison.OrdinalIgnoreCase))
                        {
                            return workbook;
                        }
                    }
                    throw new COMException("Excel stand-in: no open workbook " + Index, unchecked((int)0x8002000B));
                }
                int i = Convert.ToInt32(Index);
                if (i < 1 || i > application.OpenWorkbooks.Count)
                {
                    throw new COMException("Excel stand-in: no open workbook " + i, unchecked((int)0x8002000B));
                }
                return application.OpenWorkbooks[i - 1];
            }
        }

        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable,
            object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            return application.Open(Filename, ReadOnly);
        }

        public IEnumerator GetEnumerator()
        {
            application.CheckRunning();
            return new List<WorkbookStandIn>(application.OpenWorkbooks).GetEnumerator();
        }
    }

    internal class WorkbookStandIn : Workbook
    {
        private readonly ApplicationClass application;
        private readonly string path;
        private readonly WorksheetStandIn sheet1;
        private readonly ChartStandIn chart1;
        private readonly WindowStandIn window = new WindowStandIn();
        private object activeSheet;
        private bool isClosed;

        internal WorkbookStandIn(ApplicationClass application, string path, bool readOnly)
        {
            this.application = application;
            this.path = path;
            IsReadOnly = readOnly;
            sheet1 = new WorksheetStandIn(this, "Sheet1");
            chart1 = new ChartStandIn(this, "Chart1");
            activeSheet = sheet1;
        }

        internal bool IsReadOnly { get; private set; }

        internal Window Window
        {
            get { return window; }
        }

        public string FullName
        {
            get
            {
                CheckOpen();
                return path;
            }
        }

        public object ActiveSheet
        {
            get
            {
                CheckOpen();
                return activeSheet;
            }
        }

        public dynamic Sheets
        {
            get
            {
                CheckOpen();
                return new LateBound(new SheetsStandIn(new object[] { sheet1, chart1 }));
            }
        }

        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            CheckOpen();
            if (true.Equals(SaveChanges))
            {
                throw new NotSupportedException("Excel stand-in: Workbook.Close cannot save changes");
            }
            isClosed = true;
            application.Closed(this);
        }

        internal void Activate(object sheet)
        {
            CheckOpen();
            activeSheet = sheet;
        }

        internal void CheckOpen()
        {
            application.CheckRunning();
            if (isClosed)
            {
                throw ApplicationClass.Gone("the workbook has been closed");
            }
        }
    }

    internal class WorksheetStandIn : Worksheet
    {
        private readonly WorkbookStandIn workbook;
        private readonly string name;
        private XlSheetVisibility visible = XlSheetVisibility.xlSheetVisible;

        internal WorksheetStandIn(WorkbookStandIn workbook, string name)
        {
            this.workbook = workbook;
            this.name = name;
        }

        public string Name
        {
            get
            {
                workbook.CheckOpen();
                return name;
            }
        }

        public XlSheetVisibility Visible
        {
            get
            {
                workbook.CheckOpen();
                return visible;
            }
            set
            {
                workbook.CheckOpen();
                visible = value;
            }
        }

        public dynamic UsedRange
        {
            get
            {
                workbook.CheckOpen();
                return new LateBound(RangeStandIn.EmptyCell());
            }
        }

        public void Activate()
        {
            workbook.Activate(this);
        }

        public object ChartObjects(object Index)
        {
            workbook.CheckOpen();
            if (Index != null && Index != Type.Missing)
            {
                throw new COMException("Excel stand-in: the worksheet has no embedded chart " + Index, unchecked((int)0x800A03EC));
            }
            // No embedded charts. 017 casts the collection to its ChartObjects (Interop.Excel4.cs) with "as".
            return new ChartObjectsStandIn();
        }
    }

    internal class ChartStandIn : Chart
    {
        private readonly WorkbookStandIn workbook;
        private readonly string name;

        internal ChartStandIn(WorkbookStandIn workbook, string name)
        {
            this.workbook = workbook;
            this.name = name;
        }

        public string Name
        {
            get
            {
                workbook.CheckOpen();
                return name;
            }
        }

        public bool Export(string Filename, object FilterName, object Interactive)
        {
            workbook.CheckOpen();
            string filter = FilterName as string;
            if (filter != null && !string.Equals(filter, "PNG", StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedException("Excel stand-in: Chart.Export writes PNG only, not " + filter);
            }
            using (Bitmap bitmap = new Bitmap(160, 100))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.White);
                    graphics.DrawRectangle(Pens.Gray, 0, 0, bitmap.Width - 1, bitmap.Height - 1);
                    graphics.DrawLine(Pens.Black, 20, 85, 145, 85);
                    graphics.DrawLine(Pens.Black, 20, 15, 20, 85);
                    graphics.FillRectangle(Brushes.SteelBlue, 35, 55, 20, 30);
                    graphics.FillRectangle(Brushes.SteelBlue, 70, 35, 20, 50);
                    graphics.FillRectangle(Brushes.SteelBlue, 105, 45, 20, 40);
                }
                bitmap.Save(Filename, ImageFormat.Png);
            }
            return true;
        }

        public void CopyPicture(XlPictureAppearance Appearance, XlCopyPictureFormat Format, XlPictureAppearance Size)
        {
            throw new NotSupportedException("Excel stand-in: Chart.CopyPicture (pictures on the clipboard) is not available");
        }
    }

    internal class WindowStandIn : Window
    {
        private XlWindowView view = XlWindowView.xlNormalView;

        public XlWindowView View
        {
            get { return view; }
            set { view = value; }
        }

        public dynamic RangeSelection
        {
            get { return new LateBound(RangeStandIn.EmptyCell()); }
        }
    }

    /// <summary>
    /// The sheets of a workbook, seen by 017 as its Sheets (Interop.Excel4.cs)
    /// </summary>
    internal class SheetsStandIn : IEnumerable
    {
        private readonly object[] sheets;

        internal SheetsStandIn(object[] sheets)
        {
            this.sheets = sheets;
        }

        public int Count
        {
            get { return sheets.Length; }
        }

        [IndexerName("_Default")]
        public object this[object Index]
        {
            get
            {
                string name = Index as string;
                if (name != null)
                {
                    foreach (object sheet in sheets)
                    {
                        string sheetName = sheet is Worksheet ? ((Worksheet)sheet).Name : ((Chart)sheet).Name;
                        if (string.Equals(sheetName, name, StringComparison.OrdinalIgnoreCase))
                        {
                            return sheet;
                        }
                    }
                }
                else
                {
                    int i = Convert.ToInt32(Index);
                    if (i >= 1 && i <= sheets.Length)
                    {
                        return sheets[i - 1];
                    }
                }
                throw new COMException("Excel stand-in: no sheet " + Index, unchecked((int)0x8002000B));
            }
        }

        public IEnumerator GetEnumerator()
        {
            return sheets.GetEnumerator();
        }
    }

    /// <summary>
    /// A range of cells, seen by 017 as its Range (Interop.Excel4.cs). The stand-in's sheets are empty, so every
    /// range is one empty cell of Excel's standard size.
    /// </summary>
    internal class RangeStandIn
    {
        private RangeStandIn()
        {
        }

        internal static RangeStandIn EmptyCell()
        {
            return new RangeStandIn();
        }

        public int Count
        {
            get { return 1; }
        }

        public RangeStandIn Columns
        {
            get { return this; }
        }

        public RangeStandIn Rows
        {
            get { return this; }
        }

        public object Value
        {
            get { return null; }
        }

        public object Value2
        {
            get { return null; }
        }

        public double Width
        {
            get { return 48; }
        }

        public double Height
        {
            get { return 15; }
        }
    }

    /// <summary>
    /// The embedded charts of a worksheet: none
    /// </summary>
    internal class ChartObjectsStandIn : IEnumerable
    {
        public int Count
        {
            get { return 0; }
        }

        public IEnumerator GetEnumerator()
        {
            return new object[0].GetEnumerator();
        }
    }
}
