namespace Obtavik.DesktopConnector.DesktopClientLib.Connections
{
    public enum ConnectionStates
    {
        Connecting,
        Connected,
        Reconnecting,
        Disconnected,
    }
}
