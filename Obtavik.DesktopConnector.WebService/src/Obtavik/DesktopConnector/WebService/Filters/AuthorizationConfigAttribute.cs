/*
 * Marks a controller or action as callable without authentication; when it is absent or Anonymous
 * is left false, APIAuthorizationFilterAttribute requires an authenticated user.
 */
using System;

namespace Obtavik.DesktopConnector.WebService.Filters
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public class AuthorizationConfigAttribute : Attribute
    {
        public AuthorizationConfigAttribute()
        {
            Anonymous = false;
        }

        public bool Anonymous { get; set; }
    }
}
