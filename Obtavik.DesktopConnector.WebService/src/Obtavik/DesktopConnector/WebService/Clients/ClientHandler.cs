using System;
using System.Collections.Generic;
using System.Linq;
using Obtavik.DesktopConnector.WebService.Storage;

namespace Obtavik.DesktopConnector.WebService.Clients
{
    /// <summary>
    /// Queries over the client store that find the connections to notify
    /// </summary>
    public static class ClientHandler
    {
        public static bool TryGetConnectionIdByClientId(Guid clientId, out string connectionId)
        {
            var client = ClientStore.Instance.GetConnectedClient(ClientType.None, clientId, true);
            connectionId = client == null ? null : client.ConnectionId;
            return !string.IsNullOrEmpty(connectionId);
        }

        public static IList<string> GetBrowserConnectionIdsByDesktopId(Guid desktopId)
        {
            if (desktopId.Equals(Guid.Empty))
            {
                return new List<string>();
            }
            return ClientStore.Instance.GetClients(ClientType.Browser, desktopId, Guid.Empty, Guid.Empty)
                .Where(x => x.IsConnected)
                .Select(x => x.ConnectionId)
                .ToList();
        }

        /// <summary>
        /// The desktop paired with the browser, when the service knows that desktop
        /// </summary>
        public static bool TryGetDesktopIdByBrowserId(Guid browserId, out Guid desktopId)
        {
            Client browser;
            desktopId = ClientStore.Instance.TryGetClient(ClientType.Browser, browserId, out browser) ? browser.DesktopId : Guid.Empty;
            return !desktopId.Equals(Guid.Empty) && ClientStore.Instance.Exists(ClientType.Desktop, desktopId);
        }
    }
}
