namespace Obtavik.DesktopConnector.DesktopClientLib.Configuration
{
    public enum MessagingMode
    {
        Localhost,
        MessagingService,
        Both
    }
}
