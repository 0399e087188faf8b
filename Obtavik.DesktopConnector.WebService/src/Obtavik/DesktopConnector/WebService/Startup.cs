using Microsoft.Owin;
using Obtavik.DesktopConnector.WebService.Notifications;
using Obtavik.DesktopConnector.WebService.Security;
using Owin;

[assembly: OwinStartup(typeof(Obtavik.DesktopConnector.WebService.Startup))]

namespace Obtavik.DesktopConnector.WebService
{
    /// <summary>
    /// OWIN start of the service: the session authentication of every request, and the notifications endpoint
    /// </summary>
    public class Startup
    {
        public const string NOTIFICATIONSPATH = "notifications";

        public void Configuration(IAppBuilder app)
        {
            app.UseDCSessionAuthentication();
            app.MapSignalR<Notifier>("/" + NOTIFICATIONSPATH);
        }
    }
}
