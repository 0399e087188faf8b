// Stand-in for IIS, which is not here (and Debian's xsp4 does not start on Mono 6.8). It plays IIS's part
// for the web service (010) and no more: it gives the service an application domain of its own with its
// settings file (Web.config), sets the data directory and the virtual path, calls WebApiApplication's own
// Application_Start and Application_End as ASP.NET does, gives each request IIS's anonymous user, and serves the service's OWIN Startup and its
// WebApiConfig routes over HttpListener at the loopback URL of the setting "ServiceHostUrl".
using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Web;
using System.Web.Http;
using Microsoft.Owin.Hosting;
using Obtavik.DesktopConnector.WebService;
using Owin;

namespace DesktopConnectorServiceHost
{
    public class ServiceHost : MarshalByRefObject
    {
        private WebApiApplication _application;
        private IDisposable _server;

        /// <summary>
        /// Creates the host in a new application domain whose settings file is the service's Web.config
        /// </summary>
        public static ServiceHost Create(string applicationDirectory)
        {
            var setup = new AppDomainSetup
            {
                ApplicationBase = applicationDirectory,
                ConfigurationFile = Path.Combine(applicationDirectory, "Web.config")
            };
            var domain = AppDomain.CreateDomain("DesktopConnectorService", null, setup);
            return (ServiceHost)domain.CreateInstanceAndUnwrap(typeof(ServiceHost).Assembly.FullName, typeof(ServiceHost).FullName);
        }

        /// <summary>
        /// Starts the service; a URL or data directory that is given wins over the settings
        /// </summary>
        /// <returns>the URL the service listens at</returns>
        public string Start(string url = null, string dataDirectory = null)
        {
            url = url ?? ConfigurationManager.AppSettings["ServiceHostUrl"];
            var applicationDirectory = AppDomain.CurrentDomain.BaseDirectory;
            var virtualPath = new Uri(url).AbsolutePath.TrimEnd('/');
            AppDomain.CurrentDomain.SetData(".appPath", applicationDirectory);
            AppDomain.CurrentDomain.SetData(".appVPath", virtualPath.Length == 0 ? "/" : virtualPath);
            AppDomain.CurrentDomain.SetData("DataDirectory", dataDirectory ?? Path.Combine(applicationDirectory, "App_Data"));

            KeepApplicationConfiguration();
            _application = new WebApiApplication();
            CallApplicationEvent("Application_Start");

            var configuration = new HttpConfiguration(new HttpRouteCollection(virtualPath.Length == 0 ? "/" : virtualPath));
            WebApiConfig.Register(configuration);
            _server = WebApp.Start(url, app =>
            {
                // IIS's anonymous authentication: every request starts with an unauthenticated user
                app.Use((context, next) =>
                {
                    context.Request.User = new GenericPrincipal(new GenericIdentity(string.Empty), new string[0]);
                    return next();
                });
                new Startup().Configuration(app);
                app.UseWebApi(configuration);
            });
            return url;
        }

        public void Stop()
        {
            _server.Dispose();
            CallApplicationEvent("Application_End");
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Mono's System.Web, once HttpRuntime starts, reads the settings from the web.config files that only a
        /// real ASP.NET host maps, and outside one it finds none of the application's. As IIS would, keep the
        /// application's Web.config (this domain's configuration file) in force.
        /// </summary>
        private static void KeepApplicationConfiguration()
        {
            var configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
            var applicationConfiguration = configSystem == null ? null : configSystem.GetValue(null);
            RuntimeHelpers.RunClassConstructor(typeof(HttpRuntime).TypeHandle);
            if (applicationConfiguration != null)
            {
                configSystem.SetValue(null, applicationConfiguration);
            }
        }

        private void CallApplicationEvent(string name)
        {
            typeof(WebApiApplication).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(_application, null);
        }
    }
}
