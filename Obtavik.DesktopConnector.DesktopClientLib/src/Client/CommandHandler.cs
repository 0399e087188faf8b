using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using Obtavik.DesktopConnector.DesktopClientLib.Browsers;
using Obtavik.DesktopConnector.DesktopClientLib.Configuration;
using Obtavik.DesktopConnector.DesktopClientLib.Models;

namespace Obtavik.DesktopConnector.DesktopClientLib.Client
{
    /// <summary>
    /// Runs the commands that reach the client as desktopconnector:// URLs (from a web page's link, through
    /// the monitor and the pipe), e.g. desktopconnector://command?action=addservice&amp;baseuri=…&amp;action=setcookie&amp;browser=…
    /// </summary>
    public static class CommandHandler
    {
        public const string COMMANDURIPREFIX = "desktopconnector://command";

        public static async Task Execute(string command)
        {
            Uri uri;
            if (string.IsNullOrWhiteSpace(command)
                || !command.StartsWith(COMMANDURIPREFIX, StringComparison.OrdinalIgnoreCase)
                || !Uri.TryCreate(command.Trim(), UriKind.Absolute, out uri))
            {
                throw new ArgumentException("The Desktop Connector does not know the command \"" + command + "\"");
            }

            var parameters = HttpUtility.ParseQueryString(uri.Query);
            var actions = parameters.GetValues("action");
            if (actions == null)
            {
                throw new ArgumentException("The command \"" + command + "\" names no action");
            }

            ServiceInfo service = null;
            foreach (var action in actions)
            {
                switch (action.ToLowerInvariant())
                {
                    case "addservice":
                        service = await AddServiceAsync(parameters["baseuri"]);
                        break;
                    case "setcookie":
                        await SetCookieAsync(service, parameters["browser"]);
                        break;
                    default:
                        throw new ArgumentException("The command \"" + command + "\" has the unknown action \"" + action + "\"");
                }
            }
        }

        /// <summary>
        /// The stored service of that base URI, connected; else the service is added and connected
        /// </summary>
        private static async Task<ServiceInfo> AddServiceAsync(string baseUrl)
        {
            Uri baseUri;
            string message;
            if (!ServiceInfo.TryCreateValidBaseUri(baseUrl, out baseUri, out message))
            {
                throw new ArgumentException("The service address \"" + baseUrl + "\" is not valid: " + message);
            }

            ServiceInfo service;
            if (Settings.ServiceStore.TryGet(baseUri, out service))
            {
                await DesktopController.Instance.ConnectToServiceAsync(service.ServiceId);
                return service;
            }
            return await DesktopController.Instance.AddService(null, baseUri, true);
        }

        /// <summary>
        /// Pairs the browser with this desktop: sets the desktop-id cookie in its cookie store where the client
        /// can, else opens the service's desktop-id cookie page in it
        /// </summary>
        private static async Task SetCookieAsync(ServiceInfo service, string browserName)
        {
            if (service == null)
            {
                throw new ArgumentException("The command names no service for the browser's cookie");
            }

            var serviceConfig = await service.GetServiceConfigAsync();
            var cookieUri = ServiceInfo.GetDesktopIdCookieUri(serviceConfig, true);
            try
            {
                OpenInBrowser(browserName, cookieUri, service.BaseUri, serviceConfig.DesktopIdCookieName, serviceConfig.DesktopIdCookieMaxAgeSeconds);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("The Desktop Connector could not connect the browser " + browserName + " to " + service.Name + ": " + ex.Message, ex);
            }
        }

        private static void OpenInBrowser(string browserName, Uri cookieUri, Uri baseUri, string cookieName, int maxAgeSeconds)
        {
            Browser browser;
            if (BrowserHandler.TryGetBrowser(browserName, out browser) && browser.Found)
            {
                if (Settings.EnableSetBrowserCookies && browser.TrySetCookie(baseUri, cookieName, Settings.DesktopId.ToString(), maxAgeSeconds))
                {
                    return;
                }
                Process.Start(browser.ExePath, cookieUri.AbsoluteUri);
            }
            else
            {
                Process.Start(cookieUri.AbsoluteUri);
            }
        }
    }
}
