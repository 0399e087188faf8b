namespace Obtavik.DesktopConnector.Common.Message
{
    public enum NotificationType
    {
        UNKNOWN,
        GET,
        PUT,
        POST,
        NOTIFICATION,
        PING,
        EXIT
    }
}
