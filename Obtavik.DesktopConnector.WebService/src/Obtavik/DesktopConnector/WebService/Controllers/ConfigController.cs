using System;
using System.Web.Http;
using Obtavik.DesktopConnector.Common.Models;
using Obtavik.DesktopConnector.WebService.Configuration;
using Obtavik.DesktopConnector.WebService.Filters;
using Obtavik.DesktopConnector.WebUtils.Server;

namespace Obtavik.DesktopConnector.WebService.Controllers
{
    /// <summary>
    /// The service configuration that desktops read first: the public URIs of every endpoint
    /// </summary>
    [AuthorizationConfig(Anonymous = true)]
    public class ConfigController : ApiController
    {
        public ServiceConfiguration Get()
        {
            var publicUrlHelper = Request.CreatePublicUrlHelper();
            return new ServiceConfiguration
            {
                SessionUri = publicUrlHelper.PublicLink(WebApiConfig.SESSIONROUTE, null),
                AbandonClientUri = publicUrlHelper.PublicLink(WebApiConfig.ABANDONCLIENTROUTE, null),
                VersionUri = publicUrlHelper.PublicLink(WebApiConfig.VERSIONROUTE, null),
                MessagesUri = new Uri(publicUrlHelper.PublicLink(WebApiConfig.MESSAGESROUTE, null).AbsoluteUri.TrimEnd('/') + "/"),
                NotificationsUri = publicUrlHelper.PublicApplicationUri(Startup.NOTIFICATIONSPATH),
                MyDesktopIdUri = publicUrlHelper.PublicLink(WebApiConfig.MYDESKTOPIDROUTE, null),
                DesktopIdCookieUri = publicUrlHelper.PublicLink(WebApiConfig.DESKTOPIDCOOKIEROUTE, null),
                DesktopIdCookieName = Config.DesktopIdCookieName,
                DesktopIdCookieMaxAgeSeconds = Config.DesktopIdCookieMaxAgeSeconds,
                BrowserConnectPageUri = publicUrlHelper.PublicLink(WebApiConfig.BROWSERCONNECTROUTE, null),
                DesktopClientWindowsDownloadUri = publicUrlHelper.PublicLink(WebApiConfig.DOWNLOADSROUTE, new { platform = "windows" }),
                DesktopClientMACDownloadUri = publicUrlHelper.PublicLink(WebApiConfig.DOWNLOADSROUTE, new { platform = "mac" })
            };
        }
    }
}
