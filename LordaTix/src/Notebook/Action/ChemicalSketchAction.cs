/*
 * Opens a notebook object's chemical sketch in an external structure editor and writes the edited
 * result back into the object's formats. Run picks the input content, selects an editor action by
 * editor type, and starts it on another thread. It then blocks on _actionWaitHandle until
 * EditorCallback signals. GetActionResults copies the editor's status and, when saving is
 * warranted, UpdateNotebookObject rebuilds the format list from the editor's ContentMap.
 * UpdateNotebookObject also sets SketchFileData and SketchFileMimeType, which GetOutputFileData,
 * GetSuggestedFilename and GetFileFilter read, so those only give file details after a save.
 */
using LordaTix.Notebook.Models;
using ChemIntegration.Common;
using ChemIntegration.Common.Model;
using LordaTix.Common;
using Obtavik.DesktopConnector.Common.Message;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using ResultStatus = Obtavik.DesktopConnector.Common.Message.Result.ResultStatus;

namespace LordaTix.Notebook.Action
{
    class ChemicalSketchAction : NotebookObjectAction<NotebookData>
    {
        /// <summary>
        /// Starts unsignalled. Run waits on it after starting the editor thread, and EditorCallback
        /// sets it when the editor action calls back.
        /// </summary>
        ManualResetEvent _actionWaitHandle = new ManualResetEvent(false);

        /// <summary>
        /// Sent to the editor, and also blocks writing results back in GetActionResults even when
        /// the editor reports a change.
        /// </summary>
        private bool ReadOnly { get; set; }

        /// <summary>
        /// Set when content came from the base64 parameter or an uploaded file. GetActionResults
        /// then saves even if the editor reports no change, so content that came from outside the
        /// notebook is still stored.
        /// </summary>
        private bool ForceSave { get; set; }

        public override string ObjectDesctiption
        {
            get
            {
                return "Chemical Sketch";
            }
        }

        /// <summary>
        /// Set only by UpdateNotebookObject: the UTF-8 bytes of the text content, replaced by the
        /// decoded native content when that has a different MIME type. Null until a save happens.
        /// </summary>
        private byte[] SketchFileData { get; set; }
        private string SketchFileMimeType { get; set; }

        /// <summary>
        /// Run following incoming message with optional base64 for chemical object and 
        /// optional flag to indicate read-only mode for editor
        /// </summary>
        public override void Run()
        {
            // The parameter wins; otherwise the "EditorType" property stored on the notebook
            // object is used, then -1. A value that GetEditorAction does not handle leads to the
            // "No matching editor action found" error below.
            var editorType = (EditorType)(ActionParams.Parameters.GetValue<int>("EditorType", NotebookObject.GetProperty<int>("EditorType", -1))) ;
            this.ReadOnly = ActionParams.Parameters.GetValue<bool>("ReadOnly", false);
            bool uploadFromFile = ActionParams.Parameters.GetValue<bool>("UploadFile", false);
            string fileFilter = ActionParams.Parameters.GetValue<string>("FileFilter", string.Empty);
            string inputFileBase64 = ActionParams.Parameters.GetValue<string>("base64", null);

            // Input precedence is the explicit base64 parameter, then a file the user picks when
            // UploadFile is set, then the content already stored on the notebook object.
            if (string.IsNullOrEmpty(inputFileBase64))
            {
                if (uploadFromFile)
                {
                    inputFileBase64 = FileHelper.SelectAndGetFileBase64(fileFilter);
                    if (string.IsNullOrEmpty(inputFileBase64)) //user cancelled operation
                    {
                        // Cancelling the file picker ends the action as Cancelled, not Error, and
                        // leaves the notebook object untouched.
                        this.ResultStatus = ResultStatus.Cancelled;
                        return;
                    }

                    this.ForceSave = true;
                }
                else
                {
                    // For a handled editor type, GetChemicalSketchContent supplies a built-in
                    // empty document as the fallback. For any other type it returns null.
                    inputFileBase64 = GetChemicalSketchContent(this.NotebookObject, editorType);
                }
            }
            else
            {
                this.ForceSave = true;
            }

            // Reached when no source produced content, for example when the editor type is one
            // GetChemicalSketchContent does not handle.
            if(string.IsNullOrEmpty(inputFileBase64))
            {
                this.ResultStatus = ResultStatus.Error;
                this.Message = "No input data provided for chemical sketch";
                return;
            }
            
            ActionBase editorAction = GetEditorAction(editorType, inputFileBase64, this.ReadOnly, EditorCallback);
            if (editorAction == null)
            {
                this.ResultStatus = ResultStatus.Error;
                this.Message = "No matching editor action found";
                return;
            }

            // The editor runs on its own thread while this thread blocks until EditorCallback
            // releases the wait handle. Results are therefore read only after the editor action
            // has called back.
            editorAction.RunInNewThread(false);
            _actionWaitHandle.WaitOne();

            GetActionResults(editorAction);
        }
        
        public override byte[] GetOutputFileData()
        {
            return this.SketchFileData;
        }

        /// <summary>
        /// The extension comes from the MIME type recorded by the last save. For example, a mapped
        /// extension ".cdx" gives "Chemical Sketch.cdx". The result is null when there was no save
        /// or no extension is known.
        /// </summary>
        public override string GetSuggestedFilename()
        {
            string fileExtension = MimeTypes.GetFileExtension(this.SketchFileMimeType, null);
            if (fileExtension != null)
            {
                return "Chemical Sketch" + fileExtension;
            }

            return null;
        }

        public override string GetFileFilter()
        {
            try
            {
                // Each filter is a pipe-separated list of "label|pattern" pairs, as used by
                // Windows file dialogs. A null or unlisted MIME type falls to the default case and
                // offers all files.
                switch (this.SketchFileMimeType)
                {
                    case "chemical/x-cdx":
                        return "ChemDraw|*.cdx|All files|*.*";
                    case "chemical/x-chemaxon-marvinfile":
                        return "Marvin sketch|*.mrv|All files|*.*";
                    case "chemical/x-cml":
                        return "Chemical Markup Language|*.cml|All files|*.*";
                    case "chemical/x-mdl-isis":
                        return "OBTAVIK Draw / Isis sketch|*.skc|All files|*.*";
                    case "chemical/x-mdl-molfile":
                        return "Molfile|*.mol|All files|*.*";
                    case "chemical/x-mdl-rxnfile":
                        return "Reaction File|*.rxn|All files|*.*";
                    default:
                        return "All files|*.*";
                }

            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Packs the base64 input, the read-only flag and the temp folder path, in that order, into
        /// a JArray under "params". The matching editor action receives it along with the callback.
        /// Unhandled editor types return null.
        /// </summary>
        private static ActionBase GetEditorAction(EditorType editorType, string inputFileBase64, bool readOnly, Action<ActionBase> callback)
        {
            var parameters = new Dictionary<string, object>();
            var editorParameters = new JArray(new object[] { inputFileBase64, readOnly, NotebookObjectAction.GetTempFolderPath() });
            parameters.Add("params", editorParameters);
            
            switch (editorType)
            {
                case EditorType.ChemDraw:
                    return new OpenChemDrawAction(callback, parameters);
                case EditorType.Marvin:
                    return new OpenMarvinSketchAction(callback, parameters);
                case EditorType.Symyx:
                    return new OpenSeltezoDrawAction(callback, parameters);
                default:
                    return null;
            }
        }
        

        /// <summary>
        /// Passed to the editor action as its callback. Setting the handle releases the thread
        /// waiting in Run.
        /// </summary>
        private void EditorCallback(ActionBase editorAction)
        {
            _actionWaitHandle.Set();
        }

        /// <summary>
        /// Copies the editor's status and message first. On success, a missing "DataChanged" key
        /// counts as changed. Data is saved only when it changed or ForceSave is set, and the
        /// action is not read-only. Any other success becomes Cancelled, meaning nothing was
        /// stored. For example, a read-only run with changes ends as Cancelled. ExecuteCallback
        /// runs for every outcome, including errors.
        /// </summary>
        private void GetActionResults(ActionBase editorAction)
        {
            this.ResultStatus = editorAction.ResultStatus;
            this.Message = editorAction.ErrorMessage;

            if (this.ResultStatus.Equals(ResultStatus.Success))
            {
                bool dataChanged = editorAction.ContentMap.GetValue<bool>("DataChanged", true);
                if ((dataChanged || this.ForceSave) && !this.ReadOnly)
                {
                    UpdateNotebookObject(editorAction.ContentMap);
                }
                else
                {
                    this.ResultStatus = ResultStatus.Cancelled; // No Action
                }
            }

            ExecuteCallback();
        }

        /// <summary>
        /// Builds the new format list from up to three ContentMap entries, counting each only if it
        /// holds a string. Text content is stored as text. Native and image content are stored as
        /// their base64 strings.
        /// </summary>
        private void UpdateNotebookObject(IDictionary<string, object> contentMap)
        {
            List<NotebookData.Format> notebookFormats = new List<NotebookData.Format>();

            object contentObject;
            if (contentMap.TryGetValue("AsciiContent", out contentObject) && contentObject is string)
            {
                // The MIME type is detected from the text itself, with "chemical/x-unknown" as the
                // fallback.
                string contentType = MimeTypes.GetChemistryMimeType((string)contentObject, "chemical/x-unknown");
                notebookFormats.Add(new NotebookData.Format()
                {
                    Mimetype = contentType,
                    Content = (string)contentObject
                });

                // Set the instance variables here assuming ascii content is good
                // It is reset below if app native content is found
                SketchFileData = UTF8Encoding.UTF8.GetBytes((string)contentObject);
                SketchFileMimeType = contentType;
            }

            if (contentMap.TryGetValue("ApplicationNativeContent", out contentObject) && contentObject is string)
            {
                // The native content is decoded so its MIME type can be detected from the bytes.
                // Invalid base64 makes Convert.FromBase64String throw a FormatException, which
                // nothing here catches.
                byte[] decodedData = Convert.FromBase64String((string)contentObject);
                string mimeType = MimeTypes.GetChemistryMimeType(decodedData, "chemical/x-unknown");

                // add native format only if there is no ascii format of same mime type
                if (!notebookFormats.Any(x => x.Mimetype.Equals(mimeType)))
                {
                    notebookFormats.Add(new NotebookData.Format()
                    {
                        Mimetype = mimeType,
                        Content = (string)contentObject
                    });

                    // Reached only when the native type differs from the text type. Example: text
                    // detected as a molfile plus native content detected as "chemical/x-cdx" keeps
                    // both formats, and the native bytes become the output file. If both were
                    // molfiles, the native entry would be skipped.
                    SketchFileData = decodedData;
                    SketchFileMimeType = mimeType;
                }
            }

            // The rendered image is stored as an extra format. It never changes SketchFileData.
            if (contentMap.TryGetValue("WindowsContent", out contentObject) && contentObject is string)
            {
                byte[] decodedData = Convert.FromBase64String((string)contentObject);
                string mimeType = MimeTypes.GetImageMimeType(decodedData, "image/unknown");
                notebookFormats.Add(new NotebookData.Format()
                {
                    Mimetype = mimeType,
                    Content = (string)contentObject
                });
            }

            // An empty ContentMap leaves the old formats and properties in place. Otherwise stored
            // Width and Height are dropped, and the editor type from ContentMap (-1 if absent) is
            // recorded. Run uses that value as its fallback editor type next time.
            if (notebookFormats.Count > 0)
            {
                this.NotebookObject.Formats = notebookFormats.ToArray();
                this.NotebookObject.Properties.Remove("Width");
                this.NotebookObject.Properties.Remove("Height");
                this.NotebookObject.Properties["EditorType"] = contentMap.GetValue<int>("EditorType", -1);
            }
        }


        /// <summary>
        /// Maps each handled editor type to the MIME types it accepts, plus a base64 empty document
        /// used as the fallback. Other types return null.
        /// </summary>
        private static string GetChemicalSketchContent(NotebookData notebookData, EditorType editorType)
        {
            string[] mimeTypes;
            string alternateDefaultContent;
            switch (editorType)
            {
                case EditorType.ChemDraw:
                    {
                        mimeTypes = new string[] { "chemical/x-cdx" };
                        alternateDefaultContent = "VmpDRDAxMDAEAwIBAAAAAAAAAAAAAACAAAAAAAMAFgAAAENoZW1EcmF3IDEyLjAuMi4xMDc2CAALAAAAZW1wdHkuY2R4BAIQAAAAAAAAAAAAAAAAAAAAAAABCQgAAIAWAAAABgACCQgAAMDQAgDAIgINCAEAAQgHAQABOgQBAAE7BAEAAEUEAQABPAQBAAAMBgEAAQ8GAQABDQYBAABCBAEAAEMEAQAARAQBAAAKCAgAAwBgAMgAAwALCAgABAAAAPAAAwAJCAQAM7MCAAgIBAAAAAIABwgEAAAAAQAGCAQAAAAEAAUIBAAAAB4ABAgCAHgAAwgEAAAAeAAjCAEABQwIAQAAKAgBAAEpCAEAASoIAQABAggQAAAAJAAAACQAAAAkAAAAJAABAwIAAAACAwIAAQAAAzIACAD///////8AAAAAAAD//wAAAAD/////AAAAAP//AAAAAP////8AAAAA/////wAA//8AASQAAAACAAMA5AQFAEFyaWFsBADkBA8AVGltZXMgTmV3IFJvbWFuAAh4AAADAAACWAJYAAAAABqeEpj/nP+cGwIS/ANnBXoD4AACAAACWAJYAAAAABqeEpgAAQBkAGQAAAABAAEBAQACAAEnDwABAAEAAAAAAAAAAAAAAAAAAgAZAZAAAAAAAGAAAAAAAAAAAAABAAAAAAAAAAAAAAAAAAAAAAGAAwAAAAQCEAAAAAAAAAAAABSuAQMzMwsCFggEAAAAJAAYCAQAAAAkABkIAAAQCAIAAQAPCAIAAQAAAAAAAAA=";
                        break;
                    }
                case EditorType.Marvin:
                    {
                        mimeTypes = new string[] { "chemical/x-chemaxon-marvinfile", "chemical/x-cml" };
                        alternateDefaultContent = "PD94bWwgdmVyc2lvbj0iMS4wIiBlbmNvZGluZz0iVVRGLTgiPz4KPGNtbCB4bWxucz0iaHR0cDovL3d3dy5jaGVtYXhvbi5jb20iIHhtbG5zOnhzaT0iaHR0cDovL3d3dy53My5vcmcvMjAwMS9YTUxTY2hlbWEtaW5zdGFuY2UiIHhzaTpzY2hlbWFMb2NhdGlvbj0iaHR0cDovL3d3dy5jaGVtYXhvbi5jb20vbWFydmluL3NjaGVtYS9tcnZTY2hlbWFfMTZfMDJfMTUueHNkIiB2ZXJzaW9uPSJDaGVtQXhvbiBmaWxlIGZvcm1hdCB2MTYuMDIuMTUsIGdlbmVyYXRlZCBieSB2MTYuNS4xNi4wIj4KPE1IZWFkPjxNYXJ2aW5HVUk+PC9NYXJ2aW5HVUk+PC9NSGVhZD4KPE1Eb2N1bWVudD48L01Eb2N1bWVudD4KPC9jbWw+";
                        break;
                    }
                case EditorType.Symyx:
                    {
                        mimeTypes = new string[] { "chemical/x-mdl-isis", "chemical/x-mdl-molfile", "chemical/x-mdl-rxnfile" };
                        alternateDefaultContent = "AQMABAIEAAAAWAUAAAAAWQUAAAAACwsABUFyaWFsZAAAFAIA";
                        break;
                    }
                default:
                    {
                        return null;
                    }
            }

            // Passes the accepted MIME types and the fallback document to GetFormatContent on the
            // notebook data.
            return notebookData.GetFormatContent(mimeTypes, alternateDefaultContent);
        }
    }
}
