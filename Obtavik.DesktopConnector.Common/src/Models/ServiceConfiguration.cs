// ReSharper disable InconsistentNaming

using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Obtavik.DesktopConnector.Common.Models
{
    /// <summary>
    /// Holds service endpoint URIs together with a cache lifetime: Expires is set from
    /// ServiceFound, and IsExpired tells callers when to reload. Both are left out of XML and JSON,
    /// so a deserialized copy gets a fresh short expiry from the constructor.
    /// </summary>
    public class ServiceConfiguration
    {
        #region Constructors ==========================================

        public ServiceConfiguration()
        {
            this.ServiceFound = false;
            // A new instance starts as not found and is treated as stale after FAILEXPIRY seconds.
            this.Expires = DateTime.UtcNow.AddSeconds(FAILEXPIRY);
        }

        #endregion

        #region Constants  ============================================

        private const int SUCCESSEXPIRY = 600; // ten minutes
        private const int FAILEXPIRY = 10; //10 seconds

        #endregion

        #region Locals ================================================

        private bool serviceFound;

        #endregion




        #region Properties ================================================

        [XmlIgnore]
        [JsonIgnore]
        public bool ServiceFound
        {
            get
            {
                return this.serviceFound;
            }
            set
            {
                this.serviceFound = value;
                // Setting the flag always restarts the clock: true gives 600 seconds and false
                // gives 10, even when the value did not change.
                int expires = value ? SUCCESSEXPIRY : FAILEXPIRY;
                this.Expires = DateTime.UtcNow.AddSeconds(expires);
            }
        }

        [XmlIgnore]
        [JsonIgnore]
        public DateTime Expires { get; set; }

        public Uri SessionUri { get; set; }

        public Uri AbandonClientUri { get; set; }

        public Uri VersionUri { get; set; }

        public Uri MessagesUri { get; set; }

        public Uri NotificationsUri { get; set; }

        public bool IsExpired()
        {
            return this.Expires < DateTime.UtcNow;
        }

        public Uri GetMessageUri(Guid messageId)
        {
            // The id is resolved relative to MessagesUri: a base ending in a slash gets the id
            // appended, otherwise its last path segment is replaced. Returns null when MessagesUri
            // is unset.
            return this.MessagesUri != null ? new Uri(this.MessagesUri, messageId.ToString()) : null;
        }

        public Uri MyDesktopIdUri { get; set; }

        public Uri DesktopIdCookieUri { get; set; }

        public string DesktopIdCookieName { get; set; }

        public int DesktopIdCookieMaxAgeSeconds { get; set; }

        public Uri BrowserConnectPageUri { get; set; }
        #endregion
        #region Downloads =====================================================

        public Uri DesktopClientWindowsDownloadUri { get; set; }

        public Uri DesktopClientMACDownloadUri { get; set; }
        #endregion
    }
}
