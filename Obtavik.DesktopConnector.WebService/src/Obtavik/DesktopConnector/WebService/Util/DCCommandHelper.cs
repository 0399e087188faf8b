using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text;


using Obtavik.DesktopConnector.WebService.Models;
using Obtavik.DesktopConnector.WebService.Controllers;
using Obtavik.DesktopConnector.WebService.Storage;

using Newtonsoft.Json;
using Obtavik.DesktopConnector.Common.Message;
using Obtavik.DesktopConnector.Common.Models;

namespace Obtavik.DesktopConnector.WebService.Util
{
    public class DCCommandHelper
    {
        internal const string DEFAULTPLUGINAPPLICATION = "LordaTix";
        internal const string DEFAULTPLUGINAPPVERSION = "6.2.0.0";

        static readonly Guid DUMMYBROWSERID = Guid.NewGuid();

        internal static bool TryGetDCCommandResult(string messageUrlTemplate, Guid desktopId, ActionType dcAction, string dcCommand, object parameters, out Result result, int timeoutMilliseconds = 30 * 1000)
        {
            var resultTask = ExecuteDCCommand(messageUrlTemplate, desktopId, dcAction, dcCommand, parameters);
            resultTask.Wait(timeoutMilliseconds);
            if (resultTask.IsCompleted)
            {
                if (resultTask.IsFaulted)
                {
                    var message = resultTask.Exception == null ? "Error" : resultTask.Exception.Message;
                    result = new Result(Result.ResultStatus.Error, Result.ResultType.String, message);
                }
                else
                {
                    result = resultTask.Result;
                }
                return true;
            }

            result = new Result(Result.ResultStatus.Error, Result.ResultType.String, "Timeout");
            return false;
        }

        internal static System.Threading.Tasks.Task<Result> ExecuteDCCommand(string messageUrlTemplate, Guid desktopId, ActionType dcAction, string dcCommand, object parameters)
        {
            var tc = new TaskCompletionSource<Result>();
            var result = new System.Action<Models.Message>((message) =>
            {
#if TRACE
                Debug.WriteLine("Callback from plugin web command; message {0} in state {1}", message.MessageId, message.Status.ToString());
#endif
                var statusMessage = message.result ?? new Result(Result.ResultStatus.Unknown, Result.ResultType.String, string.Empty);
                tc.SetResult(statusMessage);   // This should close the waiting Async request by returning a Result to .Task
            });

            LaunchDCAction(messageUrlTemplate, desktopId, dcAction, dcCommand, parameters, result);
            return tc.Task;
        }

        private static void LaunchDCAction(string messageUrlTemplate, Guid desktopId, ActionType dcAction, string dcCommand, object parameters, Action<Models.Message> callback)
        {
            var messageId = Guid.NewGuid();     // we need to create a model Message 'manually' to send to client

            var message = new Models.Message()
            {
                MessageId = messageId,
                action = dcAction.ToString(),
                application = DEFAULTPLUGINAPPLICATION,
                version = DEFAULTPLUGINAPPVERSION,
                data = SerializeParameters(dcCommand, parameters),
                Status = MessageStatus.created,
                Uri = CreateMessageUri(messageUrlTemplate, messageId),
                DesktopId = desktopId,
                BrowserId = DUMMYBROWSERID
            };
#if TRACE 
            Debug.WriteLine("Launching plugin web command; action {0} with parameters {1}", message.action, (parameters==null ? "NULL" : parameters.ToString()));
#endif
            MessageController.PostMessage(message, callback);
        }

        private static string SerializeParameters(string dcCommand, object parameters)
        {
            var cmdParam = new Dictionary<string, object>
            {
                { "cmd", dcCommand },
                { "params", parameters },
            };

            var json = JsonConvert.SerializeObject(cmdParam);
            var cmdData = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
            return cmdData;
        }

        private static Uri CreateMessageUri(string messageUrlTemplate, Guid messageId)
        {
            var uri = string.Format(messageUrlTemplate, messageId);  // build a DC messge URL to send to client
            return new Uri(uri, UriKind.Absolute);
        }

        public static string CreateConnectDCUri(string serviceBaseUrl, string browserTypeName)
        {
            if (!(string.IsNullOrEmpty(serviceBaseUrl) || string.IsNullOrEmpty(browserTypeName)))
            {
                string hexUrl = System.Web.HttpUtility.UrlEncode(serviceBaseUrl);
                return ("desktopconnector://command?action=addservice&baseuri=" + hexUrl + "&action=setcookie&browser=" + browserTypeName);
            }

            return null;
        }
    }
}
