/*
 * Asks the user where to save a file and reports the chosen path and name. Run takes the suggested
 * file name from the first element of the MSG_KEY_PARAMETERS array and opens the save dialog in
 * the last folder used. On confirmation it fills ContentMap and remembers that folder for the next
 * call.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Obtavik.DesktopConnector.Common.Communication;
using Newtonsoft.Json.Linq;

namespace LordaTix
{
    public class SelectSavePathAction : ActionBase
    {
        public SelectSavePathAction(Guid bid, int transactionId, Action<Guid, int, int, int, string> callback, string cmd, System.Collections.Generic.IDictionary<string, object> parameters) : base(bid, transactionId, callback, cmd, parameters)
        {
        }
        public SelectSavePathAction(Guid desktopId, Obtavik.DesktopConnector.Common.Message.RequestMessage requestMessage, Action<Obtavik.DesktopConnector.Common.Message.ResponseMessage> callback, System.Collections.Generic.IDictionary<string, object> parameters) : base(desktopId, requestMessage, callback, parameters)
        {
        }

        /// <summary>
        /// The folder is static, so it is shared by all instances. It starts at the Desktop and
        /// changes after each confirmed choice, so later dialogs open where the user last saved.
        /// </summary>
        private static string initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        
        public override bool IsSta()
        {
            // Returns true because Run shows a Windows Forms dialog, which needs a single-threaded
            // apartment thread.
            return true;
        }

        public override void Run()
        {
            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
            var paramArray = (JArray)Parameters[MSG_KEY_PARAMETERS];
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.FileName = (string) paramArray[0];
            dialog.InitialDirectory = initialDirectory;
            // OverwritePrompt makes the dialog ask before the user picks an existing file.
            dialog.OverwritePrompt = true;
            DialogResult dialogResult = dialog.ShowDialog(ForegroundWindow.CurrentWindow);
            // On cancel or an empty name, ContentMap is left untouched and the remembered folder
            // stays the same.
            if (dialogResult == DialogResult.OK && dialog.FileName != "")
            {
                ContentMap[MSG_KEY_FILEPATH] = dialog.FileName;
                ContentMap[MSG_KEY_FILENAME] = System.IO.Path.GetFileName(dialog.FileName);
                initialDirectory = Path.GetDirectoryName(dialog.FileName);
            }
        }
    }
}
