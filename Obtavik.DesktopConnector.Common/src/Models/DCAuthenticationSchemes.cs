/*
 * Authentication schemes; the default value is DCHandshake, the zero member, not None.
 */
namespace Obtavik.DesktopConnector.Common.Models
{
    public enum DCAuthenticationSchemes
    {
        DCHandshake,
        DCSessionToken,
        None
    }
}
