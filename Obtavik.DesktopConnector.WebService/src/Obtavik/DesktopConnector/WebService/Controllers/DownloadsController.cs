using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;
using Obtavik.DesktopConnector.WebService.Filters;

namespace Obtavik.DesktopConnector.WebService.Controllers
{
    /// <summary>
    /// The desktop client's installer for a platform: the file in the service's Downloads/&lt;platform&gt; data folder
    /// </summary>
    [AuthorizationConfig(Anonymous = true)]
    public class DownloadsController : ApiController
    {
        public HttpResponseMessage Get(string platform)
        {
            var folder = Path.Combine(AppDomain.CurrentDomain.GetData("DataDirectory").ToString(), "Downloads", Path.GetFileName(platform));
            var file = Directory.Exists(folder) ? Directory.GetFiles(folder).FirstOrDefault() : null;
            if (file == null)
            {
                throw new KeyNotFoundException("No download for " + platform);
            }

            var response = new HttpResponseMessage(HttpStatusCode.OK)
            {
                Content = new StreamContent(File.OpenRead(file))
            };
            response.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            response.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment") { FileName = Path.GetFileName(file) };
            return response;
        }
    }
}
