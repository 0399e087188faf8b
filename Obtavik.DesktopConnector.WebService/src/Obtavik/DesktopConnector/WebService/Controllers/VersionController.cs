using System.Diagnostics;
using System.IO;
using System.Web.Http;
using Obtavik.DesktopConnector.Common.Models;
using Obtavik.DesktopConnector.WebService.Filters;

namespace Obtavik.DesktopConnector.WebService.Controllers
{
    /// <summary>
    /// The version of the service
    /// </summary>
    [AuthorizationConfig(Anonymous = true)]
    public class VersionController : ApiController
    {
        public FullVersionInfo Get()
        {
            var location = typeof(VersionController).Assembly.Location;
            var fileVersionInfo = FileVersionInfo.GetVersionInfo(location);
            var fileDate = File.GetLastWriteTime(location);
            return new FullVersionInfo
            {
                ProductVersion = fileVersionInfo.ProductVersion,
                FileVersion = fileVersionInfo.FileVersion,
                FileDateShort = fileDate.ToShortDateString(),
                FileDateLong = fileDate.ToLongDateString()
            };
        }
    }
}
