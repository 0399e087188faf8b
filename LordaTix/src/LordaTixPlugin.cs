using System;
using System.Collections.Generic;
using System.Text;
using Obtavik.DesktopConnector.Common.Message;
using Obtavik.DesktopConnector.DesktopClientLib.Util;

namespace LordaTix
{
    /// <summary>
    /// The plug-in that the desktop client loads for the application "LordaTix": it decodes the request's
    /// Base64 JSON {cmd, params}, makes the action of that command and runs it; the action answers once.
    /// </summary>
    public class LordaTixPlugin : Obtavik.DesktopConnector.Common.PluginInterface, MelvaRo.PluginInterface, IDisposable
    {
        private ClipboardMonitor _clipboardMonitor;

        /// <summary>
        /// The desktop client's path
        /// </summary>
        public void Execute(Guid desktopId, RequestMessage requestMessage, Action<ResponseMessage> callback)
        {
            try
            {
                var parameters = Decode(requestMessage.data);
                var cmd = GetCommand(parameters);
                if (cmd == "startclipboardmonitor")
                {
                    StartClipboardMonitor(desktopId).ClipboardUpdated = callback;
                    callback(requestMessage.CreateResponseMessage(desktopId, Result.ResultStatus.Success, Result.ResultType.CommandExecuted, new Dictionary<string, object>().ToBase64EncodedJson()));
                    return;
                }
                CreateAction(cmd, parameters, desktopId, requestMessage, callback, 0, null).RunInNewThread(false);
            }
            catch (Exception ex)
            {
                var content = new Dictionary<string, object> { { ActionBase.MSG_KEY_MESSAGE, ex.Message } }.ToBase64EncodedJson();
                callback(requestMessage.CreateResponseMessage(desktopId, Result.ResultStatus.Error, Result.ResultType.CommandExecuted, content));
            }
        }

        /// <summary>
        /// The legacy path of the local WebSocket server
        /// </summary>
        public void Execute(Guid bid, int transactionId, Action<Guid, int, int, int, string> callback, string base64)
        {
            try
            {
                var parameters = Decode(base64);
                var cmd = GetCommand(parameters);
                if (cmd == "startclipboardmonitor")
                {
                    StartClipboardMonitor(bid).LegacyClipboardUpdated = callback;
                    callback(bid, transactionId, 0, 0, new Dictionary<string, object>().ToBase64EncodedJson());
                    return;
                }
                CreateAction(cmd, parameters, bid, null, null, transactionId, callback).RunInNewThread(false);
            }
            catch (Exception ex)
            {
                callback(bid, transactionId, 1, 0, new Dictionary<string, object> { { ActionBase.MSG_KEY_MESSAGE, ex.Message } }.ToBase64EncodedJson());
            }
        }

        private static IDictionary<string, object> Decode(string base64)
        {
            return DesktopClientJsonConverter.ToDictionary<string, object>(Encoding.UTF8.GetString(Convert.FromBase64String(base64)));
        }

        private static string GetCommand(IDictionary<string, object> parameters)
        {
            object cmd;
            return parameters.TryGetValue("cmd", out cmd) && cmd != null ? cmd.ToString().ToLowerInvariant() : string.Empty;
        }

        /// <summary>
        /// The action of the command, made for whichever of the two paths called
        /// </summary>
        private static ActionBase CreateAction(string cmd, IDictionary<string, object> parameters, Guid desktopId, RequestMessage requestMessage,
            Action<ResponseMessage> callback, int transactionId, Action<Guid, int, int, int, string> legacyCallback)
        {
            var legacy = legacyCallback != null;
            switch (cmd)
            {
                case "init":
                    return legacy ? new InitAction(desktopId, transactionId, legacyCallback, cmd, parameters) : new InitAction(desktopId, requestMessage, callback, parameters);
                case "selectfile":
                    return legacy ? new SelectFileAction(desktopId, transactionId, legacyCallback, cmd, parameters) : new SelectFileAction(desktopId, requestMessage, callback, parameters);
                case "selectsavepath":
                    return legacy ? new SelectSavePathAction(desktopId, transactionId, legacyCallback, cmd, parameters) : new SelectSavePathAction(desktopId, requestMessage, callback, parameters);
                case "createfile":
                    return legacy ? new CreateFileAction(desktopId, transactionId, legacyCallback, cmd, parameters) : new CreateFileAction(desktopId, requestMessage, callback, parameters);
                case "getfileasbase64":
                    return legacy ? new GetFileAsBase64Action(desktopId, transactionId, legacyCallback, cmd, parameters) : new GetFileAsBase64Action(desktopId, requestMessage, callback, parameters);
                case "pastefromclipboard":
                    return legacy ? new PasteFromClipboardAction(desktopId, transactionId, legacyCallback, cmd, parameters) : new PasteFromClipboardAction(desktopId, requestMessage, callback, parameters);
                case "editnotebookobject":
                    if (legacy)
                    {
                        throw new ArgumentException("Not a command of the local WebSocket server: " + cmd);
                    }
                    return new EditNotebookObjectAction(desktopId, requestMessage, callback, parameters);
                case "getapplicationversion":
                    return legacy ? new GetApplicationVersionAction(desktopId, transactionId, legacyCallback, cmd, parameters) : new GetApplicationVersionAction(desktopId, requestMessage, callback, parameters);
                case "openexistingexcel":
                case "openexistingexcelreadonly":
                    var excelReadOnly = cmd.EndsWith("readonly", StringComparison.Ordinal);
                    return legacy ? new OpenExistingExcelAction(desktopId, transactionId, legacyCallback, cmd, parameters, excelReadOnly) : new OpenExistingExcelAction(desktopId, requestMessage, callback, parameters, excelReadOnly);
                case "openexistingword":
                case "openexistingwordreadonly":
                    var wordReadOnly = cmd.EndsWith("readonly", StringComparison.Ordinal);
                    return legacy ? new OpenExistingWordAction(desktopId, transactionId, legacyCallback, cmd, parameters, wordReadOnly) : new OpenExistingWordAction(desktopId, requestMessage, callback, parameters, wordReadOnly);
                default:
                    throw new ArgumentException("Unknown command: " + cmd);
            }
        }

        private ClipboardMonitor StartClipboardMonitor(Guid desktopId)
        {
            if (_clipboardMonitor == null)
            {
                _clipboardMonitor = new ClipboardMonitor { bid = desktopId, DesktopId = desktopId };
            }
            _clipboardMonitor.RunInStaThread();
            return _clipboardMonitor;
        }

        public void Dispose()
        {
            if (_clipboardMonitor != null)
            {
                _clipboardMonitor.StopThread();
                _clipboardMonitor = null;
            }
        }
    }
}
