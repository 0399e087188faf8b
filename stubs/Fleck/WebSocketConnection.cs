// Stand-in for the Fleck WebSocket server library, which is not served here. It offers only the
// members the desktop client (006) calls and does the work through WebSocketSharp-netstandard.
using System;
using System.Threading;
using WebSocketSharp;

namespace Fleck
{
    /// <summary>
    /// Wraps the server side of one WebSocketSharp connection. ConnectionBehavior raises the
    /// callbacks; Send and Close act on the WebSocketSharp socket.
    /// </summary>
    internal sealed class WebSocketConnection : IWebSocketConnection
    {
        private readonly WebSocket _socket;

        private int _closeRaised;

        public WebSocketConnection(WebSocket socket, IWebSocketConnectionInfo connectionInfo)
        {
            _socket = socket;
            ConnectionInfo = connectionInfo;
            OnOpen = delegate { };
            OnClose = delegate { };
            OnMessage = delegate { };
            OnError = delegate { };
        }

        public Action OnOpen { get; set; }

        public Action OnClose { get; set; }

        public Action<string> OnMessage { get; set; }

        public Action<Exception> OnError { get; set; }

        public IWebSocketConnectionInfo ConnectionInfo { get; private set; }

        public void Send(string message)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }
            if (_socket.ReadyState != WebSocketState.Open)
            {
                return;
            }
            try
            {
                _socket.Send(message);
            }
            catch (InvalidOperationException)
            {
                // The connection closed between the state check and the send.
            }
        }

        public void Close()
        {
            WebSocketState state = _socket.ReadyState;
            if (state == WebSocketState.Closing || state == WebSocketState.Closed)
            {
                return;
            }
            _socket.CloseAsync();
        }

        internal void RaiseOpen()
        {
            Action handler = OnOpen;
            if (handler != null)
            {
                handler();
            }
        }

        internal void RaiseMessage(string message)
        {
            Action<string> handler = OnMessage;
            if (handler != null)
            {
                handler(message);
            }
        }

        internal void RaiseClose()
        {
            if (Interlocked.Exchange(ref _closeRaised, 1) != 0)
            {
                return;
            }
            Action handler = OnClose;
            if (handler != null)
            {
                handler();
            }
        }

        internal void RaiseError(Exception exception)
        {
            Action<Exception> handler = OnError;
            if (handler != null)
            {
                handler(exception);
            }
        }
    }
}
