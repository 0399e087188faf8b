/*
 * Turns a request payload into a command string plus either named parameters or a positional list.
 * The string overload first tries to read its input as base64 of UTF-8 JSON and falls back to the
 * raw text. It then converts the JSON into a dictionary and passes it to the dictionary overload,
 * which reads the "cmd" and "params" keys. Any failure in converting the string yields an empty
 * instance instead of an exception.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace LordaTix.Common
{
    /// <summary>
    /// Encapsulates and normalizes Command and Parameters.
    /// </summary>
    public class ActionParams
    {
        #region Constructors

        public string Command { get; private set; }
        public Dictionary<string, object> Parameters { get; private set; }
        public List<object> ParamList { get; private set; }

        /// <summary>
        /// Private so that instances come only from Parse; the empty defaults keep Parameters and
        /// ParamList non-null unless a branch below replaces them.
        /// </summary>
        private ActionParams()
        {
            this.Command = string.Empty;
            this.Parameters = new Dictionary<string, object>();
            this.ParamList = new List<object>();
        }

        public static ActionParams Parse(IDictionary<string, object> dict)
        {
            var actionParams = new ActionParams();
            object value;
            if (dict.TryGetValue("cmd", out value) && value != null)
            {
                // A "cmd" value that is not a string becomes null through the as cast, not an
                // empty string.
                actionParams.Command = value as string;
            }

            if (dict.TryGetValue("params", out value) && value != null)
            {
                // At most one of Parameters or ParamList is filled: an object under "params" is
                // copied into Parameters, an array goes to ParamList, and any other type leaves
                // both empty. JArray is tested before IEnumerable<object> because through
                // covariance it also matches that test, and its elements would then stay JTokens.
                if (value is IDictionary<string, object>)
                {
                    actionParams.Parameters = new Dictionary<string, object>((IDictionary<string, object>)value);
                }
                else if (value is JArray)
                {
                    actionParams.ParamList = ((JArray)value).ToObject<List<object>>();
                }
                else if (value is IEnumerable<object>)
                {
                    actionParams.ParamList = new List<object>((IEnumerable<object>)value);
                }
            }

            return actionParams;
        }

        public static ActionParams Parse(string input)
        {
            // First try to decode a base64 string
            var jsonString = string.Empty;
            // Convert.FromBase64String throws on text that is not base64, which sends plain JSON
            // down the fallback path.
            try
            {
                var base64EncodedBytes = Convert.FromBase64String(input);
                jsonString = Encoding.UTF8.GetString(base64EncodedBytes);
            }
            catch (Exception){ jsonString = input; } // must not be base64 encoded

            try
            {
                var dict = Obtavik.DesktopConnector.DesktopClientLib.Util.DesktopClientJsonConverter.ToDictionary<string, object>(jsonString);
                return ActionParams.Parse(dict);
            }
            catch (Exception) { }

            return new ActionParams();
        }
        #endregion
    }
}
