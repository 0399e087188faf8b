/*
 * Keeps a static registry of service connections keyed by service id, backed by a
 * ServiceConnectionStore, and creates, starts, stops, sends through and removes those connections.
 * Connections are created lazily through GetOrCreateServiceConnection, which attaches the caller's
 * SignalR listener and a property-change relay only when the store reports that this call added
 * the entry. The start, send and broadcast paths all go through that method or through plain store
 * lookups. Property changes on any connection are re-raised on the single static
 * ServiceConnectionEvents event as ItemChanged, alongside ItemAdded and ItemRemoved. ShutDown
 * detaches every subscriber from that event before disposing and removing each connection.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Obtavik.DesktopConnector.Common.Message;
using Obtavik.DesktopConnector.DesktopClientLib.Communication;
using Obtavik.DesktopConnector.DesktopClientLib.Configuration;

namespace Obtavik.DesktopConnector.DesktopClientLib.Connections
{
    public static class ConnectionHandler
    {
        /// <summary>
        /// Every method reads this property at call time, so replacing the store affects later
        /// calls.
        /// </summary>
        public static ServiceConnectionStore ServiceConnectionStore { get; set; } = new ServiceConnectionStore();
        /// <summary>
        /// The class is static, so handlers are invoked with a null sender.
        /// </summary>
        public static ServiceConnectionEventHandler ServiceConnectionEvents;

        private static void OnServiceConnectionEvents(Guid serviceId, ServiceConnection item, ServiceConnectionEventArgs.Actions action,
           string propertyName, object value)
        {
            // When no handler is subscribed, the null-conditional call skips raising the event.
            ServiceConnectionEvents?.Invoke(null, new ServiceConnectionEventArgs(serviceId, item, action, propertyName, value));
        }
        private static void OnServiceConnectionEvents(Guid serviceId, ServiceConnection item, ServiceConnectionEventArgs.Actions action)
        {
            OnServiceConnectionEvents(serviceId, item, action, null, null);
        }

        /// <summary>
        /// GetInvocationList returns a snapshot, so removing handlers from the field inside the
        /// loop does not disturb the iteration, and every handler is detached.
        /// </summary>
        private static void RemoveServiceConnectionEventsListeners()
        {
            if (ServiceConnectionEvents != null)
                foreach (Delegate handler in ServiceConnectionEvents.GetInvocationList())
                    ServiceConnectionEvents -= (ServiceConnectionEventHandler)handler;
        }

        /// <summary>
        /// Attached to each newly added connection; the reported value is read back through
        /// GetValue when the event fires, and sources that are not ServiceConnection are ignored.
        /// </summary>
        private static void OnServiceConnectionPropertyChanged(object source, PropertyChangedEventArgs e)
        {
            ServiceConnection serviceConnection = source as ServiceConnection;
            if (serviceConnection != null)
            {
                OnServiceConnectionEvents(serviceConnection.ServiceInfo.ServiceId, serviceConnection, ServiceConnectionEventArgs.Actions.ItemChanged,
                    e.PropertyName, serviceConnection.GetValue(e.PropertyName));
            }
        }

        public static IReadOnlyCollection<ServiceConnection> ServiceConnections => (IReadOnlyCollection<ServiceConnection>)ServiceConnectionStore.Values;

        public static ServiceConnection GetServiceConnection(Guid serviceId)
        {
            // Guid.Empty throws here, while GetOrCreateServiceConnection returns null for it; an
            // unknown id returns null.
            if (serviceId.Equals(Guid.Empty))
                throw new ArgumentException(nameof(serviceId));
            ServiceConnection serviceConnection;
            return ServiceConnectionStore.TryGetValue(serviceId, out serviceConnection) ? serviceConnection : null;
        }

        public static bool TryGetServiceConnection(Guid serviceId, out ServiceConnection serviceConnection)
        {
            return ServiceConnectionStore.TryGetValue(serviceId, out serviceConnection);
        }

        public static IEnumerable<ServiceConnectionInfo> GetServiceConnectionInfo()
        {
            return ServiceConnections.Select(x => x.GetServiceConnectionInfo());
        }

        public static ServiceConnectionInfo GetServiceConnectionInfo(Guid serviceId)
        {
            ServiceConnection serviceConnection = GetServiceConnection(serviceId);
            if (serviceConnection != null)
                return serviceConnection.GetServiceConnectionInfo();
            // An unknown id yields ServiceConnectionInfo.Empty instead of null, so callers can
            // always read the result's properties.
            return ServiceConnectionInfo.Empty;
        }

        public static bool TryGetServiceConnectionInfo(Guid serviceId, out ServiceConnectionInfo serviceConnectionInfo)
        {
            serviceConnectionInfo = GetServiceConnectionInfo(serviceId);
            // Success comes from the info's ServiceConnectionCreated flag rather than from the
            // lookup itself.
            return serviceConnectionInfo.ServiceConnectionCreated;
        }

        public static ServiceConnection GetOrCreateServiceConnection(Guid serviceId, SignalREventHandler signalREventListener)
        {
            if (serviceId.Equals(Guid.Empty))
                return null;

            bool newServiceConnection;

            // The out flag is true only when this call added the entry, so repeated calls for one
            // id never attach listeners twice; a listener passed for an already existing
            // connection is ignored.
            ServiceConnection serviceConnection = ServiceConnectionStore.GetOrAdd(serviceId, out newServiceConnection);
            if (serviceConnection != null && newServiceConnection)
            {
                serviceConnection.SignalREvent += signalREventListener;
                serviceConnection.PropertyChanged += OnServiceConnectionPropertyChanged;
                OnServiceConnectionEvents(serviceId, serviceConnection, ServiceConnectionEventArgs.Actions.ItemAdded);
            }

            return serviceConnection;
        }

        public static bool IsConnected(Guid serviceId)
        {
            ServiceConnection serviceConnection;
            // Short-circuits, so an unknown id returns false without touching any connection.
            return TryGetServiceConnection(serviceId, out serviceConnection) && serviceConnection.IsConnected;
        }

        public static bool TryRemoveServiceConnection(Guid serviceId, out string message)
        {
            message = string.Empty;
            ServiceConnection serviceConnection;
            if (ServiceConnectionStore.TryRemove(serviceId, out serviceConnection))
            {
                // The connection is disposed before ItemRemoved is raised, so subscribers receive
                // an already disposed instance.
                serviceConnection.Dispose();
                OnServiceConnectionEvents(serviceId, serviceConnection, ServiceConnectionEventArgs.Actions.ItemRemoved);
                return true;
            }
            // A missing id returns false with an empty message; the warning is only produced when
            // removal failed while the key is still present.
            if (ServiceConnectionStore.ContainsKey(serviceId))
            {
                message = "Could not remove active connection for Service Id: " + serviceId;
                System.Diagnostics.Trace.WriteLine(message, "WARNING");
                return false;
            }
            return false;
        }

        public static async Task AutoStartAsync(SignalREventHandler signalREventListener)
        {
            // Example: if service A has AutoStart set and service B does not, only A's id is
            // passed on.
            IEnumerable<Guid> serviceIdsToStart = from x in ServiceInfoHandler.GetServices() where x.AutoStart select x.ServiceId;
            await StartAsync(serviceIdsToStart, signalREventListener);
        }

        public static async Task StartAllAsync(SignalREventHandler signalREventListener)
        {
            IEnumerable<Guid> serviceIdsToStart = from x in ServiceInfoHandler.GetServices() select x.ServiceId;
            await StartAsync(serviceIdsToStart, signalREventListener);
        }

        private static async Task StartAsync(IEnumerable<Guid> serviceIds, SignalREventHandler signalREventListener)
        {
            List<Task> startTasks = new List<Task>();
            // Every start is launched before any is awaited, so the starts run concurrently; an
            // empty sequence completes at once.
            foreach (Guid serviceId in serviceIds)
                startTasks.Add(StartAsync(serviceId, signalREventListener));

            // WhenAll waits for every start and faults if any of them faulted.
            await Task.WhenAll(startTasks);
        }

        public static async Task StartAsync(Guid serviceId, SignalREventHandler signalREventListener)
        {
            ServiceConnection serviceConnection = GetOrCreateServiceConnection(serviceId, signalREventListener);
            // Guid.Empty produces a null connection, so nothing is started and no error is raised.
            if (serviceConnection != null)
                await serviceConnection.StartAsync();
        }

        public static void StopAll()
        {
            // Connections stay in the store after stopping, unlike with ShutDown or
            // TryRemoveServiceConnection.
            foreach (ServiceConnection serviceConnection in ServiceConnections)
                serviceConnection.Stop();
        }

        public static void Stop(Guid serviceId)
        {
            ServiceConnection serviceConnection;
            if (ServiceConnectionStore.TryGetValue(serviceId, out serviceConnection))
                serviceConnection.Stop();
        }

        public static async Task SendAsync(Guid serviceId, NotificationType notificationType, string data, bool autoStart,
            SignalREventHandler signalREventListener)
        {
            // Passes Guid.Empty as forBrowserId.
            await SendAsync(serviceId, notificationType, data, Guid.Empty, autoStart, signalREventListener);
        }

        public static async Task SendAsync(Guid serviceId, NotificationType notificationType, string data, Guid forBrowserId, bool autoStart,
            SignalREventHandler signalREventListener)
        {
            ServiceConnection serviceConnection;
            // With autoStart, a missing connection is created and the listener attached; without
            // it, the connection must already exist, and Guid.Empty throws ArgumentException from
            // GetServiceConnection.
            if (autoStart)
                serviceConnection = GetOrCreateServiceConnection(serviceId, signalREventListener);
            else
                serviceConnection = GetServiceConnection(serviceId);
            if (serviceConnection == null)
                throw new InvalidOperationException("Connection not started for service: " + serviceId);
            try
            {
                // autoStart is also forwarded to the connection's own SendAsync.
                await serviceConnection.SendAsync(notificationType, data, forBrowserId, autoStart);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("SendAsync: " + ex.ToString(), "ERROR");
                // The failure is traced and then rethrown with its original stack trace.
                throw;
            }
        }

        public static async Task BroadcastAsync(NotificationType notificationType, string data)
        {
            List<Task> tasks = new List<Task>();
            IEnumerable<ServiceConnectionInfo> connectionInfo = GetServiceConnectionInfo();
            // Only connections reporting IsConnected in the info snapshot are targeted.
            foreach (ServiceConnectionInfo serviceConnectionInfo in connectionInfo.Where(x => x.IsConnected))
            {
                // autoStart false and a null listener mean a broadcast never creates a connection;
                // a failed send faults the WhenAll below once all sends have finished.
                Task task = SendAsync(serviceConnectionInfo.ServiceInfo.ServiceId, notificationType, data, false, null);
                tasks.Add(task);
            }

            await Task.WhenAll(tasks);
        }

        public static void ShutDown()
        {
            // Subscribers are detached first, so any ItemChanged raised while connections are
            // disposed reaches no one.
            RemoveServiceConnectionEventsListeners();
            foreach (ServiceConnection serviceConnection in ServiceConnections)
            {
                serviceConnection.Dispose();
                // Removal runs after disposal; a failure is only traced and does not stop the
                // loop.
                if (!ServiceConnectionStore.TryRemove(serviceConnection.ServiceInfo.ServiceId))
                    System.Diagnostics.Trace.WriteLine("Failed to remove active connection", "WARNING");
            }
        }
    }
}
