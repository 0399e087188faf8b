/*
 * Reads client identifiers and tokens from a SignalR IRequest by checking the query string, then
 * the headers, then the cookies, and taking the first non-empty value it finds. The public getters
 * fix which names are tried for each value. GUID values fall back to Guid.Empty when they are
 * missing or can't be parsed.
 */
using Obtavik.DesktopConnector.WebService.Configuration;
using Microsoft.AspNet.SignalR;
using System;
using System.Linq;

namespace Obtavik.DesktopConnector.WebService.HttpExtensions
{
    public static class IRequestExtensions
    {
        public static string GetCookieValue(this IRequest request, string key)
        {
            Cookie cookie;

            // Returns null when no cookie has this key.
            return request.Cookies.TryGetValue(key, out cookie)
                ? cookie.Value
                : null;
        }

        public static string GetQueryParamValue(this IRequest request, string key)
        {
            var q = request.QueryString;
            if (q != null)
            {
                // Key matching ignores case and skips empty values, so for
                // "?BrowserId=&browserid=abc" the result is "abc".
                foreach (var pair in q)
                {
                    if (string.Equals(pair.Key, key, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(pair.Value))
                    {
                        return pair.Value;
                    }
                }
            }
            return null;
        }

        public static string GetHeaderValue(this IRequest request, string key)
        {
            var headerValues = request.Headers.GetValues(key);

            // GetValues yields null when the header is absent; otherwise the first non-empty value
            // wins.
            return headerValues is null
                ? null
                : headerValues.FirstOrDefault(x => !string.IsNullOrEmpty(x));
        }

        private static string GetRequestValue(this IRequest request, string queryParamName, string headerName, string cookieName)
        {
            // A null name skips that source and an empty value counts as missing, so a query
            // parameter beats a header, which beats a cookie.
            string value = null;
            if (queryParamName != null)
            {
                value = request.GetQueryParamValue(queryParamName);
            }
            if (string.IsNullOrEmpty(value) && headerName != null)
            {
                value = request.GetHeaderValue(headerName);
            }
            if (string.IsNullOrEmpty(value) && cookieName != null)
            {
                value = request.GetCookieValue(cookieName);
            }
            return value;
        }

        private static Guid GetGuidValue(this IRequest request, string queryParamName, string headerName, string cookieName)
        {
            var s = GetRequestValue(request, queryParamName, headerName, cookieName);
            // Guid.TryParse fails on null as well as on bad text, so both give Guid.Empty.
            return Guid.TryParse(s, out Guid id)
               ? id
               : Guid.Empty;
        }

        public static Guid GetBrowserId(this IRequest request)
        {
            return GetGuidValue(request, "browserid", "X-BrowserId", null);
        }

        public static Guid GetDesktopId(this IRequest request)
        {
            return request.GetGuidValue("desktopid", "X-DesktopId", Config.DesktopIdCookieName);
        }

        public static string GetUseragent(this IRequest request)
        {
            return GetRequestValue(request, "useragent", "User-Agent", null);
        }

        public static string GetSessionToken(this IRequest request)
        {
            // No query parameter is checked for the session token, only the header and then the
            // cookie.
            return GetRequestValue(request, null, "X-DCSession-Token", "DCSessionToken");
        }
    }
}
