/*
 * Declares the contract for a store of clients, plus the action kinds and the handler type for its
 * change event. Clients are looked up either by client type and Guid or by client type and
 * connection id. The Try variants report a missing client through their bool result instead of
 * returning a Client. The event lets subscribers react to add, update, remove and touch changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

using Obtavik.DesktopConnector.WebService.Clients;
using Obtavik.DesktopConnector.WebService.Models;
using Obtavik.DesktopConnector.WebService.Controllers;

namespace Obtavik.DesktopConnector.WebService.Models
{
    public enum ClientStoreAction
    {
        Add,
        Update,
        Remove,
        Touch
    }

    public delegate void ClientStoreChangedEventHandler(object source, ClientStoreChangedEventArgs e);
}

namespace Obtavik.DesktopConnector.WebService.Storage
{
    public interface IClientStore
    {
        string DumpContents();

        event ClientStoreChangedEventHandler ClientStoreChanged;

        /// <summary>
        /// Returns a Client; setConnection is false when the caller omits it.
        /// </summary>
        Client AddOrUpdate(Client client, bool setConnection = false);
        void Touch(Client client);

        Client GetClient(ClientType clientType, Guid clientId);
        Client GetClient(ClientType clientType, Guid clientId, bool searchAllNodes, bool forceReadSharedStorage);
        Client GetConnectedClient(ClientType clientType, Guid clientId);

        Client GetClient(ClientType clientType, string connectionId);

        Client GetConnectedClient(ClientType clientType, Guid clientId, bool searchAllNodes);

        bool TryGetClient(ClientType clientType, Guid clientId, out Client client);
        bool TryGetClient(ClientType clientType, string connectionId, out Client client);

        /// <summary>
        /// Selects a list of clients by type together with desktop, browser and session ids.
        /// </summary>
        IList<Client> GetClients(ClientType clientType, Guid desktopId, Guid browserId, Guid sessionId);

        IList<Client> GetConnectedClients();

        bool Delete(Guid clientId);
        bool Delete(string connectionId);
        int Count(ClientType clientType);
        bool Exists(ClientType clientType, Guid clientId);

        void Cleanup();
    }
}
