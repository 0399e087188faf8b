namespace Obtavik.DesktopConnector.DesktopClientLib.Configuration
{
    public delegate void ApplicationInfoEventHandler(int transactionId, string version);
}
