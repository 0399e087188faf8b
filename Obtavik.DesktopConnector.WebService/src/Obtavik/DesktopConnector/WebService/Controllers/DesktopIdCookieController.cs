using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Web.Http;
using Obtavik.DesktopConnector.WebService.Configuration;
using Obtavik.DesktopConnector.WebService.Filters;
using Obtavik.DesktopConnector.WebUtils.Server;

namespace Obtavik.DesktopConnector.WebService.Controllers
{
    /// <summary>
    /// Opened by the desktop in the user's browser: sets the desktop-id cookie that pairs the browser with that desktop
    /// </summary>
    [AuthorizationConfig(Anonymous = true)]
    public class DesktopIdCookieController : ApiController
    {
        public HttpResponseMessage Get(Guid desktopid, int expires)
        {
            if (desktopid.Equals(Guid.Empty))
            {
                throw new ArgumentException("No desktop id given");
            }

            var cookie = new CookieHeaderValue(Config.DesktopIdCookieName, desktopid.ToString())
            {
                Path = Request.CreatePublicUrlHelper().PublicApplicationUri().AbsolutePath,
                MaxAge = TimeSpan.FromSeconds(expires),
                Expires = DateTimeOffset.UtcNow.AddSeconds(expires)
            };
            var response = new HttpResponseMessage(HttpStatusCode.OK)
            {
                Content = new StringContent("<html><body>This browser is now connected to your desktop.</body></html>", Encoding.UTF8, "text/html")
            };
            response.Headers.AddCookies(new[] { cookie });
            return response;
        }
    }
}
