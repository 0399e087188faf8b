using System;
using System.Web.Http;
using Obtavik.DesktopConnector.WebService.Clients;
using Obtavik.DesktopConnector.WebService.Storage;

namespace Obtavik.DesktopConnector.WebService.Controllers
{
    /// <summary>
    /// A desktop that starts anew drops the notification connection that the service still holds for it
    /// </summary>
    public class AbandonClientController : ApiController
    {
        public IHttpActionResult Post(Guid id)
        {
            Client client;
            if (ClientStore.Instance.TryGetClient(ClientType.Desktop, id, out client) && client.IsConnected)
            {
                client.ConnectionId = null;
                client.ConnectionHost = null;
                ClientStore.Instance.AddOrUpdate(client, true);
            }
            return Ok();
        }
    }
}
