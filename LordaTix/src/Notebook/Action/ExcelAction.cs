/*
 * Opens a notebook section's workbook in an external spreadsheet editor and stores the result back
 * as section data with preview images. Run takes its input from the base64 parameter, a
 * user-picked file, or the section's first data item, with a built-in empty .xlsx as fallback. It
 * writes that input to a temp file and runs OpenExistingExcelAction on it. GetActionResults
 * records the edited file's name and path and lets the user choose which preview images to keep,
 * capped by the "MaxPages" setting. UpdateNotebookObject then replaces sectiondata with the
 * workbook and those images. GetOutputFileData and the size checks read the file at the recorded
 * path.
 */
using ChemIntegration.Common;
using ChemIntegration.Common.Model;
using Pelrizo.OfficeIntegration;
using Obtavik.DesktopConnector.Common.Message;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using LordaTix.Notebook.Models;
using LordaTix.Common;
using ResultStatus = Obtavik.DesktopConnector.Common.Message.Result.ResultStatus;

namespace LordaTix.Notebook.Action
{
    class ExcelAction : NotebookObjectAction<NotebookSection>
    {
        /// <summary>
        /// Cap on preview images kept when the settings dictionary has no "MaxPages" entry.
        /// </summary>
        public const int DEFAULTMAXITEMSSELECTED = 5;

        public const string OBJECTDESCRIPTION = "Excel Workbook";

        /// <summary>
        /// Property key on section data items that holds the workbook's file name. GetExcelContent
        /// reads it back to name the temp file.
        /// </summary>
        public const string DATAPROPERTY_FILENAME_KEY = "FileName";

        private bool ReadOnly { get; set; }

        /// <summary>
        /// Set when the content came from an upload or the base64 parameter, and passed to the
        /// editor as its second positional parameter.
        /// </summary>
        private bool ForceSave { get; set; }

        private int MaxItemsSelected { get; set; }

        /// <summary>
        /// ExcelFileName, ExcelFilePath and SelectedImagePaths are cleared at the start of
        /// GetActionResults. They are filled only on a successful, changed, non-read-only edit, so
        /// they stay null otherwise.
        /// </summary>
        private string ExcelFileName { get; set; }

        private string ExcelFilePath { get; set; }

        private int ExcelFileSize { get; set; }

        private string[] SelectedImagePaths { get; set; }

        public override string ObjectDesctiption
        {
            get
            {
                return OBJECTDESCRIPTION;
            }
        }

        public override void Run()
        {
            this.ReadOnly = ActionParams.Parameters.GetValue<bool>("ReadOnly", false);
            bool uploadFromFile = ActionParams.Parameters.GetValue<bool>("UploadFile", false);
            string[] fileFilter = ActionParams.Parameters.GetValue<string[]>("FileFilter", new string[] { "*" });
            string inputFileBase64 = ActionParams.Parameters.GetValue<string>("base64", null);
            string inputFileName = null;

            Dictionary<string, object> settings = ActionParams.Parameters.GetValue<Dictionary<string, object>>("settings", new Dictionary<string, object>());
            // MaxPages limits how many preview images are offered for keeping in SelectImages.
            MaxItemsSelected = settings.GetValue<int>("MaxPages", DEFAULTMAXITEMSSELECTED);

            if (string.IsNullOrEmpty(inputFileBase64))
            {
                if (uploadFromFile)
                {
                    string inputFilePath;
                    string msg;
                    try
                    {
                        // Returns both the content and the chosen path. If either is empty, the
                        // user cancelled.
                        inputFileBase64 = FileHelper.SelectAndGetFileBase64(fileFilter, out inputFilePath);
                        if (string.IsNullOrEmpty(inputFileBase64) || string.IsNullOrEmpty(inputFilePath)) //user cancelled operation
                        {
                            ResultStatus = ResultStatus.Cancelled;
                            return;
                        }

                        inputFileName = Path.GetFileName(inputFilePath);
                        ForceSave = true;
                    }
                    catch (IOException e)
                    {
                        // A sharing violation is recognised by its message text and gets a
                        // close-the-file hint. Any other IOException shows its own message. Both
                        // show a warning box and end as Cancelled rather than Error.
                        if (e.Message.Contains("because it is being used by another process"))
                        {
                            msg = "Cannot open the selected file because it is open in another application.\r\n\r\n" +
                            "Save and close the file, then try again!";
                        }
                        else
                        {
                            msg = "Cannot open the selected file:\r\n\r\n" + e.Message;
                        }

                        System.Windows.Forms.MessageBox.Show(msg, "Cannot open file", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button1, System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly);
                        ResultStatus = ResultStatus.Cancelled;
                        return;
                    }

                    this.ForceSave = true;
                }
                else
                {
                    // Reads the section's first data item, or the built-in empty workbook when the
                    // section has none.
                    GetExcelContent(this.NotebookObject, out inputFileBase64, out inputFileName);
                }
            }
            else
            {
                // A caller-supplied "fileName" wins. Otherwise the name is "Document" plus an
                // extension detected from the decoded bytes.
                inputFileName = ActionParams.Parameters.GetValue<string>("fileName", CreateExcelFilename(inputFileBase64));
                ForceSave = true;
            }

            // The editor works on a temp copy named after the input file. Its saved path comes
            // back in ContentMap as "filePath".
            string editFilePath = NotebookObjectAction.CreateTempFileFromBase64(inputFileName, inputFileBase64);
            ActionBase editorAction = GetEditorAction(editFilePath, this.ReadOnly, this.ForceSave);
            if (editorAction == null)
            {
                this.ResultStatus = ResultStatus.Error;
                this.Message = "No matching editor action found";
                return;
            }

            // No callback is given to this editor. Its status and ContentMap are read right after
            // this call.
            editorAction.RunInNewThread(true);
            GetActionResults(editorAction);

            // GetActionResults may already have turned success into Cancelled (no change, or image
            // selection cancelled), which skips the write-back.
            if (this.ResultStatus.Equals(ResultStatus.Success) && !this.ReadOnly)
            {
                UpdateNotebookObject();
            }
        }

        public override byte[] GetOutputFileData()
        {
            return FileHelper.GetFileData(ExcelFilePath);
        }

        /// <summary>
        /// The limit is in megabytes: the "MaxSize" setting, or 5 when the settings or the key are
        /// missing.
        /// </summary>
        public override int MaxFileSize
        {
            get
            {
                int maxFileSize = 5;
                Dictionary<string, object> settings = ActionParams.Parameters.GetValue<Dictionary<string, object>>("settings", null);
                if (settings != null)
                {
                    maxFileSize = settings.GetValue<int>("MaxSize", 5);
                }

                return maxFileSize;
            }
        }
        
        public override bool MaxFileSizeExceeded
        {
            get
            {
                byte[] excelContent = GetOutputFileData();
                // Example: MaxSize 5 gives 5 × 1024 × 1024 = 5,242,880 bytes, so a 5,242,881-byte
                // file exceeds it. No file data counts as not exceeded.
                if (excelContent != null && excelContent.Length > (MaxFileSize * 1024 * 1024))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// The name reported by the editor after a changed save. Otherwise null.
        /// </summary>
        public override string GetSuggestedFilename()
        {
            return ExcelFileName;
        }

        public override string GetFileFilter()
        {
            try
            {
                // Lower-casing lets ".XLSX" match too. A null ExcelFileName makes this line throw,
                // and the catch turns that into a null filter, the same result as an unlisted
                // extension.
                string ext = Path.GetExtension(ExcelFileName).ToLower();
                switch (ext)
                {
                    case ".xlsx":
                        return "Excel Workbook|*.xlsx";
                    case ".xls":
                        return "Excel 97-2003 Workbook|*.xls";
                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// The editor receives the file path and forceSave positionally under "params". readOnly
        /// goes to the constructor and no callback is passed.
        /// </summary>
        private static ActionBase GetEditorAction(string editFilePath, bool readOnly, bool forceSave)
        {
            var parameters = new Dictionary<string, object>();
            var editorParameters = new JArray(new object[] { editFilePath, forceSave });
            parameters.Add("params", editorParameters);

            var editorAction = new OpenExistingExcelAction(null, parameters, readOnly);
            return editorAction;
        }

        private void GetActionResults(ActionBase editorAction)
        {
            this.ExcelFileName = null;
            this.ExcelFilePath = null;
            this.SelectedImagePaths = null;

            this.ResultStatus = editorAction.ResultStatus;
            this.Message = editorAction.ErrorMessage;

            // A read-only or failed run records nothing, so Run skips the write-back.
            if (this.ReadOnly || !this.ResultStatus.Equals(ResultStatus.Success))
                return;
            
            // A missing "DataChanged" key counts as unchanged here, so the run ends as Cancelled.
            bool dataChanged = editorAction.ContentMap.GetValue<bool>("DataChanged", false);
            if (!dataChanged)
            {
                this.ResultStatus = ResultStatus.Cancelled;  // No Action
                return;
            }

            this.ExcelFileName = editorAction.ContentMap.GetValue<string>("fileName", null);
            this.ExcelFilePath = editorAction.ContentMap.GetValue<string>("filePath", null);
            this.ExcelFileSize = editorAction.ContentMap.GetValue<int>("fileSize", -1);
            // "attachPaths" holds the preview image files plus an "image.info" file. The info file
            // is kept out of the image list and read by GetFileInfo.
            string[] attachedImagePaths = editorAction.ContentMap.GetValue<string[]>("attachPaths", new string[0]);

            var imagePaths = attachedImagePaths.Where(x => !x.Contains("image.info")).ToArray();
            // Example: [p1.png, p2.png, x/image.info] gives two image paths, and a fileInfo array
            // padded to at least two entries.
            var fileInfo = GetFileInfo(attachedImagePaths, imagePaths.Length);

            bool cancelled;
            // Cancelling the image choice turns the result into Cancelled, so Run does not update
            // the notebook.
            this.SelectedImagePaths =  SelectImages(imagePaths, fileInfo, MaxItemsSelected, out cancelled);
            if(cancelled)
            {
                this.ResultStatus = ResultStatus.Cancelled; 
            }

        }

        /// <summary>
        /// returns trimmed array of the preview images selected
        /// </summary>
        /// <param name="imagePaths"></param>
        /// <param name="maxItemsSelected"></param>
        /// <returns></returns>
        private static string[] SelectImages(string[] imagePaths, string[] fileInfo, int maxItemsSelected, out bool cancelled)
        {
            // The selection dialog appears only for two or more images. Zero or one image passes
            // through as is. If the dialog fails, the first maxItemsSelected paths are kept in
            // order; for example, 8 images with a cap of 5 keep the first 5.
            string[] selectedItems = null;
            cancelled = false;
            string exceptionMessage = null;
            Trace.WriteLine("SelectImages: Input length=" + imagePaths.Length, "VERBOSE");

            if (imagePaths.Length > 1)
            {
                if (!ImageSelector.TrySelectImages(imagePaths, fileInfo, maxItemsSelected, OBJECTDESCRIPTION, out selectedItems, out cancelled, out exceptionMessage))
                {
                    Trace.WriteLine("Exception while selecting images: " + exceptionMessage, "WARNING");
                    selectedItems = imagePaths.Take(maxItemsSelected).ToArray();
                }
            }
            else
            {
                selectedItems = imagePaths;
            }

            Trace.WriteLine("SelectImages: Output length=" + selectedItems.Length, "VERBOSE");
            return selectedItems;
        }

        private static string[] GetFileInfo(string[] attachPaths, int expectedLength)
        {
            // Uses the first path containing "image.info" and splits its text on ':'. With no such
            // path, or an unreadable file, the catch supplies empty strings instead.
            string infoFilePath = attachPaths.Where(x => x.Contains("image.info")).FirstOrDefault();
            string[] fileInfo = null;
            try
            {
                fileInfo = File.ReadAllText(infoFilePath).Split(':');
            }
            catch (Exception)
            {
                fileInfo = Enumerable.Repeat("", expectedLength).ToArray();
            }

            // Pads with empty strings up to expectedLength, for example "a:b" with 3 expected
            // gives ["a","b",""]. Longer arrays are left as they are.
            if (fileInfo.Length < expectedLength)
            {
                fileInfo = fileInfo.Concat(Enumerable.Repeat(string.Empty, expectedLength - fileInfo.Length)).ToArray();
            }

            return fileInfo;
        }

        /// <summary>
        /// The edited workbook is read from ExcelFilePath, its MIME type is detected from the
        /// bytes, and it is base64-encoded once for reuse.
        /// </summary>
        private void UpdateNotebookObject()
        {
            byte[] excelFileData = FileHelper.GetFileData(this.ExcelFilePath);
            string excelFileContentType = ChemIntegration.Common.MimeTypes.GetExcelMimeType(excelFileData);
            string excelFileBase64 = Convert.ToBase64String(excelFileData);

            List<NotebookData> imageObjects = new List<NotebookData>();
            // Creates one data item per selected image, skipping empty paths and the info file.
            for (int itemIndex = 0; itemIndex < this.SelectedImagePaths.Length; itemIndex++)
            {
                string selectedPath = this.SelectedImagePaths[itemIndex];
                if (string.IsNullOrEmpty(selectedPath) || selectedPath.Contains("image.info"))
                {
                    continue;
                }

                NotebookData notebookData = new NotebookData();
                notebookData.sectionid = NotebookObject.GetSectionId();
                notebookData.datatypeid = 12;
                if (!string.IsNullOrEmpty(ExcelFileName))
                {
                    notebookData.Properties = new Dictionary<string, object>();
                    notebookData.Properties.Add(DATAPROPERTY_FILENAME_KEY, ExcelFileName);
                }

                List<NotebookData.Format> notebookFormats = new List<NotebookData.Format>();

                // Only the first item created also carries the workbook, so it is stored once.
                // With 3 images, item 0 holds [workbook, image1] and items 1 and 2 hold one image
                // each.
                if (imageObjects.Count == 0)
                {
                    notebookFormats.Add(new NotebookData.Format()
                    {
                        Mimetype = excelFileContentType,
                        Content = excelFileBase64
                    });
                }

                byte[] imageFileData = FileHelper.GetFileData(selectedPath);
                string imageFileContentType = ChemIntegration.Common.MimeTypes.GetImageMimeType(imageFileData, "image/unknown");
                string imageFileBase64 = Convert.ToBase64String(imageFileData);
                notebookFormats.Add(new NotebookData.Format()
                {
                    Mimetype = imageFileContentType,
                    Content = imageFileBase64
                });

                notebookData.Formats = notebookFormats.ToArray();
                imageObjects.Add(notebookData);
            }

            // With no usable image, a single item holding only the workbook is created, so the
            // workbook is never dropped.
            if (imageObjects.Count == 0)
            {
                NotebookData notebookData = new NotebookData();
                notebookData.sectionid = NotebookObject.GetSectionId();
                notebookData.datatypeid = 12;
                if (!string.IsNullOrEmpty(ExcelFileName))
                {
                    notebookData.Properties = new Dictionary<string, object>();
                    notebookData.Properties.Add(DATAPROPERTY_FILENAME_KEY, ExcelFileName);
                }

                notebookData.Formats = new NotebookData.Format[]
                {
                    new NotebookData.Format()
                    {
                        Mimetype = excelFileContentType,
                        Content = excelFileBase64
                    }
                };
                imageObjects.Add(notebookData);
            }

            // Replaces all of the section's previous data items.
            this.NotebookObject.sectiondata = imageObjects.ToArray();
        }

        /// <summary>
        /// Uses the first data item's content in any spreadsheet MIME type, falling back to the
        /// built-in empty .xlsx. The name comes from the FileName property or is generated.
        /// </summary>
        private static void GetExcelContent(NotebookSection notebookSection, out string inputFileBase64, out string inputFileName)
        {
            var notebookData = notebookSection.sectiondata?.FirstOrDefault();
            if (notebookData == null)
            {
                inputFileBase64 = ParameterValues.EMPTY_XLSXFILE;
                inputFileName = CreateExcelFilename(inputFileBase64);
                return;
            }

            inputFileBase64 = notebookData.GetFormatContent(ChemIntegration.Common.MimeTypes.MSExcelMimetypes, ParameterValues.EMPTY_XLSXFILE);
            inputFileName = notebookData.Properties.GetValue<string>(DATAPROPERTY_FILENAME_KEY, null);
            if (string.IsNullOrEmpty(inputFileName))
            {
                inputFileName = CreateExcelFilename(inputFileBase64);
            }
        }

        /// <summary>
        /// An empty input gives "Document.xlsx". Otherwise the extension is detected from the
        /// decoded bytes; for example, ".xls" gives "Document.xls".
        /// </summary>
        private static string CreateExcelFilename(string fileBase64)
        {
            if (!string.IsNullOrEmpty(fileBase64))
            {
                byte[] fileData = Convert.FromBase64String(fileBase64);
                return "Document" + ChemIntegration.Common.MimeTypes.GetExcelFileExtension(fileData);
            }

            return "Document.xlsx";
        }

    }
}
