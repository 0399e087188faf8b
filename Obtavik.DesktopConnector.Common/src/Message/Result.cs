/*
 * Describes the outcome of a command as a status code, a result type and content that is usually
 * Base64 text, with both enums written to JSON by name. Callers merge partial results with
 * CopyMissingValues and compare them by value with Equals and IsEmpty. GetContentString falls back
 * to the raw text when the content is not Base64, and GetContentDictionary parses that text as a
 * JSON object. GetMessageStatus maps the status code to the coarser MessageStatus.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Obtavik.DesktopConnector.Common.Message
{
    /// <summary>
    /// Content is Base64-encoded string of executed command response.
    /// </summary>
    [Serializable]
    public class Result : ICloneable
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public ResultStatus code { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public ResultType type { get; set; }
        public string content { get; set; }

        /// <summary>
        /// Returns a new instance on each read, so IsEmpty compares by value against Unknown,
        /// Unknown and null content.
        /// </summary>
        public static Result Empty { get { return new Result(); } }

        public Result()
            : this(ResultStatus.Unknown, ResultType.Unknown, null)
        {
        }

        public Result(ResultStatus code_, ResultType type_, string content_)
        {
            this.code = code_;
            this.type = type_;
            this.content = content_;
        }

        public enum ResultStatus
        {
            // general status codes
            Cancelled = -2,
            Unknown = -1,
            Success = 0,

            // error codes
            Error = 1
        }
        public enum ResultType
        {
            // general result types
            Unknown = -1,
            CommandExecuted = 0,
            ClipboardUpdated = 1,
            PingResponse = 2,
            Bytes = 3,
            Error = 4,
            String = 5
        }

        public object Clone()
        {
            return new Result(this.code, this.type, this.content);
        }

        public void CopyMissingValues(Result sourceResult)
        {
            if (sourceResult == null)
            {
                return;
            }

            if (this.code == ResultStatus.Unknown)
            {
                this.code = sourceResult.code;
            }

            // Only ResultType.Unknown is below zero, so this fills the type only while it is still
            // unknown, matching the code check above.
            if (this.type < 0)
            {
                this.type = sourceResult.type;
            }

            if (string.IsNullOrEmpty(this.content))
            {
                this.content = sourceResult.content;
            }
        }

        public bool IsEmpty()
        {
            // Calls the Equals(Result) overload, so a default-constructed result counts as empty
            // while one with empty-string content does not.
            return this.Equals(Result.Empty);
        }

        public bool Equals(Result result)
        {
            return (result != null)
                   && (this.code == result.code && this.type == result.type && this.content == result.content);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public string GetContentString()
        {
            string content;

            // try treating it as JSON - the content might not be base-64 encoded
            try
            {
                // Example: content "eyJhIjoxfQ==" decodes to {"a":1}.
                var json = Encoding.UTF8.GetString(Convert.FromBase64String(this.content));
                content = json;
            }
            catch (FormatException)
            {
                // Content that is not valid Base64, such as plain JSON text, is returned as it
                // stands.
                content = this.content;
            }
            catch (ArgumentNullException)
            {
                // Null content also falls through here, so the method returns null.
                content = this.content;
            }

            return content;
        }

        public Dictionary<string, object> GetContentDictionary()
        {
            // content string might be base64 encoded or not
            var content = this.GetContentString();

            try
            {
                // Null content throws ArgumentNullException and gives an empty dictionary; a JSON
                // literal null returns null instead.
                var dictionary = JsonConvert.DeserializeObject<Dictionary<string, object>>(content);
                return dictionary;
            }
            catch (JsonException)
            {
                return new Dictionary<string, object>();
            }
            catch (ArgumentNullException)
            {
                return new Dictionary<string, object>();
            }
        }

        public MessageStatus GetMessageStatus()
        {
            return GetMessageStatus(this.code);
        }

        public static MessageStatus GetMessageStatus(ResultStatus resultStatus)
        {
            switch (resultStatus)
            {
                // Cancelled counts as a success status, not an error.
                case ResultStatus.Cancelled:
                case ResultStatus.Success:
                    return MessageStatus.success;

                // An unknown code is reported as an error.
                case ResultStatus.Unknown:
                case ResultStatus.Error:
                    return MessageStatus.error;

                // Reached only for values outside the declared members, such as a code cast from
                // an unlisted integer.
                default:
                    return MessageStatus.none;
            }
        }
    }
}
