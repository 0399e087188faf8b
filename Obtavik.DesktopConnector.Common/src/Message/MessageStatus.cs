/*
 * Message states; none, the zero member, is the default value.
 */
namespace Obtavik.DesktopConnector.Common.Message
{
    public enum MessageStatus
    {
        none,
        created,
        processing,
        success,
        error,
        cancelled
    }
}
