/*
 * Pairs a ClientConnection with the Fleck websocket given at construction, kept in a settable
 * Socket property.
 */
using MelvaRo;

namespace DesktopClient.LegacyPlugin
{
    public class WebSocketClientConnection : ClientConnection
    {
        public Fleck.IWebSocketConnection Socket { get; set; }

        public WebSocketClientConnection(Fleck.IWebSocketConnection socket)
        {
            Socket = socket;
        }
    }
}
