using System.Web.Http;
using Obtavik.DesktopConnector.WebService.Filters;

namespace Obtavik.DesktopConnector.WebService
{
    /// <summary>
    /// The Web API routes, formatter and filters of the service
    /// </summary>
    public static class WebApiConfig
    {
        public const string CONFIGROUTE = "Config";
        public const string SESSIONROUTE = "Session";
        public const string ABANDONCLIENTROUTE = "AbandonClient";
        public const string VERSIONROUTE = "Version";
        public const string MESSAGESROUTE = "Messages";
        public const string MYDESKTOPIDROUTE = "MyDesktopId";
        public const string DESKTOPIDCOOKIEROUTE = "DesktopIdCookie";
        public const string BROWSERCONNECTROUTE = "BrowserConnect";
        public const string DOWNLOADSROUTE = "Downloads";

        public static void Register(HttpConfiguration config)
        {
            config.Formatters.Remove(config.Formatters.JsonFormatter);
            config.Formatters.Insert(0, new LoggingJsonFormatter());

            config.Filters.Add(new APIAuthorizationFilterAttribute());
            config.Filters.Add(new ExceptionTranslationFilterAttribute());

            config.Routes.MapHttpRoute(CONFIGROUTE, "api/v1/config", new { controller = "Config" });
            config.Routes.MapHttpRoute(SESSIONROUTE, "api/v1/session", new { controller = "Session" });
            config.Routes.MapHttpRoute(ABANDONCLIENTROUTE, "api/v1/abandonclient", new { controller = "AbandonClient" });
            config.Routes.MapHttpRoute(VERSIONROUTE, "api/v1/version", new { controller = "Version" });
            config.Routes.MapHttpRoute(MESSAGESROUTE, "api/v1/messages/{id}", new { controller = "Message", id = RouteParameter.Optional });
            config.Routes.MapHttpRoute(MYDESKTOPIDROUTE, "api/v1/mydesktopid", new { controller = "MyDesktopId" });
            config.Routes.MapHttpRoute(DESKTOPIDCOOKIEROUTE, "api/v1/desktopidcookie", new { controller = "DesktopIdCookie" });
            config.Routes.MapHttpRoute(BROWSERCONNECTROUTE, "api/v1/browserconnect", new { controller = "BrowserConnect" });
            config.Routes.MapHttpRoute(DOWNLOADSROUTE, "api/v1/downloads/{platform}", new { controller = "Downloads" });
        }
    }
}
