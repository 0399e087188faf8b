using System;
using CommonConfig = Obtavik.DesktopConnector.Common.Configuration.Config;

namespace Obtavik.DesktopConnector.WebService.Clients
{
    /// <summary>
    /// A browser or a desktop known to the service, with its notification connection
    /// </summary>
    [Serializable]
    public abstract class Client
    {
        private bool _authenticated = true; // a client read back from storage was stored after its authentication

        public abstract ClientType Type { get; }

        /// <summary>
        /// The browser id of a browser, the desktop id of a desktop
        /// </summary>
        public abstract Guid ClientId { get; }

        public Guid BrowserId { get; set; }
        public Guid DesktopId { get; set; }
        public Guid SessionId { get; set; }
        public string ConnectionId { get; set; }
        public string ConnectionHost { get; set; }
        public DateTime LastAccessed { get; set; }
        public DateTime LastAccessedDataBase { get; set; }
        public string Version { get; set; }

        public bool IsConnected
        {
            get { return !string.IsNullOrEmpty(ConnectionId); }
        }

        /// <summary>
        /// Authenticated, with at least the minimum version of its client type
        /// </summary>
        public bool Trusted
        {
            get
            {
                var validVersion = Type.Equals(ClientType.Desktop)
                    ? CommonConfig.ValidateDesktopVersion(Version)
                    : CommonConfig.ValidateBrowserVersion(Version);
                return _authenticated && validVersion;
            }
        }

        public Client Clone()
        {
            return (Client)MemberwiseClone();
        }

        /// <summary>
        /// Whether the client may connect to, or send through, the notifications endpoint
        /// </summary>
        public bool Validate(bool isConnect, bool isSend, out string failureMessage)
        {
            failureMessage = string.Empty;
            if (!Trusted)
            {
                failureMessage = Type + " " + ClientId + " is not trusted";
            }
            else if (isSend && Type.Equals(ClientType.Browser) && DesktopId.Equals(Guid.Empty))
            {
                failureMessage = "Browser " + ClientId + " has no paired desktop";
            }
            return string.IsNullOrEmpty(failureMessage);
        }

        public static Client CreateInstance(ClientType clientType, string version, Guid desktopId, Guid browserId, Guid sessionId)
        {
            return CreateInstance(clientType, version, desktopId, browserId, sessionId, null, null, true);
        }

        public static Client CreateInstance(ClientType clientType, string version, Guid desktopId, Guid browserId, Guid sessionId, string connectionId, string connectionHost, bool authenticate)
        {
            Client client;
            switch (clientType)
            {
                case ClientType.Browser:
                    client = new Browser();
                    break;
                case ClientType.Desktop:
                    client = new Desktop();
                    break;
                default:
                    throw new ArgumentException("Unknown client type: " + clientType);
            }

            client.Version = version;
            client.DesktopId = desktopId;
            client.BrowserId = browserId;
            client.SessionId = sessionId;
            client.ConnectionId = connectionId;
            client.ConnectionHost = connectionHost;
            client.LastAccessed = DateTime.Now;
            client._authenticated = authenticate;
            return client;
        }
    }

    [Serializable]
    public class Browser : Client
    {
        public override ClientType Type { get { return ClientType.Browser; } }
        public override Guid ClientId { get { return BrowserId; } }
    }

    [Serializable]
    public class Desktop : Client
    {
        public override ClientType Type { get { return ClientType.Desktop; } }
        public override Guid ClientId { get { return DesktopId; } }
    }
}
