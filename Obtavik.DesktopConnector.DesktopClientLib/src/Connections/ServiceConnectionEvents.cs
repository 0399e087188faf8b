namespace Obtavik.DesktopConnector.DesktopClientLib.Connections
{
    public delegate void ServiceConnectionEventHandler(object source, ServiceConnectionEventArgs e);
}
