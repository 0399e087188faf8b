using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Obtavik.DesktopConnector.Common.Communication;
using Obtavik.DesktopConnector.Common.Message;
using Obtavik.DesktopConnector.DesktopClientLib.Communication;
using Obtavik.DesktopConnector.DesktopClientLib.Configuration;
using Obtavik.DesktopConnector.DesktopClientLib.Connections;
using Obtavik.DesktopConnector.DesktopClientLib.Desktop;

namespace Obtavik.DesktopConnector.DesktopClientLib.Client
{
    /// <summary>
    /// Joins the client's parts: the stored services and their connections, and the desktop that runs what
    /// the services send. A request arrives as a MessageReceived notification with the message's URI; the
    /// controller GETs the request there, runs it, and PUTs the response back to the same URI. Responses
    /// without a message (clipboard updates) go to the service's browsers as a notification.
    /// </summary>
    public class DesktopController
    {
        private static readonly Lazy<DesktopController> _instance = new Lazy<DesktopController>(() => new DesktopController());
        private static ServicesCollection _servicesCollection;

        private readonly DesktopHandler _desktopHandler;

        private DesktopController()
        {
            _desktopHandler = new DesktopHandler(Settings.DesktopId);
            _desktopHandler.CommandExecuted += DesktopHandler_Response;
            _desktopHandler.Error += DesktopHandler_Response;
            _desktopHandler.ClipboardUpdated += DesktopHandler_Response;
        }

        public static DesktopController Instance
        {
            get { return _instance.Value; }
        }

        /// <summary>
        /// The UI's context, where changes of the services collection are made
        /// </summary>
        public static SynchronizationContext SynchronizationContext { get; set; }

        /// <summary>
        /// Connects the services that start automatically
        /// </summary>
        public async Task StartupAsync()
        {
            await ConnectionHandler.AutoStartAsync(OnSignalREvent);
        }

        /// <summary>
        /// Asks each stored service for its configuration again, so their availability is current
        /// </summary>
        public async Task TestConnectedServicesAsync()
        {
            await Task.WhenAll(ServiceInfoHandler.GetServices().Select(x => x.RefreshAsync()));
        }

        public void ShutDown()
        {
            ConnectionHandler.ShutDown();
            _desktopHandler.Dispose();
            Settings.CleanShutdown = true;
        }

        public static void DisconnectAll()
        {
            ConnectionHandler.StopAll();
        }

        /// <summary>
        /// Stores a new service and connects it
        /// </summary>
        /// <exception cref="ArgumentException">the name or address is not valid</exception>
        /// <exception cref="ConflictingServiceException">a stored service is the same service under another address</exception>
        public async Task<ServiceInfo> AddService(string name, Uri baseUri, bool autoStart)
        {
            ServiceInfo serviceInfo;
            string message;
            if (!ServiceInfo.TryCreateServiceInfo(name, baseUri, autoStart, out serviceInfo, out message))
            {
                throw new ArgumentException(message);
            }
            await AddOrUpdateServiceAsync(serviceInfo);
            return serviceInfo;
        }

        /// <summary>
        /// Stores the service, new or edited, and (re)connects it; an edited service gets a new connection
        /// </summary>
        public static async Task AddOrUpdateServiceAsync(ServiceInfo serviceInfo)
        {
            foreach (var stored in ServiceInfoHandler.GetServices().Where(x => !x.ServiceId.Equals(serviceInfo.ServiceId)))
            {
                if (await stored.BaseUriConflictsWith(serviceInfo))
                {
                    throw new ConflictingServiceException(stored, serviceInfo);
                }
            }

            string message;
            ConnectionHandler.TryRemoveServiceConnection(serviceInfo.ServiceId, out message);
            if (!ServiceInfoHandler.TryAddOrReplace(serviceInfo, out message))
            {
                throw new ArgumentException(message);
            }
            UpdateServicesCollection();
            await Instance.ConnectToServiceAsync(serviceInfo.ServiceId);
        }

        public static async Task RemoveServiceAsync(Guid serviceId)
        {
            string message;
            await Task.Run(() => ConnectionHandler.TryRemoveServiceConnection(serviceId, out message));
            if (!ServiceInfoHandler.TryRemove(serviceId, out message))
            {
                throw new InvalidOperationException(message);
            }
            UpdateServicesCollection();
        }

        public async Task ConnectToServiceAsync(Guid serviceId)
        {
            await ConnectionHandler.StartAsync(serviceId, OnSignalREvent);
        }

        public void DisconnectService(Guid serviceId)
        {
            ConnectionHandler.Stop(serviceId);
        }

        /// <summary>
        /// The stored services as list items; connectIfNecessary connects the automatic ones that are not connected
        /// </summary>
        public static ServicesCollection GetServicesCollection(bool connectIfNecessary, bool connectBrowsersOnly)
        {
            if (_servicesCollection == null)
            {
                _servicesCollection = new ServicesCollection();
                UpdateServicesCollection();
            }
            if (connectIfNecessary)
            {
                foreach (var serviceInfo in ServiceInfoHandler.GetServices().Where(x => x.AutoStart && !ConnectionHandler.IsConnected(x.ServiceId)))
                {
                    Instance.ConnectToServiceAsync(serviceInfo.ServiceId).DoNotWait();
                }
            }
            return _servicesCollection;
        }

        public static ApplicationsCollection GetApplicationsCollection()
        {
            return new ApplicationsCollection();
        }

        private static void UpdateServicesCollection()
        {
            var collection = _servicesCollection;
            if (collection == null)
            {
                return;
            }

            SendOrPostCallback update = state =>
            {
                collection.Clear();
                foreach (var serviceInfo in ServiceInfoHandler.GetServices().OrderBy(x => x.Name))
                {
                    collection.Add(new ServiceListItem(serviceInfo, true));
                }
            };
            if (SynchronizationContext == null)
            {
                update(null);
            }
            else
            {
                SynchronizationContext.Post(update, null);
            }
        }

        private void OnSignalREvent(object sender, SignalREventArgs e)
        {
            if (e.Type.Equals(SignalREventArgs.EventType.NotificationReceived)
                && e.NotificationMessage.Type.Equals(NotificationType.MessageReceived))
            {
                Uri messageUri;
                if (Uri.TryCreate(e.NotificationMessage.Data, UriKind.Absolute, out messageUri))
                {
                    Task.Run(() => ExecuteRequestAsync(e.ServiceId, messageUri));
                }
            }
            else if (e.Type >= SignalREventArgs.EventType.NotificationError && e.Type <= SignalREventArgs.EventType.Error)
            {
                Trace.WriteLine("Service " + e.ServiceId + ": " + e.Type + " " + e.Data, "WARNING");
            }
        }

        /// <summary>
        /// Gets the request at the message URI and runs it; its response comes back through the desktop's events
        /// </summary>
        private async Task ExecuteRequestAsync(Guid serviceId, Uri messageUri)
        {
            var result = await RestClient.GetAsync(serviceId, messageUri);
            RequestMessage requestMessage;
            if (!result.Success || !result.TryGetData(out requestMessage) || requestMessage == null)
            {
                Trace.WriteLine("Could not get the request " + messageUri + ": " + (result.Exception == null ? (int)result.StatusCode + " " + result.StatusCode : result.Exception.Message), "ERROR");
                return;
            }
            if (requestMessage.Uri == null)
            {
                requestMessage.Uri = messageUri;
            }
            _desktopHandler.ExecuteCommand(serviceId, requestMessage);
        }

        private async void DesktopHandler_Response(object sender, DesktopEventArgs e)
        {
            try
            {
                var responseMessage = e.ResponseMessage;
                var json = JsonConvert.SerializeObject(responseMessage);
                if (responseMessage.Uri != null)
                {
                    var result = await RestClient.PutAsync(e.ServiceId, responseMessage.Uri, json);
                    if (!result.Success)
                    {
                        Trace.WriteLine("Could not return the response to " + responseMessage.Uri + ": " + (result.Exception == null ? (int)result.StatusCode + " " + result.StatusCode : result.Exception.Message), "ERROR");
                    }
                }
                else if (e.ServiceId.Equals(Guid.Empty))
                {
                    await ConnectionHandler.BroadcastAsync(NotificationType.MessageResult, json);
                }
                else
                {
                    await ConnectionHandler.SendAsync(e.ServiceId, NotificationType.MessageResult, json, false, OnSignalREvent);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("DesktopController: the response could not be returned: " + ex, "ERROR");
            }
        }
    }
}
