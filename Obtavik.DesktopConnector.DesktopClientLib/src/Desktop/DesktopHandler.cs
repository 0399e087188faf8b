using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Obtavik.DesktopConnector.Common;
using Obtavik.DesktopConnector.Common.Message;
using Obtavik.DesktopConnector.Common.Models;
using Obtavik.DesktopConnector.DesktopClientLib.Configuration;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

using CommonConfig = Obtavik.DesktopConnector.Common.Configuration.Config;
using ResultStatus = Obtavik.DesktopConnector.Common.Message.Result.ResultStatus;
using ResultType = Obtavik.DesktopConnector.Common.Message.Result.ResultType;

namespace Obtavik.DesktopConnector.DesktopClientLib.Desktop
{
    public class DesktopHandler : IDisposable
    {
        /// <summary>
        /// The desktop client.
        /// Provides the functionality detect products and invoke plugin command.
        /// </summary>
        ClientConnection client;
        private bool authenticated = false;

        /// <summary>
        /// Watches the clipboard and raises ClipboardFormatsChanged events
        /// with the formats currently on the clipboard.
        /// </summary>
        private IClipboardListener _clipboardListener;

        private Guid desktopId = Guid.Empty;

        public DesktopHandler(Guid desktopId)
        {
            this.desktopId = desktopId;
            client = new ClientConnection(); //scan for local plugins
        }

        private void StartClipboardListener(Guid? serviceId = null)
        {
            if (Config.UsePluginClipboardMonitor)
            {
                DesktopExecuteCommand(Guid.Empty, "startclipboardmonitor", new string[0]);
                return;
            }
            if (_clipboardListener == null)
            {
                _clipboardListener = new ClipboardListener();
                _clipboardListener.ClipboardFormatsChanged += ClipboardListener_ClipboardFormatsChanged;
                TriggerClipboardUpdated();
            }
            else
            {
                TriggerClipboardUpdated(serviceId);
            }
        }

        public async Task StartClipboardListenerAsync(Guid? serviceId = null)
        {
            // This needs to be run in a new thread. Otherwise some problems with 
            // RestData.Post causes the client to hang for a few seconds before reconnecting again.
            await Task.Run(() => StartClipboardListener(serviceId));
        }

        public event DesktopClipboardUpdatedEventHandler ClipboardUpdated;
        public event DesktopCommandExecutedEventHandler CommandExecuted;
        public event DesktopErrorEventHandler Error;

        public static ActionType GetActionType(string action)
        {
            ActionType actionType;
            if (!Enum.TryParse(action, out actionType))
            {
                throw new ArgumentException("unknown action");
            }

            return actionType;
        }

        /// <summary>
        /// Executes the specified message in the plugin identified by
        /// application and version encoded in the message.
        /// </summary>
        public void ExecuteCommand(Guid serviceId, RequestMessage requestMessage)
        {
            try
            {
                // Check for an action we handle that is not executing code in a plugin
                ActionType actionType = GetActionType(requestMessage.action);
                ResultStatus resultStatus = ResultStatus.Unknown;
                var message = default(string);
                var sendData = false;
                bool isInitCommand = false;
                Trace.WriteLine($"DesktopHandler.Execute: actionType={actionType}, MessageId={requestMessage.MessageId}", "DEBUG");

                switch (actionType)
                {
                    case ActionType.getversion:
                        message = Config.GetVersion();
                        resultStatus = ResultStatus.Success;
                        sendData = true;
                        break;
                    case ActionType.getversionname:
                        message = Config.GetVersionName();
                        resultStatus = ResultStatus.Success;
                        sendData = true;
                        break;
                    case ActionType.getversionandversionname:
                        var dt = new Dictionary<string, object>()
                        {
                            { "version", Config.GetVersion() },
                            { "versionname", Config.GetVersionName() }
                        };
                        message = JsonConvert.SerializeObject(dt);
                        resultStatus = ResultStatus.Success;
                        sendData = true;
                        break;
                    case ActionType.getauthentication:
                        message = client.DataToSign;
                        resultStatus = ResultStatus.Success;
                        sendData = true;
                        break;
                    case ActionType.authenticate:
                        authenticated = VerifySignature(requestMessage.data, client.DataToSign, out resultStatus, out message);
                        sendData = true;
                        break;

                    case ActionType.execute:
                        if (!authenticated)
                        {
                            throw new UnauthorizedAccessException("not authenticated");
                        }
                        DesktopExecuteCommand(serviceId, requestMessage);
                        isInitCommand = IsInitCommand(requestMessage);
                        break;
                }

                if (sendData)
                {
                    var responseMessage = requestMessage.CreateResponseMessage(Settings.DesktopId, resultStatus, ResultType.CommandExecuted, GetBase64(message));
                    CommandCallback(serviceId, responseMessage);
                }

                if (isInitCommand)
                {
                    StartClipboardListener(serviceId);
                }
            }
            catch (Exception ex)
            {
                var errorResponseMessage = requestMessage.CreateResponseMessage(
                    Settings.DesktopId,
                    ResultStatus.Error,
                    ResultType.CommandExecuted,
                    ex.Message
                    );
                OnError(serviceId, errorResponseMessage);
            }
        }

        private static bool IsInitCommand(RequestMessage requestMessage)
        {
            return
                !String.IsNullOrEmpty(requestMessage.data)
                && requestMessage.data.Length < 1000
                && String.Equals("init", requestMessage.GetCommandName(), StringComparison.OrdinalIgnoreCase);
        }

        private static bool VerifySignature(string base64encodedData, string dataToSign, out ResultStatus resultStatus, out string message)
        {
            var signatureData = string.IsNullOrEmpty(base64encodedData) ? new byte[0] : Convert.FromBase64String(base64encodedData);
            var ascii = new ASCIIEncoding();
            var authenticated = MelvaRo.DigitalSignature.VerifySignedHash(ascii.GetBytes(dataToSign), signatureData);
            message = authenticated ? "authenticated" : "not authenticated";
            resultStatus = authenticated ? ResultStatus.Success : ResultStatus.Error;
            return authenticated;
        }

        private void DesktopExecuteCommand(Guid serviceId, RequestMessage requestMessage)
        {
            var applicationCallback = CreateDefaultApplicationCallback(serviceId);
            DesktopExecuteCommand(serviceId, requestMessage, applicationCallback, null);
        }

        private void DesktopExecuteCommand(Guid serviceId, string command, object parameters)
        {
            var requestMessage = CreateRequestMessage("execute", CommonConfig.DEFAULTPRODUCTPLUGINNAME, CommonConfig.DEFAULTPRODUCTPLUGINVERSION, command, parameters);
            DesktopExecuteCommand(serviceId, requestMessage);
        }

        private void DesktopExecuteCommand(Guid serviceId, RequestMessage requestMessage, Action<ResponseMessage> applicationCallback, Action<Exception> exceptionHandler)
        {
            try
            {
                PluginInterface product = client.GetPluginInterface<PluginInterface>(requestMessage.application, requestMessage.version);

                product.Execute(Settings.DesktopId, requestMessage, applicationCallback);
            }
            catch (Exception ex)
            {
                var errorResponseMessage = requestMessage.CreateResponseMessage(
                    this.desktopId,
                    ResultStatus.Error,
                    ResultType.CommandExecuted,
                    ex.Message
                    );
                this.OnError(serviceId, errorResponseMessage);

                // something went wrong... do not return unhandled
                if (exceptionHandler == null)
                {
                    throw;
                }
                exceptionHandler(ex);
            }
        }

        private Action<ResponseMessage> CreateDefaultApplicationCallback(Guid serviceId)
        {
            var applicationCallback = new Action<ResponseMessage>((responseMessage) =>
            {
                this.CommandCallback(serviceId, responseMessage);
                return;
            });
            return applicationCallback;
        }

        internal void ExecuteApplicationCommand(string application, string version, string command, object parameters, Action<JObject> callback = null, Action<Exception> exceptionHandler = null)
        {
            var requestMessage = CreateRequestMessage("execute", application, version, command, parameters);
            var applicationCallback = CreateApplicationCallback(callback);
            DesktopExecuteCommand(Guid.Empty, requestMessage, applicationCallback, exceptionHandler);
        }

        internal void ExecuteApplicationCommand(string command, Object parameters, Action<JObject> callback = null, Action<Exception> exceptionHandler = null)
        {
            ExecuteApplicationCommand(CommonConfig.DEFAULTPRODUCTPLUGINNAME, CommonConfig.DEFAULTPRODUCTPLUGINVERSION, command, parameters, callback, exceptionHandler);
        }

        private static RequestMessage CreateRequestMessage(string action, string application, string version, string command, object parameters)
        {
            IDictionary<string, object> data = new Dictionary<string, object>();
            data["cmd"] = command;
            data["params"] = parameters;
            var json = JsonConvert.SerializeObject(data, new KeyValuePairConverter());
            var encodedJson = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(json));
            var requestMessage = new RequestMessage()
            {
                action = "execute",
                application = application,
                version = version,
                data = encodedJson
            };

            return requestMessage;
        }

        private Action<ResponseMessage> CreateApplicationCallback(Action<JObject> callback)
        {
            Action<ResponseMessage> callbackAction = null;
            if (callback == null)
            {
                return new Action<ResponseMessage>((responseMessage) =>
                {
                    return;
                });
            }
            if (callbackAction == null)
            {
                callbackAction = new Action<ResponseMessage>((responseMessage) =>
                {
                    JObject jObject = null;
                    string error = null;

                    if (responseMessage == null)
                    {
                        error = "No responseMessage";
                    }
                    else if (responseMessage.result == null)
                    {
                        error = "No result in responseMessage";
                    }
                    else if (string.IsNullOrEmpty(responseMessage.result.content))
                    {
                        error = "No content in responseMessage.result";
                    }
                    else
                    {
                        try
                        {
                            var json = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(responseMessage.result.content));
                            try
                            {
                                jObject = JObject.Parse(json);
                            }
                            catch (Exception e)
                            {
                                error = "Could not parse JSON content: " + e.Message;
                            }
                        }
                        catch (Exception)
                        {
                            error = responseMessage.result.content;
                        }
                    }

                    if (jObject == null)
                    {
                        int code = (int)responseMessage.result.code;
                        if (ResultStatus.Success.Equals(responseMessage.result.code))
                        {
                            jObject = JObject.FromObject(new { code = code, data = error });
                        }
                        else
                        {
                            Trace.WriteLine($"Plugin command returned result code {code}: {error}", "ERROR");
                            jObject = JObject.FromObject(new { code = code, message = error });
                        }
                    }

                    try
                    {
                        callback(jObject);
                    }
                    catch (Exception e)
                    {
                        System.Diagnostics.Trace.WriteLine("DesktopHandler: Exception while executing plugin command callback\r\n" + e.ToString(), "ERROR");
                    }

                    return;
                });
            }
            return callbackAction;
        }

        private static string GetBase64(byte[] value)
        {
            return Convert.ToBase64String(value, 0, value.Length);
        }

        private static string GetBase64(String value)
        {
            return GetBase64(System.Text.Encoding.UTF8.GetBytes(value));
        }

        private static global::Obtavik.DesktopConnector.Common.Message.ResponseMessage CreateClipboardUpdatedMessage(string[] formats)
        {
            var clipFormats = StringifyClipboardFormats(formats);
            var encodedClipFormats = GetBase64(clipFormats);
            var responseMessage = new ResponseMessage()
            {
                DesktopId = Settings.DesktopId,
                transactionid = 0,
                MessageId = Guid.NewGuid(),
                Status = MessageStatus.success,
                result = new Result(ResultStatus.Success, ResultType.ClipboardUpdated, encodedClipFormats)
            };
            return responseMessage;
        }

        /// <summary>
        /// Called when plugin needs to send results back to service asynchronously.
        /// </summary>
        /// <param name="serviceId"></param>
        /// <param name="responseMessage"></param>
        private void CommandCallback(Guid serviceId, ResponseMessage responseMessage)
        {
            var resultType = responseMessage?.result?.type ?? ResultType.Unknown;
            var resultCode = responseMessage?.result?.code ?? ResultStatus.Unknown;
            var resultMessage = responseMessage?.result?.content;

            try
            {
                switch (resultType)
                {
                    case ResultType.CommandExecuted:
                        OnCommandExecuted(serviceId, responseMessage);
                        break;
                    case ResultType.ClipboardUpdated:
                        OnClipboardUpdated(serviceId, responseMessage, "CommandCallback");
                        break;
                }
            }
            catch (Exception exception)
            {
                responseMessage.result = new Result(ResultStatus.Error, ResultType.CommandExecuted, exception.Message);
                OnError(serviceId, responseMessage);
            }
        }

        /// <summary>
        /// Raises ClipboardUpdated events when ClipboardFormatsChanged
        /// events are received.
        /// </summary>
        /// <param name="source">event source (not used)</param>
        /// <param name="e">event args - contains formats array</param>
        private void ClipboardListener_ClipboardFormatsChanged(Object source, ClipboardContentChangedEventArgs e)
        {
            var responseMessage = CreateClipboardUpdatedMessage(e.Formats);
            OnClipboardUpdated(Guid.Empty, responseMessage, "ClipboardListener");
        }

        private void TriggerClipboardUpdated(Guid? serviceId = null)
        {
            if (_clipboardListener != null)
            {
                Guid theServiceId = serviceId ?? Guid.Empty;
                var responseMessage = CreateClipboardUpdatedMessage(_clipboardListener.CurrentFormats);
                OnClipboardUpdated(theServiceId, responseMessage, "ClipboardListener");
            }
        }

        private void OnClipboardUpdated(Guid serviceId, ResponseMessage responseMessage, string origin)
        {
            if (ClipboardUpdated != null)
            {
                if (responseMessage != null)
                {
                    Trace.WriteLine($"DesktopHandler.ClipboardUpdated: MessageId={responseMessage.MessageId} ({origin})", "DEBUG");
                }
                ClipboardUpdated(this, new DesktopClipboardUpdatedEventArgs(serviceId, responseMessage));
            }
        }

        private void OnCommandExecuted(Guid serviceId, ResponseMessage responseMessage)
        {
            if (CommandExecuted != null)
            {
                if (responseMessage != null)
                {
                    Trace.WriteLine($"DesktopHandler.CommandExecuted: MessageId={responseMessage.MessageId}", "DEBUG");
                }
                CommandExecuted(this, new DesktopCommandExecutedEventArgs(serviceId, responseMessage));
            }
        }

        private void OnError(Guid serviceId, ResponseMessage responseMessage)
        {
            if (Error != null)
            {
                if (responseMessage != null)
                {
                    Trace.WriteLine($"DesktopHandler.Error: MessageId={responseMessage.MessageId}", "DEBUG");
                }
                Error(this, new DesktopErrorEventArgs(serviceId, responseMessage));
            }
        }

        /// <summary>
        /// Translates a list of clipboard formats to a string that can be passed to the service.
        /// </summary>
        /// <param name="formats">clipboard format names</param>
        /// <returns>"[]" if there are no formats, else a JSON array string in the form "[ \"format1\", \"format2\" ]"</returns>
        private static string StringifyClipboardFormats(string[] formats)
        {
            if (formats == null || formats.Length == 0) return "[]";

            // Assume that the combination of clipboard formats uniquely identifies a clipboard document. Timestamp is not
            // included so that we do not trigger "clipboard changed" events for different calls to CopyStructure.

            // Add CTFile if MDLCT present by itself
            if (formats.Contains("MDLCT") && !formats.Contains("CTFile"))
            {
                formats = formats.Concat(new[] { "CTFile" }).ToArray();
            }

            return "[ \"" + String.Join("\", \"", formats) + "\" ]";
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool disposed = false;

        protected virtual void Dispose(bool disposing)
        {
            if (disposed) return;
            if (disposing)
            {
                if (_clipboardListener != null) { _clipboardListener.Dispose(); }
                if (client != null) { client.Dispose(); }
            }
            disposed = true;
        }
    }
}
