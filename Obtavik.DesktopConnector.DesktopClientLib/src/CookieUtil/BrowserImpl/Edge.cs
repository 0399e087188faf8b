/*
 * Answers every cookie request for this browser with a fixed result: no cookie store is reported,
 * lookups give an empty array or null, setting gives null, deletions return -1, and all three
 * capability flags are false.
 */
using System;

namespace Obtavik.DesktopConnector.DesktopClientLib.CookieUtil.BrowserImpl
{
  class Edge : IBrowserImpl
  {
    public bool CookieStoreFound()
    {
      return false;
    }

    public ICookie[] GetCookies(string domain, string path, string name)
    {
      // An empty array, not null, lets callers loop over the result without a null check.
      return new ICookie[0];
    }

    public ICookie GetCookie(string domain, string path, string name)
    {
      return null;
    }

    public ICookie SetCookie(string domain, string path, string name, string value, bool secure, bool httpOnly, DateTime? expiresUtc)
    {
      return null;
    }

    private int DeleteCookie(long createdUtc)
    {
      return -1;
    }

    public int DeleteCookies(string domain, string path, string name)
    {
      return -1;
    }

    public bool CanSet
    {
      get { return false; }
    }

    public bool CanSetWhileExecuting
    {
      get { return false; }
    }

    public bool NeedVerifyIfExecuting
    {
      get { return false; }
    }

  }
}
