namespace Obtavik.DesktopConnector.DesktopClientLib.Models
{
    public delegate void ErrorEventHandler(object source, ErrorEventArgs e);
}
