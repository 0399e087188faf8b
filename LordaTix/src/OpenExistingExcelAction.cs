/*
 * Opens an existing Excel workbook named in the request through ExcelHelper, honouring the
 * read-only flag given at construction and taking the helper's result map as ContentMap.
 */
using Obtavik.DesktopConnector.Common.Message;
using System;
using System.Collections.Generic;
using Pelrizo.OfficeIntegration;
using Newtonsoft.Json.Linq;

namespace LordaTix
{
    public class OpenExistingExcelAction : ActionBase
    {
        public OpenExistingExcelAction(Guid bid, int transactionId, Action<Guid, int, int, int, string> callback, string cmd, IDictionary<string, object> parameters, bool isReadOnly) : base(bid, transactionId, callback, cmd, parameters)
        {
            ReadOnly = isReadOnly;
        }

        public OpenExistingExcelAction(Guid desktopId, RequestMessage requestMessage, 
            Action<ResponseMessage> callback, IDictionary<string, object> parameters, bool isReadOnly) : base(desktopId, requestMessage, callback, parameters)
        {
            ReadOnly = isReadOnly;
        }

        public OpenExistingExcelAction(Action<ActionBase> callback, IDictionary<string, object> parameters, bool isReadOnly)
            : base(callback, parameters)
        {
            ReadOnly = isReadOnly;
        }

        public override bool IsSta()
        {
            return true;
        }

        public override void Run()
        {
            var @params = (JArray) Parameters[MSG_KEY_PARAMETERS];
            var fileName = (string) @params[0];
            // The optional second parameter counts as true only when its text, lowercased, equals
            // 'true', so both a JSON boolean true and the string 'True' qualify; any other value,
            // or no second parameter, gives false.
            var isActivateOnExistingInstance = @params.Count > 1 && @params[1].ToString().ToLower().Equals("true");

            var activateContentMap = ExcelHelper.OpenExistingExcelFile(fileName, true, ReadOnly, isActivateOnExistingInstance);
            // ContentMap is replaced only when the helper returned entries; an empty map leaves
            // the existing ContentMap untouched.
            if (activateContentMap.Count > 0)
            {
                ContentMap = activateContentMap;
            }
        }
    }
}
