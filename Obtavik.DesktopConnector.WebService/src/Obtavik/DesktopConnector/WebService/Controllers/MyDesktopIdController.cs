using System;
using System.Collections.Generic;
using System.Web.Http;
using Obtavik.DesktopConnector.WebService.Clients;
using Obtavik.DesktopConnector.WebService.Security;

namespace Obtavik.DesktopConnector.WebService.Controllers
{
    /// <summary>
    /// The desktop that the calling browser is paired with
    /// </summary>
    public class MyDesktopIdController : ApiController
    {
        public object Get()
        {
            DCIdentity identity;
            Guid desktopId;
            if (!DCIdentity.TryConvert(User.Identity, out identity) || !ClientHandler.TryGetDesktopIdByBrowserId(identity.BrowserId, out desktopId))
            {
                throw new KeyNotFoundException("No desktop paired with this browser");
            }
            return new { DesktopId = desktopId };
        }
    }
}
