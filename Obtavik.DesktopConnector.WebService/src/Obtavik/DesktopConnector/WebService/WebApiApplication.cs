/*
 * ASP.NET application lifecycle hooks for the service. Start-up sets up logging, registers the Web
 * API configuration, and chooses the message, client and session store types from configuration.
 * With a database, a notification listener is optional; in memory, messages are reloaded from
 * disk. Shutdown stops notification and, in the in-memory case, cleans up and saves messages to
 * disk. Each request is traced at its start and end.
 */
using System;
using System.Web;
using System.Web.Http;
using System.Diagnostics;
using Obtavik.DesktopConnector.Common.Util;
using Obtavik.DesktopConnector.WebService.Configuration;
using Obtavik.DesktopConnector.WebService.Notifications;
using Obtavik.DesktopConnector.WebService.Storage;
using Obtavik.DesktopConnector.WebService.Util;
using Obtavik.DesktopConnector.WebUtils.Server;

namespace Obtavik.DesktopConnector.WebService
{
    public class WebApiApplication : HttpApplication
    {
        protected void Application_Start()
        {
            LogWriter.Setup(true, "DesktopConnectorService");

            GlobalConfiguration.Configure(WebApiConfig.Register);

            // Each store's Type is assigned before its Instance is first used below. The client
            // store is database-backed only when database notification is also enabled, and
            // sessions use a SessionDictionary in both modes.
            if (Config.UseDatabase)
            {
                Trace.WriteLine("Obtavik.DesktopConnector.WebService using message database storage");
                MessageStore.Type = typeof (MessageDatabaseDictionary);
                ClientStore.Type = Config.UseDatabaseNotification ? typeof (ClientDatabaseDictionary) : typeof (ClientDictionary);
                SessionStore.Type = typeof (SessionDictionary);
                MessageStore.Instance.Cleanup();

                if (Config.UseDatabaseNotification)
                {
                    Trace.WriteLine("Obtavik.DesktopConnector.WebService using database notification");
                    MessageNotifier.StartListener();
                    MessageDatabaseListener.CheckStatus();
                }
            }
            else
            {
                Trace.WriteLine("Obtavik.DesktopConnector.WebService using message memory storage");
                // The in-memory message store is loaded from disk here, which pairs with the
                // StoreToDisk call in Application_End.
                MessageStore.Type = typeof (MessageDictionary);
                ClientStore.Type = typeof (ClientDictionary);
                SessionStore.Type = typeof (SessionDictionary);
                ((MessageDictionary) MessageStore.Instance).LoadFromDisk();
            }
 
            Trace.WriteLine("Obtavik.DesktopConnector.WebService has started");
            Trace.WriteLine("webServiceName=" + AppDomain.CurrentDomain.FriendlyName);

            PublicUrlHelper.Configure(
                GlobalConfiguration.Configuration.VirtualPathRoot,
                "..", // prefix used by external applications to call a service
                WebApiConfig.Register);

        }

        protected void Application_End()
        {
            Trace.WriteLine("Application_End");
            MessageDatabaseListener.StopNotification();
            Notifier.Shutdown();
            // Saving to disk depends on the in-memory store type chosen at start-up, and the cast
            // below relies on this check.
            if (MessageStore.Type == typeof(MessageDictionary))
            {
                MessageStore.Instance.Cleanup();
                ((MessageDictionary) MessageStore.Instance).StoreToDisk();
            }
        }

        protected void Application_BeginRequest(object sender, EventArgs e)
        {
            TraceFormat.TraceRequestProperties("INFO", Request);
            TraceFormat.TraceRequest("Application_BeginRequest start", "VERBOSE", Request);
            // Runs on every request, in both storage modes.
            MessageDatabaseListener.CheckStatus();
        }

        protected void Application_EndRequest(object sender, EventArgs e)
        {
            TraceFormat.TraceRequest("Application_EndRequest", "VERBOSE", Request);
        }
    }
}
