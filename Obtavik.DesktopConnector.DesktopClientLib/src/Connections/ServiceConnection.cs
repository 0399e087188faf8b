/*
 * Keeps one SignalRClient per stored service, forwards its events and its ConnectionState changes
 * to this object's listeners, and keeps reconnecting while a connection is requested. StartAsync
 * runs TryConnect, which marks the connection as requested, tells the server to drop a stale
 * session if needed, refreshes ServiceInfo, creates the client on first use and starts it. If that
 * fails, HandleConnectionState starts the DoConnect retry loop in the background. When the client
 * later reports Disconnected, a forced cleanup runs and then the same recovery path. Stop clears
 * the request flag and cancels any pending retry delay; Dispose raises Disposing, stops, detaches
 * all listeners and disposes the client.
 */
using Obtavik.DesktopConnector.Common.Communication;
using Obtavik.DesktopConnector.DesktopClientLib.Communication;
using Obtavik.DesktopConnector.DesktopClientLib.Configuration;
using Microsoft.AspNet.SignalR.Client;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.ComponentModel;
using Obtavik.DesktopConnector.Common.Message;

namespace Obtavik.DesktopConnector.DesktopClientLib.Connections
{
    /// <summary>
    /// Instances come only from CreateInstance, so every connection starts with a ServiceInfo found
    /// in ServiceInfoHandler.
    /// </summary>
    public class ServiceConnection : IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Only changes of these property names reach PropertyChanged subscribers; every other
        /// client property change is dropped by SignalRClient_PropertyChanged.
        /// </summary>
        private static readonly string[] relaySignalRClientProperties = new string[]
        {
            "ConnectionState"
        };

        /// <summary>
        /// Assigned only through GetOrCreateSignalRClient and never set back to null here, so a
        /// created client is reused for every later connect attempt.
        /// </summary>
        private SignalRClient _signalRClient;
        private event SignalREventHandler signalREvent;

        private event PropertyChangedEventHandler propertyChanged;

        /// <summary>
        /// Created by HandleConnectionState before each DoConnect loop and cancelled and nulled by
        /// CancelConnect; the running loop keeps its own token, so nulling the field does not stop
        /// it.
        /// </summary>
        private CancellationTokenSource ConnectCancellationTokenSource;
        private event EventHandler disposingEventHandler;

        /// <summary>
        /// A coarser view of the client state in which Reconnecting counts as Connecting; GetState
        /// never returns Unknown.
        /// </summary>
        public enum State
        {
            Unknown = -1,
            Disconnected = 0,
            Connecting,
            Connected
        }

        #region ctor
        private ServiceConnection(ServiceInfo serviceInfo)
        {
            this.ServiceInfo = serviceInfo;
        }

        /// <summary>
        /// Throws ArgumentException when ServiceInfoHandler has no entry for the id, so callers
        /// never get a connection without ServiceInfo.
        /// </summary>
        public static ServiceConnection CreateInstance(Guid serviceId)
        {
            if (ServiceInfoHandler.TryGet(serviceId, out ServiceInfo result))
            {
                return new ServiceConnection(result);
            }
            throw new ArgumentException("No connection info found for Service Id " + serviceId);
        }

        #endregion ctor

        /// <summary>
        /// Builds a snapshot: ServiceInfo is passed as a Clone, and both state fields read
        /// Disconnected while no client exists.
        /// </summary>
        public ServiceConnectionInfo GetServiceConnectionInfo()
        {
            return new ServiceConnectionInfo
            {
                ServiceConnectionCreated = true,
                ServiceInfo = (ServiceInfo)this.ServiceInfo.Clone(),
                ConnectionState = ToConnectionStates(this.ConnectionState),
                ServiceConnectionState = GetState(this.ConnectionState)
            };
        }
        
        /// <summary>
        /// A plain numeric cast, so each ConnectionState member maps to the ConnectionStates member
        /// with the same underlying value.
        /// </summary>
        public static ConnectionStates ToConnectionStates(ConnectionState value)
        {
            return (ConnectionStates)value;
        }
        
        #region Info Properties
        /// <summary>
        /// ServiceInfo cannot be changed from outside, a new ServiceConnection instance
        /// must be created if ServiceInfo is required to change.
        /// </summary>
        public ServiceInfo ServiceInfo
        {
            get;
            private set;
        }
        #endregion Info Properties

        #region SignalRClient Event Relay

        /// <summary>
        /// Null and already subscribed handlers are ignored, so a handler added twice is still
        /// called only once per event.
        /// </summary>
        public event SignalREventHandler SignalREvent
        {
            add
            {
                if (value != null)
                {
                    bool handlerExists = this.signalREvent != null &&
                        this.signalREvent.GetInvocationList().Contains(value);
                    if (!handlerExists) this.signalREvent += value;
                }
            }
            remove
            {
                this.signalREvent -= value;
            }
        }

        /// <summary>
        /// Passes the client's own sender through unchanged, unlike the property relay, which
        /// substitutes this connection.
        /// </summary>
        private void SignalRClient_SignalREvent(object sender, SignalREventArgs e)
        {
            this.signalREvent?.Invoke(sender, e);
        }

        /// <summary>
        /// Works on a copy of the invocation list, so removing handlers while looping is allowed.
        /// </summary>
        private void RemoveSignalREventListeners()
        {
            var invocationList = this.signalREvent?.GetInvocationList();
            if (invocationList != null)
            {
                foreach (var invocation in invocationList)
                {
                    this.signalREvent -= (SignalREventHandler)invocation;
                }
            }
        }
        #endregion SignalRClient Event Relay

        #region INotifyPropertyChanged SignalRClient Relay
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                if (value != null)
                {
                    bool handlerExists = this.propertyChanged != null &&
                        this.propertyChanged.GetInvocationList().Contains(value);
                    if (!handlerExists) propertyChanged += value;
                }
            }
            remove
            {
                this.propertyChanged -= value;
            }
        }

        /// <summary>
        /// Forwards allowed property changes with this connection as the sender. A transition to
        /// Disconnected then triggers recovery: a forced cleanup first, so the server drops the old
        /// session, and after it HandleConnectionState, which reconnects only while
        /// ConnectionRequested is still true.
        /// </summary>
        private async void SignalRClient_PropertyChanged(object source, PropertyChangedEventArgs e)
        {
            if (this.propertyChanged != null && relaySignalRClientProperties.Contains(e.PropertyName))
            {
                this.propertyChanged?.Invoke(this, e);
            }

            if (e.PropertyName == nameof(SignalRClient.ConnectionState) &&
                    ((SignalRClient)source).ConnectionState.Equals(ConnectionState.Disconnected)
            )
            {
                await CleanupConnection(true).ConfigureAwait(false);
                await HandleConnectionState().ConfigureAwait(false);
            }
        }

        private void RemovePropertyChangeListeners()
        {
            var invocationList = this.propertyChanged?.GetInvocationList();
            if (invocationList != null)
            {
                foreach (var invocation in invocationList)
                {
                    this.propertyChanged -= (PropertyChangedEventHandler)invocation;
                }
            }
        }

        /// <summary>
        /// Returns the boxed ConnectionState for "ConnectionState" and null for any other name.
        /// </summary>
        public object GetValue(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(this.ConnectionState):
                    return ConnectionState;
                default:
                    break;
            }
            return null;
        }

        #endregion

        public ConnectionState ConnectionState
        {
            get
            {
                // Before any client exists, the state reads Disconnected instead of throwing.
                return this._signalRClient?.ConnectionState ?? ConnectionState.Disconnected;
            }
        }
        
        public bool IsConnected
        {
            get
            {
                return this.ConnectionState.Equals(ConnectionState.Connected);
            }
        }

        public bool IsDisConnected
        {
            get
            {
                return this.ConnectionState.Equals(ConnectionState.Disconnected);
            }
        }

        protected SignalRClient SignalRClient
        {
            get { return this._signalRClient; }
        }

        /// <summary>
        /// Subscribes this object's relay handlers only when the client is first created, so
        /// repeated calls never attach them twice.
        /// </summary>
        protected SignalRClient GetOrCreateSignalRClient()
        {
            if (this._signalRClient == null)
            {
                this._signalRClient = new SignalRClient(this.ServiceInfo);
                this._signalRClient.SignalREvent += SignalRClient_SignalREvent;
                this._signalRClient.PropertyChanged += SignalRClient_PropertyChanged;
            }
            return this._signalRClient;
        }

        /// <summary>
        /// Becomes true once a client is created and stays true after disconnects or Stop.
        /// </summary>
        public bool IsActive()
        {
            return (this._signalRClient != null);
        }
        
        /// <summary>
        /// Maps Connecting and Reconnecting to Connecting; null or any unlisted value falls back to
        /// Disconnected.
        /// </summary>
        public static State GetState(ConnectionState? clientConnectionState)
        {
            switch (clientConnectionState)
            {
                case ConnectionState.Disconnected:
                    return State.Disconnected;
                case ConnectionState.Connecting:
                case ConnectionState.Reconnecting:
                    return State.Connecting;
                case ConnectionState.Connected:
                    return State.Connected;
                default:
                    break;
            }
            return State.Disconnected;
        }

        #region Connection Routines

        /// <summary>
        /// When true, the connection is automatically attempted
        /// </summary>
        private bool ConnectionRequested { get; set; }

        /// <summary>
        /// Set for the whole DoConnect loop so that a second loop cannot start at the same time.
        /// </summary>
        private bool TryingToConnect { get; set; }

        /// <summary>
        /// The result reflects only the first attempt; a false result still leaves background
        /// retries running.
        /// </summary>
        public async Task<bool> StartAsync()
        {
            return await TryConnect();
        }

        /// <summary>
        /// The request flag is cleared before the client stops, so the Disconnected notification
        /// that follows leads HandleConnectionState to Stop instead of reconnecting.
        /// </summary>
        public void Stop()
        {
            this.ConnectionRequested = false;
            CancelConnect();
            if (SignalRClient != null)
            {
                SignalRClient.Stop();
            }
        }

        /// <summary>
        /// Cancelling wakes a DoConnect loop out of its Task.Delay, and the loop then exits on its
        /// cancellation check.
        /// </summary>
        private void CancelConnect()
        {
            if (this.ConnectCancellationTokenSource != null)
            {
                this.ConnectCancellationTokenSource.Cancel();
                this.ConnectCancellationTokenSource = null;
            }
        }

        private async Task<bool> TryConnect()
        {
            // Signal to HandleConnectionState to automatically retry
            this.ConnectionRequested = true;
            // Without force, cleanup runs only when ServiceInfo.NeedCleanup was left true by an
            // earlier failed abandon request.
            await CleanupConnection().ConfigureAwait(false);
            
            await this.ServiceInfo.RefreshAsync().ConfigureAwait(false);
            
            this._signalRClient = GetOrCreateSignalRClient();

            // The returned exception is not examined; success is judged only by IsConnected
            // afterwards.
            Exception exception = await this._signalRClient.StartAsync().ConfigureAwait(false);
            if (!this.ConnectionRequested)
            {
                // Stop was called while this attempt was running; stop what it started.
                Stop();
                return false;
            }

            bool connected = IsConnected;
            if (!connected)
            {
                // HandleConnectionState handles the automatic retries.
                // do not 'await' this
                HandleConnectionState().DoNotWait();
            }
            return connected;
        }
        #endregion

        #region Connection State and Recovery

        /// <summary>
        /// With no pending request it calls Stop; otherwise it starts a new retry loop only if the
        /// connection is down and no loop is already running. Exceptions are logged, never
        /// rethrown.
        /// </summary>
        private async Task HandleConnectionState()
        {
            Trace.WriteLine($"ServiceConnection.HandleConnectionState: Name={this.ServiceInfo.Name}:" +
                $", this.ConnectionRequested={this.ConnectionRequested}"
                , "VERBOSE");
            try
            {
                // connection timed out or destination server rebooted or there was a
                // network interruption

                if (!this.ConnectionRequested)
                {
                    Stop();
                }
                else if (!this.IsConnected && !this.TryingToConnect)
                {
                    this.ConnectCancellationTokenSource = new CancellationTokenSource();
                    await DoConnect(this.ConnectCancellationTokenSource.Token).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"HandleConnectionState exception: {ex.Message}", "WARNING");
            }
        }

        /// <summary>
        /// The loop ends when a connection is made, the token is cancelled, or ServiceInfo is null.
        /// A successful TryConnect continues straight to the condition, where IsConnected ends the
        /// loop.
        /// </summary>
        private async Task DoConnect(CancellationToken cancelToken)
        {
            if (!this.TryingToConnect)
            {
                try
                {
                    this.TryingToConnect = true;
                    for (int i = 0; this.ServiceInfo != null && !cancelToken.IsCancellationRequested &&
                        !IsConnected; )
                    {
                        Trace.WriteLine($"ServiceConnection.DoConnect: Name={this.ServiceInfo.Name}" +
                            $", iteration={i}", "VERBOSE");
                        bool started = await TryConnect();
                        if (started) continue;

                        // The counter counts only failed attempts: failures 0 through 9 wait 5000
                        // ms, and later ones wait 30000 ms. For example, after 12 failures the
                        // loop has waited 10 × 5 s + 2 × 30 s = 110 s.
                        int delayInMilliseconds = (i++ < 10) ? 5000 : 30000;
                        try
                        {
                            // A cancellation during the delay is caught here, and the loop
                            // condition then sees the cancelled token and exits.
                            await Task.Delay(delayInMilliseconds, cancelToken).ConfigureAwait(false);
                        }
                        catch (OperationCanceledException operationCanceledException)
                        {
                            // ignore, this is to continue the loop
                            Trace.WriteLine("ServiceConnection connect cancel: " + operationCanceledException.ToString(),
                                "INFO");
                        }
                    }
                }
                catch (Exception exception)
                {
                    Trace.WriteLine("ServiceConnection connect exception: " + exception.Message +
                        "\r\n" + exception.ToString(), "WARNING");
                }
                finally
                {
                    this.TryingToConnect = false;
                }
            }
        }

        /// <summary>
        /// Posts this desktop's id to the service's abandon URI so the server drops the old client
        /// session. Only an HTTP 200 marks cleanup as done; any other status, or a missing URI,
        /// stores NeedCleanup as true, so the next TryConnect tries the cleanup again even when not
        /// forced.
        /// </summary>
        private async Task CleanupConnection(bool force = false)
        {
            if (this.ServiceInfo != null)
            {
                Trace.WriteLine($"ServiceConnection.CleanupConnection: Name={this.ServiceInfo.Name}" + 
                    $", NeedCleanup={this.ServiceInfo.NeedCleanup}, force={force}",
                    "VERBOSE");
                if (force || this.ServiceInfo.NeedCleanup)
                {
                    bool cleaned = false;
                    var serviceConfig = await this.ServiceInfo.GetServiceConfigAsync(false);
                    if (serviceConfig.AbandonClientUri != null)
                    {
                        // A relative reference that starts with "?" keeps the path of the base URI
                        // and replaces only its query with the desktop id.
                        Uri uri = new Uri(serviceConfig.AbandonClientUri,
                            "?id=" + Settings.DesktopId);
                        
                        RestResult<string> restResult = await Common.Communication.RestClient.PostAsync(
                            this.ServiceInfo.ServiceId, uri);

                        Trace.WriteLine($"ServiceConnection.CleanupConnection: Name={this.ServiceInfo.Name}" +
                            $", status={restResult.StatusCode}", "VERBOSE");
                        cleaned = restResult.StatusCode.Equals(System.Net.HttpStatusCode.OK);
                    }
                    StoreNeedCleanupValue(this.ServiceInfo, !cleaned);
                }
            }
        }

        /// <summary>
        /// Writes only when the stored flag differs from the new value; the flag is saved through a
        /// modified Clone, and a failed save is logged rather than thrown.
        /// </summary>
        private void StoreNeedCleanupValue(ServiceInfo serviceInfo, bool value)
        {
            if (serviceInfo != null && serviceInfo.NeedCleanup != value)
            {
                var targetServiceInfo = (ServiceInfo)serviceInfo.Clone();
                targetServiceInfo.NeedCleanup = value;
                if (!ServiceInfoHandler.TryAddOrReplace(targetServiceInfo, out string errorMessage))
                {
                    Trace.WriteLine("ServiceConnection failed to write ServiceInfo.NeedCleanup to file", "ERROR");
                }
            }
        }

        #endregion

        #region Message Handling

        /// <summary>
        /// Creates the client when none exists but does not start it; autoStart is passed on
        /// unchanged.
        /// </summary>
        public async Task SendAsync(NotificationType type, string data, Guid forBrowserId, 
            bool? autoStart = null)
        {
            await GetOrCreateSignalRClient().SendAsync(type, data, forBrowserId, autoStart);
        }

        #endregion Message Handling

        #region Disposing

        #region Disposal Events
        /// <summary>
        /// Uses the same null and duplicate filtering as the other relayed events.
        /// </summary>
        public event EventHandler Disposing
        {
            add
            {
                if (value != null)
                {
                    bool handlerExists = this.disposingEventHandler != null &&
                        this.disposingEventHandler.GetInvocationList().Contains(value);
                    if (!handlerExists) disposingEventHandler += value;
                }
            }
            remove
            {
                this.disposingEventHandler -= value;
            }
        }

        private void OnDisposing()
        {
            disposingEventHandler?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Removes each handler through the Disposing remove accessor, working on a copy of the
        /// list.
        /// </summary>
        private void RemoveDisposingListeners()
        {
            var invocationList = this.disposingEventHandler?.GetInvocationList();
            if (invocationList != null)
            {
                foreach (var invocation in invocationList)
                {
                    this.Disposing -= (EventHandler)invocation;
                }
            }
        }
        #endregion Disposal Events

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposing is raised first, while the connection is still intact, then the connection
        /// stops. After that the listeners are detached and, last, the client is disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            OnDisposing();
            Stop();
            RemoveSignalREventListeners();
            RemovePropertyChangeListeners();
            RemoveDisposingListeners();

            if (this.SignalRClient != null)
            {
                this.SignalRClient.Dispose();
            }
            this.IsDisposed = true;
        }
        #endregion Disposing
    }
}
