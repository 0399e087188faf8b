using Obtavik.DesktopConnector.DesktopClientLib.Configuration;

namespace Obtavik.DesktopConnector.DesktopClientLib.Connections
{
    /// <summary>
    /// A snapshot of a service's connection
    /// </summary>
    public class ServiceConnectionInfo
    {
        public static ServiceConnectionInfo Empty
        {
            get { return new ServiceConnectionInfo { ServiceConnectionState = ServiceConnection.State.Disconnected, ConnectionState = ConnectionStates.Disconnected }; }
        }

        public bool ServiceConnectionCreated { get; set; }
        public ServiceInfo ServiceInfo { get; set; }
        public ConnectionStates ConnectionState { get; set; }
        public ServiceConnection.State ServiceConnectionState { get; set; }

        public bool IsConnected
        {
            get { return ServiceConnectionState.Equals(ServiceConnection.State.Connected); }
        }
    }
}
