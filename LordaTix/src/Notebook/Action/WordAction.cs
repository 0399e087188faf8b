/*
 * Opens a notebook section's Word document in an external Word editor and stores the edited result
 * back into the section. Run takes its input from a supplied base64 payload, from a file the user
 * picks, or from the section's existing Word content, then writes it to a temporary file and runs
 * OpenExistingWordAction on it. GetActionResults copies the editor's status. When the document
 * changed and editing was allowed, it also records the edited file and its page images and lets
 * the user choose which pages to keep. UpdateNotebookObject then rebuilds the section data from
 * that file and those images, so it and GetOutputFileData depend on the fields GetActionResults
 * sets.
 */
using LordaTix.Common;
using LordaTix.Notebook.Models;
using Obtavik.DesktopConnector.Common.Message;
using ChemIntegration.Common;
using ResultStatus = Obtavik.DesktopConnector.Common.Message.Result.ResultStatus;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;

namespace LordaTix.Notebook.Action
{
    /// <summary>
    /// Notebook action for sections whose data holds a Word document; ActionParams, NotebookObject,
    /// ResultStatus and Message are inherited, and Run reads and sets them.
    /// </summary>
    class WordAction : NotebookObjectAction<NotebookSection>
    {
        /// <summary>
        /// Number of page images kept when the settings carry no MaxPages value; it caps both the
        /// user's selection and the fallback used when selection fails.
        /// </summary>
        public const int DEFAULTMAXITEMSSELECTED = 5;
        public const string OBJECTDESCRIPTION = "Word Document";
        public const string DATAPROPERTY_FILENAME_KEY = "FileName";

        /// <summary>
        /// When true, GetActionResults stops after copying the editor status, and Run never writes
        /// back to the section.
        /// </summary>
        private bool ReadOnly { get; set; }

        /// <summary>
        /// Passed to the editor along with the file path; set whenever the content came from an
        /// upload or from supplied data rather than from the section itself.
        /// </summary>
        private bool ForceSave { get; set; }

        private int MaxItemsSelected { get; set; }

        /// <summary>
        /// Name of the edited file reported by the editor; like WordFilePath, it stays null unless
        /// GetActionResults sees a successful, changed and editable result.
        /// </summary>
        private string WordFileName { get; set; }

        private string WordFilePath { get; set; }

        private int WordFileSize { get; set; }

        /// <summary>
        /// Page images chosen in SelectImages; UpdateNotebookObject makes one section data item for
        /// each usable entry.
        /// </summary>
        private string[] SelectedImagePaths { get; set; }

        #region Overridden Properties

        public override string ObjectDesctiption
        {
            get
            {
                return OBJECTDESCRIPTION;
            }
        }

        #endregion Overridden Properties


        #region Overridden Methods

        public override void Run()
        {
            // Get the parameters
            ReadOnly = ActionParams.Parameters.GetValue<bool>("ReadOnly", false);
            bool uploadFile = ActionParams.Parameters.GetValue<bool>("UploadFile", false);
            string[] fileFilter = ActionParams.Parameters.GetValue<string[]>("FileFilter", new[] { "*" });
            string inputFileBase64 = ActionParams.Parameters.GetValue<string>("base64", null);
            string inputFileNameHint = null;

            // The settings dictionary is optional; when it is missing an empty one is used, so
            // MaxPages falls back to DEFAULTMAXITEMSSELECTED.
            Dictionary<string, object> settings = ActionParams.Parameters.GetValue("settings", new Dictionary<string, object>());
            MaxItemsSelected = settings.GetValue("MaxPages", DEFAULTMAXITEMSSELECTED);

            // Input sources in order of priority: base64 in the parameters, then a file picked by
            // the user when UploadFile is set, and otherwise the section's own Word content.
            if (string.IsNullOrEmpty(inputFileBase64))
            {
                if (uploadFile)
                {
                    // Get original file from local filesystem.
                    try
                    {
                        string inputPath;
                        inputFileBase64 = FileHelper.SelectAndGetFileBase64(fileFilter, out inputPath);
                        // An empty file and an aborted pick both count as cancellation, which
                        // leaves the section untouched.
                        if (string.IsNullOrEmpty(inputFileBase64) || string.IsNullOrEmpty(inputPath))
                        {
                            this.ResultStatus = ResultStatus.Cancelled;
                            return;
                        }
                        inputFileNameHint = Path.GetFileName(inputPath);
                        ForceSave = true;       // A file was uploaded, so force a save once it's closed.
                    }
                    catch (IOException ioEx)
                    {
                        string msg = null;
                        // An IOException whose message names another process gets a clearer text,
                        // while any other IO failure shows its own message. Either way the action
                        // ends as Cancelled, not Error.
                        if (ioEx.Message.Contains("because it is being used by another process"))
                            msg = "Cannot open the selected file because it is open in another application." + Environment.NewLine + Environment.NewLine + "Save and close the file, then try again!";
                        else
                            msg = "Cannot open the selected file:" + Environment.NewLine + Environment.NewLine + ioEx.Message;

                        System.Windows.Forms.MessageBox.Show(msg, "Cannot open file", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button1, System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly);
                        this.ResultStatus = ResultStatus.Cancelled;
                        return;
                    }
                    ForceSave = true;
                }
                else
                {
                    // Load the Word data from the notebook.
                    GetWordContent(out inputFileBase64, out inputFileNameHint);
                }
            }
            else
            {
                // The Word editor is being used to create new content from the supplied data.
                inputFileNameHint = ActionParams.Parameters.GetValue<string>("fileName", CreateWordFilename(inputFileBase64));
                ForceSave = true;       // Force NotebookSection update.
            }

            // The base64 may be empty when the section holds no Word data; in that case the name
            // hint is Document.docx.
            string outputPath = NotebookObjectAction.CreateTempFileFromBase64(inputFileNameHint, inputFileBase64);

            ActionBase editorAction = GetEditorAction(outputPath, ReadOnly, ForceSave);
            if (editorAction == null)
            {
                this.ResultStatus = ResultStatus.Error;
                this.Message = "No matching editor action found";
                return;
            }

            // Execute the Word editor action.
            editorAction.RunInNewThread(true);
            // GetActionResults reads the editor's status and content map after the run and may
            // turn Success into Cancelled, which skips the write-back below.
            GetActionResults(editorAction);

            if (ResultStatus.Equals(ResultStatus.Success) && !ReadOnly)
            {
                UpdateNotebookObject();
            }
        }

        /// <summary>
        /// Reads the edited file from WordFilePath, which is set only after a successful, changed
        /// and editable run.
        /// </summary>
        public override byte[] GetOutputFileData()
        {
            return FileHelper.GetFileData(this.WordFilePath);
        }

        /// <summary>
        /// Limit in megabytes, read from the MaxSize setting and defaulting to 5 when the settings
        /// or the key are absent.
        /// </summary>
        public override int MaxFileSize
        {
            get
            {
                int maxSize = 5;
                Dictionary<string, object> settings = ActionParams.Parameters.GetValue("settings", (Dictionary<string, object>)null);
                if (settings != null)
                {
                    maxSize = settings.GetValue("MaxSize", 5);
                }

                return maxSize;
            }
        }

        public override bool MaxFileSizeExceeded
        {
            get
            {
                byte[] fileBytes = GetOutputFileData();
                // Compares bytes against megabytes times 1024*1024, so the default of 5 allows up
                // to 5,242,880 bytes. A null file counts as not exceeded.
                if (fileBytes != null && fileBytes.Length > this.MaxFileSize * 1024 * 1024)
                {
                    return true;
                }

                return false;
            }
        }

        public override string GetSuggestedFilename()
        {
            return this.WordFileName;
        }

        /// <summary>
        /// Maps the edited file's extension, ignoring case, to a save dialog filter. Any other
        /// extension, or any failure such as a missing file name, returns null.
        /// </summary>
        public override string GetFileFilter()
        {
            try
            {
                string wordFileExt = Path.GetExtension(this.WordFileName).ToLower();
                switch (wordFileExt)
                {
                    case ".docx":
                        return "Word Document|*.docx";
                    case ".doc":
                        return "Word 97-2003 Document|*.doc";
                }
            }
            catch (Exception)
            { }

            return null;
        }
        #endregion Overridden Methods

        #region Utils

        /// <summary>
        /// The editor receives a JSON array of the file path and the force-save flag under the
        /// params key; readOnly is passed to the constructor instead.
        /// </summary>
        private static ActionBase GetEditorAction(string editFilePath, bool readOnly, bool forceSave)
        {
            // Build up the WordAction params.
            IDictionary<string, object> wordActionData = new Dictionary<string, object>();
            JArray wordActParams = new JArray(new object[] { editFilePath, forceSave });
            wordActionData.Add("params", wordActParams);

            return new OpenExistingWordAction(null, wordActionData, readOnly, true);
        }

        private void GetActionResults(ActionBase editorAction)
        {
            // Unpack the results.
            this.WordFileName = null;
            // Clearing these first means a read-only, failed or unchanged run leaves nothing from
            // an earlier run for UpdateNotebookObject or GetOutputFileData to use.
            this.WordFilePath = null;
            this.SelectedImagePaths = null;

            this.ResultStatus = editorAction.ResultStatus;
            this.Message = editorAction.ErrorMessage;

            if (ReadOnly || !ResultStatus.Equals(ResultStatus.Success))
                return;

            // The Word editor action reports whether the data changed and where the file is:
            bool dataChanged = editorAction.ContentMap.GetValue<bool>("DataChanged", false);
            // An unchanged document is reported as Cancelled, so Run does not rewrite the section.
            if (!dataChanged)
            {
                this.ResultStatus = ResultStatus.Cancelled;
                return;
            }

            this.WordFileName = editorAction.ContentMap.GetValue<string>("fileName", null);
            this.WordFilePath = editorAction.ContentMap.GetValue<string>("filePath", null);
            this.WordFileSize = editorAction.ContentMap.GetValue<int>("fileSize", -1);
            // attachPaths mixes page images with an image.info metadata file; the two are told
            // apart by whether the path contains that text.
            string[] attachPaths = editorAction.ContentMap.GetValue<string[]>("attachPaths", new string[0]);

            // get thumbnail paths without image.info files from word action output
            string[] imagePaths = attachPaths.Where(x => !x.Contains("image.info")).ToArray();

            // try to get image info
            string[] fileInfo = GetFileInfo(attachPaths, imagePaths.Length);

            // try to get selected image paths
            string[] thumbnailPaths = editorAction.ContentMap.GetValue<string[]>("thumbnailPaths", imagePaths);

            // let the user select the images to keep
            bool actionCancelled;
            // When the editor sends no thumbnailPaths, the page images serve as their own
            // thumbnails. Cancelling the selection cancels the whole action, so the section stays
            // unchanged.
            this.SelectedImagePaths = SelectImages(imagePaths, thumbnailPaths, fileInfo, this.MaxItemsSelected, out actionCancelled);
            if (actionCancelled)
            {
                this.ResultStatus = ResultStatus.Cancelled;
                return;
            }
        }

        /// <summary>
        /// With two or more pages, the user chooses through ImageSelector. If that fails, the first
        /// maxItemsSelected pages are kept; for example, eight pages with a limit of five keep
        /// pages one to five. Zero or one page passes through without asking, and cancelled stays
        /// false.
        /// </summary>
        private static string[] SelectImages(string[] imagePaths, string[] thumbnailPaths, string[] fileInfo, int maxItemsSelected, out bool cancelled)
        {
            string[] selectedImagePaths = null;
            cancelled = false;
            string exceptionMessage = null;
            Trace.WriteLine("SelectImages: Input length=" + imagePaths.Length, LogCategories.VERBOSE);
            if (imagePaths.Length > 1)
            {
                if (!ImageSelector.TrySelectImages(imagePaths, thumbnailPaths, fileInfo, maxItemsSelected, "Word Document Page", out selectedImagePaths, out cancelled, out exceptionMessage))
                {
                    Trace.WriteLine("Exception while selecting images: " + exceptionMessage, LogCategories.WARNING);
                    selectedImagePaths = imagePaths.Take(maxItemsSelected).ToArray();
                }
            }
            else
            {
                selectedImagePaths = imagePaths;
            }
            Trace.WriteLine("SelectImages: Output length=" + selectedImagePaths.Length, LogCategories.VERBOSE);
            return selectedImagePaths;
        }

        /// <summary>
        /// Reads the image.info file and splits its text on colons, giving one entry per page. If
        /// no such path exists or reading fails, it yields expectedLength empty strings. A shorter
        /// result is padded with empty strings, so two entries for four pages gain two blanks; a
        /// longer result is returned as it is.
        /// </summary>
        private static string[] GetFileInfo(string[] attachPaths, int expectedLength)
        {
            // select image.info file
            string imgInfoPath = attachPaths.Where(x => x.Contains("image.info")).FirstOrDefault();

            // create the array of empty strings if reading the file failed
            string[] imageFileInfo = null;
            try
            {
                imageFileInfo = File.ReadAllText(imgInfoPath).Split(':');
            }
            catch (Exception) // just prepare empty info
            {
                imageFileInfo = Enumerable.Repeat<string>("", expectedLength).ToArray();
            }
            if (imageFileInfo.Length < expectedLength)
            {
                imageFileInfo = imageFileInfo.Concat(Enumerable.Repeat<string>(string.Empty, expectedLength - imageFileInfo.Length)).ToArray();
            }
            return imageFileInfo;
        }

        /// <summary>
        /// Replaces the section's data entirely. Each selected page becomes one item. The first
        /// item carries the Word file followed by its image, and later items carry only their
        /// image. Each item gets the FileName property when a name is known.
        /// </summary>
        private void UpdateNotebookObject()
        {
            // Update the NotebookSection values with what came back from the Word editor action.
            byte[] fileData = FileHelper.GetFileData(this.WordFilePath);
            string fileMimetype = MimeTypes.GetWordMimeType(fileData);
            string fileBase64 = Convert.ToBase64String(fileData);

            List<NotebookData> notebookDatas = new List<NotebookData>();
            for (int i = 0; i < SelectedImagePaths.Length; i++)
            {
                string imgFilePath = SelectedImagePaths[i];
                // Empty paths and image.info entries are skipped, so only page images become
                // items.
                if (!string.IsNullOrEmpty(imgFilePath) && !imgFilePath.Contains("image.info"))
                {
                    // Create the data id/label properties.
                    NotebookData notebookData = new NotebookData();
                    notebookData.sectionid = this.NotebookObject.GetSectionId();
                    notebookData.datatypeid = (int)NotebookDataType.WordFile;

                    if (!string.IsNullOrEmpty(WordFileName))
                    {
                        notebookData.Properties = new Dictionary<string, object>();
                        notebookData.Properties.Add(DATAPROPERTY_FILENAME_KEY, this.WordFileName);
                    }

                    List<NotebookData.Format> notebookDataFormats = new List<NotebookData.Format>();
                    // Only the first item created gets the Word format, so the document is stored
                    // once, in the item GetWordContent reads back.
                    if (notebookDatas.Count == 0)
                        notebookDataFormats.Add(new NotebookData.Format() { Mimetype = fileMimetype, Content = fileBase64 });

                    byte[] imageBytes = FileHelper.GetFileData(imgFilePath);
                    // Images whose type cannot be detected are stored as image/unknown rather than
                    // being dropped.
                    string imageMimetype = MimeTypes.GetImageMimeType(imageBytes, "image/unknown");
                    string imageBase64 = Convert.ToBase64String(imageBytes);
                    notebookDataFormats.Add(new NotebookData.Format() { Mimetype = imageMimetype, Content = imageBase64 });
                    notebookData.Formats = notebookDataFormats.ToArray();

                    notebookDatas.Add(notebookData);
                }
            }

            // Covers the case where no page was kept, for example when the editor returned no
            // images, so the Word file is still saved.
            if (notebookDatas.Count == 0)
            {
                // No page images came back, so keep the Word file content on its own.
                NotebookData notebookData = new NotebookData();
                notebookData.sectionid = this.NotebookObject.GetSectionId();
                notebookData.datatypeid = (int)NotebookDataType.WordFile;
                if (!string.IsNullOrEmpty(WordFileName))
                {
                    notebookData.Properties = new Dictionary<string, object>();
                    notebookData.Properties.Add(DATAPROPERTY_FILENAME_KEY, this.WordFileName);
                }
                notebookData.Formats = new[] { new NotebookData.Format() { Mimetype = fileMimetype, Content = fileBase64 } };
                notebookDatas.Add(notebookData);
            }

            this.NotebookObject.sectiondata = notebookDatas.ToArray();
        }

        /// <summary>
        /// Reads the Word format from the first section data item, the one UpdateNotebookObject
        /// fills with the document. A section with no data yields empty content and Document.docx,
        /// and a missing stored name is derived from the content.
        /// </summary>
        private void GetWordContent(out string inputFileBase64, out string inputFileName)
        {
            NotebookData[] sectionData = this.NotebookObject.sectiondata;
            NotebookData firstDataItem = sectionData.FirstOrDefault();
            if (firstDataItem == null)
            {
                inputFileBase64 = string.Empty;
                inputFileName = CreateWordFilename(inputFileBase64);
            }
            else
            {
                inputFileBase64 = firstDataItem.GetFormatContent(MimeTypes.MSWordMimetypes, string.Empty);
                inputFileName = firstDataItem.Properties.GetValue<string>(DATAPROPERTY_FILENAME_KEY, null);
                if (string.IsNullOrEmpty(inputFileName))
                    inputFileName = CreateWordFilename(inputFileBase64);
            }
        }

        /// <summary>
        /// An empty payload gets .docx; otherwise the extension comes from the decoded bytes, so a
        /// payload that is not valid base64 makes Convert.FromBase64String throw a FormatException
        /// here.
        /// </summary>
        private static string CreateWordFilename(string fileBase64)
        {
            return "Document" + (string.IsNullOrEmpty(fileBase64) ? ".docx" : MimeTypes.GetWordFileExtension(Convert.FromBase64String(fileBase64)));
        }
        #endregion Utils
    }
}
