/*
 * Holds OWIN environment dictionary keys as string constants, so code that reads or rewrites the
 * request base path can share one spelling of each key.
 */
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Web;
using System.Web.Http;
using System.Web.Http.Controllers;
using Obtavik.DesktopConnector.WebService.Clients;
using Obtavik.DesktopConnector.WebService.Configuration;
using Obtavik.DesktopConnector.WebService.Models;
using Obtavik.DesktopConnector.WebService.Storage;
using Microsoft.AspNet.SignalR;
using Obtavik.DesktopConnector.Common.Models;

namespace Microsoft.AspNet.SignalR.Hosting
{
    public static class OwinConstants
    {
        public const string RequestPathBaseOrig = "owinext.RequestPathBaseOrig";
        /// <summary>
        /// Standard OWIN environment key for the request's base path.
        /// </summary>
        public const string RequestPathBase = "owin.RequestPathBase";
    }
}
