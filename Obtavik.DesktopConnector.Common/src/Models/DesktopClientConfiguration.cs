using System;
using System.Collections.Generic;

namespace Obtavik.DesktopConnector.Common.Models
{
    /// <summary>
    /// Describes the DesktopConnector configuration as a POCO object.
    /// </summary>
    public class DesktopClientConfiguration
    {
        /// <summary>
        /// Desktop client identifier. Upon creation it will be automatically assigned via Guid.NewGuid()
        /// </summary>
        public Guid DesktopId { get; set; }

        /// <summary>
        /// Services section from app.config
        /// </summary>
        public List<ServiceInfo> Services { get; set; }

        /// <summary>
        /// Default constructor. Sets a new desktop identifier and an empty service list.
        /// </summary>
        public DesktopClientConfiguration()
        {
            DesktopId = Guid.NewGuid();
            Services = new List<ServiceInfo>();
        }

        /// <summary>
        /// Constructor to create configuration with initializing the service info
        /// </summary>
        /// <param name="baseUri"></param>
        public DesktopClientConfiguration(Uri baseUri)
            : this()
        {
            var svc = new ServiceInfo
                      {
                          Name = baseUri.Host,
                          BaseUri = baseUri
                      };
            Services.Add(svc);
        }
        /// <summary>
        /// Describes the named Databridge service available to the current database
        /// </summary>
        public class ServiceInfo
        {
            /// <summary>
            /// New constructor
            /// </summary>
            public ServiceInfo()
            {
            }

            private Uri _uri;
            /// <summary>
            /// The service name. A short name to identify the service.
            /// </summary>
            public string Name { get; set; }
            /// <summary>
            /// URI to the service base address, if not protocol, host and path. Does not include args, etc.
            /// A trailing slash is appended when missing.
            /// </summary>
            public Uri BaseUri
            {
                get { return _uri; }
                set
                {
                    _uri = CreateValidBaseUri(value);
                }
            }
            /// <summary>
            /// Automatically start the service on desktop client startup
            /// </summary>
            public bool AutoStart
            {
                get { return _autoStart; }
                set { _autoStart = value; }
            }

            private bool _autoStart = true;

            private static Uri CreateValidBaseUri(Uri uri)
            {
                if (!uri.IsAbsoluteUri) throw new ArgumentException("BaseUri must be an absolute Uri");
                if (uri.AbsoluteUri.EndsWith("/"))
                {
                    return uri;
                }

                string fixUri = uri.AbsoluteUri + "/";
                return new Uri(fixUri, UriKind.Absolute);
            }
        }
    }
}
