/*
 * Lists the two pipe message modes a configuration can select.
 */
namespace Obtavik.DesktopConnector.Common.Configuration
{
    public enum PipeMessageMode
    {
        Native,
        StreamString
    }
}
