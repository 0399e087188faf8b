// Stand-in for the Fleck WebSocket server library, which is not served here. It offers only the
// members the desktop client (006) calls and does the work through WebSocketSharp-netstandard.
using System;

namespace Fleck
{
    /// <summary>
    /// What is known about a connection's client.
    /// </summary>
    public interface IWebSocketConnectionInfo
    {
        /// <summary>
        /// A new value for every connection.
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// The client's IP address as text, e.g. "127.0.0.1". An IPv4 address that reaches the
        /// server in IPv6-mapped form is given in its plain IPv4 form.
        /// </summary>
        string ClientIpAddress { get; }
    }
}
