/*
 * Runs a SignalR persistent connection between browser and desktop clients. Each request is
 * classified by its last URL segment and, for most transport endpoints, checked against the client
 * registry before SignalR handles it. Connection events then record or clear the client's
 * connection id in ClientStore. Received JSON messages are answered (PING), rewritten for
 * browsers, and routed to one target connection, or broadcast from a desktop to its browsers.
 * Static Send, Broadcast and SendExitNotification helpers use the global connection manager, so
 * other code can push notifications without a request. When SingleConnectionPerBrowser is on, a
 * connecting or pinging client causes EXIT to be sent to the other browser clients in the same
 * session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Diagnostics;
using Microsoft.AspNet.SignalR;
using Obtavik.DesktopConnector.WebService.Storage;
using Obtavik.DesktopConnector.WebService.Clients;
using Obtavik.DesktopConnector.WebService.Security;
using Obtavik.DesktopConnector.WebService.HttpExtensions;
using Obtavik.DesktopConnector.Common.Message;
using Obtavik.DesktopConnector.Common.Configuration;
using Microsoft.AspNet.SignalR.Hosting;
using Obtavik.DesktopConnector.WebService.Configuration;

namespace Obtavik.DesktopConnector.WebService.Notifications
{
    public class Notifier : PersistentConnection
    {
        /// <summary>
        /// Builds a new, already completed task on each read. It serves as the no-op return value
        /// wherever a handler has nothing to send.
        /// </summary>
        public static Task CompletedTask { get { return Task.FromResult<object>(null); } }

        /// <summary>
        /// Transport endpoints, matched case-insensitively against the final URL segment; anything
        /// that does not parse maps to UNKNOWN.
        /// </summary>
        public enum RequestEndpoint
        {
            UNKNOWN,
            PING,
            NEGOTIATE,
            CONNECT,
            RECONNECT,
            START,
            SEND,
            ABORT,
            POLL
        }

        /// <summary>
        /// Parses only the last path segment, so a URL ending in /negotiate yields NEGOTIATE. A
        /// trailing slash leaves 'connect/' as the segment, which fails to parse and gives UNKNOWN.
        /// Enum.TryParse also accepts numeric text, so a segment like '3' parses as well.
        /// </summary>
        protected static RequestEndpoint GetRequestEndpoint(IRequest request)
        {
            RequestEndpoint result;
            var path = request.Url.Segments.Last();
            var valid = Enum.TryParse<RequestEndpoint>(path, true, out result);
            return valid ? result : RequestEndpoint.UNKNOWN;
        }

        /// <summary>
        /// PING and ABORT are let through without an authenticated user. Every other endpoint,
        /// including UNKNOWN, is refused when the user is not authenticated. Accepted requests are
        /// traced with the connection token masked.
        /// </summary>
        protected override bool AuthorizeRequest(IRequest request)
        {
            var noUserRequired = GetRequestEndpoint(request) == RequestEndpoint.PING || GetRequestEndpoint(request) == RequestEndpoint.ABORT;
            if (!noUserRequired && !request.User.Identity.IsAuthenticated)
                return false;
            // Replaces the value after &connectionToken= up to the next & with asterisks before
            // the URL is logged.
            var url = System.Text.RegularExpressions.Regex.Replace(request.Url.AbsoluteUri, "&connectionToken=[^&]*", "&connectionToken=*****");
            System.Diagnostics.Trace.WriteLine(url, "VERBOSE");
            return true;
        }

        /// <summary>
        /// Decides per endpoint whether the registry must approve the request and with which
        /// Validate flags, and may chain a post-processing action onto SignalR's own handling. A
        /// failed validation ends the response with 403 before the base handler sees the request.
        /// </summary>
        public override Task ProcessRequest(Microsoft.AspNet.SignalR.Hosting.HostContext context)
        {
            var isSend = false;
            var isConnect = false;
            var isAuth = false;
            var makeRequestPathBasePublic = false;
            var failureMessage = string.Empty;
            // The default continuation does nothing; only ABORT replaces it.
            var responseTask = new Action<Task>(t => { });
            var taskContinuationOptions = TaskContinuationOptions.None;
            // Any exception while reading the identity name is swallowed and the placeholder
            // stays, so logging cannot abort the request.
            var identityName = "(unknown)";
            try
            {
                identityName = context.Request.User.Identity.Name;
            }
            catch (Exception)
            {
            }

            var identityClientType = "(unknown)";
            try
            {
                // The cast throws for identities that are not DCIdentity; the catch keeps the
                // placeholder in that case.
                identityClientType = ((DCIdentity)context.Request.User.Identity).ClientType.ToString();
            }
            catch (Exception)
            {
            }
            var maskedUrl = System.Text.RegularExpressions.Regex.Replace(context.Request.Url.AbsoluteUri, "&connectionToken=[^&]*", "&connectionToken=*****");
            System.Diagnostics.Trace.WriteLine("CELN-9274: Notifier.ProcessRequest: Endpoint=" + GetRequestEndpoint(context.Request) + ", ClientType: " + identityClientType + ", ClientId: " + identityName + ", Url: " + maskedUrl, "DEBUG");
            var requestEndpoint = GetRequestEndpoint(context.Request);
            switch (requestEndpoint)
            {
                // After SignalR has handled the abort, the client's stored connection is cleared.
                // OnlyOnRanToCompletion skips that cleanup if the base task faults or is
                // cancelled.
                case RequestEndpoint.ABORT:
                    responseTask = t => DeleteConnectionFromStorage(t, context);
                    taskContinuationOptions = TaskContinuationOptions.OnlyOnRanToCompletion;
                    break;
                // CONNECT and START are validated as a connecting client.
                case RequestEndpoint.CONNECT:
                case RequestEndpoint.START:
                    isAuth = true;
                    isConnect = true;
                    break;
                // NEGOTIATE is validated like a connect and also calls MakeRequestPathBasePublic
                // on the context once validation passes.
                case RequestEndpoint.NEGOTIATE:
                    isAuth = true;
                    isConnect = true;
                    makeRequestPathBasePublic = true;
                    break;
                // RECONNECT only needs the client to exist and pass Validate with both flags
                // false.
                case RequestEndpoint.RECONNECT:
                    isAuth = true;
                    break;
                // SEND is validated with isSend set and isConnect clear.
                case RequestEndpoint.SEND:
                    isAuth = true;
                    isSend = true;
                    break;
                // UNKNOWN is only logged; it is neither validated nor rejected here. PING and POLL
                // have no case, so they also skip registry validation and go straight to the base
                // handler.
                case RequestEndpoint.UNKNOWN:
                    System.Diagnostics.Trace.WriteLine("Notifier.ProcessRequest: Unknown endpoint, ClientType: " + identityClientType + ", ClientId: " + identityName + ", Url: " + maskedUrl, "WARNING");
                    break;
            }

            if (isAuth)
            {
                Client client;
                // Looks up the identity name as a Guid in local storage only. A non-Guid name or
                // an unknown client counts as not allowed, and failureMessage then stays empty in
                // the 403 body.
                var clientFound = TryGetClientByClientId(context.Request.User.Identity.Name, false, false, out client);
                var isAllowed = clientFound && client.Validate(isConnect, isSend, out failureMessage);
                if (!isAllowed)
                {
                    return FailResponse(context.Response, failureMessage, 403);
                }
            }

            // Done after validation, so a rejected request never changes the context.
            if (makeRequestPathBasePublic)
            {
                context.MakeRequestPathBasePublic();
            }

            // The continuation runs after SignalR's handling; for ABORT it runs only on successful
            // completion.
            return base.ProcessRequest(context)
                .ContinueWith(responseTask, taskContinuationOptions);
        }

        /// <summary>
        /// Logs the failure, sets the status code and ends the response with the message as its
        /// body.
        /// </summary>
        static Task FailResponse(IResponse response, string message, int statusCode)
        {
            System.Diagnostics.Trace.WriteLine("Notifier failure: status=" + statusCode + ", " + message, "WARNING");
            
            response.StatusCode = statusCode;
            return response.End(message);
        }

        /// <summary>
        /// Parses the id string as a Guid and fetches the client of any type (ClientType.None).
        /// searchAllNodes and forceReadSharedStorage are passed straight to the store; the abort
        /// and disconnect paths set both to true. It returns false with a null client when the id
        /// does not parse or the store returns null.
        /// </summary>
        static bool TryGetClientByClientId(string clientIdAsString, bool searchAllNodes, bool forceReadSharedStorage, out Client client)
        {
            client = null;
            Guid clientId;
            if (!Guid.TryParse(clientIdAsString, out clientId))
            {
                return false;
            }

            client = ClientStore.Instance.GetClient(ClientType.None, clientId, searchAllNodes, forceReadSharedStorage);
            return client != null;
        }

        /// <summary>
        /// Clears the stored connection id and host for the client behind the request, so later
        /// sends find no connection for it. The lookup spans all nodes and shared storage. With
        /// canReturnFailResponse false, as ProcessRequest calls it, a missing client or an
        /// exception is only logged.
        /// </summary>
        static void DeleteConnectionFromStorage(Task t, HostContext context, bool canReturnFailResponse = false)
        {
            System.Diagnostics.Trace.WriteLine("CELN-10173: Notifier.DeleteConnectionFromStorage: base Task Status=" + t.Status, "DEBUG");
            System.Diagnostics.Trace.WriteLine("CELN-10173: Notifier.DeleteConnectionFromStorage: Response.StatusCode=" + context.Response.StatusCode, "DEBUG");
            try
            {
                var clientIdAsString = GetClientId(context);
                Client client;
                var clientFound = TryGetClientByClientId(clientIdAsString, true, true, out client);
                if (clientFound)
                {
                    System.Diagnostics.Trace.WriteLine("Notifier.DeleteConnectionFromStorage: type=" + client.Type + ", browserId=" + client.BrowserId + ", desktopId=" + client.DesktopId + ", connectionId=" + client.ConnectionId, "DEBUG");
                    System.Diagnostics.Trace.WriteLine("CELN-10173: Notifier.DeleteConnectionFromStorage: connectionHost=" + client.ConnectionHost, "DEBUG");
                    System.Diagnostics.Trace.WriteLine("CELN-10173: Notifier.DeleteConnectionFromStorage: Environment.MachineName=" + Environment.MachineName, "DEBUG");
                    client.ConnectionId = null;
                    client.ConnectionHost = null;
                    ClientStore.Instance.AddOrUpdate(client, true);
                }
                else
                {
                    var message = "Notifier.DeleteConnectionFromStorage: clientId=" + clientIdAsString + ": Not Found";
                    System.Diagnostics.Trace.WriteLine(message, "DEBUG");
                    if (canReturnFailResponse)
                    {
                        FailResponse(context.Response, message, 404);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Notifier.DeleteConnectionFromStorage Exception:\r\n" + ex.ToString(), "ERROR");
                if (canReturnFailResponse)
                {
                    FailResponse(context.Response, "Notifier.DeleteConnectionFromStorage Exception: " + ex.Message, 500);
                }
            }
        }

        /// <summary>
        /// Prefers the authenticated identity name. ABORT may arrive without a user, so the code
        /// then falls back to the browser or desktop id read from the request.
        /// </summary>
        static string GetClientId(HostContext context)
        {
            var clientId = context.Request.User.Identity.Name;
            if (String.IsNullOrEmpty(clientId))
            {
                var useragent = context.Request.GetUseragent() ?? string.Empty;
                // Only a user agent containing the desktop client marker selects the desktop id; a
                // null user agent becomes empty and is treated as a browser.
                var isbrowser = !useragent.Contains("OBTAVIK_DC_Desktop_Client");
                clientId = (isbrowser) ? context.Request.GetBrowserId().ToString() : context.Request.GetDesktopId().ToString();
            }
            return clientId;
        }
 
        /// <summary>
        /// Stores the new connection id on the registered client, then lets the base class accept
        /// the connection, notifies other tabs and, for browsers, resends stored messages. An
        /// unknown client is still accepted by the base class but is immediately sent EXIT.
        /// </summary>
        protected override Task OnConnected(IRequest request, string connectionId)
        {
            Client client;
            var clientFound = TryGetClientByClientId(request.User.Identity.Name, false, false, out client);
            if (clientFound)
            {
                client.ConnectionId = connectionId;
                System.Diagnostics.Trace.WriteLine("Notifier.OnConnected: type=" + client.Type + ", browserId=" + client.BrowserId + ", desktopId=" + client.DesktopId + ", connectionId=" + client.ConnectionId, "VERBOSE");
                ClientStore.Instance.AddOrUpdate(client, true);
                System.Diagnostics.Trace.WriteLine("Desktop count=" + ClientStore.Instance.Count(ClientType.Desktop), "VERBOSE");
                System.Diagnostics.Trace.WriteLine("Browser count=" + ClientStore.Instance.Count(ClientType.Browser), "VERBOSE");

                var dumpMessage = "\r\n" + ClientStore.Instance.DumpContents();
                System.Diagnostics.Trace.WriteLine(dumpMessage, "DEBUG");

                // The second continuation waits only until SendExitNotificationToOtherTabs returns
                // its task, not until that task finishes. The resends therefore may overlap the
                // EXIT sends.
                return base.OnConnected(request, connectionId)
                    .ContinueWith(t => SendExitNotificationToOtherTabs(request))
                    .ContinueWith(t =>
                    {
                        if (client.Type.Equals(ClientType.Browser))
                        {
                            // Every message still held in MessageStore for this browser is pushed
                            // again through MessageNotifier once it is connected.
                            foreach (var message in MessageStore.Instance.GetMessagesForBrowser(client.ClientId))
                            {
                                System.Diagnostics.Trace.WriteLine(string.Format("Resending message {0} to clientId: {1}", message.MessageId, client.ClientId), "VERBOSE");
                                MessageNotifier.NotifyClient(message);
                            }
                        }
                    });
            }
            System.Diagnostics.Trace.WriteLine("Notifier.OnConnected: Client " + request.User.Identity.Name + " not found in store", "ERROR");

            var dumpContents = "\r\n" + ClientStore.Instance.DumpContents();
            System.Diagnostics.Trace.WriteLine(dumpContents, "DEBUG");

            // The base class accepts the connection first, then EXIT is sent to it with the reason
            // text.
            return base.OnConnected(request, connectionId).ContinueWith(t => SendExitNotification(connectionId, "Client not found in store"));
        }

        /// <summary>
        /// Does the same bookkeeping as OnConnected without resending stored messages; an unknown
        /// client is again told to exit.
        /// </summary>
        protected override Task OnReconnected(IRequest request, string connectionId)
        {
            Client client;
            var clientFound = TryGetClientByClientId(request.User.Identity.Name, false, false, out client);
            if(clientFound)
            {
                client.ConnectionId = connectionId;
                System.Diagnostics.Trace.WriteLine("Notifier.OnReconnected: type=" + client.Type + ", browserId=" + client.BrowserId + ", desktopId=" + client.DesktopId + ", connectionId=" + client.ConnectionId, "VERBOSE");
                ClientStore.Instance.AddOrUpdate(client, true);
                System.Diagnostics.Trace.WriteLine("Desktop count=" + ClientStore.Instance.Count(ClientType.Desktop), "VERBOSE");
                System.Diagnostics.Trace.WriteLine("Browser count=" + ClientStore.Instance.Count(ClientType.Browser), "VERBOSE");

                return base.OnConnected(request, connectionId).ContinueWith(t => SendExitNotificationToOtherTabs(request));
            }
            System.Diagnostics.Trace.WriteLine("Notifier.OnReconnected: Client " + request.User.Identity.Name + " not found in store", "ERROR");
            return base.OnReconnected(request, connectionId).ContinueWith(t => SendExitNotification(connectionId, "Client not found in store"));
        }

        /// <summary>
        /// Resolves the sender by connection id, then routes the message. Valid JSON is answered if
        /// it is a PING, rewritten if it comes from a browser, and then sent or broadcast. Data
        /// that does not parse is logged in truncated form and dropped.
        /// </summary>
        protected override Task OnReceived(IRequest request, string connectionId, string data)
        {
            System.Diagnostics.Trace.WriteLine("Notifier.OnReceived: connectionId=" + connectionId, "VERBOSE");

            Client fromClientInClientStore = null;
            if (!ClientStore.Instance.TryGetClient(ClientType.None, connectionId, out fromClientInClientStore))
            {
                // With no store entry, the client is rebuilt from the identity. Identities that
                // are not DCIdentity, and client types other than Browser or Desktop, are dropped
                // without a reply.
                var identity = request.User.Identity as DCIdentity;
                if(identity == null)
                {
                    System.Diagnostics.Trace.WriteLine("CELN-9274: Notifier.OnReceived: No DCIdentity found while recreating client from request properties", "DEBUG");
                    return CompletedTask;
                }
                string minVersion = null;
                if(identity.ClientType.Equals(ClientType.Browser))
                {
                    minVersion = Obtavik.DesktopConnector.Common.Configuration.Config.MINBROWSERVERSION;
                }
                else if(identity.ClientType.Equals(ClientType.Desktop))
                {
                    minVersion = Obtavik.DesktopConnector.Common.Configuration.Config.MINDESKTOPVERSION;
                }
                else
                {
                    return CompletedTask;
                }

                try
                {
                    // Builds the client with the configured minimum version for its type and
                    // authenticate set to true. Only a Trusted result is saved; an untrusted
                    // result or any exception ends handling of this message.
                    fromClientInClientStore = Client.CreateInstance(identity.ClientType, minVersion, identity.DesktopId, identity.BrowserId, identity.SessionId, connectionId, null
                        , authenticate: true);
                    if (fromClientInClientStore.Trusted)
                    {
                        System.Diagnostics.Trace.WriteLine("CELN-9274: Notifier.OnReceived: Client updated in store: type=" + fromClientInClientStore.Type + ", ClientId=" + fromClientInClientStore.ClientId + ", connectionId=" + connectionId, "DEBUG");
                        ClientStore.Instance.AddOrUpdate(fromClientInClientStore, true);
                    }
                    else
                    {
                        System.Diagnostics.Trace.WriteLine("CELN-9274: Notifier.OnReceived: Client not trusted when recreating client from request properties", "DEBUG");
                        return CompletedTask;
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("CELN-9274: Notifier.OnReceived: Exception while recreating client from request properties: " + ex.Message, "DEBUG");
                    return CompletedTask;
                }
            }

            // Only reached with untrusted clients that came from the store, because recreated
            // clients were checked above. Such a client is deleted and told to exit.
            if (!fromClientInClientStore.Trusted)
            {
                System.Diagnostics.Trace.WriteLine("CELN-9274: Notifier.OnReceived: Client not authenticated, deleting...", "DEBUG");
                ClientStore.Instance.Delete(connectionId);
                return SendExitNotification(connectionId, "Client not authenticated");
            }

            var fromClientId = fromClientInClientStore.ClientId;
            
            // Messages from a client whose id is Guid.Empty are dropped.
            if (fromClientId.Equals(Guid.Empty))
            {
                return CompletedTask;
            }

            // Follow-up action after the send; only a browser PING replaces it.
            var responseTask = new Action<Task>(t => { });

            NotificationMessage sendMessage;
            if (NotificationMessage.TryDeserializeJson(data, out sendMessage))
            {
                System.Diagnostics.Trace.WriteLine("Notifier.OnReceived: connectionId=" + connectionId + ", type=" + sendMessage.Type, "VERBOSE");
                
                if (sendMessage.Type.Equals(NotificationType.PING))
                {
                    // PONG echoes the request's MessageId, with the sender's ClientId as the final
                    // id argument.
                    var pongMessage = new NotificationMessage(sendMessage.MessageId, NotificationType.PING, "PONG", Guid.Empty, fromClientInClientStore.ClientId);
                    if (fromClientInClientStore.Type.Equals(ClientType.Browser))
                    {
                            responseTask = new Action<Task>(t => SendExitNotificationToOtherTabs(request));
                    }
                    return Send(pongMessage).ContinueWith(responseTask);
                }

                if (fromClientInClientStore.Type.Equals(ClientType.Browser)) // if browser: forward unexpected message types as browser messages
                {
                    // For example, a browser message of type UNKNOWN becomes type Browser, while
                    // other types are kept. The ids are rebuilt from the stored browser and
                    // desktop ids, replacing whatever ids the browser sent.
                    var messageType = NotificationType.UNKNOWN.Equals(sendMessage.Type) ? NotificationType.Browser : sendMessage.Type;
                    sendMessage = new NotificationMessage(sendMessage.MessageId, messageType, sendMessage.Data, fromClientInClientStore.BrowserId, fromClientInClientStore.DesktopId);
                }
            }
            else
            {
                // For example, a 150-character payload is logged as its first 97 characters plus
                // '...' (100 in total); payloads of 100 characters or fewer are logged whole.
                var entity = data != null && data.Length > 100 ? data.Substring(0, 97) + "..." : data;
                System.Diagnostics.Trace.WriteLine("Notifier.OnReceived: connectionId=" + connectionId + ", data: " + entity, "VERBOSE");
                return CompletedTask;
            }
            
            // A desktop message with an empty ForClientId goes to every browser paired with that
            // desktop, and its stored copy is then deleted. Any other message goes to a single
            // target through Send.
            if (fromClientInClientStore is Desktop )
            {
                if (sendMessage.ForClientId.Equals(Guid.Empty))
                {
                    return Broadcast(sendMessage).ContinueWith(delegate { MessageStore.Instance.TryDelete(sendMessage.MessageId); }).ContinueWith(responseTask);
                }
            }

            return Send(sendMessage).ContinueWith(responseTask);
        }

        /// <summary>
        /// Clears the stored connection only on a deliberate stop, or when the closing connection
        /// is the one recorded on this machine. A late disconnect of an older connection, or one
        /// from another host, leaves the newer registration intact.
        /// </summary>
        protected override Task OnDisconnected(IRequest request, string connectionId, bool stopCalled)
        {
            Client client;
            if (TryGetClientByClientId(request.User.Identity.Name, true, true, out client))
            {
                System.Diagnostics.Trace.WriteLine("Notifier.OnDisconnected: type=" + client.Type + ", browserId=" + client.BrowserId + ", desktopId=" + client.DesktopId + ", connectionId=" + connectionId + ", stopCalled=" + stopCalled, "DEBUG");
                if (stopCalled || (string.Equals(connectionId, client.ConnectionId) && string.Equals(Environment.MachineName, client.ConnectionHost)))
                {
                    client.ConnectionId = null;
                    client.ConnectionHost = null;
                    ClientStore.Instance.AddOrUpdate(client, true);
                }
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("Notifier.OnDisconnected: Client " + request.User.Identity.Name + " not found in store, stopCalled=" + stopCalled, "ERROR");
            }
            
            var dumpMessage = "\r\n" + ClientStore.Instance.DumpContents();
            System.Diagnostics.Trace.WriteLine(dumpMessage, "DEBUG");
            return base.OnDisconnected(request, connectionId, stopCalled);
        }

        /// <summary>
        /// Resolves the target connection through ClientHandler. If the target has no connection,
        /// this returns a completed task and nothing is queued.
        /// </summary>
        public static Task Send(NotificationMessage message)
        {
            System.Diagnostics.Trace.WriteLine("Notifier.Send(message): " + message.MessageId, "VERBOSE");
            string connectionId;
            if (ClientHandler.TryGetConnectionIdByClientId(message.ForClientId, out connectionId))
            {
                System.Diagnostics.Trace.WriteLine("Notifier.Send ForClientId=" + message.ForClientId, "VERBOSE");
                return Send(message, connectionId);
            }
            System.Diagnostics.Trace.WriteLine("Notifier.Send: no connection found", "VERBOSE");
            return CompletedTask;
        }

        /// <summary>
        /// Sends to the browser connections of the desktop named by FromClientId; with none
        /// connected it returns a completed task.
        /// </summary>
        public static Task Broadcast(NotificationMessage message)
        {
            var browserConnectionIds = ClientHandler.GetBrowserConnectionIdsByDesktopId(message.FromClientId);
            if (browserConnectionIds.Count > 0)
            {
                return Send(message, browserConnectionIds);
            }
            return CompletedTask;
        }
        
        protected static Task Send(NotificationMessage notification, IList<string> connectionIds)
        {
            // Uses the global connection manager, so these static helpers work outside a request.
            var connectionContext = GlobalHost.ConnectionManager.GetConnectionContext<Notifier>();
            System.Diagnostics.Trace.WriteLine("Notifier.Send: messageid=" + notification.MessageId + ", connectionIds=[" + String.Join(", ", connectionIds) + "]", "VERBOSE");
            return connectionContext.Connection.Send(connectionIds, notification);
        }

        protected static Task Send(NotificationMessage notification, string connectionId)
        {
            var connectionContext = GlobalHost.ConnectionManager.GetConnectionContext<Notifier>();
            System.Diagnostics.Trace.WriteLine("Notifier.Send: connectionId=" + connectionId + ", messageid=" + notification.MessageId, "VERBOSE");
            return connectionContext.Connection.Send(connectionId, notification);
        }

        /// <summary>
        /// EXIT carries the reason as its data and empty ids. It is sent straight to the connection
        /// id rather than through a ClientId lookup.
        /// </summary>
        public static Task SendExitNotification(string connectionId, string reason)
        {
            System.Diagnostics.Trace.WriteLine("SendExitNotification: connId=" + connectionId, "VERBOSE");
            var message = new NotificationMessage(NotificationType.EXIT, reason, Guid.Empty, Guid.Empty);
            return Send(message, connectionId);
        }

        /// <summary>
        /// Starts one send per id and completes when all have finished; an empty sequence completes
        /// at once.
        /// </summary>
        public static Task SendExitNotification(IEnumerable<string> connectionIds, string reason)
        {
            var tasks = connectionIds.Select(x => SendExitNotification(x, reason));
            return Task.WhenAll(tasks);
        }

        /// <summary>
        /// Only acts when SingleConnectionPerBrowser is on and the identity converts to DCIdentity.
        /// It selects browser clients with the caller's session id, excludes the caller's own
        /// ClientId, and skips entries without a connection id.
        /// </summary>
        public Task SendExitNotificationToOtherTabs(IRequest request)
        {
            if (!Obtavik.DesktopConnector.WebService.Configuration.Config.SingleConnectionPerBrowser)
            {
                return CompletedTask;
            }
            DCIdentity identity;
            if (!DCIdentity.TryConvert(request.User.Identity, out identity))
            {
                return CompletedTask;
            }

            System.Diagnostics.Trace.WriteLine("SendExitNotificationToOtherTabs: from " + identity.ClientType + " " + identity.ClientId, "VERBOSE");

            var otherBrowsers = ClientStore.Instance.GetClients(ClientType.Browser, Guid.Empty, Guid.Empty, identity.SessionId)
                .Where(x => !x.ClientId.Equals(identity.ClientId));
            var connectionIdsOfOtherBrowsers = otherBrowsers.Select(x => x.ConnectionId).Where(x => !String.IsNullOrEmpty(x));
            return SendExitNotification(connectionIdsOfOtherBrowsers, "Other tab connected");
        }
        
        /// <summary>
        /// Clears the connection id and host on each client the store reports as connected, writing
        /// each back one at a time. It sends no EXIT messages.
        /// </summary>
        public static void Shutdown()
        {
            System.Diagnostics.Trace.WriteLine("Notifier.ShutDown", "VERBOSE");
            var allConnectedClients = ClientStore.Instance.GetConnectedClients();
            foreach (var client in allConnectedClients)
            {
                client.ConnectionId = null;
                client.ConnectionHost = null;
                ClientStore.Instance.AddOrUpdate(client, true);
            }
        }
    }
}
