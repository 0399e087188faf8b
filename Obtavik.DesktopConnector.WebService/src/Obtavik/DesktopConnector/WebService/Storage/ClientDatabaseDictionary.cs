using Obtavik.DesktopConnector.WebService.Clients;
using System;

namespace Obtavik.DesktopConnector.WebService.Storage
{
    /// <summary>
    /// Client dictionary that is used to maintain persistence of client connection data between SignalR requests within a shared storage (database)
    /// </summary>
    public class ClientDatabaseDictionary : ClientDictionary, IClientStore
    {
        public const int LASTACCESSEDUPDATEINTERVALSECONDS = 60;
        /// <summary>
        /// Add new or update existing Client by client sessionId
        /// using the the shared storage (database)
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

            Client existing = GetClientInternal(client.ClientId);
            client.LastAccessed = DateTime.Now;
            if (setConnection)
            {
                client.ConnectionHost = string.IsNullOrEmpty(client.ConnectionId) ? null : System.Environment.MachineName;
            }
            if ((existing == null) || (existing.ConnectionId != client.ConnectionId) || (existing.ConnectionHost != client.ConnectionHost) || !existing.DesktopId.Equals(client.DesktopId))
            {
                // There is no record, the record deloes not match, so store the 
                // updated data to shared storage.
                try
                {
                    Pelrizo.ElnAPI.DbUtil.ElnDbHelper.AddUpdateClient(Pelrizo.ElnAPI.DbUtil.DbConfig.ClientImpl.CreateDBConnection(), client, setConnection);

                    client.LastAccessedDataBase = DateTime.Now;
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("ClientDatabaseDictionary.AddOrUpdate exception: " + ex.Message);
                }
                base.AddOrUpdate(client, setConnection);
            }
            else if (!existing.SessionId.Equals(client.SessionId))
            {
                // No need to save to storage, but we want to reset LastAccessedDataBase, and we know that
                // the base call will update SessionId
                client.LastAccessedDataBase = existing.LastAccessedDataBase;
                base.AddOrUpdate(client, setConnection);
            }
            // We don't want a greater frequency in updating LastAccessed, unnecessarily locking up
            // a value that doesn't really need to be that accurate.  But we do want a touch on the storage
            // to not overload things.  Remember the component does a Touch on GetClient...etc, but we still want
            // things to work if the only ops are get and store.
            if (client.LastAccessedDataBase.AddSeconds(LASTACCESSEDUPDATEINTERVALSECONDS) < DateTime.Now)
            {
                Touch(client);
            }
            return client;
        }

        /// <summary>
        /// Reset Client LastAccessed property by client sessionId
        /// in the shared storage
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
            if (client.Type.Equals(ClientType.Desktop) && (existing != null))
                {
                    System.Diagnostics.Trace.WriteLine("CELN-9274: Desktop " + client.ClientId + " DOTOUCH?: " + existing.LastAccessedDataBase.ToLongTimeString() + " / " + DateTime.Now.ToLongTimeString() + " / " + (DateTime.Now - existing.LastAccessedDataBase).TotalSeconds, "DEBUG");
            }
            if ((existing == null) || (existing.LastAccessedDataBase.AddSeconds(LASTACCESSEDUPDATEINTERVALSECONDS) < DateTime.Now))
            {
                // Record's non-existent (and hence needs to be added) or hasn't been reset in a while,
                // reset the values.
                try
                {
                    Pelrizo.ElnAPI.DbUtil.ElnDbHelper.TouchClient(Pelrizo.ElnAPI.DbUtil.DbConfig.ClientImpl.CreateDBConnection(), client.ClientId);

                    client.LastAccessedDataBase = DateTime.Now;
                    if (client.Type.Equals(ClientType.Desktop))
                    {
                        System.Diagnostics.Trace.WriteLine("CELN-9274: Desktop " + client.ClientId + " TOUCHED in database: LA = " + client.LastAccessed.ToLongTimeString() + " / LAD = " + client.LastAccessedDataBase.ToLongTimeString() , "DEBUG");
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("ClientDatabaseDictionary.Touch exception: " + ex.Message);
                }
            }
            if (existing != null)
            {
                existing.LastAccessed = DateTime.Now; // Do it for both storage and local cache.
                existing.LastAccessedDataBase = client.LastAccessedDataBase;
            }
        }

        /// <summary>
        /// Remove Client record by client sessionId
        /// from the shared storage
        /// </summary>
        /// <param name="clientId">client sessionId</param>
        /// <returns>Yes/No</returns>
        public override bool Delete(Guid clientId)
        {
            try
            {
                Pelrizo.ElnAPI.DbUtil.ElnDbHelper.RemoveClient(Pelrizo.ElnAPI.DbUtil.DbConfig.ClientImpl.CreateDBConnection(), clientId);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("ClientDatabaseDictionary.Delete exception: " + ex.Message);
            }
            return base.Delete(clientId);
        }

        /// <summary>
        /// Get client by client sessionId, client type and search across all nodes if not found on the current one
        /// </summary>
        /// <param name="clientType">client type</param>
        /// <param name="clientId">client Id</param>
        /// <param name="searchAllNodes">client sessionId</param>
        /// <param name="forceReadSharedStorage">Always read from the  Shared Storage, ignoring
        /// a disabled flag for shared storage.  Used where there is a need to check on whether
        /// the client is truly not connected.</param>
        /// <returns>Client object</returns>
        public override Client GetClient(ClientType clientType, Guid clientId, bool searchAllNodes, bool forceReadSharedStorage)
        {
            Client client = base.GetClient(clientType, clientId);
            if (!forceReadSharedStorage && client != null)
            {
                // Found it - ready to roll!
                return client;
            }

            if (forceReadSharedStorage || (searchAllNodes && client == null))
            {
                Client clientFromSharedStorage = Pelrizo.ElnAPI.DbUtil.ElnDbHelper.GetClient(Pelrizo.ElnAPI.DbUtil.DbConfig.ClientImpl.CreateDBConnection(), clientId);

                if (clientFromSharedStorage == null || !MatchClientType(clientType, clientFromSharedStorage))
                {
                    return client;
                }

                if (client == null)
                {
                    // Not known locally (other nodew) but is in shared storage, cache it, and reset the node-specific stuff.
                    clientFromSharedStorage.LastAccessed = DateTime.Now;
                    clientFromSharedStorage.Version = "0";
                    return clientFromSharedStorage;
                }

                // Otherwise, make sure that the various cache items like local and storage cache time are in sync,
                // just evaluating the common things.
                client.ConnectionId = clientFromSharedStorage.ConnectionId;
                client.ConnectionHost = clientFromSharedStorage.ConnectionHost;
                if (client.Type.Equals(ClientType.Browser))
                {
                    client.DesktopId = clientFromSharedStorage.DesktopId;
                }
                client.LastAccessedDataBase = clientFromSharedStorage.LastAccessedDataBase;
                client.LastAccessed = DateTime.Now;
            }

            return client;
        }

        /// <summary>
        /// Search shared storage and all nodes if needed in order to find and return the client object for a connected client.
        /// </summary>
        /// <param name="clientType">client type</param>
        /// <param name="clientId">client Id</param>
        /// <param name="searchAllNodes">client sessionId</param>
        /// <returns>Client object</returns>
        public override Client GetConnectedClient(ClientType clientType, Guid clientId, bool searchAllNodes)
        {
            Client client = base.GetConnectedClient(clientType, clientId);

            if (searchAllNodes)
            {
                if (client == null || !client.IsConnected)
                {
                    Client clientFromSharedStorage = Pelrizo.ElnAPI.DbUtil.ElnDbHelper.GetClient(Pelrizo.ElnAPI.DbUtil.DbConfig.ClientImpl.CreateDBConnection(), clientId);
                    client = MatchClientType(clientType, clientFromSharedStorage) && clientFromSharedStorage.IsConnected ?
                        clientFromSharedStorage : null;
                }
            }

            return client;
        }
    }
}
