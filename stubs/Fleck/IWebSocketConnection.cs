// Stand-in for the Fleck WebSocket server library, which is not served here. It offers only the
// members the desktop client (006) calls and does the work through WebSocketSharp-netstandard.
using System;

namespace Fleck
{
    /// <summary>
    /// One client connection. The server's config action sets the callbacks when the connection
    /// opens; each callback starts as a no-op.
    /// </summary>
    public interface IWebSocketConnection
    {
        /// <summary>
        /// Called once the handshake is done, right after the config action has run.
        /// </summary>
        Action OnOpen { get; set; }

        /// <summary>
        /// Called once when the connection ends, whichever side closed it.
        /// </summary>
        Action OnClose { get; set; }

        /// <summary>
        /// Called for each text message. Binary messages are dropped.
        /// </summary>
        Action<string> OnMessage { get; set; }

        /// <summary>
        /// Called when the connection reports an error, including an exception thrown by one of
        /// the other callbacks.
        /// </summary>
        Action<Exception> OnError { get; set; }

        IWebSocketConnectionInfo ConnectionInfo { get; }

        /// <summary>
        /// Sends a text message and returns once it is written. A connection that is no longer
        /// open drops the message without an exception.
        /// </summary>
        void Send(string message);

        /// <summary>
        /// Starts the closing handshake and returns without waiting for it; OnClose follows.
        /// </summary>
        void Close();
    }
}
