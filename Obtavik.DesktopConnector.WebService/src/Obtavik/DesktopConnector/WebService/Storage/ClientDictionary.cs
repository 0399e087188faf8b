namespace Obtavik.DesktopConnector.WebService.Storage
{
    using Obtavik.DesktopConnector.WebService.Clients;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Client dictionary that is used to maintain persistence of client connection data between SignalR requests
    /// </summary>
    public class ClientDictionary : BaseClientStore, IClientStore
    {
        /// <summary>
        /// The dictionary holding the stored clients
        /// </summary>
        private ConcurrentDictionary<Guid, Client> _clients = new ConcurrentDictionary<Guid, Client>();

        /// <summary>
        /// Add new or update existing Client by client sessionId
        /// </summary>
        /// <param name="client">client object</param>
        /// <returns>updated Client object</returns>
        public override Client AddOrUpdate(Client client, bool setConnection = false)
        {
            if (client == null)
            {
                throw new ArgumentNullException(nameof(client));
            }
            if (client.ClientId.Equals(Guid.Empty)) { throw new ArgumentException("Client Id not defined, cannot store client"); }

            Client client2Store = client.Clone();
            client2Store.LastAccessed = DateTime.Now;
            if (setConnection)
            {
                client2Store.ConnectionHost = string.IsNullOrEmpty(client2Store.ConnectionId) ? null : System.Environment.MachineName;
            }
            try
            {
                Client existing;
                while (true)
                {
                    if (_clients.TryGetValue(client2Store.ClientId, out existing))
                    {
                        if (!setConnection)
                        {
                            client2Store.ConnectionId = existing.ConnectionId;
                            client2Store.ConnectionHost = existing.ConnectionHost;
                        }
                        if (_clients.TryUpdate(client2Store.ClientId, client2Store, existing))
                        {
                            if (client2Store.Type.Equals(ClientType.Desktop))
                                {
                                    string connectedString = client2Store.IsConnected ? "connected" : "NOT connected";
                                System.Diagnostics.Trace.WriteLine(string.Format("CELN-9274: Desktop {0} UPDATED in dictionary as {1}", client2Store.ClientId, connectedString), "DEBUG");
                            }

                            OnItemUpdated(client2Store, existing);
                            break;
                        }
                    }
                    else
                    {
                        if (!setConnection)
                        {
                            client2Store.ConnectionId = null;
                            client2Store.ConnectionHost = null;
                        }
                        if (_clients.TryAdd(client2Store.ClientId, client2Store))
                        {
                            if (client2Store.Type.Equals(ClientType.Desktop))
                            {
                                string connectedString = client2Store.IsConnected ? "connected" : "NOT connected";
                                System.Diagnostics.Trace.WriteLine(string.Format("CELN-9274: Desktop {0} ADDED to dictionary as {1}", client2Store.ClientId, connectedString), "DEBUG");
                            }
                            OnItemAdded(client2Store);
                            break;
                        }
                    }
                }

                return client2Store;
            }
            catch (OverflowException) { throw new ApplicationException("ClientDictionary is full, cannot add request client"); }
        }

        /// <summary>
        /// Reset Client LastAccessed property by client sessionId
        /// </summary>
        /// <param name="client">client object</param>
        public override void Touch(Client client)
        {
            if (client == null)
            {
                throw new ArgumentNullException(nameof(client));
            }
            if (client.ClientId.Equals(Guid.Empty)) { throw new ArgumentException("Client Id not defined, cannot touch client"); }

            Client existing = GetClientInternal(client.ClientId);

            if (existing != null)
            {
                existing.LastAccessed = DateTime.Now;
            }
        }

        /// <summary>
        /// Get list of clients using filter (Option: None - return all matches)
        /// </summary>
        /// <param name="clientType">client type (Option: None)</param>
        /// <param name="desktopId">desktop Id (Option: Guid.Empty)</param>
        /// <param name="browserId">browser Id (Option: Guid.Empty)</param>
        /// <param name="sessionId">session Id (Option: Guid.Empty)</param>
        /// <returns>List of clients</returns>
        public override IList<Client> GetClients(ClientType clientType, Guid desktopId, Guid browserId, Guid sessionId)
        {
            Func<Client, bool> matchClient = client =>
                (clientType.Equals(ClientType.None) || clientType.Equals(client.Type)) &&
                (desktopId.Equals(Guid.Empty) || desktopId.Equals(client.DesktopId)) &&
                (browserId.Equals(Guid.Empty) || browserId.Equals(client.BrowserId)) &&
                (sessionId.Equals(Guid.Empty) || sessionId.Equals(client.SessionId));
            return _clients.Values.Where(matchClient).ToList();
        }

        /// <summary>
        /// Get list of all connected clients (after applying clientStore.Cleanup())
        /// </summary>
        /// <returns>List of clients</returns>
        public override IList<Client> GetConnectedClients()
        {
            return _clients.Values.Where(x => !string.IsNullOrEmpty(x.ConnectionId)).Select(x => x.Clone()).ToList();
        }

        /// <summary>
        /// Get client by client sessionId
        /// </summary>
        /// <param name="clientId">client sessionId</param>
        /// <returns>Client object</returns>
        protected Client GetClientInternal(Guid clientId)
        {
            return GetClientInternal(ClientType.None, clientId);
        }

        /// <summary>
        /// Get client by client sessionId and client type
        /// </summary>
        /// <param name="clientType">client type</param>
        /// <param name="clientId">client sessionId</param>
        /// <returns>Client object</returns>
        protected Client GetClientInternal(ClientType clientType, Guid clientId)
        {
            Client client;

            if (_clients.TryGetValue(clientId, out client) && MatchClientType(clientType, client))
            {
                return client;
            }

            return null;
        }

        /// <summary>
        /// Get client by client sessionId and client type
        /// </summary>
        /// <param name="clientType">client colde</param>
        /// <param name="clientId">client sessionId</param>
        /// <returns>Client object</returns>
        public override Client GetClient(ClientType clientType, Guid clientId)
        {
            Client client = GetClientInternal(clientType, clientId);

            if (client != null)
            {
                Touch(client);

                return client.Clone();
            }

            return null;
        }

        /// <summary>
        /// Get existing Connected Client by client sessionId and client type
        /// </summary>
        /// <param name="clientType">client type</param>
        /// <param name="clientId">client sessionId</param>
        /// <returns>Client object</returns>
        public override Client GetConnectedClient(ClientType clientType, Guid clientId)
        {
            Client client = GetClientInternal(clientType, clientId);

            if ((client != null) && client.IsConnected)
            {
                Touch(client);

                return client.Clone();
            }

            return null;
        }

        /// <summary>
        /// Get Client by ConnectionId
        /// </summary>
        /// <param name="clientType">client type</param>
        /// <param name="connectionId">client connection Id</param>
        /// <returns>Client object</returns>
        public override Client GetClient(ClientType clientType, string connectionId)
        {
            Client client = _clients.Values.FirstOrDefault(x => x != null && string.Equals(x.ConnectionId, connectionId) && MatchClientType(clientType, x));

            if (client != null)
            {
                Touch(client);

                return client.Clone();
            }

            return null;
        }

        /// <summary>
        /// Remove Client record by client sessionId
        /// </summary>
        /// <param name="clientId">client sessionId</param>
        /// <returns>Yes/No</returns>
        public override bool Delete(Guid clientId)
        {
            Client client;

            if (_clients.TryRemove(clientId, out client))
            {
                if (client.Type.Equals(ClientType.Desktop))
                {
                    System.Diagnostics.Trace.WriteLine("CELN-9274: Desktop " + client.ClientId + " REMOVED from dictionary", "DEBUG");
                }
                OnItemRemoved(client);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Get Client Count by client type
        /// </summary>
        /// <param name="clientType">client type (Option: None)</param>
        /// <returns>number of clients</returns>
        public override int Count(ClientType clientType)
        {
            return
                _clients.Values.Count(
                    x => x != null && (clientType.Equals(ClientType.None) || x.Type.Equals(clientType)));
        }

        /// <summary>
        /// Remove stored clients with LastAccessed exceeding the CLEANUPCUTOFFDAYS
        /// </summary>
        public override void Cleanup()
        {
            DateTime cutoff = DateTime.Now.AddDays(-1 * this.CleanupCutoffDays);
            var outDatedClients = _clients.Values.Where(x => x.LastAccessed < cutoff).Select(x => x.ClientId);

            foreach (Guid clientId in outDatedClients)
            {
                Client client;

                if (_clients.TryRemove(clientId, out client))
                {
                    OnItemRemoved(client);
                }
            }
        }
    }
}
