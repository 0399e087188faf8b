using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using LordaTix.Common;
using Obtavik.DesktopConnector.Common.Message;

namespace LordaTix
{
    /// <summary>
    /// A command of the plug-in. It runs on a thread of its own (an STA thread where IsSta says so), fills
    /// ContentMap, and answers once through the callback it was made with: a ResponseMessage (the desktop
    /// client's path), the legacy (bid, transactionId, status, type, content) callback, or the action itself
    /// for an action that runs inside another one. The answer's content is the Base64 JSON of ContentMap.
    /// </summary>
    public abstract class ActionBase
    {
        public const string MSG_KEY_PARAMETERS = "params";
        public const string MSG_KEY_FILEPATH = "filePath";
        public const string MSG_KEY_FILENAME = "fileName";
        public const string MSG_KEY_FILESIZE = "fileSize";
        public const string MSG_KEY_READONLY = "ReadOnly";
        public const string MSG_KEY_BASE64 = "base64";
        public const string MSG_KEY_VERSION = "version";
        public const string MSG_KEY_TEMPPATH = "tempPath";
        public const string MSG_KEY_FEATURES = "features";
        public const string MSG_KEY_RESULT = "result";
        public const string MSG_KEY_MESSAGE = "message";

        /// <summary>
        /// The plug-in's own temp folder
        /// </summary>
        public static readonly string BASETEMPPATH = Path.Combine(Path.GetTempPath(), "LordaTix");

        private readonly Action<Guid, int, int, int, string> _legacyCallback;
        private readonly int _transactionId;
        private readonly Action<ResponseMessage> _callback;
        private readonly Action<ActionBase> _actionCallback;
        private ActionParams _actionParams;
        private int _sent;

        protected ActionBase(IDictionary<string, object> parameters)
        {
            Parameters = parameters ?? new Dictionary<string, object>();
            ContentMap = new Dictionary<string, object>();
            ResultStatus = Result.ResultStatus.Success;
        }

        protected ActionBase(Guid bid, int transactionId, Action<Guid, int, int, int, string> callback, string cmd, IDictionary<string, object> parameters)
            : this(parameters)
        {
            DesktopId = bid;
            _transactionId = transactionId;
            _legacyCallback = callback;
        }

        protected ActionBase(Guid desktopId, RequestMessage requestMessage, Action<ResponseMessage> callback, IDictionary<string, object> parameters)
            : this(parameters)
        {
            DesktopId = desktopId;
            RequestMessage = requestMessage;
            _callback = callback;
        }

        protected ActionBase(Action<ActionBase> callback, IDictionary<string, object> parameters)
            : this(parameters)
        {
            _actionCallback = callback;
        }

        public IDictionary<string, object> ContentMap { get; set; }

        /// <summary>
        /// The decoded command: "cmd" and "params"
        /// </summary>
        public IDictionary<string, object> Parameters { get; private set; }

        public ActionParams ActionParams
        {
            get { return _actionParams ?? (_actionParams = ActionParams.Parse(Parameters)); }
        }

        public RequestMessage RequestMessage { get; private set; }

        public Guid DesktopId { get; private set; }

        public bool ReadOnly { get; set; }

        public string ErrorMessage { get; set; }

        /// <summary>
        /// Success unless the action says otherwise
        /// </summary>
        public Result.ResultStatus ResultStatus { get; set; }

        public abstract void Run();

        public abstract bool IsSta();

        /// <summary>
        /// Runs the action on a new thread, and then answers; wait: return only when it is done
        /// </summary>
        public void RunInNewThread(bool wait)
        {
            var thread = new Thread(RunAndAnswer);
            if (IsSta())
            {
                thread.SetApartmentState(ApartmentState.STA);
            }
            thread.Start();
            if (wait)
            {
                thread.Join();
            }
        }

        private void RunAndAnswer()
        {
            try
            {
                Run();
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                ResultStatus = Result.ResultStatus.Error;
            }

            if (_actionCallback != null)
            {
                _actionCallback(this);
            }
            else
            {
                SendMessage();
            }
        }

        /// <summary>
        /// Answers with ContentMap, once: an action that answered from its Run is not answered again
        /// </summary>
        public void SendMessage()
        {
            if (Interlocked.Exchange(ref _sent, 1) == 1)
            {
                return;
            }
            if (!string.IsNullOrEmpty(ErrorMessage))
            {
                ContentMap[MSG_KEY_MESSAGE] = ErrorMessage;
            }

            var content = ContentMap.ToBase64EncodedJson();
            if (_callback != null)
            {
                _callback(RequestMessage.CreateResponseMessage(DesktopId, ResultStatus, Result.ResultType.CommandExecuted, content));
            }
            else if (_legacyCallback != null)
            {
                _legacyCallback(DesktopId, _transactionId, ResultStatus == Result.ResultStatus.Success ? 0 : 1, 0, content);
            }
        }

        public void SendError(string message)
        {
            ErrorMessage = message;
            ResultStatus = Result.ResultStatus.Error;
            SendMessage();
        }

        public static string GetBase64(byte[] value)
        {
            return Convert.ToBase64String(value, 0, value.Length);
        }

        public static string GetBase64(string value)
        {
            return GetBase64(Encoding.UTF8.GetBytes(value));
        }
    }
}
