using System;

namespace Obtavik.DesktopConnector.DesktopClientLib.CookieUtil.BrowserImpl
{
    public enum ChromeCookiePriority
    {
        Low = 1,
        Medium,
        High
    }

    public interface IBrowserImpl
    {
        /// <summary>
        /// Check if CookieStore file is found
        /// </summary>
        /// <returns>True if found, false otherwise</returns>
        bool CookieStoreFound();

        /// <summary>
        /// Get all cookies from the db store matching domain, path, name. if input are null, return all
        /// </summary>
        /// <param name="domain">domain to match</param>
        /// <param name="path">path to match</param>
        /// <param name="name">name to match</param>
        /// <returns></returns>
        ICookie[] GetCookies(string domain, string path, string name);

        /// <summary>
        /// Get cookie, if multiple matched, return one with the highest priority. If two have the same max priority, 
        /// return the one with the longer domain.
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="path"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        ICookie GetCookie(string domain, string path, string name);

        ICookie SetCookie(string domain, string path, string name, string value, bool secure, bool httpOnly, DateTime? expiresUtc);
        /// <summary>
        /// Delete all cookies matching criteria (domain and path must match exactly, name can have '*' at the end for wildcard search)
        /// Wildcard only applies to the cookie's name.  If name is only '*' it will be ignored (meaning match all cookie names).
        /// </summary>
        /// <param name="domain">cookie domain must match exactly - no wildcard allowed</param>
        /// <param name="path">cookie path must match exactly - no wildcard allowed</param>
        /// <param name="name">cookie name can end with '*' to denote wildcard search</param>
        /// <returns>Number of cookies deleted.</returns>
        int DeleteCookies(string domain, string path, string name);

        /// <summary>
        /// Check whether browser needs to be closed before it will allow the modification.
        /// </summary>
        bool CanSet { get; }

        /// <summary>
        /// Indicates if set cookie operations are supported while the browser is executing (maintains an exclusive lock on the cookie store).
        /// </summary>
        bool CanSetWhileExecuting { get; }

        /// <summary>
        /// Indicates if set cookie operations are supported while the browser is executing and requires to verify if the browser is running.
        /// </summary>
        bool NeedVerifyIfExecuting { get; }
    }
}
