/*
 * Holds a request and the helpers that read its payload and build the matching reply. The data
 * field is expected to be Base64 text whose UTF-8 bytes form a JSON object. TryGetDataDictionary
 * decodes it, TryGetDataValue and GetDataValue look up one key in it, and GetCommandName reads the
 * "cmd" entry. Each lookup decodes and parses data again, so repeated calls repeat that work.
 * CreateResponseMessage copies the correlation fields onto a ResponseMessage.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Obtavik.DesktopConnector.Common.Models;
using Newtonsoft.Json;

namespace Obtavik.DesktopConnector.Common.Message
{
    /// <summary>
    /// Request Message Interface
    /// </summary>
    public class RequestMessage
    {

        #region Properties ====================================================

        public string action { get; set; }
        public int transactionid { get; set; }
        public string application { get; set; }
        public string version { get; set; }
        public string data { get; set; }
        public Guid MessageId { get; set; }
        public MessageStatus Status { get; set; }

        /// <summary>
        /// The timestamp of when the message was last updated
        /// </summary>
        public DateTime LastUpdated { get; set; }

        /// <summary>
        /// The Uri of the message
        /// </summary>
        public Uri Uri { get; set; }

        public string SourceUrl { get; set; }
        public string SourceMethod { get; set; }
        public string SourceAccessToken { get; set; }
        public string DestinationUrl { get; set; }
        public string DestinationMethod { get; set; }
        public string DestinationAccessToken { get; set; }

        #endregion

        /// <summary>
        /// The response copies transactionid, MessageId and Uri so it can be matched to this
        /// request; Status comes from Result.GetMessageStatus, so Cancelled maps to success and
        /// Unknown to error.
        /// </summary>
        public ResponseMessage CreateResponseMessage(Guid desktopId, Result.ResultStatus resultStatus, Result.ResultType resultType, string resultBase64)
        {
            return new ResponseMessage
            {
                DesktopId = desktopId,
                transactionid = this.transactionid,
                MessageId = this.MessageId,
                Uri = this.Uri,
                Status = Result.GetMessageStatus(resultStatus),
                result = new Result(resultStatus, resultType, resultBase64)
            };
        }

        public bool TryGetDataDictionary(out IDictionary<string, object> dictionary)
        {
            dictionary = null;

            // get the serialized dictionary from the base64 data
            var jsonDictionary = string.Empty;
            try
            {
                // A null data or text that is not valid Base64 throws here and yields false.
                jsonDictionary = Encoding.UTF8.GetString(Convert.FromBase64String(data));
            }
            catch (Exception)
            {
                return false;
            }

            // deserialize the dictionary
            try
            {
                // Malformed JSON, or JSON that is not an object, throws and yields false; a
                // literal null parses to null and fails the check below.
                dictionary = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonDictionary);
            }
            catch (Exception)
            {
                return false;
            }

            return dictionary != null;
        }

        public bool TryGetDataValue(string key, out object value)
        {
            value = null;

            // get the data dictionary
            if (!TryGetDataDictionary(out IDictionary<string, object> dictionary))
            {
                return false;
            }

            // get the value from the key
            return dictionary.TryGetValue(key, out value);
        }

        public object GetDataValue(string key, object defaultValue = null)
        {
            object value;
            if (!TryGetDataValue(key, out value))
            {
                // Undecodable data and a missing key both return defaultValue, but a key that is
                // present with a null value returns null.
                return defaultValue;
            }
            return value;
        }

        public string GetCommandName()
        {
            var cmdValue = GetDataValue("cmd");
            // A missing key, unreadable data or a non-string value all give null here.
            return cmdValue as string;
        }
    }
}
