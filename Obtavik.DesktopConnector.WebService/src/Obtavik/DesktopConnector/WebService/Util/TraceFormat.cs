/*
 * Writes trace lines tagged with a per-request id and accepts several request representations from
 * System.Web and System.Net.Http. Each TraceRequest overload resolves the id with a matching GetId
 * and passes it to GetMessageWithId, which appends it only when one is found. The id comes from an
 * X-RequestId header first, then from the multipart boundary with its dashes removed. For
 * System.Web requests, a randomNo request parameter is the last fallback.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Diagnostics;
using System.Web;
using System.Net.Http;
using System.Net.Http.Headers;

using Obtavik.DesktopConnector.WebService.Models;

namespace Obtavik.DesktopConnector.WebService.Util
{
    public class TraceFormat
    {

        /// <summary>
        /// Unlike TraceRequest, this logs the request's method, URL, content length and id instead
        /// of a message supplied by the caller.
        /// </summary>
        public static void TraceRequestProperties(string category, HttpRequest req)
        {
            string msg = "Request properties:" + CreateRequestPropertiesMessage(req);
            Trace.WriteLine(msg, category);
        }

        public static void TraceRequest(string message, string category, HttpRequest req)
        {
            var msg = GetMessageWithId(message, GetId(req));
            Trace.WriteLine(msg, category);
        }

        public static void TraceRequest(string message, string category, HttpContextBase context)
        {
            // A null context gives a null request, so GetId returns an empty id and the message is
            // traced unchanged.
            HttpRequestBase req = (context == null) ? null : context.Request;
            TraceRequest(message, category, req);
        }

        public static void TraceRequest(string message, string category, HttpRequestBase reqB)
        {
            var msg = GetMessageWithId(message, GetId(reqB));
            Trace.WriteLine(msg, category);
        }

        public static void TraceRequest(string message, string category, HttpRequestMessage reqM)
        {
            var msg = GetMessageWithId(message, GetId(reqM));
            Trace.WriteLine(msg, category);
        }

        public static void TraceRequest(string message, string category, HttpContent content)
        {
            var msg = GetMessageWithId(message, GetId(content));
            Trace.WriteLine(msg, category);
        }

        /// <summary>
        /// Example: "Upload done" with id "abc123" becomes "Upload done; X-RequestId=abc123", while
        /// a null or empty id leaves the message as it is.
        /// </summary>
        public static string GetMessageWithId(string message, string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                message += string.Format("; X-RequestId={0}", id);
            }

            return message;
        }

        private static string GetId(HttpContent content)
        {
            string id = string.Empty;
            if ((content != null) && content.IsMimeMultipartContent()) // net461
            {
                // Bare content has no X-RequestId lookup, so the id is the parsed boundary
                // parameter with its dashes stripped: "----abc123" gives "abc123".
                var boundary = content.Headers.ContentType.Parameters.FirstOrDefault(x => x.Name.Equals("boundary")).Value;
                id = boundary.Replace("-", string.Empty);
            }
            return id;
        }

        private static string GetId(HttpRequest req)
        {
            // Wraps the concrete request so it follows the same lookup rules as the
            // HttpRequestBase overload.
            return GetId(new HttpRequestWrapper(req));
        }

        private static string GetId(HttpRequestBase req)
        {
            string id = string.Empty;

            if (req != null)
            {
                NameValueCollection parms = null; 
                // Any exception from reading Params is swallowed so the id lookup goes on. In that
                // case parms stays null and the randomNo fallback is skipped.
                try
                {
                    parms = req.Params;
                }
                catch (Exception)
                { }
                if (req.Headers["X-RequestId"] != null)
                {
                    id = req.Headers["X-RequestId"];
                }
                else if (req.ContentType.ToLower().Contains("multipart"))
                {
                    var hdr = req.Headers["Content-Type"];
                    // Takes everything after the first '=' in the raw header, so
                    // "multipart/form-data; boundary=----abc123" yields "----abc123" and then
                    // "abc123". If another parameter with an '=' comes before the boundary, that
                    // parameter's value is taken instead.
                    var bnd = hdr.Substring(hdr.IndexOf('=') + 1);
                    id = bnd.Replace("-", string.Empty);
                }
                else if ((parms != null) && parms["randomNo"] != null)
                {
                    id = parms["randomNo"];
                }
            }

            return id;
        }

        private static string GetId(HttpRequestMessage reqM)
        {
            string id = string.Empty;

            if (reqM == null)
            {
                return id;
            }

            // A request message has only the header source and the multipart-boundary source, with
            // no randomNo fallback.
            if (reqM.Headers.Any(x => x.Key.Equals("X-RequestId")))
            {
                var headVals = reqM.Headers.FirstOrDefault(x => x.Key.Equals("X-RequestId"));
                // When the header is repeated, only its first value is used.
                id = headVals.Value.First();
            }
            else if ((reqM.Content != null) && reqM.Content.IsMimeMultipartContent())
            {
                var headVals = reqM.Content.Headers.FirstOrDefault(x => x.Key.Equals("Content-Type"));
                var cont = headVals.Value.First();
                var bnd = cont.Substring(cont.IndexOf('=') + 1);
                id = bnd.Replace("-", string.Empty);
            }

            return id;
        }

        private static string CreateRequestPropertiesMessage(HttpRequest req)
        {
            string method = string.Empty;
            string url = string.Empty;
            string contentLength = string.Empty;
            string reqId = string.Empty;
            if (req != null)
            {
                method = req.RequestType;
                url = req.Url.ToString();
                // A request without a Content-Length header reports 0, and a null request leaves
                // every field empty: "Method=;Url=;ContentLength=;X-RequestId=".
                contentLength = req.Headers["Content-Length"] ?? "0";
                reqId = GetId(req);
            }
            return string.Format("Method={0};Url={1};ContentLength={2};X-RequestId={3}", method, url, contentLength, reqId);
        }
    }

}
