namespace Obtavik.DesktopConnector.DesktopClientLib.Models
{
    public delegate void LogMessageEventHandler(object source, LogMessageEventArgs e);
}
