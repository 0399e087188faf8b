/*
 * Notification kinds mixing HTTP verbs and message events; UNKNOWN, the zero member, is the
 * default.
 */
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
        EXIT,
        MessageReceived,
        MessageResult,
        MessageError,
        Browser
    }
}
