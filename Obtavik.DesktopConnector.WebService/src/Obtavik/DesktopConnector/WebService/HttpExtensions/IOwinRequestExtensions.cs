/*
 * OWIN-level counterparts of the Web API request helpers. They read the same identifiers under the
 * same query-string, header and cookie names and in the same order, so code holding an
 * IOwinRequest resolves the same values.
 */
using System;
using Microsoft.Owin;
using Obtavik.DesktopConnector.WebService.Configuration;

namespace Obtavik.DesktopConnector.WebService.HttpExtensions
{
    public static class IOwinRequestExtensions
    {
        public static string GetCookieValue(this IOwinRequest request, string key)
        {
            return request.Cookies[key];
        }


        public static string GetQueryParamValue(this IOwinRequest request, string key)
        {
            return request.Query[key];
        }

        public static string GetHeaderValue(this IOwinRequest request, string key)
        {
            return request.Headers[key];
        }

        /// <summary>
        /// Same precedence as the Web API version: a null name skips a source, and the next source
        /// is consulted only while the value is null or empty.
        /// </summary>
        private static string GetRequestValue(this IOwinRequest request, string queryParamName, string headerName, string cookieName)
        {
            string value = null;

            if (queryParamName != null)
            {
                value = request.GetQueryParamValue(queryParamName);
            }

            if (String.IsNullOrEmpty(value) && headerName != null)
            {
                value = request.GetHeaderValue(headerName);
            }

            if (String.IsNullOrEmpty(value) && cookieName != null)
            {
                value = request.GetCookieValue(cookieName);
            }

            return value;
        }

        private static Guid GetGuidValue(this IOwinRequest request, string queryParamName, string headerName, string cookieName)
        {
            string value = GetRequestValue(request, queryParamName, headerName, cookieName);
            // Missing and malformed values both come back as Guid.Empty, so Guid.Empty cannot tell
            // an absent id from a malformed one.
            if (!Guid.TryParse(value, out Guid result))
            {
                return Guid.Empty;
            }

            return result;
        }

        public static Guid GetBrowserId(this IOwinRequest request)
        {
            return GetGuidValue(request, "browserid", "X-BrowserId", null);
        }

        public static Guid GetDesktopId(this IOwinRequest request)
        {
            // The desktop id is the only id that also falls back to the configured cookie.
            return GetGuidValue(request, "desktopid", "X-DesktopId", Config.DesktopIdCookieName);
        }

        public static Guid GetSessionId(this IOwinRequest request)
        {
            return GetGuidValue(request, "sessionid", "X-SessionId", null);
        }

        public static string GetUseragent(this IOwinRequest request)
        {
            return GetRequestValue(request, "useragent", "User-Agent", null);
        }

        public static string GetSessionToken(this IOwinRequest request)
        {
            // The session token has no query-string source; the header is checked before the
            // cookie.
            return GetRequestValue(request, null, "X-DCSession-Token", "DCSessionToken");
        }
    }
}
