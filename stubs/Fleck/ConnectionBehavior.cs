// Stand-in for the Fleck WebSocket server library, which is not served here. It offers only the
// members the desktop client (006) calls and does the work through WebSocketSharp-netstandard.
using System;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace Fleck
{
    /// <summary>
    /// WebSocketSharp makes one of these per connection. On open it builds the connection, lets
    /// the server's config action set its callbacks and then forwards WebSocketSharp's events to
    /// them.
    /// </summary>
    internal sealed class ConnectionBehavior : WebSocketBehavior
    {
        private readonly Action<IWebSocketConnection> _config;

        private WebSocketConnection _connection;

        public ConnectionBehavior(Action<IWebSocketConnection> config)
        {
            _config = config;
        }

        protected override void OnOpen()
        {
            WebSocketConnection connection = new WebSocketConnection(Context.WebSocket, new WebSocketConnectionInfo(Context.UserEndPoint));
            _connection = connection;
            _config(connection);
            connection.RaiseOpen();
        }

        protected override void OnMessage(MessageEventArgs e)
        {
            WebSocketConnection connection = _connection;
            if (connection != null && e.IsText)
            {
                connection.RaiseMessage(e.Data);
            }
        }

        protected override void OnClose(CloseEventArgs e)
        {
            WebSocketConnection connection = _connection;
            if (connection != null)
            {
                connection.RaiseClose();
            }
        }

        protected override void OnError(ErrorEventArgs e)
        {
            WebSocketConnection connection = _connection;
            if (connection != null)
            {
                connection.RaiseError(e.Exception ?? new Exception(e.Message));
            }
        }
    }
}
