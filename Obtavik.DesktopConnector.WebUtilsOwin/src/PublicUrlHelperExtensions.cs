/*
 * Builds OWIN cookie options scoped to the public application URI or the public service URI from a
 * PublicUrlHelper. The cookie then matches the address the client actually uses. Both public
 * methods resolve that URI and hand it to CreateCookieOptions, which derives the path, the Secure
 * flag, an optional Domain and an optional expiry.
 */
using System;
using Obtavik.DesktopConnector.WebUtils.Server;
using Microsoft.Owin;

namespace Obtavik.DesktopConnector.WebUtilsOwin.Server
{
    public static class PublicUrlHelperExtensions
    {
        public static CookieOptions CreatePublicApplicationCookieOptions(this PublicUrlHelper helper, TimeSpan? lifetime = null, string path = null, bool httpOnly = true, bool setDomain = false)
        {
            if (helper == null)
            {
                throw new ArgumentNullException(nameof(helper));
            }

            return CreateCookieOptions(helper.PublicApplicationUri(path), lifetime, httpOnly, setDomain);
        }

        public static CookieOptions CreatePublicServiceCookieOptions(this PublicUrlHelper helper, TimeSpan? lifetime = null, string path = null, bool httpOnly = true, bool setDomain = false)
        {
            if (helper == null)
            {
                throw new ArgumentNullException(nameof(helper));
            }

            return CreateCookieOptions(helper.PublicServiceUri(path), lifetime, httpOnly, setDomain);
        }

        private static CookieOptions CreateCookieOptions(Uri uri, TimeSpan? lifetime, bool httpOnly, bool setDomain)
        {
            var options = new CookieOptions();

            // By default no Domain is set, so the browser ties the cookie to the exact host only.
            if (setDomain)
            {
                options.Domain = uri.Host;
            }

            // Normalises the path, for example "/app/" becomes "/app", and "/" stays "/" because
            // trimming leaves an empty string.
            options.Path = "/" + uri.LocalPath.Trim().Trim('/');
            // Uri.Scheme is lowercase, so this case-sensitive comparison still matches.
            options.Secure = uri.Scheme.Equals("https");
            options.HttpOnly = httpOnly;

            // With no lifetime no Expires is set, which makes it a session cookie; otherwise the
            // expiry is counted from the current UTC time.
            if (lifetime != null)
            {
                options.Expires = DateTime.UtcNow.Add(lifetime.Value);
            }

            return options;
        }
    }
}
