using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using Application = Microsoft.Office.Interop.Excel.Application;

namespace Pelrizo.OfficeIntegration
{
    /// <summary>
    /// The Excel session of ExcelHelper.OpenExistingExcelFile. It opens the workbook file (tempPath) in Excel for
    /// the user.
    /// Read-only (Show): the workbook is opened read-only and left to the user; the form itself stays hidden.
    /// Editable (ShowDialog): the form waits until the user has closed the workbook in Excel, then closes. When the
    /// user saved changes to the file (or setDirty), it writes wrkDir/images/imageNNN.png (pictures of the
    /// workbook's sheets and charts, at most maxPages, when generateImages) and wrkDir/images/image.info (the
    /// pictures' names, separated by ':'); otherwise wrkDir/message.txt holds NO_CHANGES.
    /// When the session fails, wrkDir/message.txt holds ERROR_GENERAL and then the details, a line each; when only
    /// the pictures failed, it holds WARNING and the details, and the images folder has a "no image" picture.
    /// </summary>
    public class ExcelStarterForm : Form
    {
        public const string MESSAGE_FILE = "message.txt";
        public const string IMAGES_FOLDER = "images";
        public const string IMAGE_INFO_FILE = "image.info";
        public const string NO_CHANGES = "NO_CHANGES";
        public const string ERROR_GENERAL = "ERROR_GENERAL";
        public const string WARNING = "WARNING";

        private const int POLL_INTERVAL = 500;
        private const int COM_TIMEOUT = 10 * 1000;

        private readonly int maxPages;
        private readonly bool readOnly;
        private readonly bool setDirty;
        private readonly string wrkDir;
        private readonly string tempPath;
        private readonly bool generateImages;
        private readonly CancellationTokenSource cancellation = new CancellationTokenSource();

        private Label statusLabel;
        private Button stopButton;
        private Thread sessionThread;
        private IntPtr formHandle = IntPtr.Zero;
        private bool sessionStarted;
        private volatile bool sessionEnded;
        private volatile bool stopWaiting;

        public event ExcelEditCompleteEventHandler ExcelEditComplete;
        public event ExcelEditStatusUpdateEventHandler ExcelStatusUpdate;

        public ExcelStarterForm(int maxPages, bool readOnly, bool setDirty, string wrkDir, string tempPath, bool generateImages)
        {
            this.maxPages = maxPages;
            this.readOnly = readOnly;
            this.setDirty = setDirty;
            this.wrkDir = wrkDir;
            this.tempPath = tempPath;
            this.generateImages = generateImages;
            InitializeComponent();
        }

        /// <summary>
        /// The outcome of the session, once it has ended
        /// </summary>
        public ExcelEditCompleteEventArgs Result { get; private set; }

        private void InitializeComponent()
        {
            statusLabel = new Label();
            stopButton = new Button();
            SuspendLayout();

            statusLabel.Location = new Point(12, 12);
            statusLabel.Size = new Size(396, 48);
            statusLabel.Text = "Opening " + Path.GetFileName(tempPath) + " in Excel...";

            stopButton.Location = new Point(308, 68);
            stopButton.Size = new Size(100, 26);
            stopButton.Text = "Stop waiting";
            stopButton.Click += StopButton_Click;

            ClientSize = new Size(420, 106);
            Controls.Add(statusLabel);
            Controls.Add(stopButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Excel";
            ResumeLayout(false);
        }

        protected override void SetVisibleCore(bool value)
        {
            if (readOnly && value)
            {
                // Read-only: Show() hands the workbook to Excel and returns; the form is not shown.
                if (!sessionStarted)
                {
                    sessionStarted = true;
                    RunReadOnlySession();
                }
                base.SetVisibleCore(false);
                return;
            }

            base.SetVisibleCore(value);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (sessionStarted)
            {
                return;
            }

            sessionStarted = true;
            formHandle = Handle;
            sessionThread = new Thread(RunEditSession);
            sessionThread.Name = "ExcelStarterForm";
            sessionThread.IsBackground = true;
            sessionThread.SetApartmentState(ApartmentState.STA);
            sessionThread.Start();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (!sessionEnded && sessionThread != null && e.CloseReason == CloseReason.UserClosing)
            {
                // The session closes the form when it has ended
                e.Cancel = true;
                StopWaiting();
            }
            base.OnFormClosing(e);
        }

        private void StopButton_Click(object sender, EventArgs e)
        {
            StopWaiting();
        }

        private void StopWaiting()
        {
            stopWaiting = true;
            cancellation.Cancel();
            stopButton.Enabled = false;
        }

        private void RunReadOnlySession()
        {
            ExcelEditCompleteEventArgs result = new ExcelEditCompleteEventArgs(tempPath, ExcelEditCompleteEventArgs.ExcelInteropError.None);
            Application excelApp = null;
            Workbook workbook = null;
            try
            {
                PrepareWorkDir();
                OpenWorkbook(ref excelApp, ref workbook);
            }
            catch (Exception e)
            {
                Fail(result, excelApp, e);
            }
            finally
            {
                // The workbook stays with the user in Excel
                ExcelHelper.NAR(workbook);
                ExcelHelper.NAR(excelApp);
                EndSession(result);
            }
        }

        private void RunEditSession()
        {
            ExcelEditCompleteEventArgs result = new ExcelEditCompleteEventArgs(tempPath, ExcelEditCompleteEventArgs.ExcelInteropError.None);
            Application excelApp = null;
            Workbook workbook = null;
            try
            {
                PrepareWorkDir();
                FileStamp before = FileStamp.Of(tempPath);
                OpenWorkbook(ref excelApp, ref workbook);

                while (!stopWaiting && IsWorkbookOpen(excelApp))
                {
                    Thread.Sleep(POLL_INTERVAL);
                }
                ReleaseExcel(ref excelApp, ref workbook);

                result.DataChanged = setDirty || !before.Equals(FileStamp.Of(tempPath));
                Trace.WriteLine(string.Format("ExcelStarterForm: Workbook closed (stopped waiting={0}), changed={1}", stopWaiting, result.DataChanged), "DEBUG");
                if (result.DataChanged)
                {
                    WriteResults(result);
                }
                else
                {
                    WriteMessage(NO_CHANGES);
                }
            }
            catch (Exception e)
            {
                Fail(result, excelApp, e);
                ReleaseExcel(ref excelApp, ref workbook);
            }
            finally
            {
                EndSession(result);
            }
        }

        private void OpenWorkbook(ref Application excelApp, ref Workbook workbook)
        {
            if (!File.Exists(tempPath))
            {
                throw new FileNotFoundException("The workbook file does not exist", tempPath);
            }

            OnStatusUpdate(new ExcelEditStatusUpdateEventArgs("Starting Excel"));
            Application app = new Application();
            excelApp = app;

            Workbooks workbooks = app.Workbooks;
            try
            {
                workbook = ExcelInterop.ExecuteCOM(() => workbooks.Open(tempPath, ReadOnly: readOnly, AddToMru: false), COM_TIMEOUT);
            }
            finally
            {
                ExcelHelper.NAR(workbooks);
            }

            ExcelInterop.ExecuteCOM(() => app.Visible = true, COM_TIMEOUT);

            string message = readOnly
                ? Path.GetFileName(tempPath) + " is open in Excel (read-only)."
                : Path.GetFileName(tempPath) + " is open in Excel. Save your changes and close the workbook in Excel to return.";
            OnStatusUpdate(new ExcelEditStatusUpdateEventArgs(message, true));
        }

        /// <summary>
        /// True while the workbook is open in Excel; false once the user has closed it, or Excel
        /// </summary>
        private bool IsWorkbookOpen(Application excelApp)
        {
            Workbooks workbooks = null;
            try
            {
                workbooks = excelApp.Workbooks;
                int count = workbooks.Count;
                for (int i = 1; i <= count; i++)
                {
                    Workbook workbook = workbooks[i];
                    try
                    {
                        if (IsSameFile(workbook.FullName, tempPath))
                        {
                            return true;
                        }
                    }
                    finally
                    {
                        ExcelHelper.NAR(workbook);
                    }
                }
                return false;
            }
            catch (Exception e) when (ExcelInterop.IsBusy(e))
            {
                // The user is busy in Excel
                return true;
            }
            catch (Exception e)
            {
                Trace.WriteLine("ExcelStarterForm: Excel has gone: " + e.Message, "DEBUG");
                return false;
            }
            finally
            {
                if (workbooks != null)
                {
                    ExcelHelper.NAR(workbooks);
                }
            }
        }

        /// <summary>
        /// Lets go of Excel; quits it unless the user still has workbooks open in it
        /// </summary>
        private static void ReleaseExcel(ref Application excelApp, ref Workbook workbook)
        {
            if (workbook != null)
            {
                ExcelHelper.NAR(workbook);
                workbook = null;
            }

            if (excelApp != null)
            {
                try
                {
                    Workbooks workbooks = excelApp.Workbooks;
                    int count = workbooks.Count;
                    ExcelHelper.NAR(workbooks);
                    if (count == 0)
                    {
                        excelApp.Quit();
                    }
                }
                catch (Exception e)
                {
                    // The user has closed Excel
                    Trace.WriteLine("ExcelStarterForm: Excel not quit: " + e.Message, "DEBUG");
                }
                ExcelHelper.NAR(excelApp, true);
                excelApp = null;
            }
        }

        private void WriteResults(ExcelEditCompleteEventArgs result)
        {
            string imagesPath = Path.Combine(wrkDir, IMAGES_FOLDER);
            Directory.CreateDirectory(imagesPath);

            List<string> imagePaths = new List<string>();
            List<string> imageNames = new List<string>();
            string warning = null;
            if (generateImages)
            {
                OnStatusUpdate(new ExcelEditStatusUpdateEventArgs("Creating pictures of the workbook"));
                using (ExcelImageExtractor extractor = new ExcelImageExtractor(tempPath, formHandle, OnExtractorStatus, cancellation.Token))
                {
                    extractor.Run();
                    if (!extractor.IsSuccess)
                    {
                        warning = extractor.Exception != null ? extractor.Exception.Message : "Cancelled";
                    }

                    IEnumerable<ImageObject> imageObjects = maxPages > 0 ? extractor.ImageObjects.Take(maxPages) : extractor.ImageObjects;
                    foreach (ImageObject imageObject in imageObjects)
                    {
                        string imagePath = Path.Combine(imagesPath, string.Format("image{0:000}.png", imagePaths.Count + 1));
                        imageObject.Image.Save(imagePath, ImageFormat.Png);
                        imagePaths.Add(imagePath);
                        imageNames.Add((imageObject.Name ?? string.Empty).Replace(':', ' '));
                    }
                }
            }

            string infoPath = Path.Combine(imagesPath, IMAGE_INFO_FILE);
            File.WriteAllText(infoPath, string.Join(":", imageNames));

            result.ImagePaths = imagePaths.ToArray();
            result.InfoPath = infoPath;
            if (warning != null)
            {
                WriteMessage(WARNING, "The pictures of the workbook could not be made: " + warning);
            }
        }

        private void Fail(ExcelEditCompleteEventArgs result, Application excelApp, Exception e)
        {
            Trace.WriteLine("ExcelStarterForm: Exception in the Excel session:\r\n" + e.ToString(), "ERROR");
            result.Error = excelApp == null
                ? ExcelEditCompleteEventArgs.ExcelInteropError.MissingRequirement
                : ExcelEditCompleteEventArgs.ExcelInteropError.UnknownError;
            result.ErrorMessage = e.Message;
            result.DataChanged = false;
            try
            {
                WriteMessage(ERROR_GENERAL, excelApp == null ? "Excel could not be started: " + e.Message : e.Message);
            }
            catch (Exception writeException)
            {
                Trace.WriteLine("ExcelStarterForm: Cannot write " + MESSAGE_FILE + ": " + writeException.Message, "ERROR");
            }
        }

        private void EndSession(ExcelEditCompleteEventArgs result)
        {
            Result = result;
            sessionEnded = true;
            OnExcelEditComplete(result);

            if (!readOnly)
            {
                try
                {
                    if (IsHandleCreated)
                    {
                        BeginInvoke(new MethodInvoker(Close));
                    }
                }
                catch (Exception e)
                {
                    Trace.WriteLine("ExcelStarterForm: Cannot close the form: " + e.Message, "DEBUG");
                }
            }
        }

        /// <summary>
        /// Removes what an earlier session left in wrkDir
        /// </summary>
        private void PrepareWorkDir()
        {
            DeleteFile(Path.Combine(wrkDir, MESSAGE_FILE));
            string imagesPath = Path.Combine(wrkDir, IMAGES_FOLDER);
            if (Directory.Exists(imagesPath))
            {
                DeleteFile(Path.Combine(imagesPath, IMAGE_INFO_FILE));
                foreach (string imagePath in Directory.GetFiles(imagesPath, "image???.png"))
                {
                    DeleteFile(imagePath);
                }
            }
        }

        private void WriteMessage(string firstLine, params string[] details)
        {
            List<string> lines = new List<string>() { firstLine };
            foreach (string detail in details)
            {
                lines.AddRange(detail.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None));
            }
            File.WriteAllLines(Path.Combine(wrkDir, MESSAGE_FILE), lines);
        }

        private static void DeleteFile(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("ExcelStarterForm: Cannot delete " + path + ": " + e.Message, "WARNING");
            }
        }

        private static bool IsSameFile(string path1, string path2)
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

        private void OnExtractorStatus(string message, string category, bool notifyMonitor)
        {
            Trace.WriteLine(message, category);
        }

        protected void OnStatusUpdate(ExcelEditStatusUpdateEventArgs e)
        {
            Trace.WriteLine("ExcelStarterForm: " + e.StatusMessage, "DEBUG");
            try
            {
                if (IsHandleCreated)
                {
                    BeginInvoke(new MethodInvoker(() => statusLabel.Text = e.StatusMessage));
                }
            }
            catch (Exception)
            {
            }

            if (ExcelStatusUpdate != null)
            {
                ExcelStatusUpdate(this, e);
            }
        }

        protected void OnExcelEditComplete(ExcelEditCompleteEventArgs e)
        {
            if (ExcelEditComplete != null)
            {
                ExcelEditComplete(this, e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cancellation.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// What tells whether a file changed: its last-write time, length and content
        /// </summary>
        private struct FileStamp
        {
            private DateTime lastWriteTimeUtc;
            private long length;
            private string hash;

            public static FileStamp Of(string path)
            {
                FileStamp stamp = new FileStamp();
                FileInfo info = new FileInfo(path);
                if (info.Exists)
                {
                    stamp.lastWriteTimeUtc = info.LastWriteTimeUtc;
                    stamp.length = info.Length;
                    using (SHA256 sha = SHA256.Create())
                    using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                    {
                        stamp.hash = Convert.ToBase64String(sha.ComputeHash(stream));
                    }
                }
                return stamp;
            }

            public bool Equals(FileStamp other)
            {
                return lastWriteTimeUtc == other.lastWriteTimeUtc && length == other.length && hash == other.hash;
            }
        }
    }
}
