/*
 * Writes a file sent as Base64 text into a given folder and reports its path, name and size back.
 * Run reads three strings from the JArray under MSG_KEY_PARAMETERS in the order name, folder,
 * content. It then creates the folder, decodes and writes the bytes, and fills ContentMap with the
 * result.
 */
using System;
using System.IO;
using Obtavik.DesktopConnector.Common.Communication;
using Newtonsoft.Json.Linq;

namespace LordaTix
{
    public class CreateFileAction : ActionBase
    {
        public CreateFileAction(Guid bid, int transactionId, Action<Guid, int, int, int, string> callback, string cmd, System.Collections.Generic.IDictionary<string, object> parameters) : base(bid, transactionId, callback, cmd, parameters)
        {
        }
        public CreateFileAction(Guid desktopId, Obtavik.DesktopConnector.Common.Message.RequestMessage requestMessage, Action<Obtavik.DesktopConnector.Common.Message.ResponseMessage> callback, System.Collections.Generic.IDictionary<string, object> parameters) : base(desktopId, requestMessage, callback, parameters)
        {
        }
        public override bool IsSta()
        {
            // Returns false, while the save-path action, which shows a dialog, returns true.
            return false;
        }

        public override void Run()
        {
            var paramArray = (JArray) Parameters[MSG_KEY_PARAMETERS];
            string fileName = (string) paramArray[0];
            string filePath = (string) paramArray[1];
            string fileContent = (string) paramArray[2];

            string fullPath = Path.Combine(filePath, fileName);
            // CreateDirectory does nothing if the folder already exists, and WriteAllBytes
            // replaces any file already at fullPath.
            Directory.CreateDirectory(filePath);
            File.WriteAllBytes(fullPath, Convert.FromBase64String(fileContent));

            ContentMap[MSG_KEY_FILEPATH] = fullPath;
            ContentMap[MSG_KEY_FILENAME] = System.IO.Path.GetFileName(fullPath);
            // The size is read back from disk after writing, so it is the decoded byte count, not
            // the length of the Base64 text.
            ContentMap[MSG_KEY_FILESIZE] = new System.IO.FileInfo(fullPath).Length;
        }
    }
}
