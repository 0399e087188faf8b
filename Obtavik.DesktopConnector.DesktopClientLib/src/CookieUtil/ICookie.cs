using System;
using Obtavik.DesktopConnector.DesktopClientLib.CookieUtil.BrowserImpl;

namespace Obtavik.DesktopConnector.DesktopClientLib.CookieUtil
{
    public enum BrowserType
    {
        Unknown,              // unknown

        Chrome,               // google chrome
        FireFox,              // mozilla firefox
        InternetExplorer,     // microsoft internet explorer / microsoft windows webbrowser control
        InternetExplorerFile, // microsoft internet explorer / microsoft windows webbrowser control
        Opera,                // opera
        Safari,               // apple safari
        Edge,                 // microsoft edge
    }

   
    /// <summary>
    /// Browser cookie.
    /// Note: Domain is set the same way the browsers set them - for instance: ".domain.com", which means the cookie is valid for all (sub-)domains of "domain.com".
    /// If the domain is specified with "www.domain.com", the cookie is still valid for all (sub-)domains of "domain.com" (e.g. "https://ubuntu.domain.com").
    /// </summary>
    public interface ICookie
    {
        string Name { get; set; }

        string Domain { get; set; } // cannot start with http(s) - will match all its sub-domains
        string Path { get; set; }

        string Value { get; set; }
        bool IsEmpty { get; }

        bool Secure { get; set; }
        bool HttpOnly { get; set; }

        DateTime CreatedUtc { get; set; }
        DateTime ExpiresUtc { get; set; }

        bool IsExpired { get; }
        int SecondsUntilExpiry { get; }

        bool HasValue();
    }
}
