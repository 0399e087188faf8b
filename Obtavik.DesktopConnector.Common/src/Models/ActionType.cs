/*
 * Actions; getversion is the zero member, so a default-initialised value reads as getversion.
 */
namespace Obtavik.DesktopConnector.Common.Models
{
    public enum ActionType
    {
        getversion,
        getversionname,
        getversionandversionname,
        getauthentication,
        authenticate,
        execute
    }
}
