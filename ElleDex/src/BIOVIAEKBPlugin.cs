/*
 * Runs commands that arrive as base64-encoded JSON through either of two host entry points and
 * sends back base64-encoded text through the caller's callback. Both Execute overloads pass the
 * payload to ExecuteEkbCommand. That method decodes it, reads "cmd" and "params", and dispatches
 * on the lower-cased command. Any exception thrown on the way becomes an error reply carrying the
 * base64 of its message. The three cutting commands each take cuttings through one shared
 * ScrapTaker and then publish them for the same appUrl and sessionId. Only "init" yields a
 * non-empty result.
 */
using MelvaRo;
using System;
using Newtonsoft.Json;
using Seltezo.ExperimentKnowledgebase.ScrapTaker;
using Obtavik.DesktopConnector.Common.Message;
using static Obtavik.DesktopConnector.Common.Message.Result;
using System.Text;
using Newtonsoft.Json.Linq;
using System.Reflection;
using System.Diagnostics;
using Seltezo.Utilities.Web;
using System.Linq;

namespace ElleDex
{
    class BIOVIAEKBPlugin : MelvaRo.PluginInterface, Obtavik.DesktopConnector.Common.PluginInterface, IDisposable
    {
        #region Properties
        /// <summary>
        /// Backing field for CuttingTool; it stays null until the first cutting command needs it.
        /// </summary>
        private ScrapTaker _cuttingTool;
        /// <summary>
        /// Lazily creates one ScrapTaker and reuses it for every later command on this plugin
        /// instance; the getter does no locking.
        /// </summary>
        private ScrapTaker CuttingTool
        {
            get
            {
                if (_cuttingTool == null)
                {
                    _cuttingTool = new ScrapTaker();
                }

                return _cuttingTool;
            }
        }

        #endregion Properties

        /// <summary>
        /// Legacy Entry points for EKB Taking cuttings from InroMeta Studio
        /// </summary>
        /// <param name="bid"></param>
        /// <param name="transactionId"></param>
        /// <param name="callback"></param>
        /// <param name="base64"></param>
        public void Execute(Guid bid, int transactionId, Action<Guid, int, int, int, string> callback, string base64)
        {
            // The third callback argument is the status, 0 here and 1 in the catch; the fourth is
            // 0 on both paths.
            try
            {
               string result = ExecuteEkbCommand(base64);
                // Cutting commands return an empty result, and an empty string encodes to an empty
                // base64 string, so the callback still receives a value.
                callback(bid, transactionId, 0, 0, ToBase64(result));
            }
            catch (Exception e)
            {
                callback(bid, transactionId, 1, 0, ToBase64(e.Message));
            }
        }

        /// <summary>
        /// Entry point for Desktop connector
        /// </summary>
        /// <param name="desktopId"></param>
        /// <param name="requestMessage"></param>
        /// <param name="callback"></param>
        public void Execute(Guid desktopId, RequestMessage requestMessage, Action<ResponseMessage> callback)
        {
            try
            {
                // requestMessage.data must already hold base64 of a JSON object, the same format
                // the legacy overload receives.
                string result = ExecuteEkbCommand(requestMessage.data);

                ResponseMessage response = requestMessage.CreateResponseMessage(desktopId, ResultStatus.Success, ResultType.CommandExecuted, ToBase64(result));
                callback(response);
            }
            catch (Exception e)
            {
                // Decoding, parsing, unknown-command and publish failures all land here with
                // ResultStatus.Error.
                ResponseMessage response = requestMessage.CreateResponseMessage(desktopId, ResultStatus.Error, ResultType.CommandExecuted, ToBase64(e.Message));
                callback(response);
            }
        }

        #region Command Entry

        private string ExecuteEkbCommand(string requestBase64Data)
        {
            var result = ""; // reference for return data from command.

            //get JObject from base64 json
            string decodedFromBase64Json = Encoding.UTF8.GetString(Convert.FromBase64String(requestBase64Data));
            // JObject.Parse throws when the text is not valid JSON or is not an object; the
            // Execute overload that called this method catches that exception.
            var requestCommandObject = JObject.Parse(decodedFromBase64Json);

            //Check
            if (requestCommandObject == null)
            {
                throw new Exception($"Indata in format base64/json in not correct: {requestBase64Data}");
            }

            //Get command and params
            var command = ((string)requestCommandObject["cmd"]).ToLower();
            var commandParams = requestCommandObject["params"];

            // Matching ignores case because the command was lower-cased, so "TakeCutting" selects
            // "takecutting". A missing "cmd" makes ToLower throw before this switch is reached.
            switch (command)
            {

                // Used by obtavik app desktop connecter to validate that connection with ekb is already made
                case "init":
                    // GetVersion builds the version string from the plugin's own file version
                    // info.
                    var version = GetVersion();
                    var versionMessage = new DataV1EntityCuttingResponse<string>(version);
                    result = JsonConvert.SerializeObject(versionMessage);
                    break;

                case "takecutting":
                    // The "maxWidth" value is cast to int, so a missing or non-numeric value
                    // throws and is reported as an error.
                    var isExecutedCuttingSuccessfully = CuttingTool.TakeCutting(
                            username: (string)commandParams["username"],
                            url: (string)commandParams["location"],
                            maxWidth: (int)commandParams["maxWidth"],
                            appUrl: (string)commandParams["appUrl"],
                            plpSessionId: (string)commandParams["sessionId"]);

                    // The && short-circuits, so publishing runs only after a successful cutting. A
                    // false result from TakeCutting skips publishing, throws nothing and is
                    // returned as success with an empty result.
                    if (isExecutedCuttingSuccessfully && !CuttingTool.PublishCuttings((string)commandParams["appUrl"], (string)commandParams["sessionId"]))
                    {
                        throw new Exception("Failed to publish cutting.");
                    }
                    break;

                case "takecuttingexternal":
                    // The arguments are positional, in the same order as the named arguments of
                    // TakeCutting: username, location, maxWidth, appUrl, sessionId.
                    var isExecutedExternalCuttingSuccessfully = CuttingTool.TakeOtherAppCutting(
                            (string)commandParams["username"],
                            (string)commandParams["location"],
                            (int)commandParams["maxWidth"],
                            (string)commandParams["appUrl"],
                            (string)commandParams["sessionId"]);

                    if (isExecutedExternalCuttingSuccessfully && !CuttingTool.PublishCuttings((string)commandParams["appUrl"], (string)commandParams["sessionId"]))
                    {
                        throw new Exception("Failed to publish cutting.");
                    }
                    break;

                case "takereportsectioncuttings":
                    // To able to take list of string from command parameters
                    var ekbFragmentIds = commandParams["fragmentURLs"].Values<string>().ToArray();

                    // The fragments argument comes from the "fragmentURLs" JSON array, read as
                    // strings.
                    var isExecutedReportSectionCuttingSuccessfully = CuttingTool.TakeReportSectionCuttings(
                            username: (string)commandParams["username"],
                            url: (string)commandParams["location"],
                            maxWidth: (int)commandParams["maxWidth"],
                            fragments: ekbFragmentIds,
                            appUrl: (string)commandParams["appUrl"],
                            plpSessionId: (string)commandParams["sessionId"]);

                    if (isExecutedReportSectionCuttingSuccessfully && !CuttingTool.PublishCuttings((string)commandParams["appUrl"], (string)commandParams["sessionId"]))
                    {
                        throw new Exception("Failed to publish cuttings.");
                    }
                    break;

                default:
                    // The message contains the lower-cased command, not the text the caller sent.
                    throw new Exception($"Unknown command: {command}");
            }

            // Only "init" sets the result; every other branch either throws or leaves it empty.
            return result;
        }
        #endregion

        /// <summary>
        /// Serialize string to bse64
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string ToBase64(string value)
        {
            byte[] data = Encoding.UTF8.GetBytes(value);
            // The bytes are UTF-8, so non-ASCII text in an error message survives the trip and
            // decodes back on the receiving side.
            return Convert.ToBase64String(data, 0, data.Length);
        }

        /// <summary>
        /// Get the version of the plugin assembli
        /// </summary>
        /// <returns></returns>
        private string GetVersion()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            // The version is read from the file on disk at the assembly's location, not from the
            // assembly's version attribute.
            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(assembly.Location);
            return $"{fileVersionInfo.ProductMajorPart}.{fileVersionInfo.ProductMinorPart}.{fileVersionInfo.ProductBuildPart}.0";
        }

        #region IDisposable Members

        public void Dispose()
        {

        }
        #endregion
    }
}
