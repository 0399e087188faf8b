/*
 * Reads a file named in the request and stores the GetBase64 result for its bytes under
 * MSG_KEY_BASE64, turning I/O failures into an error result with a user-facing message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Obtavik.DesktopConnector.Common.Message;
using Newtonsoft.Json.Linq;

namespace LordaTix
{
    public class GetFileAsBase64Action : ActionBase
    {
        public GetFileAsBase64Action(Guid bid, int transactionId, Action<Guid, int, int, int, string> callback, string cmd, IDictionary<string, object> parameters) : base(bid, transactionId, callback, cmd, parameters)
        {
        }

        public GetFileAsBase64Action(Guid desktopId, RequestMessage requestMessage,
            Action<ResponseMessage> callback, IDictionary<string, object> parameters) :
            base(desktopId, requestMessage, callback, parameters)
        {
        }

        public override bool IsSta()
        {
            return false;
        }

        public override void Run()
        {
            // The path is the first element of the JArray stored under MSG_KEY_PARAMETERS; a
            // missing or differently typed value makes the cast throw.
            var @params = (JArray)Parameters[MSG_KEY_PARAMETERS];
            var fileName = (string)@params[0];
            try
            {
                ContentMap[MSG_KEY_BASE64] =
                    GetBase64(File.ReadAllBytes(fileName));
            }
            catch (IOException ex)
            {
                string message = null;
                if (ex.Message.Contains("because it is being used by another process"))
                {
                    message = "Cannot open the selected file because it is open in another application.\r\n\r\nSave and close the file, then try again!";
                }
                else
                {
                    message = "Cannot open the selected file:\r\n\r\n" + ex.Message;
                }
                ErrorMessage = message;
                ResultStatus = Result.ResultStatus.Error;
            }
        }
    }
}
