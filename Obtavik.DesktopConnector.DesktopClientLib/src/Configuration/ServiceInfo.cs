/*
 * Holds one service connection's settings and the state derived from them, raising PropertyChanged
 * on each change so a bound view can follow it. BaseUri is normalized to an absolute http or https
 * address ending in '/', and changing it clears the cached service configuration, the availability
 * flag and the resolved host entry. Availability is learned lazily: reading ServiceAvailable or
 * calling IsServiceAvailableAsync fetches the configuration through GetServiceConfigAsync, which
 * runs one fetch at a time and caches the result until it expires. The cached configuration and
 * the static DesktopId setting then build the desktop-id cookie address. The TryCreate helpers
 * turn the validation exceptions into a false result and a message.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Obtavik.DesktopConnector.Common;
using Obtavik.DesktopConnector.Common.Communication;
using Obtavik.DesktopConnector.Common.Configuration;
using Obtavik.DesktopConnector.Common.Models;

namespace Obtavik.DesktopConnector.DesktopClientLib.Configuration
{
    /// <summary>
    /// Keyed by ServiceId for use in a keyed collection; Equals and GetHashCode below compare by
    /// value.
    /// </summary>
    [Serializable]
    public sealed class ServiceInfo : IServiceInfo, IKeyedCollectionItem<Guid>, System.ComponentModel.INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// AutoStart returns this while _autoStart is still null, and the Empty and Nothing
        /// factories use it too.
        /// </summary>
        private const bool _defaultAutoStart = true;
        private Guid _serviceId;
        private string _name;
        private Uri _baseUri;
        /// <summary>
        /// Null means never assigned, so the getter can fall back to the default while a stored
        /// false stays distinct from an unset value.
        /// </summary>
        private bool? _autoStart;
        private bool _needCleanup;
        /// <summary>
        /// Three states: null means unknown and triggers a fetch on the next read; true and false
        /// hold the last fetched result.
        /// </summary>
        private bool? _serviceAvailable;
        private bool _refreshing;

        /// <summary>
        /// Last configuration fetched from the server; null until the first fetch and after any
        /// BaseUri change.
        /// </summary>
        private ServiceConfiguration _serviceConfig;
        /// <summary>
        /// Cached DNS result for the BaseUri host, cleared with the rest of the cached state when
        /// BaseUri changes.
        /// </summary>
        private IPHostEntry _ipHostEntry;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Get/set the service id.
        /// </summary>
        public Guid ServiceId
        {
            get { return _serviceId; }
            set
            {
                // Write-once rule: a fresh instance holds Guid.Empty and accepts one id. Assigning
                // the same id again does nothing, while any other value, Guid.Empty included,
                // throws.
                if (_serviceId.Equals(value))
                    return; // value matches current; ignore

                if (_serviceId.Equals(Guid.Empty))
                {
                    // current value is empty, set value
                    _serviceId = value;
                    OnPropertyChanged(nameof(ServiceId));
                }
                else
                    throw new InvalidOperationException("Cannot change Service Id");
            }
        }

        /// <summary>
        /// Get/set the service name. This property is optional. If an empty string
        /// is assigned, then a default name is returned.
        /// </summary>
        public string Name
        {
            get
            {
                // Both null and empty stored names fall back to a name built from BaseUri, for
                // example "host:8080".
                return string.IsNullOrEmpty(_name) ? CreateDefaultName() : _name;
            }

            set
            {
                // Compares against the stored field, not the getter, so assigning text equal to
                // the default name stores it as an explicit name.
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// Get/set the service's BaseUri.
        /// </summary>
        /// <remarks>
        /// The BaseUri property cannot be null, and must have an absolute path.
        /// An ArgumentException is thrown if these conditions are not met.
        /// </remarks>
        [XmlIgnore]
        public Uri BaseUri
        {
            get
            {
                return _baseUri;
            }

            set
            {
                // Skipping equal values matters for null: assigning null while the field is
                // already null never reaches the validation below, which lets the Empty factory
                // set BaseUri = null. A null that replaces a real address throws
                // ArgumentException.
                if (value != _baseUri)
                {
                    _baseUri = CreateValidBaseUri(value);

                    OnPropertyChanged(nameof(BaseUri));
                    // BaseUrl is derived from BaseUri, so listeners of either name are told.
                    OnPropertyChanged(nameof(BaseUrl));

                    // reset the state
                    _serviceConfig = null;
                    // Setting false first raises the ServiceAvailable change when the flag was
                    // true or unknown. Resetting the field to null right after marks it unknown
                    // again, so the next read fetches from the new address.
                    ServiceAvailable = false;
                    _serviceAvailable = null;
                    _ipHostEntry = null;
                }
            }
        }

        /// <summary>
        /// Provides the error message (if available) that explains the most recent
        /// failure while attempting to get the BaseUri's IPHostEntry.
        /// </summary>
        [XmlIgnore]
        public string BaseUriErrorMessage { get; private set; }

        /// <summary>
        /// Get/set the service's base URL. The BaseUrl is the string representation of BaseUri.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The configuration file must be able to serialize the base url. Serialization of an 
        /// Uri property (ie, the BaseUri property) fails in the initial implementation.
        /// </para>
        /// <para>
        /// This property allows the base url to be serialized as a string, and provides a valid 
        /// Uri for the Uri (ie, the BaseUri property).
        /// </para>
        /// </remarks>
        public string BaseUrl
        {
            get
            {
                // XmlSerializer writes this string because BaseUri itself is marked XmlIgnore.
                return BaseUri != null ? BaseUri.ToString() : string.Empty;
            }

            set
            {
                // Validates the string form first: an empty string throws ArgumentException, and
                // an unparsable one throws ArgumentException carrying the parser's message. The
                // BaseUri setter then normalizes again, which leaves the already-slashed address
                // unchanged.
                BaseUri = CreateValidBaseUri(value);
            }
        }

        /// <summary>
        /// Determines if the service is available.
        /// <remarks>
        /// True if the service is availble; otherwise, false;
        /// </remarks>
        /// </summary>
        [XmlIgnore]
        public bool ServiceAvailable
        {
            get
            {
                // An unknown state blocks the caller on a synchronous configuration fetch, which
                // may be a network round trip.
                if (_serviceAvailable == null)
                {
                    // get the configuration
                    var serviceConfig = GetServiceConfig();

                    // GetServiceConfig already sets the flag through the private setter when it
                    // refetches; this assignment also covers a configuration served from cache.
                    _serviceAvailable = serviceConfig.ServiceFound;
                }

                return _serviceAvailable == true;
            }

            private set
            {
                // An unknown flag reads as false here, so the extra null test below still stores
                // and announces a false result the first time.
                var currentValue = _serviceAvailable.GetValueOrDefault();
                if (value != currentValue || _serviceAvailable == null)
                {
                    // update it
                    _serviceAvailable = value;

                    OnPropertyChanged(nameof(ServiceAvailable));
                }
            }
        }

        /// <summary>
        /// Unlike the synchronous property, this method swallows failures: the flag stays null, the
        /// method returns false, and the next call tries the fetch again.
        /// </summary>
        public async Task<bool> IsServiceAvailableAsync()
        {
            if (_serviceAvailable == null)
            {
                try
                {
                    var serviceConfig = await GetServiceConfigAsync();
                    // Assigns the field without raising PropertyChanged; GetServiceConfigAsync has
                    // already raised it if it refetched.
                    _serviceAvailable = serviceConfig.ServiceFound;
                }
                catch (Exception)
                {
                    // Ignore;
                }
            }

            return _serviceAvailable == true;
        }
        
        [XmlIgnore]
        public bool Refreshing
        {
            get
            {
                return _refreshing;
            }

            private set
            {
                // The event is raised only on a real change, so a bound busy indicator sees one
                // true and one false per refresh.
                if (value != _refreshing)
                {
                    _refreshing = value;
                    OnPropertyChanged(nameof(Refreshing));
                }
            }
        }

        /// <summary>
        /// Refreshes the cached ServiceConfiguration stored in _serviceConfig.
        /// </summary>
        public void Refresh()
        {
            // Forces a fetch even when the cached configuration has not expired; the result goes
            // into the cache and is not returned.
            GetServiceConfig(true);
        }

        /// <summary>
        /// Asynchronously refreshes the cached ServiceConfiguration stored in _serviceConfig.
        /// </summary>
        public async Task RefreshAsync()
        {
            await GetServiceConfigAsync(true);
        }

        /// <summary>
        /// Gets the cached service configuration, and replaces it with a new
        /// configuration from the server if forced or expired.
        /// </summary>
        /// <remarks>
        /// The resulting ServiceConfiguration instance is always non-null. If the request
        /// to the server fails, then the returned instance will have ServiceFound = false, and
        /// all other properties set according to defaults.
        /// </remarks>
        public ServiceConfiguration GetServiceConfig(bool forceRefresh = false)
        {
            // The async fetch runs on the thread pool, so its continuations resume off the
            // caller's synchronization context. Blocking the WPF UI thread here therefore does not
            // wait on a continuation queued to that same blocked thread.
            var task = Task.Run(async () => await GetServiceConfigAsync(forceRefresh));
            return task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// Allows one fetch at a time, so concurrent callers that find the cache stale queue up
        /// instead of each contacting the server.
        /// </summary>
        SemaphoreSlim _getServiceConfigSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Asynchronously retrieves the cached ServiceConfiguration and
        /// refreshes the cache if forced or expired.
        /// </summary>
        public async Task<ServiceConfiguration> GetServiceConfigAsync(bool forceRefresh = false)
        {
            // return the cached config while it is valid
            if (!forceRefresh
                && _serviceConfig != null
                && !_serviceConfig.IsExpired())
            {
                return _serviceConfig;
            }

            // The cache is checked again after the semaphore is acquired. A caller that waited may
            // find that the caller ahead of it already stored a fresh configuration, and then no
            // second request is sent.
            try
            {
                // always return a config after awaiting for semaphore
                await _getServiceConfigSemaphore.WaitAsync();

                // check for expired
                if (forceRefresh
                    || _serviceConfig == null
                    || _serviceConfig.IsExpired())
                {
                    // refresh
                    Refreshing = true;
                    // GetServiceConfigFromServerAsync never returns null, so the ServiceFound read
                    // below always has an instance.
                    _serviceConfig = await GetServiceConfigFromServerAsync();

                    // Keeps the availability flag in step with every fetch and raises
                    // ServiceAvailable when it changes.
                    ServiceAvailable = _serviceConfig.ServiceFound;
                }

                return _serviceConfig;
            }
            finally
            {
                // Runs on success and on failure, so Refreshing returns to false and the semaphore
                // is freed for the next caller even when the fetch throws.
                Refreshing = false;
                _getServiceConfigSemaphore.Release();
            }
        }

        /// <summary>
        /// Asynchronously get a new [uncached] ServiceConfiguration from the server. 
        /// </summary>
        /// <remarks>
        /// Always returns a non-null ServiceConfiguration object. If the request sent to the
        /// server fails, then the returned instance will have ServiceFound = false, and all
        /// other properties set according to defaults.
        /// </remarks>
        private async Task<ServiceConfiguration> GetServiceConfigFromServerAsync()
        {
            var uri = new Uri (BaseUri, Obtavik.DesktopConnector.Common.Configuration.Config.ServiceConfigPath);
            var result = await RestClient.GetAsync(ServiceId, uri);
        
            ServiceConfiguration serviceConfig = null;
            // Success requires a successful call that yields a non-null configuration, which is
            // then marked as found; every other outcome is only logged.
            if (result.Success && result.TryGetData(out serviceConfig) && serviceConfig != null)
            {
                // set default
                serviceConfig.ServiceFound = true;
            }
            else if (result.Exception != null)
            {
                // unable to connect or bad response
                Trace.WriteLine("Failed to get service configuration: " + result.Exception.Message, "ERROR");
            }
            else
            {
                // When there is no exception, the status code and raw data are traced to show why
                // the response was rejected.
                var error = (result == null) ? string.Empty : ": " + result.StatusCode + " / " + result.Data;
                Trace.WriteLine("Failed to get service configuration" + error, "ERROR");
            }

            // Substitutes a fresh configuration that was never marked as found, so callers always
            // receive an instance.
            return serviceConfig ?? new ServiceConfiguration();
        }

        /// <summary>
        /// Gets or sets whether or not the service should start automatically.
        /// </summary>
        public bool AutoStart
        {
            // An unassigned value reads as true.
            get { return _autoStart ?? _defaultAutoStart; }
            set
            {
                // Compares against the nullable field, so the first assignment, even of true, is
                // stored and raised.
                if (value != _autoStart)
                {
                    _autoStart = value;
                    OnPropertyChanged(nameof(AutoStart));
                }
            }
        }

        /// <summary>
        /// Determines if this instance was removed from a ServiceCollection and
        /// should be cleaned up when the client is stopped.
        /// </summary>
        public bool NeedCleanup
        {
            get { return _needCleanup; }
            set
            {
                // The copy constructor does not carry this flag over; only Clone does.
                if (value != _needCleanup)
                {
                    _needCleanup = value;
                    OnPropertyChanged(nameof(NeedCleanup));
                }
            }
        }

        /// <summary>
        /// Gets an empty instance.
        /// </summary>
        [XmlIgnore]
        public static ServiceInfo Empty
        {
            get
            {
                // Returns a new instance on every read, built through the serializer constructor.
                // ServiceId = Guid.Empty does nothing on the fresh field, and BaseUri = null is
                // skipped by the setter's equality test, so no validation runs.
                return new ServiceInfo
                {
                    ServiceId = Guid.Empty,
                    Name = string.Empty,
                    BaseUri = null,
                    AutoStart = _defaultAutoStart,
                };
            }
        }

        /// <summary>
        /// Gets an instance that represents "nothing".
        /// </summary>
        [XmlIgnore]
        public static ServiceInfo Nothing
        {
            get
            {
                return new ServiceInfo
                {
                    ServiceId = Guid.Empty,
                    Name = string.Empty,
                    BaseUri = new Uri("http://nothing"),
                    AutoStart = _defaultAutoStart,
                };
            }
        }

        /// <summary>
        /// Private ctor, called from XmlSerializer
        /// </summary>
        private ServiceInfo()
        {
        }

        /// <summary>
        /// Private ctor, called from all others
        /// </summary>
        private ServiceInfo(
            Guid serviceId,
            string name,
            Uri uri,
            bool? autoStart
            )
        {
            // An empty id is replaced with a new one, so instances built here never carry
            // Guid.Empty. The copy constructor keeps the source id, while the other public
            // constructors pass Guid.NewGuid().
            ServiceId = serviceId.Equals(Guid.Empty) ? Guid.NewGuid() : serviceId;

            // set the Uri before the name
            BaseUri = uri;
            Name = name;

            // Same default as _defaultAutoStart, but stored explicitly, so _autoStart is never
            // null after this constructor.
            AutoStart = autoStart == null ? true : autoStart.Value;
        }

        /// <summary>
        /// Initializes a new instance with the specified settings.
        /// </summary>
        public ServiceInfo(
            string name,
            Uri uri,
            bool? autoStart = null
            ) : this(Guid.NewGuid(), name, uri, autoStart)
        {
        }

        /// <summary>
        /// Initializes a new instance with the specified settings.
        /// </summary>
        public ServiceInfo(Uri uri, bool? autoStart) : this(Guid.NewGuid(), null, uri, autoStart)
        {
        }

        /// <summary>
        /// Initializes a new instance using the settings of another instance.
        /// </summary>
        public ServiceInfo(ServiceInfo serviceInfo)
            : this(serviceInfo.ServiceId, serviceInfo.Name, serviceInfo.BaseUri, serviceInfo.AutoStart)
        {
        }

        /// <summary>
        /// Implements the IKeyedCollectionItem method to return the unique ServiceId;
        /// </summary>
        public Guid GetKeyForItem()
        {
            // The key is the write-once ServiceId, so an item's key cannot change while it sits in
            // a collection.
            return ServiceId;
        }

        /// <summary>
        /// Gets the Uri used to cookiefy the desktop_id with the client which then
        /// allows the service to redirect events to the desktop application.
        /// </summary>
        public async Task<Uri> GetDesktopIdCookieUriAsync(bool throwExceptions)
        {
            // get or refresh the service config
            var serviceConfig = await GetServiceConfigAsync();
            // Uses the cached configuration while it is fresh and otherwise fetches once. A failed
            // fetch yields ServiceFound false, which triggers the first error below.
            return GetDesktopIdCookieUri(serviceConfig, throwExceptions);
        }

        /// <summary>
        /// Gets the Uri used to cookiefy the desktop_id with the client which then
        /// allows the service to redirect events to the desktop application.
        /// </summary>
        public static Uri GetDesktopIdCookieUri(ServiceConfiguration serviceConfig, bool throwExceptions)
        {
            Exception ex = null;

            // Checks run in order and only the first failure is reported: service unavailable,
            // then cookie address missing, then empty desktop id.
            if (!serviceConfig.ServiceFound)
            {
                ex = new InvalidOperationException("GetDesktopIdCookieUri: Service is not available");
            }
            else if (serviceConfig.DesktopIdCookieUri == null)
            {
                ex = new ConfigurationErrorsException("GetDesktopIdCookieUri: DesktopIdCookieUri is not defined");
            }
            else if (Guid.Empty.Equals(Settings.DesktopId))
            {
                ex = new ArgumentException("GetDesktopIdCookieUri: Empty desktop client Id not allowed, cannot create cookie", "desktopId");
            }

            if (ex != null)
            {
                // With throwExceptions false, the failure becomes a traced warning and a null
                // result that callers must test for.
                if (throwExceptions)
                {
                    throw ex;
                }
                else
                {
                    Trace.WriteLine("GetDesktopIdCookieUri: " + ex.Message, "WARNING");
                    return null;
                }
            }

            // compose the uri
            var uri = serviceConfig.DesktopIdCookieUri;
            var builder = new UriBuilder(uri);

            // add the query parameters
            builder.Query = $"desktopid={Settings.DesktopId}&expires={serviceConfig.DesktopIdCookieMaxAgeSeconds}";

            return builder.Uri;
        }

        /// <summary>
        /// Asynchronously resolves the BaseUri's IPHostEntry, to make sure the
        /// BaseUri is valid.
        /// </summary>
        /// <remarks>
        /// Returns true and caches the entry if successful, otherwise
        /// returns false and populates the BaseUriErrorMessage property.
        /// </remarks>
        public async Task<bool> TryResolveBaseUriAsync()
        {
            // GetHostEntryAsync already caches a successful result; a null means the reason is in
            // BaseUriErrorMessage.
            var entry = await GetHostEntryAsync();
            if (entry != null)
            {
                _ipHostEntry = entry;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Asynchronously gets the IPHostEntry for the uris's Host property,
        /// and sets the BaseUriErrorMessage to the most recent exception message,
        /// if resolution failed.
        /// </summary>
        /// <remarks>
        /// Returns the entry if successful, otherwise returns null and
        /// populates the BaseUriErrorMessage property.
        /// </remarks>
        internal async Task<IPHostEntry> GetHostEntryAsync()
        {
            // Cleared on every call, so the message always describes the latest attempt only.
            BaseUriErrorMessage = null;

            // cache it
            if (_ipHostEntry != null)
                return _ipHostEntry;

            var uri = BaseUri;

            if (uri == null)
            {
                BaseUriErrorMessage = "BaseUri is not defined";
                Trace.WriteLine(BaseUriErrorMessage, "WARNING");
                return null;
            }

            if (!uri.IsAbsoluteUri)
            {
                BaseUriErrorMessage = "Invalid BaseUri, must be absolute: " + uri.Host;
            }

            // if this fails, the host is undefined
            _ipHostEntry = await UriHelper.GetHostEntryAsync (uri.Host);
            // A null result leaves the cache empty, so the next call tries the resolution again.
            if (_ipHostEntry == null)
            {
                BaseUriErrorMessage = "Invalid BaseUri, could not resolve hostname " + uri.Host;
            }

            // Traces whichever error was recorded above, once.
            if (BaseUriErrorMessage != null)
            {
                Trace.WriteLine(BaseUriErrorMessage, "WARNING");
            }

            return _ipHostEntry;
        }

        /// <summary>
        /// Determines if the specified uri matches this instance's BaseUri by
        /// calling the UriHelper.Matches method.
        /// </summary>
        public bool BaseUriMatches(Uri uri)
        {
            return UriHelper.Matches(BaseUri, uri);
        }

        /// <summary>
        /// Determines if the specified uri matches this instance's BaseUri by
        /// calling UriHelper.MatchesAsync.
        /// </summary>
        public async Task<bool> BaseUriMatchesAsync(Uri uri, bool matchUsingDns)
        {
            return await UriHelper.MatchesAsync(BaseUri, uri, matchUsingDns);
        }

        /// <summary>
        /// Determines if this instance's BaseUri matches the other's by calling
        /// UriHelper.ConflictsWith.
        /// </summary>
        public async Task<bool> BaseUriConflictsWith(ServiceInfo other)
        {
            // UriHelper receives both whole instances, not just their addresses.
            return await UriHelper.ConflictsWith(this, other);
        }

        /// <summary>
        /// Gets a simple display name based on the uri. The goal is to exclude
        /// any scheme and the port, if the port is the default (ie, Http 80 or Https 443).
        /// </summary>
        private string CreateDefaultName()
        {
            // can't create a displayable name because there is no uri
            if (BaseUri == null)
                return string.Empty;

            // if no default port, then include the actual port with the host
            return BaseUri.IsDefaultPort
                ? BaseUri.Host
                : BaseUri.Authority;
        }

        /// <summary>
        /// Provides a displayable description of the ServiceInfo instance.
        /// </summary>
        public override string ToString()
        {
            return $"{nameof(ServiceId)}: {ServiceId}, {nameof(Name)}: {Name}, {nameof(BaseUri)}: {BaseUri?.AbsoluteUri}";
        }

        /// <summary>
        /// Provides a comparison of another instance of this type to this instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as ServiceInfo;
            // Name is compared through its getter, so two instances that rely on the same default
            // name are equal. The cached configuration, the availability flag and NeedCleanup take
            // no part.
            return other != null
                && ServiceId.Equals(other.ServiceId)
                && BaseUri == other.BaseUri
                && Name.Equals(other.Name)
                && AutoStart.Equals(other.AutoStart)
                ;
        }

        /// <summary>
        ///  Provides a comparison of another instance of this type to this instance.
        /// </summary>
        public static bool Equals(ServiceInfo item1, ServiceInfo item2)
        {
            // Two nulls are equal; a null and an instance are not.
            return item1 == null
                ? item2 == null
                : item1.Equals(item2);
        }

        /// <summary>
        /// Overrides the default to return a hash code based on the BaseUri.
        /// </summary>
        public override int GetHashCode()
        {
            // Hashes only BaseUri, which Equals also requires to match, so equal instances always
            // hash alike.
            return BaseUri?.GetHashCode() ?? 0;
        }

        /// <summary>
        /// Tries to create a new instance of the ServiceInfo class.
        /// </summary>
        /// <param name="serviceId">a unique identifier or Guid.Empty</param>
        /// <param name="name">a name or, if empty, the name will be generated</param>
        /// <param name="uri">a base uri</param>
        /// <param name="autoStart">a value indicating whether service should startup automatically</param>
        /// <param name="connectionInfo">On success, the service connection info</param>
        /// <param name="message">On failure, returns an error message</param>
        public static bool TryCreateServiceInfo(
            Guid serviceId,
            string name,
            Uri uri,
            bool autoStart,
            out ServiceInfo connectionInfo,
            out string message)
        {
            try
            {
                connectionInfo = new ServiceInfo(serviceId, name, uri, autoStart);
                message = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                connectionInfo = null;
                message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Tries to create a new instance of the ServiceInfo class.
        /// also sets the names default value.
        /// </summary>
        /// <param name="name">a name or, if empty, the name will be generated</param>
        /// <param name="uri">a base uri</param>
        /// <param name="autoStart">a value indicating whether service should startup automatically</param>
        /// <param name="connectionInfo">On success, the service connection info</param>
        /// <param name="message">On failure, returns an error message</param>
        public static bool TryCreateServiceInfo(
            string name,
            Uri uri,
            bool autoStart,
            out ServiceInfo connectionInfo,
            out string message)
        {
            // Guid.Empty makes the constructor generate a new id.
            return TryCreateServiceInfo(Guid.Empty, name, uri, autoStart, out connectionInfo, out message);
        }

        /// <summary>
        /// Tries to create a new instance of the ServiceInfo class.
        /// </summary>
        /// <param name="serviceId">a unique identifier or Guid.Empty</param>
        /// <param name="name">a name or, if empty, the name will be generated</param>
        /// <param name="url">a service url</param>
        /// <param name="autoStart">a value indicating whether service should startup automatically</param>
        /// <param name="connectionInfo">On success, the service connection info</param>
        /// <param name="message">On failure, returns an error message</param>
        public static bool TryCreateServiceInfo(
            Guid serviceId,
            string name,
            string url,
            bool autoStart,
            out ServiceInfo connectionInfo,
            out string message)
        {
            try
            {
                // Parses directly rather than through TryCreateValidBaseUri(string). A null or
                // empty url therefore becomes a caught exception and a false result, not a thrown
                // ArgumentException.
                var uri = new Uri (url, UriKind.Absolute);
                return TryCreateServiceInfo(serviceId, name, uri, autoStart, out connectionInfo, out message);
            }
            catch (Exception ex)
            {
                connectionInfo = null;
                message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Tries to create a new instance of the ServiceInfo class.
        /// also sets the name default value.
        /// </summary>
        /// <param name="name">a name or, if empty, the name will be generated</param>
        /// <param name="url">a service url</param>
        /// <param name="autoStart">a value indicating whether service should startup automatically</param>
        /// <param name="connectionInfo">On success, the service connection info</param>
        /// <param name="message">On failure, returns an error message</param>
        public static bool TryCreateServiceInfo(
            string name,
            string url,
            bool autoStart,
            out ServiceInfo connectionInfo,
            out string message)
        {
            return TryCreateServiceInfo(Guid.Empty, name, url, autoStart, out connectionInfo, out message);
        }

        /// <summary>
        /// Tries to create a new instance of the ServiceInfo class.
        /// also sets the name default value.
        /// </summary>
        /// <param name="serviceInfo">a service info object</param>
        /// <param name="connectionInfo">On success, the service connection info</param>
        /// <param name="message">On failure, returns an error message</param>
        public static bool TryCreateServiceInfo(
            IServiceInfo serviceInfo,
            out ServiceInfo connectionInfo,
            out string message)
        {
            // Keeps the source's ServiceId, or gets a new one when that id is empty; Name is read
            // through the interface.
            return TryCreateServiceInfo(
                serviceInfo.ServiceId,
                serviceInfo.Name,
                serviceInfo.BaseUri,
                serviceInfo.AutoStart,
                out connectionInfo,
                out message);
        }

        /// <summary>
        /// Validates the uri to make sure it is absolute and has a http or https scheme.
        /// </summary>
        public static bool IsValidBaseUri(Uri uri)
        {
            // the test for a valid uri is that it matches the result from other methods
            Uri validBaseUri;
            string message;
            return TryCreateValidBaseUri(uri, out validBaseUri, out message) &&
                // The uri is considered valid only if the created one is identical
                // (ie, it includes the ending Delimiter ('/')
                validBaseUri.Equals(uri);
        }

        /// <summary>
        /// Tries to create a valid base uri by ensuring the specified uri ends with a
        /// simple delimiter ('/');
        /// </summary>
        public static bool TryCreateValidBaseUri(Uri uri, out Uri validBaseUri, out string message)
        {
            validBaseUri = null;
            if (uri == null)
            {
                message = "Base Uri must not be null";
                return false;
            }

            if (!uri.IsAbsoluteUri)
            {
                message = "Relative Uri not allowed";
                return false;
            }

            if (uri.Scheme != "https" && uri.Scheme != "http")
            {
                message = "Scheme must be https or http";
                return false;
            }

            if (uri.AbsoluteUri.EndsWith("/"))
            {
                // formatted ok, use as-is
                validBaseUri = uri;
            }
            else
            {
                // append trailing delimter ('/')
                var validUrlString = uri.AbsoluteUri + "/";
                // Reparsing the slashed text gives a new instance; the input uri is left as it
                // was.
                validBaseUri = new Uri (validUrlString, UriKind.Absolute);
            }

            message = string.Empty;
            return true;
        }

        /// <summary>
        /// Creates a valid base uri by ensuring the specified uri ends with a
        /// simple delimiter ('/');
        /// </summary>
        /// <remarks>
        /// Returns the modified Uri. Throws an Exception on any error.
        /// </remarks>
        private static Uri CreateValidBaseUri(Uri uri)
        {
            Uri validUri = null;
            string  message;
            // Turns the message from the checks into an ArgumentException, which the BaseUri
            // setter lets propagate to its caller.
            if (!TryCreateValidBaseUri(uri, out validUri, out message))
            {
                throw new ArgumentException(message);
            }

            return validUri;
        }

        /// <summary>
        /// Tries to create a valid base uri by ensuring the specified uri ends with a
        /// simple delimiter ('/');
        /// </summary>
        public static bool TryCreateValidBaseUri(string url, out Uri validBaseUri, out string message)
        {
            // check that the parameter is not null or empty
            if (string.IsNullOrEmpty(url))
            {
                // A null or empty url throws instead of returning false, so callers of this Try
                // method must guard against that input themselves.
                throw new ArgumentException("Service Url must not be empty");
            }
            try
            {
                // Parse failures are caught and returned as false with the parser's message, for
                // example a relative url such as "host/app".
                var uri = new Uri (url, UriKind.Absolute);
                return TryCreateValidBaseUri(uri, out validBaseUri, out message);
            }
            catch (Exception ex)
            {
                validBaseUri = null;
                message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Creates a valid base uri by ensuring the specified uri ends with a
        /// simple delimiter ('/');
        /// </summary>
        /// <remarks>
        /// Returns the modified Uri. Throws an Exception on any error.
        /// </remarks>
        public static Uri CreateValidBaseUri(string url)
        {
            Uri validBaseUri = null;
            string message = null;
            // The BaseUrl setter uses this method, so its failures surface there as
            // ArgumentException.
            if (!TryCreateValidBaseUri(url, out validBaseUri, out message))
            {
                throw new ArgumentException(message);
            }

            return validBaseUri;
        }

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        private void OnPropertyChanged(string propertyName)
        {
            // With no subscribers nothing is raised, which is the case while the object
            // initializers run during construction.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public object Clone()
        {
            // Built through the serializer constructor, so the ServiceId setter accepts the copied
            // id once. Name stores the getter's text, so a default name becomes explicit. The
            // cached configuration, availability and host entry are not copied, leaving the clone
            // to fetch its own.
            var clone = new ServiceInfo
            {
                ServiceId = this.ServiceId,
                Name = this.Name,
                BaseUri = this.BaseUri,
                AutoStart = this.AutoStart,
                NeedCleanup = this.NeedCleanup
            };

            return clone;
        }
    }
}
