/*
 * Plugs session-token authentication into the OWIN pipeline, optionally limited to request paths
 * that contain a filter string. For each request the handler runs the shared Authenticate logic
 * and turns an authenticated principal into a ten-minute ticket. On a 401 response it issues a
 * DCHandshake challenge carrying a fresh nonce and expires the session cookie. After a handshake
 * that issued a new session token, it writes that token into the DCSessionToken cookie.
 */
using Obtavik.DesktopConnector.Common.Models;
using Obtavik.DesktopConnector.WebService.Clients;
using Obtavik.DesktopConnector.WebService.HttpExtensions;
using Obtavik.DesktopConnector.WebService.Storage;
using Obtavik.DesktopConnector.WebUtils.Server;
using Obtavik.DesktopConnector.WebUtilsOwin.Server;
using Microsoft.Owin;
using Microsoft.Owin.Security;
using Microsoft.Owin.Security.Infrastructure;
using Owin;
using System;
using System.Threading.Tasks;

namespace Obtavik.DesktopConnector.WebService.Security
{
    public class DCSessionAuthenticationOptions : AuthenticationOptions
    {
        /// <summary>
        /// Matched as a substring of the request path; null or empty applies the handler to every
        /// path.
        /// </summary>
        public String PathFilter { get; private set; }
        public DCSessionAuthenticationOptions(String pathFilter)
            : base("DCSessionToken")
        {
            PathFilter = pathFilter;
        }
    }

    public class DCSessionAuthenticationHandler : AuthenticationHandler<DCSessionAuthenticationOptions>
    {
        private PublicUrlHelper _publicUrlHelper;
        protected PublicUrlHelper PublicUrlHelper { get { return _publicUrlHelper ?? (_publicUrlHelper = Request.CreatePublicUrlHelper()); } }

        protected override async Task<AuthenticationTicket> AuthenticateCoreAsync()
        {
            // filter by path if necessary
            if (!String.IsNullOrEmpty(Options.PathFilter))
            {
                if (!Request.Path.Value.Contains(Options.PathFilter))
                {
                    return null;
                }
            }

            // Authenticate is synchronous, so it is run on the thread pool to be awaited.
            DCPrincipal principal = await Task.Run(() => Request.Authenticate());
            if (principal.Identity.IsAuthenticated)
            {
                AuthenticationProperties properties = new AuthenticationProperties();
                properties.IssuedUtc = DateTime.UtcNow;
                // 600 seconds makes the ticket valid for ten minutes from issue.
                properties.ExpiresUtc = DateTime.UtcNow.AddSeconds(600);
                properties.IsPersistent = true;

                DCIdentity identity = principal.DCIdentity;
                AuthenticationTicket ticket = new AuthenticationTicket(identity, properties);
                return ticket;
            }
            // Returning null leaves the request unauthenticated rather than failing it.
            return null;
        }

        protected override Task ApplyResponseChallengeAsync()
        {
            // filter by path if necessary
            if (!String.IsNullOrEmpty(Options.PathFilter))
            {
                if (!Request.Path.Value.Contains(Options.PathFilter))
                {
                    return Task.FromResult<Object>(null);
                }
            }

            // Only 401 responses get a challenge. The nonce is kept by NonceCache, so a later
            // handshake answering it passes the nonce check, and only once.
            if (Response.StatusCode == 401)
            {
                String nOnce = NonceCache.CreateNewValue();
                String rawValue = String.Format("{0} nonce=\"{1}\"", DCAuthenticationSchemes.DCHandshake, nOnce);
                Response.Headers.Append("WWW-Authenticate", rawValue);

                RemoveOldCookies();
            }
            return Task.FromResult<Object>(null);
        }

        protected override Task ApplyResponseGrantAsync()
        {
            DCPrincipal principal;
            // Request.User may hold a plain ClaimsPrincipal, so TryConvert rebuilds the DC view
            // from its claims. The cookie is written only when validation issued a new token.
            if (DCPrincipal.TryConvert(Request.User, out principal) && !String.IsNullOrEmpty(principal.NewSessionToken))
            {
                CookieOptions cookieOptions = PublicUrlHelper.CreatePublicApplicationCookieOptions();
                Response.Cookies.Append("DCSessionToken", principal.NewSessionToken, cookieOptions);
            }
            return Task.FromResult<Object>(null);
        }

        /// <summary>
        /// Expires the cookie by writing it with an expiry one day in the past, once for the
        /// application path and once with a trailing slash, since a cookie set under either path
        /// needs its own expiry.
        /// </summary>
        private void RemoveOldCookies()
        {
            CookieOptions cookieOptions = PublicUrlHelper.CreatePublicApplicationCookieOptions(TimeSpan.FromDays(-1));
            Response.Cookies.Append("DCSessionToken", null, cookieOptions);
            cookieOptions.Path += "/";
            Response.Cookies.Append("DCSessionToken", null, cookieOptions);
        }
    }

    public class DCSessionAuthenticationMiddleware : AuthenticationMiddleware<DCSessionAuthenticationOptions>
    {
        public DCSessionAuthenticationMiddleware(OwinMiddleware nextMiddleware, DCSessionAuthenticationOptions authOptions)
            : base(nextMiddleware, authOptions)
        {
        }

        /// <summary>
        /// A new handler is created for each request, so the cached PublicUrlHelper belongs to a
        /// single request.
        /// </summary>
        protected override AuthenticationHandler<DCSessionAuthenticationOptions> CreateHandler()
        {
            return new DCSessionAuthenticationHandler();
        }
    }

    // Extension method used to plug the session authentication middleware into the HTTP pipeline.
    public static class DCSessionAuthenticationExtension
    {
        /// <summary>
        /// With the default null filter the handler covers all paths.
        /// </summary>
        public static void UseDCSessionAuthentication(this Owin.IAppBuilder appBuilder, String pathFilter = null)
        {
            appBuilder.Use<DCSessionAuthenticationMiddleware>(new DCSessionAuthenticationOptions(pathFilter));
        }
    }
}
