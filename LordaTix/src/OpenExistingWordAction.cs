/*
 * Opens an existing Word document named in the request through WordHelper, following the same
 * steps as the Excel open action but with an extra flag for generating images and ASCII content.
 */
using System;
using System.Collections.Generic;
using Pelrizo.OfficeIntegration;
using Obtavik.DesktopConnector.Common.Message;
using Newtonsoft.Json.Linq;

namespace LordaTix
{
    public class OpenExistingWordAction : ActionBase
    {
        /// <summary>
        /// Set only by the constructor that takes a callback alone; the other two constructors
        /// leave it false.
        /// </summary>
        public bool GenerateImagesAndAsciiContent { get; private set; }

        public OpenExistingWordAction(Guid bid, int transactionId, Action<Guid, int, int, int, string> callback, string cmd, IDictionary<string, object> parameters, bool isReadOnly) : base(bid, transactionId, callback, cmd, parameters)
        {
            ReadOnly = isReadOnly;
        }

        public OpenExistingWordAction(Guid desktopId, RequestMessage requestMessage,
            Action<ResponseMessage> callback, IDictionary<string, object> parameters, bool isReadOnly) : base(desktopId, requestMessage, callback, parameters)
        {
            ReadOnly = isReadOnly;
        }

        public OpenExistingWordAction(Action<ActionBase> callback, IDictionary<string, object> parameters, bool isReadOnly, bool generateImagesAndAsciiContent)
            : base(callback, parameters)
        {
            ReadOnly = isReadOnly;
            // Forced to false for read-only opens, e.g. isReadOnly true with generate true gives
            // false.
            GenerateImagesAndAsciiContent = generateImagesAndAsciiContent && !isReadOnly;
        }

        public override bool IsSta()
        {
            return true;
        }

        public override void Run()
        {
            var @params = (JArray)Parameters[MSG_KEY_PARAMETERS];
            var fileName = (string)@params[0];
            // Same case-insensitive check as the Excel action: the second parameter must read
            // 'true' after lowercasing.
            var isActivateOnExistingInstance = @params.Count > 1 && @params[1].ToString().ToLower().Equals("true");

            var activateContentMap = WordHelper.OpenExistingWordFile(fileName, GenerateImagesAndAsciiContent, ReadOnly, isActivateOnExistingInstance);
            // An empty result map keeps the current ContentMap instead of replacing it.
            if (activateContentMap.Count > 0)
            {
                ContentMap = activateContentMap;
            }

        }
    }
}
