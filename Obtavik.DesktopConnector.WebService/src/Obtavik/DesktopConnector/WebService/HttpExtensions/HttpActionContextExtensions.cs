/*
 * Extension methods that read per-request identifiers from a Web API request. Each one tries the
 * query string, then a header, then a cookie, and keeps the first non-empty value. The id getters
 * pass that text through GetGuidValue, which turns anything missing or unparsable into Guid.Empty,
 * while the user agent and session token are returned as raw strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http.Controllers;
using Obtavik.DesktopConnector.WebService.Configuration;

namespace Obtavik.DesktopConnector.WebService.HttpExtensions
{
    public static partial class HttpActionContextExtensions
    {
        /// <summary>
        /// When a header repeats, the first non-empty value is returned; null means the header is
        /// absent or every value is empty.
        /// </summary>
        public static string GetHeaderValue(this HttpActionContext actionContext, string name)
        {
            if (actionContext.Request.Headers.TryGetValues(name, out System.Collections.Generic.IEnumerable<string> values))
            {
                return values.FirstOrDefault(x => !string.IsNullOrEmpty(x));
            }

            return null;
        }

        /// <summary>
        /// Scans every Cookie header in order and returns the first cookie whose name matches
        /// exactly (case-sensitive), or null.
        /// </summary>
        public static string GetCookieValue(this HttpActionContext actionContext, string name)
        {
            IEnumerable<CookieHeaderValue> cookieheaders = actionContext.Request.Headers.GetCookies();
            foreach (CookieHeaderValue cookieheader in cookieheaders)
            {
                CookieState cookiestate = cookieheader.Cookies.FirstOrDefault(x => x.Name == name);
                string cookievalue = cookiestate?.Value;
                if (cookievalue != null)
                {
                    return cookievalue;
                }
            }

            return null;
        }

        /// <summary>
        /// A null name skips that source, and a later source is tried only while the value so far
        /// is null or empty, so the result is whatever the last consulted source gave.
        /// </summary>
        private static string GetRequestValue(this HttpActionContext actionContext, string queryParamName, string headerName, string cookieName)
        {
            string value = null;

            if (queryParamName != null)
            {
                value = actionContext.GetQueryParamValue(queryParamName);
            }

            if (String.IsNullOrEmpty(value) && headerName != null)
            {
                value = actionContext.GetHeaderValue(headerName);
            }

            if (String.IsNullOrEmpty(value) && cookieName != null)
            {
                value = actionContext.GetCookieValue(cookieName);
            }

            return value;
        }

        private static Guid GetGuidValue(this HttpActionContext actionContext, string queryParamName, string headerName, string cookieName)
        {
            string value = GetRequestValue(actionContext, queryParamName, headerName, cookieName);
            // Only the first non-empty source is parsed: with ?browserid=abc and a valid
            // X-BrowserId header, the query value wins and the result is Guid.Empty.
            if (!Guid.TryParse(value, out Guid result))
            {
                return Guid.Empty;
            }

            return result;
        }

        public static Guid GetBrowserId(this HttpActionContext actionContext)
        {
            return GetGuidValue(actionContext, "browserid", "X-BrowserId", null);
        }

        public static Guid GetDesktopId(this HttpActionContext actionContext)
        {
            // The desktop id alone also falls back to a cookie, whose name comes from
            // configuration.
            return GetGuidValue(actionContext, "desktopid", "X-DesktopId", Config.DesktopIdCookieName);
        }

        public static Guid GetSessionId(this HttpActionContext actionContext)
        {
            return GetGuidValue(actionContext, "sessionid", "X-SessionId", null);
        }

        public static string GetUseragent(this HttpActionContext actionContext)
        {
            return GetRequestValue(actionContext, "useragent", "User-Agent", null);
        }

        public static string GetSessionToken(this HttpActionContext actionContext)
        {
            return GetRequestValue(actionContext, null, "X-DCSession-Token", "DCSessionToken");
        }
    }
}
