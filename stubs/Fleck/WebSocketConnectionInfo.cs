// Stand-in for the Fleck WebSocket server library, which is not served here. It offers only the
// members the desktop client (006) calls and does the work through WebSocketSharp-netstandard.
using System;
using System.Net;

namespace Fleck
{
    internal sealed class WebSocketConnectionInfo : IWebSocketConnectionInfo
    {
        public WebSocketConnectionInfo(IPEndPoint clientEndPoint)
        {
            Id = Guid.NewGuid();
            ClientIpAddress = FormatAddress(clientEndPoint);
        }

        public Guid Id { get; private set; }

        public string ClientIpAddress { get; private set; }

        private static string FormatAddress(IPEndPoint endPoint)
        {
            if (endPoint == null || endPoint.Address == null)
            {
                return string.Empty;
            }
            IPAddress address = endPoint.Address;
            if (address.IsIPv4MappedToIPv6)
            {
                address = address.MapToIPv4();
            }
            return address.ToString();
        }
    }
}
