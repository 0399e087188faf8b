/*
 * Describes one browser and holds the cookie status of the desktop-identity cookie for the web
 * service it is paired with. GetPropertiesAsync loads the cookie name, lifetime and URI from the
 * service configuration. It can then build a CookieWrapper from those values. The CookieWrapper
 * setter copies the wrapper's current status into HasCookie, HasCorrectCookie and NeedVerifyCookie
 * and subscribes to later changes. Each of these properties raises PropertyChanged only when its
 * value really changes, so bound interface elements update without redundant notifications.
 */
using Obtavik.DesktopConnector.Common.Models;
using Obtavik.DesktopConnector.DesktopClientLib.Configuration;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Media;
using Obtavik.DesktopConnector.DesktopClientLib.CookieUtil;

namespace Obtavik.DesktopConnector.DesktopClientLib.Models
{
    /// <summary>
    /// Composite class grouping Browser and ServiceInfo related classes
    /// </summary>
    public class BrowserInfo: INotifyPropertyChanged
    {
        #region "properties"

        #region "Browser attributes"
        public BrowserType BrowserType { get; set; }
        public string Name { get; set; }
        public bool IsRunning { get; set; }
        public ImageSource Icon { get; set; }
        public Bitmap IconAsBitmap { get; set; }
        public string ExePath { get; set; }
        public string Version { get; set; }
        #endregion
        
        #region "ServiceInfo attributes"
        public ServiceInfo ServiceInfo { get; set; }
        /// <summary>
        /// When ServiceInfo is absent, these derived properties fall back to Guid.Empty or null
        /// instead of throwing.
        /// </summary>
        public Guid ServiceId => ServiceInfo != null ? ServiceInfo.ServiceId : Guid.Empty;
        public string ServiceName => ServiceInfo != null ? ServiceInfo.Name : null;
        public Uri BaseUri => ServiceInfo != null? ServiceInfo.BaseUri: null;
        public string DesktopIdCookieName { get; set; }
        public Uri DesktopIdCookieUri { get; set; }
        public int CookieMaxAgeSeconds { get; set; }
        public string UriScheme { get; set; }
        private CookieWrapper _cookieWrapper = null;
        /// <summary>
        /// The setter detaches from the previous wrapper first, so that wrapper's events no longer
        /// update this object. It then copies the new wrapper's current values so the status is
        /// correct before any event arrives. Assigning null only detaches and leaves the last
        /// status values in place.
        /// </summary>
        public CookieWrapper CookieWrapper {
            get => _cookieWrapper;
            set {
                if (_cookieWrapper != null) {
                    _cookieWrapper.PropertyChanged -= CookieWrapper_PropertyChanged;
                }

                _cookieWrapper = value;
                if (_cookieWrapper != null) {
                    HasCookie = _cookieWrapper.HasCookie;
                    HasCorrectCookie = _cookieWrapper.HasExpectedValue;
                    NeedVerifyCookie = _cookieWrapper.NeedVerify;
                    _cookieWrapper.PropertyChanged += CookieWrapper_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Does nothing when ServiceInfo is null. The name and max age must be set before
        /// CreateCookieWrapper runs, because the wrapper is built from them.
        /// </summary>
        public async Task GetPropertiesAsync(bool forceRefresh = false)
        {
            // Retreive these 3 properties from the serviceConfig
            if (this.ServiceInfo != null)
            {
                ServiceConfiguration serviceConfig = await this.ServiceInfo.GetServiceConfigAsync(forceRefresh);
                this.DesktopIdCookieName = serviceConfig.DesktopIdCookieName;
                this.CookieMaxAgeSeconds = serviceConfig.DesktopIdCookieMaxAgeSeconds;
                this.DesktopIdCookieUri = ServiceInfo.GetDesktopIdCookieUri(serviceConfig, throwExceptions: false);
                // Without this setting, no wrapper is created and the cookie status keeps whatever
                // values it already had.
                if (Settings.EnableGetBrowserCookies) {
                    this.CreateCookieWrapper();
                }
            }
        }

        /// <summary>
        /// Null means the cookie status is not yet known. Nullable Equals treats two nulls as
        /// equal, so null→false notifies but false→false does not.
        /// </summary>
        private bool? _hasCookie = null;
        public bool? HasCookie {
            get => _hasCookie;
            set {

                if (!_hasCookie.Equals(value)) {
                    _hasCookie = value;
                    OnPropertyChanged("HasCookie");
                }
            }
        }
        

        private bool? _hasCorrectCookie = null;
        public bool? HasCorrectCookie {
            get => _hasCorrectCookie;
            set {
                if (!_hasCorrectCookie.Equals(value)) {
                    _hasCorrectCookie = value;
                    OnPropertyChanged("HasCorrectCookie");
                }
            }
        }

        /// <summary>
        /// Unlike the other two status flags, this one starts as false rather than unknown.
        /// </summary>
        private bool _needVerifyCookie = false;
        public bool NeedVerifyCookie {
            get => _needVerifyCookie;
            set {
                if (!_needVerifyCookie.Equals(value)) {
                    _needVerifyCookie = value;
                    OnPropertyChanged("NeedVerifyCookie");
                }
            }
        }

        #endregion

        #region "INotifyPropertyChanged implementation"

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }
        #endregion

        #endregion

        #region "methods"

        // The cookie has changed, just udate the properties of this object.
        private void CookieWrapper_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            // The cast holds because this handler is only ever attached to a CookieWrapper in the
            // CookieWrapper setter.
            CookieWrapper cookieWrapper = (CookieWrapper)sender;
            switch (e.PropertyName) {
                case "HasCookie":
                    this.HasCookie = cookieWrapper.HasCookie;
                    break;
                // The wrapper's HasExpectedValue and NeedVerify map onto this object's differently
                // named HasCorrectCookie and NeedVerifyCookie. Any other property name is ignored.
                case "HasExpectedValue":
                    this.HasCorrectCookie = cookieWrapper.HasExpectedValue;
                    break;
                case "NeedVerify":
                    this.NeedVerifyCookie = cookieWrapper.NeedVerify;
                    break;
            }
        }

        public void CreateCookieWrapper()
        {
            // Reads BrowserType, BaseUri, DesktopIdCookieName and CookieMaxAgeSeconds as they are
            // now. Assigning through the property, rather than the field, runs the subscription
            // and status copy.
            this.CookieWrapper = new CookieWrapper(this.BrowserType, this.BaseUri, this.DesktopIdCookieName, this.CookieMaxAgeSeconds, Settings.DesktopId.ToString());
        }

        #endregion

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is BrowserInfo)) return false;
            if (object.ReferenceEquals(this, obj)) return true;

            BrowserInfo otherBrowserInfo = (BrowserInfo)obj;
            // Compares the browser identity, the running state, HasCookie and the service fields.
            // HasCorrectCookie, NeedVerifyCookie, the icons and the cookie settings do not take
            // part.
            return Name.Equals(otherBrowserInfo.Name) &&
                      IsRunning == otherBrowserInfo.IsRunning &&
                      HasCookie == otherBrowserInfo.HasCookie &&
                      ExePath == otherBrowserInfo.ExePath &&
                      Version == otherBrowserInfo.Version &&
                      ServiceId.Equals(otherBrowserInfo.ServiceId) &&
                    (ServiceName == otherBrowserInfo.ServiceName) &&
                    ((BaseUri == null && otherBrowserInfo.BaseUri == null) || ((BaseUri != null) && (BaseUri.Equals(otherBrowserInfo.BaseUri))));
        }

        public override int GetHashCode()
        {
            unchecked {
                int hash = 17;
                hash = hash * 31 + (Name != null ? Name.GetHashCode() : 0);
                hash = hash * 31 + (ExePath != null ? ExePath.GetHashCode() : 0);
                hash = hash * 31 + (Version != null ? Version.GetHashCode() : 0);
                hash = hash * 31 + ServiceId.GetHashCode();
                return hash;
            }
        }

    }
}
