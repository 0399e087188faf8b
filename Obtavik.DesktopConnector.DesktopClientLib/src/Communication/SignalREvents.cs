using Obtavik.DesktopConnector.DesktopClientLib.Connections;
using Microsoft.AspNet.SignalR.Client;

namespace Obtavik.DesktopConnector.DesktopClientLib.Communication
{
    public delegate void SignalREventHandler(object sender, SignalREventArgs e);
}
