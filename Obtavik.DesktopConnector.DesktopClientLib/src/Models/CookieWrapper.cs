using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Obtavik.DesktopConnector.DesktopClientLib.CookieUtil;

namespace Obtavik.DesktopConnector.DesktopClientLib.Models
{
    /// <summary>
    /// The state of the desktop-id cookie in one browser's cookie store; read in the background
    /// </summary>
    public class CookieWrapper : INotifyPropertyChanged
    {
        private bool? _hasCookie;
        private bool? _hasExpectedValue;
        private bool _needVerify = true;

        public CookieWrapper(BrowserType browserType, Uri baseUri, string cookieName, int maxAgeSeconds, string expectedValue)
        {
            Task.Run(() => Read(browserType, baseUri, cookieName, expectedValue));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Null while unknown
        /// </summary>
        public bool? HasCookie
        {
            get { return _hasCookie; }
            private set { _hasCookie = value; Changed(nameof(HasCookie)); }
        }

        public bool? HasExpectedValue
        {
            get { return _hasExpectedValue; }
            private set { _hasExpectedValue = value; Changed(nameof(HasExpectedValue)); }
        }

        /// <summary>
        /// The cookie store could not be read, so the cookie must be checked in the browser
        /// </summary>
        public bool NeedVerify
        {
            get { return _needVerify; }
            private set { _needVerify = value; Changed(nameof(NeedVerify)); }
        }

        private void Read(BrowserType browserType, Uri baseUri, string cookieName, string expectedValue)
        {
            var browserImpl = CookieHandler.GetBrowserImpl(browserType);
            if (browserImpl == null || baseUri == null || !browserImpl.CookieStoreFound())
            {
                return;
            }
            var cookie = browserImpl.GetCookie(baseUri.Host, baseUri.AbsolutePath, cookieName);
            HasCookie = cookie != null && cookie.HasValue() && !cookie.IsExpired;
            HasExpectedValue = HasCookie.Value && string.Equals(cookie.Value, expectedValue, StringComparison.OrdinalIgnoreCase);
            NeedVerify = false;
        }

        private void Changed(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
