namespace Obtavik.DesktopConnector.WebService.Storage
{
    using Obtavik.DesktopConnector.WebService.Clients;
    using Obtavik.DesktopConnector.WebService.Models;
    using System;
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// Client dictionary that is used to maintain persistence of client connection data between SignalR requests
    /// </summary>
    public abstract class BaseClientStore : IClientStore
    {
        // The default number of days from today until a client is considered out of date and may be cleaned up
        public static int DEFAULTCLEANUPCUTOFFDAYS = 7;

        // Nullable backing store for CleanupCutoffDays.
        private int? _cleanupCutoffDays = null;

        /// <summary>
        /// The number of days from today until a client is considered out of date and cleaned up
        /// </summary>
        public int CleanupCutoffDays 
        {
            get
            {
                return _cleanupCutoffDays ?? DEFAULTCLEANUPCUTOFFDAYS;
            }
            set
            {
                _cleanupCutoffDays = value;
            }
        }

        // ClientStoreChanged convenience event
        private ClientStoreChangedEventHandler clientStoreChanged;
        public event ClientStoreChangedEventHandler ClientStoreChanged
        {
            add
            {
                ClientStoreChangedEventHandler initialHandler = this.clientStoreChanged;
                ClientStoreChangedEventHandler comparandHandler;
                do
                {
                    comparandHandler = initialHandler;
                    ClientStoreChangedEventHandler newHandler = (ClientStoreChangedEventHandler)Delegate.Combine(comparandHandler, value);
                    initialHandler = System.Threading.Interlocked.CompareExchange(ref this.clientStoreChanged, newHandler, comparandHandler);
                }
                while (initialHandler != comparandHandler);
            }
            remove
            {
                ClientStoreChangedEventHandler initialHandler = this.clientStoreChanged;
                ClientStoreChangedEventHandler comparandHandler;
                do
                {
                    comparandHandler = initialHandler;
                    ClientStoreChangedEventHandler newHandler = (ClientStoreChangedEventHandler)Delegate.Remove(comparandHandler, value);
                    initialHandler = System.Threading.Interlocked.CompareExchange(ref this.clientStoreChanged, newHandler, comparandHandler);
                }
                while (initialHandler != comparandHandler);
            }
        }

        /// <summary>
        /// Get client by client Id and client type
        /// </summary>
        /// <param name="clientType">client colde</param>
        /// <param name="clientId">client sessionId</param>
        /// <returns>Client object</returns>
        public abstract Client GetClient(ClientType clientType, Guid clientId);

        /// <summary>
        /// Get client by clientId, client type and search across all nodes if not found on the current one.
        /// </summary>
        /// <param name="clientType">The client type.</param>
        /// <param name="clientId">The client identifier.</param>
        /// <param name="searchAllNodes">if set to <c>true</c> [search all nodes].</param>
        /// <param name="forceReadSharedStorage">Always read from the  Shared Storage, ignoring
        /// a disabled flag for shared storage.  Used where there is a need to check on whether
        /// the client is truly not connected.</param>
        /// <returns></returns>
        public virtual Client GetClient(ClientType clientType, Guid clientId, bool searchAllNodes, bool forceReadSharedStorage) { return this.GetClient(clientType, clientId); }

        /// <summary>
        /// Get Client by ConnectionId
        /// </summary>
        /// <param name="clientType">client type</param>
        /// <param name="connectionId">client connection Id</param>
        /// <returns>Client object</returns>
        public abstract Client GetClient(ClientType clientType, string connectionId);

        /// <summary>
        /// Get existing Connected Client by client sessionId and client type
        /// </summary>
        /// <param name="clientType">client type</param>
        /// <param name="clientId">client sessionId</param>
        /// <returns>Client object</returns>
        public abstract Client GetConnectedClient(ClientType clientType, Guid clientId);

        /// <summary>
        /// Get existing Connected Client by client sessionId, client type and search all nodes if not found on the current one
        /// </summary>
        /// <param name="clientType">client type</param>
        /// <param name="clientId">client Id</param>
        /// <param name="searchAllNodes">client sessionId</param>
        /// <returns>Client object</returns>
        public virtual Client GetConnectedClient(ClientType clientType, Guid clientId, bool searchAllNodes) { return this.GetConnectedClient(clientType, clientId); }

        /// <summary>
        /// Get non-null Client by client sessionId, client type
        /// </summary>
        /// <param name="clientType">client type</param>
        /// <param name="clientId">client sessionId</param>
        /// <param name="client">client object</param>
        /// <returns>True if non-null client found.</returns>
        public virtual bool TryGetClient(ClientType clientType, Guid clientId, out Client client)
        {
            client = GetClient(clientType, clientId);
            return (client != null);
        }

        /// <summary>
        /// Get non-null Client by client connectionId, client type
        /// </summary>
        /// <param name="clientType">client type</param>
        /// <param name="connectionId">client connection Id</param>
        /// <param name="client">client object</param>
        /// <returns>True if non-null client found.</returns>
        public virtual bool TryGetClient(ClientType clientType, string connectionId, out Client client)
        {
            client = GetClient(clientType, connectionId);
            return (client != null);
        }

        /// <summary>
        /// Delete Client by client connectionId
        /// </summary>
        /// <param name="connectionId">client connection Id</param>
        /// <returns>Yes/No</returns>
        public virtual bool Delete(string connectionId)
        {
            Client client;

            if (TryGetClient(ClientType.None, connectionId, out client))
            {
                return Delete(client.ClientId);
            }

            return false;
        }

        /// <summary>
        /// Get flag if client exists by client type and client sessionId
        /// </summary>
        /// <param name="clientType">client type</param>
        /// <param name="clientId">client sessionId</param>
        /// <returns>Yes/No</returns>
        public virtual bool Exists(ClientType clientType, Guid clientId)
        {
            Client client;

            return TryGetClient(clientType, clientId, out client);
        }

        /// <summary>
        /// Dump all store recods to string
        /// </summary>
        /// <returns>store content</returns>
        public virtual string DumpContents()
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendLine("ClientStore.DumpContents:");
            foreach (Client client in GetClients(ClientType.None, Guid.Empty, Guid.Empty, Guid.Empty))
            {
                builder.AppendLine("Type: " + client.Type + ", ClientId: " + client.ClientId.ToString() + ", ConnectionId: " + client.ConnectionId);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Get list of clients using filter (Option: None - return all matches)
        /// </summary>
        /// <param name="clientType">client type (Option: None)</param>
        /// <param name="desktopId">desktop Id (Option: Guid.Empty)</param>
        /// <param name="browserId">browser Id (Option: Guid.Empty)</param>
        /// <param name="sessionId">session Id (Option: Guid.Empty)</param>
        /// <returns>List of clients</returns>
        public abstract IList<Client> GetClients(ClientType clientType, Guid desktopId, Guid browserId, Guid sessionId);

        /// <summary>
        /// Get list of all connected clients (after applying clientStore.Cleanup())
        /// </summary>
        /// <returns>List of clients</returns>
        public abstract IList<Client> GetConnectedClients();

        /// <summary>
        /// Add new or update existing Client by client sessionId
        /// </summary>
        /// <param name="client">client object</param>
        /// <returns>updated Client object</returns>
        public abstract Client AddOrUpdate(Client client, bool setConnection = false);

        /// <summary>
        /// Reset Client LastAccessed property by client sessionId
        /// </summary>
        /// <param name="client">client object</param>
        public abstract void Touch(Client client);

        /// <summary>
        /// Remove Client record by client sessionId
        /// </summary>
        /// <param name="clientId">client sessionId</param>
        /// <returns>Yes/No</returns>
        public abstract bool Delete(Guid clientId);

        /// <summary>
        /// Get Client Count by client type
        /// </summary>
        /// <param name="clientType">client type (Option: None)</param>
        /// <returns>number of clients</returns>
        public abstract int Count(ClientType clientType);

        /// <summary>
        /// Remove stored clients with LastAccessed exceeding the CLEANUPCUTOFFDAYS
        /// </summary>
        public abstract void Cleanup();

        /// <summary>
        /// Check whether a non-null client matches the client type (Option: None - matches any type)
        /// </summary>
        protected static bool MatchClientType(ClientType clientType, Client client)
        {
            return (client != null) && (clientType.Equals(ClientType.None) || clientType.Equals(client.Type));
        }

        /// <summary>
        /// Called to handle related events when an individual client has been added
        /// </summary>
        /// <param name="newItem">the new client</param>
        protected void OnItemAdded(Client newItem)
        {
            OnClientStoreChanged(ClientStoreAction.Add, newItem, null);
        }

        /// <summary>
        /// Called to handle related events when an individual client has been updated
        /// </summary>
        /// <param name="oldItem">the old client</param>
        /// <param name="newItem">the old client</param>
        protected void OnItemUpdated(Client newItem, Client oldItem)
        {
            OnClientStoreChanged(ClientStoreAction.Update, newItem, oldItem);
        }

        /// <summary>
        /// Called to handle related events when an individual client has been removed
        /// </summary>
        /// <param name="oldItem">the old client</param>
        protected void OnItemRemoved(Client oldItem)
        {
            OnClientStoreChanged(ClientStoreAction.Remove, null, oldItem);
        }

        /// <summary>
        /// Called to handle related events when an individual client has been touched
        /// </summary>
        /// <param name="newItem">the touched client</param>
        protected void OnItemTouched(Client newItem)
        {
            OnClientStoreChanged(ClientStoreAction.Touch, newItem, null);
        }

        /// <summary>
        /// According to C# best practices event handlers should be wrapped with a protected method.
        /// </summary>
        private void OnClientStoreChanged(ClientStoreAction action, Client newItem, Client oldItem)
        {
            if (this.clientStoreChanged != null)
            {
                this.clientStoreChanged(this, new ClientStoreChangedEventArgs(action, newItem, oldItem));
            }
        }
    }
}
