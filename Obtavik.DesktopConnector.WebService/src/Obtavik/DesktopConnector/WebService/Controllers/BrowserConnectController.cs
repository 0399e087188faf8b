using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web;
using System.Web.Http;
using Obtavik.DesktopConnector.WebService.Filters;
using Obtavik.DesktopConnector.WebService.Util;
using Obtavik.DesktopConnector.WebUtils.Server;

namespace Obtavik.DesktopConnector.WebService.Controllers
{
    /// <summary>
    /// The page that asks the desktop client to add this service and to pair the given browser with it
    /// </summary>
    [AuthorizationConfig(Anonymous = true)]
    public class BrowserConnectController : ApiController
    {
        public HttpResponseMessage Get(string browser)
        {
            var serviceBaseUrl = Request.CreatePublicUrlHelper().PublicApplicationUrl();
            var connectUri = DCCommandHelper.CreateConnectDCUri(serviceBaseUrl, browser);
            if (connectUri == null)
            {
                throw new ArgumentException("No browser given");
            }

            var page = "<html><body><a href=\"" + HttpUtility.HtmlAttributeEncode(connectUri) + "\">Connect the Desktop Connector to this service</a></body></html>";
            return new HttpResponseMessage(HttpStatusCode.OK)
            {
                Content = new StringContent(page, Encoding.UTF8, "text/html")
            };
        }
    }
}
