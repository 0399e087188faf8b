namespace Obtavik.DesktopConnector.DesktopClientLib.Configuration
{
    public delegate void ServiceInfoEventHandler(object source, ServiceInfoEventArgs e);
}
