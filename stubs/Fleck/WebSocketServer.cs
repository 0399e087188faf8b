// Stand-in for the Fleck WebSocket server library, which is not served here. It offers only the
// members the desktop client (006) calls and does the work through WebSocketSharp-netstandard.
using System;
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace Fleck
{
    /// <summary>
    /// A WebSocket server for a location such as "wss://127.0.0.1:8000". The host is the address
    /// to listen on; the scheme "wss" means TLS with Certificate, "ws" plain TCP. Clients connect
    /// to the location's path ("/" when it has none).
    /// </summary>
    public class WebSocketServer : IDisposable
    {
        private readonly IPAddress _address;

        private readonly int _port;

        private readonly bool _secure;

        private readonly string _path;

        private WebSocketSharp.Server.WebSocketServer _server;

        public WebSocketServer(string location)
        {
            if (location == null)
            {
                throw new ArgumentNullException("location");
            }
            Uri uri = new Uri(location);
            string scheme = uri.Scheme.ToLowerInvariant();
            if (scheme != "ws" && scheme != "wss")
            {
                throw new ArgumentException("The location's scheme must be ws or wss: " + location, "location");
            }
            _secure = scheme == "wss";
            _address = ParseAddress(uri.DnsSafeHost);
            _port = uri.Port > 0 ? uri.Port : (_secure ? 443 : 80);
            _path = string.IsNullOrEmpty(uri.AbsolutePath) ? "/" : uri.AbsolutePath;
        }

        /// <summary>
        /// The server certificate, with its private key. Required when the scheme is wss.
        /// </summary>
        public X509Certificate2 Certificate { get; set; }

        /// <summary>
        /// Starts listening. For every new connection, config is called with the connection once
        /// its handshake is done, and the connection's OnOpen follows.
        /// </summary>
        public void Start(Action<IWebSocketConnection> config)
        {
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }
            if (_server != null)
            {
                throw new InvalidOperationException("The server has already been started.");
            }
            if (_secure && Certificate == null)
            {
                throw new InvalidOperationException("A wss location needs a Certificate.");
            }
            WebSocketSharp.Server.WebSocketServer server = new WebSocketSharp.Server.WebSocketServer(_address, _port, _secure);
            if (_secure)
            {
                server.SslConfiguration.ServerCertificate = Certificate;
            }
            server.AddWebSocketService<ConnectionBehavior>(_path, delegate { return new ConnectionBehavior(config); });
            server.Start();
            _server = server;
        }

        /// <summary>
        /// Stops listening and closes every open connection. Calling it again does nothing.
        /// </summary>
        public void Dispose()
        {
            WebSocketSharp.Server.WebSocketServer server = _server;
            _server = null;
            if (server != null && server.IsListening)
            {
                server.Stop();
            }
        }

        private static IPAddress ParseAddress(string host)
        {
            IPAddress address;
            if (IPAddress.TryParse(host, out address))
            {
                return address;
            }
            if (string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase))
            {
                return IPAddress.Loopback;
            }
            IPAddress[] addresses = Dns.GetHostAddresses(host);
            if (addresses.Length == 0)
            {
                throw new ArgumentException("The location's host has no address: " + host, "host");
            }
            return addresses[0];
        }
    }
}
