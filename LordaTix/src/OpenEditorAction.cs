using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using ChemIntegration.Common;
using ChemIntegration.Common.Model;
using Newtonsoft.Json.Linq;

namespace LordaTix
{
    /// <summary>
    /// Opens a chemical sketch in a chemistry editor program and waits until the user closes it. params:
    /// [inputBase64, readOnly, tempFolder]. Then ContentMap holds DataChanged, the saved sketch as
    /// ApplicationNativeContent (Base64) and as AsciiContent when it is text, WindowsContent (a Base64 image) where the
    /// editor makes one, and the EditorType.
    /// </summary>
    public abstract class OpenEditorAction : ActionBase
    {
        public const string KEY_DATACHANGED = "DataChanged";
        public const string KEY_ASCIICONTENT = "AsciiContent";
        public const string KEY_NATIVECONTENT = "ApplicationNativeContent";
        public const string KEY_WINDOWSCONTENT = "WindowsContent";
        public const string KEY_EDITORTYPE = "EditorType";

        protected OpenEditorAction(Action<ActionBase> callback, IDictionary<string, object> parameters)
            : base(callback, parameters)
        {
        }

        protected abstract EditorType EditorType { get; }

        protected abstract string DefaultFileExtension { get; }

        /// <summary>
        /// The editor program, null when it is not installed
        /// </summary>
        protected abstract string GetEditorPath();

        /// <summary>
        /// Adds what the editor makes of the saved sketch besides the file itself
        /// </summary>
        protected virtual void AddOutputs(string filePath)
        {
        }

        public override bool IsSta()
        {
            return false;
        }

        public override void Run()
        {
            var @params = (JArray)Parameters[MSG_KEY_PARAMETERS];
            var input = Convert.FromBase64String((string)@params[0]);
            var readOnly = (bool)@params[1];
            var editorPath = GetEditorPath();
            if (string.IsNullOrEmpty(editorPath))
            {
                ErrorMessage = "The editor " + EditorType + " is not installed";
                ResultStatus = Obtavik.DesktopConnector.Common.Message.Result.ResultStatus.Error;
                return;
            }

            var extension = MimeTypes.GetFileExtension(MimeTypes.GetChemistryMimeType(input, null), DefaultFileExtension);
            var filePath = Path.Combine((string)@params[2], "Chemical Sketch" + extension);
            File.WriteAllBytes(filePath, input);
            using (var editor = Process.Start(new ProcessStartInfo(editorPath, "\"" + filePath + "\"") { UseShellExecute = false }))
            {
                editor.WaitForExit();
            }

            var output = File.ReadAllBytes(filePath);
            ContentMap[KEY_DATACHANGED] = !readOnly && !output.SequenceEqual(input);
            ContentMap[KEY_EDITORTYPE] = (int)EditorType;
            ContentMap[KEY_NATIVECONTENT] = GetBase64(output);
            var text = Encoding.UTF8.GetString(output);
            var mimeType = MimeTypes.GetChemistryMimeType(output, null);
            if (mimeType != null && mimeType == MimeTypes.GetChemistryMimeType(text, null))
            {
                ContentMap[KEY_ASCIICONTENT] = text;
            }
            AddOutputs(filePath);
        }
    }
}
