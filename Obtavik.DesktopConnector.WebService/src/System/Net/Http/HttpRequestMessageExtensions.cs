/*
 * Extracts client identity from Web API request headers, checks it against ClientStore, and finds
 * the caller's network address. Each Validate method parses an ID header, looks the client up and
 * requires it to be trusted, throwing on the first failed check. ValidateClient chooses the
 * browser or desktop path based on which header parses. The address helpers read the ASP.NET
 * request behind the message and prefer the first X-Forwarded-For value over the connection's own
 * address.
 */
using Obtavik.DesktopConnector.WebService.Clients;
using Obtavik.DesktopConnector.WebService.Storage;
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Collections.Specialized;
using System.Collections.Generic;

namespace System.Net.Http
{
    public static class HttpRequestMessageExtensions
    {
        public static string GetHeaderValue(this HttpRequestMessage request, string key)
        {
            IEnumerable<string> keyValues = null;
            // Unlike the IRequest version, this takes the first value even if it is empty, and
            // returns null when the header is absent.
            return request.Headers.TryGetValues(key, out keyValues)
                ? keyValues.First()
                : null;
        }

        public static bool HasBrowserIdHeader(this HttpRequestMessage request, out Guid browserId)
        {
            var value = GetHeaderValue(request, "X-BrowserId");
            // Returns false and leaves browserId as Guid.Empty when the header is missing or is
            // not a GUID.
            return Guid.TryParse(value, out browserId);
        }

        public static bool HasDesktopIdHeader(this HttpRequestMessage request, out Guid desktopId)
        {
            var value = GetHeaderValue(request, "X-DesktopId");
            return Guid.TryParse(value, out desktopId);
        }

        public static void ValidateBrowser(this HttpRequestMessage request, out Client browser)
        {
            // Checks run in order and stop at the first failure. A missing or bad header, or an
            // unknown ID, gives ArgumentException. An untrusted browser gives
            // UnauthorizedAccessException, and a browser with no linked desktop gives
            // InvalidOperationException.
            Guid browserId;
            if (!request.HasBrowserIdHeader(out browserId))
            {
                throw new ArgumentException("No browser ID specified by request header");
            }

            var clientStore = ClientStore.Instance;
            if (!clientStore.TryGetClient(ClientType.Browser, browserId, out browser))
            {
                throw new ArgumentException("Invalid browser ID specified by request header");
            }

            if (!browser.Trusted)
            {
                throw new UnauthorizedAccessException("Browser not trusted");
            }

            Guid desktopId;
            // The desktop ID itself is discarded; only the existence of a link matters.
            if (!ClientHandler.TryGetDesktopIdByBrowserId(browserId, out desktopId))
            {
                throw new InvalidOperationException("No desktop found for this browser ID");
            }
        }

        public static void ValidateDesktop(this HttpRequestMessage request, out Client desktop)
        {
            // Same steps as ValidateBrowser, without the linked-client check.
            Guid desktopId;
            if (!request.HasDesktopIdHeader(out desktopId))
            {
                throw new ArgumentException("No desktop ID specified by request header");
            }

            var clientStore = ClientStore.Instance;
            if (!clientStore.TryGetClient(ClientType.Desktop, desktopId, out desktop))
            {
                throw new ArgumentException("Invalid desktop ID specified by request header");
            }

            if (!desktop.Trusted)
            {
                throw new UnauthorizedAccessException("Desktop not trusted");
            }
        }

        public static void ValidateClient(this HttpRequestMessage request, out Client client)
        {
            Guid clientId;
            // The browser header wins when both are present, and a browser header that is not a
            // GUID falls through to the desktop check. Validation then parses the header again.
            if (request.HasBrowserIdHeader(out clientId))
            {
                request.ValidateBrowser(out client);
            }
            else if (request.HasDesktopIdHeader(out clientId))
            {
                request.ValidateDesktop(out client);
            }
            else
            {
                throw new ArgumentException("No browser ID or desktop ID specified by request header");
            }
        }

        /// <summary>
        /// Gets the actual host address of the request/client - even if behind a reverse proxy
        /// </summary>
        public static string GetClientHostAddress(this HttpRequestMessage request)
        {
            object v;
            // Web API hosted on ASP.NET stores the HttpContextBase under "MS_HttpContext".
            // Otherwise the static HttpContext.Current is used, which is null outside an ASP.NET
            // request, so this line then throws.
            if (request.Properties.TryGetValue("MS_HttpContext", out v) && v is HttpContextBase)
            {
                var httpContext = (HttpContextBase)v;
                var r = httpContext.Request;
                return HttpRequestMessageExtensions.GetClientHostAddress(r.UserHostAddress, r.Headers);
            }
            else
            {
                var r = System.Web.HttpContext.Current.Request;
                return HttpRequestMessageExtensions.GetClientHostAddress(r.UserHostAddress, r.Headers);
            }
        }

        public static bool TryGetClientHostAddress(this HttpRequestMessage request, out string clientHostAddress)
        {
            // Any exception from the lookup is swallowed, and an empty address also counts as
            // failure, so callers only need the return value.
            clientHostAddress = System.String.Empty;
            try
            {
                clientHostAddress = GetClientHostAddress(request);
            }
            catch (Exception)
            {
                // no-op
            }
            return !string.IsNullOrEmpty(clientHostAddress);
        }

        private static string GetClientHostAddress(string remoteAddr, NameValueCollection headers)
        {
            try
            {
                // NameValueCollection.GetValues returns null when the header is absent, which
                // falls through to remoteAddr.
                var forwardingEntries = headers.GetValues("X-Forwarded-For");

                if (forwardingEntries != null && forwardingEntries.Length > 0 && !string.IsNullOrEmpty(forwardingEntries[0]))
                {
                    Trace.WriteLine("GetClientHostAddress: Request from \"" +
                        forwardingEntries[0] +
                        "\" forwarded by \"" +
                        remoteAddr +
                        "\"", "INFO");
                    // Only the first entry is returned, unchanged; an empty first entry or any
                    // exception here falls back to the connection address.
                    return forwardingEntries[0];
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("GetClientHostAddress exception: " + ex.ToString(), "ERROR");
                // Failed to detect IP-address. Continue as is.
            }
            return remoteAddr;
        }
    }
}
