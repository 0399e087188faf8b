using System;
using Obtavik.DesktopConnector.DesktopClientLib.CookieUtil.BrowserImpl;

namespace Obtavik.DesktopConnector.DesktopClientLib.CookieUtil
{
    /// <summary>
    /// Reads and writes cookies in a browser's own cookie store, through the IBrowserImpl of its type
    /// </summary>
    public static class CookieHandler
    {
        /// <summary>
        /// The cookie store of the browser type, or null when the client has none for it
        /// </summary>
        public static IBrowserImpl GetBrowserImpl(BrowserType browserType)
        {
            switch (browserType)
            {
                case BrowserType.Edge:
                    return new Edge();
                default:
                    return null;
            }
        }

        public static bool TrySetCookie(BrowserType browserType, Uri targetUri, string name, string value, bool httpOnly, DateTime expiresUtc)
        {
            var browserImpl = GetBrowserImpl(browserType);
            if (browserImpl == null || !browserImpl.CanSet || targetUri == null)
            {
                return false;
            }
            var cookie = browserImpl.SetCookie(targetUri.Host, targetUri.AbsolutePath, name, value, targetUri.Scheme == Uri.UriSchemeHttps, httpOnly, expiresUtc);
            return cookie != null;
        }
    }
}
