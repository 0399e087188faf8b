/*
 * Wraps one configured service as a bindable list entry and keeps it in step with its source
 * ServiceInfo. The constructor copies the service's fields and subscribes to its change notices,
 * and GetPropertiesAsync pulls fresh configuration, availability, connection state and browser
 * details. Property setters cascade: ConnectionState sets ServiceConnectionState, which in turn
 * sets ServiceConnectionStateExt, IsConnected and CanConnect. Every notice passes through
 * OnPropertyChanged, which marshals each handler onto its dispatcher thread. The nested Comparer
 * sorts entries and decides equality by a fixed set of named properties.
 */
using Obtavik.DesktopConnector.Common.Models;
using Obtavik.DesktopConnector.DesktopClientLib.Browsers;
using Obtavik.DesktopConnector.DesktopClientLib.Configuration;
using Obtavik.DesktopConnector.DesktopClientLib.Connections;
using Obtavik.DesktopConnector.DesktopClientLib.Models;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Obtavik.DesktopConnector.DesktopClientLib.Client
{

    /// <summary>
    /// Each setter raises a notice only when the value actually changes, so repeated assignments of
    /// the same value stay silent.
    /// </summary>
    public class ServiceListItem : IServiceInfo, INotifyPropertyChanged
    {
        /// <summary>
        /// Its first members are cast from ServiceConnection.State by numeric value, so their order
        /// must match that enum's order.
        /// </summary>
        public enum StateExt { Disconnected, Connecting, Connected, Unavailable, Unknown };

        private Guid _serviceId;
        private string _name;
        private Uri _baseUri;
        private bool _autoStart;
        private bool _refreshing;
        /// <summary>
        /// Null until a connection state is first assigned.
        /// </summary>
        private ConnectionState? _connectionState;
        private ServiceConnection.State _serviceConnectionState = ServiceConnection.State.Unknown;
        /// <summary>
        /// Combines availability, refresh status and connection state into the single value shown
        /// to the user.
        /// </summary>
        private StateExt _serviceConnectionStateExt = StateExt.Unknown;
        private bool _isConnected;
        private bool _canConnect;
        private ObservableCollection<BrowserInfo> _browserInfo;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Null means not yet read. The ServiceAvailable getter fills it lazily from Service.
        /// </summary>
        private bool? _serviceAvailable = null;

        /// <summary>
        /// serviceInfo must not be null, because its members are read directly. Setters run here
        /// too, so notices may already fire during construction.
        /// </summary>
        public ServiceListItem(ServiceInfo serviceInfo, bool includeBrowserInfo)
        {
            Service = serviceInfo;
            ServiceId = serviceInfo.ServiceId;
            IncludeBrowserInfo = includeBrowserInfo;
            Name = serviceInfo.Name;
            BaseUri = serviceInfo.BaseUri;
            AutoStart = serviceInfo.AutoStart;
            // From here on, changes on the source ServiceInfo are mirrored through
            // ServiceInfo_PropertyChanged.
            serviceInfo.PropertyChanged += ServiceInfo_PropertyChanged;
        }

        /// <summary>
        /// Does nothing but await an empty task list when Service is null. Otherwise it refreshes
        /// Name and BaseUri, then availability, then connection state, then browser details.
        /// </summary>
        public async Task GetPropertiesAsync(bool forceRefresh)
        {
            List<Task> taskList = new List<Task>();
            if (Service != null)
            {
                Name = Service.Name;
                BaseUri = Service.BaseUri;
                ServiceConfiguration config = await Service.GetServiceConfigAsync(forceRefresh);
                // Availability is set before GetServiceProperties because the
                // ServiceConnectionState setter reads ServiceAvailable to derive Ext and
                // CanConnect.
                ServiceAvailable = config.ServiceFound;
                GetServiceProperties(Service);
                // Populating runs synchronously. Clearing returns a task that is collected and
                // awaited below.
                if (IncludeBrowserInfo)
                {
                    BrowserHandler.PopulateBrowserInfoCollection(BrowserInfoCollection, ServiceId);
                }
                else
                {
                    taskList.Add(BrowserHandler.ClearBrowserInfoCollectionAsync(BrowserInfoCollection));
                }
            }

            // Completes immediately when taskList is empty, for example when browser info is
            // included.
            await Task.WhenAll(taskList);
        }

        /// <summary>
        /// A service with no registered connection counts as Disconnected, so CanConnect can become
        /// true for it.
        /// </summary>
        private void GetServiceProperties(ServiceInfo serviceInfo)
        {
            if (serviceInfo == null)
            {
                return;
            }

            ServiceConnection serviceConnection;
            if (ConnectionHandler.TryGetServiceConnection(serviceInfo.ServiceId, out serviceConnection))
            {
                ConnectionState = serviceConnection.ConnectionState;
            }
            else
            {
                ConnectionState = Microsoft.AspNet.SignalR.Client.ConnectionState.Disconnected;
            }
        }

        /// <summary>
        /// Delegates straight to GetPropertiesAsync and adds nothing.
        /// </summary>
        public async Task RefreshPropertiesAsync(bool forceRefresh)
        {
            await GetPropertiesAsync(forceRefresh);
        }

        private bool SuspendPropertyChangedEvents { get; set; } = false;

        public bool IncludeBrowserInfo { get; private set; } = false;

        /// <summary>
        /// Created lazily, so the getter never returns null unless null was assigned through the
        /// setter.
        /// </summary>
        public ObservableCollection<BrowserInfo> BrowserInfoCollection
        {
            get
            {
                if (_browserInfo == null)
                {
                    _browserInfo = new ObservableCollection<BrowserInfo>();
                }

                return _browserInfo;
            }

            set
            {
                // Compares the two collections ignoring order, by sorting on Name and ServiceId.
                // Reordering alone therefore raises no notice.
                if (!Comparer.AreEqual(_browserInfo, value))
                {
                    _browserInfo = value;
                    // The notice name is BrowserInfo, the same key PropertyEquals checks for this
                    // collection.
                    this.OnPropertyChanged("BrowserInfo");
                }
            }
        }

        private ServiceInfo Service { get; set; } = null;

        public Guid ServiceId
        {
            get { return _serviceId; }
            set
            {
                if (!_serviceId.Equals(value))
                {
                    _serviceId = value;
                    this.OnPropertyChanged("ServiceId");
                }
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    this.OnPropertyChanged("Name");
                }
            }
        }

        public Uri BaseUri
        {
            get { return _baseUri; }
            set
            {
                if (_baseUri != value)
                {
                    _baseUri = value;
                    this.OnPropertyChanged("BaseUri");
                }
            }
        }

        /// <summary>
        /// Text form of BaseUri for binding. It gives an empty string when BaseUri is null.
        /// </summary>
        public string BaseUrl
        {
            get
            {
                return (BaseUri != null) ? BaseUri.ToString() : String.Empty;
            }

            set
            {
                // Goes through ServiceInfo.CreateValidBaseUri, so the resulting BaseUri raises its
                // own notice only if it differs.
                this.BaseUri = ServiceInfo.CreateValidBaseUri(value);
            }
        }

        public bool AutoStart
        {
            get { return _autoStart; }
            set
            {
                if (_autoStart != value)
                {
                    _autoStart = value;
                    this.OnPropertyChanged("AutoStart");
                }
            }
        }

        /// <summary>
        /// After the first read or assignment, the cached value wins over Service.ServiceAvailable
        /// until a new value is set.
        /// </summary>
        public bool ServiceAvailable
        {
            get
            {
                if (_serviceAvailable == null)
                {
                    _serviceAvailable = Service.ServiceAvailable;
                }

                return _serviceAvailable ?? false;
            }

            set
            {
                // This compares bool? with bool, so the first assignment after the null start
                // always counts as a change.
                if (_serviceAvailable != value)
                {
                    _serviceAvailable = value;
                    this.OnPropertyChanged("ServiceAvailable");
                    // For example, when available and the state is Connected, Ext becomes
                    // Connected. When unavailable, Ext becomes Unavailable whatever the connection
                    // state.
                    ServiceConnectionStateExt = value ? (StateExt)ServiceConnectionState : StateExt.Unavailable;
                    // Connecting requires both availability and a Disconnected state.
                    CanConnect = value && ServiceConnectionState.Equals(ServiceConnection.State.Disconnected);
                }
            }
        }

        /// <summary>
        /// Mirrors ServiceInfo.Refreshing through ServiceInfo_PropertyChanged.
        /// </summary>
        public bool Refreshing
        {
            get { return _refreshing; }
            set
            {
                if (_refreshing != value)
                {
                    _refreshing = value;
                    this.OnPropertyChanged("Refreshing");
                    // While refreshing, Ext shows Connecting. Once refreshing ends, it falls back
                    // to the same rule ServiceAvailable uses.
                    ServiceConnectionStateExt = value ? StateExt.Connecting : ServiceAvailable ? (StateExt)ServiceConnectionState : StateExt.Unavailable;
                }
            }
        }

        /// <summary>
        /// object.Equals handles the nullable comparison, so null to null is no change.
        /// </summary>
        public ConnectionState? ConnectionState
        {
            get { return _connectionState; }
            set
            {
                if (!object.Equals(_connectionState, value))
                {
                    _connectionState = value;
                    this.OnPropertyChanged("ConnectionState");
                    // Cascades: the derived state setter raises its own notices and updates Ext,
                    // IsConnected and CanConnect.
                    this.ServiceConnectionState = ServiceConnection.GetState(_connectionState);
                }
            }
        }

        /// <summary>
        /// Does not consult Refreshing, so a state change during a refresh replaces the Connecting
        /// shown in Ext.
        /// </summary>
        public ServiceConnection.State ServiceConnectionState
        {
            get { return _serviceConnectionState; }
            set
            {
                if (!_serviceConnectionState.Equals(value))
                {
                    _serviceConnectionState = value;
                    this.OnPropertyChanged("ServiceConnectionState");
                    // The cast relies on the first members of StateExt matching
                    // ServiceConnection.State by value.
                    ServiceConnectionStateExt = ServiceAvailable ? (StateExt)_serviceConnectionState : StateExt.Unavailable;
                    IsConnected = _serviceConnectionState.Equals(ServiceConnection.State.Connected);
                    CanConnect = ServiceAvailable && _serviceConnectionState.Equals(ServiceConnection.State.Disconnected);
                }
            }
        }

        public StateExt ServiceConnectionStateExt
        {
            get { return _serviceConnectionStateExt; }
            set
            {
                if (!_serviceConnectionStateExt.Equals(value))
                {
                    _serviceConnectionStateExt = value;
                    this.OnPropertyChanged("ServiceConnectionStateExt");
                }
            }
        }

        public bool IsConnected
        {
            get { return _isConnected; }
            set
            {
                if (_isConnected != value)
                {
                    _isConnected = value;
                    this.OnPropertyChanged("IsConnected");
                }
            }
        }

        public bool CanConnect
        {
            get { return _canConnect; }
            set
            {
                if (_canConnect != value)
                {
                    _canConnect = value;
                    this.OnPropertyChanged("CanConnect");
                }
            }
        }

        /// <summary>
        /// Hashes on BaseUri alone, so BaseUri must be non-null before the item goes into a hashed
        /// collection.
        /// </summary>
        public override int GetHashCode()
        {
            return BaseUri.GetHashCode();
        }

        /// <summary>
        /// Copies each changed source property onto this item. Property names not listed here are
        /// ignored.
        /// </summary>
        private async void ServiceInfo_PropertyChanged(object source, PropertyChangedEventArgs e)
        {
            Trace.WriteLine("ServiceInfo_PropertyChanged: " + this.ServiceId + " " + e.PropertyName, "DEBUG");

            ServiceInfo o = source as ServiceInfo;
            if (o != null)
            {
                switch (e.PropertyName)
                {
                    case "Refreshing":
                        Refreshing = o.Refreshing;
                        break;
                    case "AutoStart":
                        AutoStart = o.AutoStart;
                        break;
                    case "ServiceId":
                        ServiceId = o.ServiceId;
                        break;
                    case "Name":
                        Name = o.Name;
                        break;
                    case "BaseUri":
                        BaseUri = o.BaseUri;
                        break;
                    case "ServiceAvailable":
                        // Availability is queried again asynchronously rather than copied, and the
                        // item is updated when the query returns.
                        this.ServiceAvailable = await o.IsServiceAvailableAsync();
                        break;
                }
            }
        }

        /// <summary>
        /// Invokes each subscriber one by one so each can run on its own thread.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                foreach (PropertyChangedEventHandler handler in this.PropertyChanged.GetInvocationList())
                {
                    // A subscriber whose target is a WPF DispatcherObject on another thread is
                    // invoked synchronously through that object's dispatcher at DataBind priority.
                    // Every other subscriber is called directly on the current thread.
                    DispatcherObject dispatcherObject = handler.Target as DispatcherObject;
                    var args = new PropertyChangedEventArgs(propertyName);
                    if (dispatcherObject != null && !dispatcherObject.CheckAccess())
                        dispatcherObject.Dispatcher.Invoke(DispatcherPriority.DataBind, handler, this, args);
                    else
                        handler(this, args);
                }
            }
        }

        /// <summary>
        /// Compares a single named property, using the same rules as Comparer.PropertyEquals.
        /// </summary>
        public bool PropertyEquals(ServiceListItem other, string propertyName)
        {
            return Comparer.PropertyEquals(this, other, propertyName);
        }

        /// <summary>
        /// Equality covers ServiceId, case-insensitive Name and Uri, and both connection states.
        /// Browser info is not included.
        /// </summary>
        public override bool Equals(object obj)
        {
            return ServiceListItem.Comparer.Equals(this, obj as ServiceListItem);
        }

        /// <summary>
        /// Sorts first by connection state when IsConnectedSortDirection is set, then by the named
        /// property in Direction.
        /// </summary>
        public class Comparer : IComparer<ServiceListItem>
        {
            public readonly string PropertyName;
            public readonly ListSortDirection Direction;
            /// <summary>
            /// Null disables the connection-state pass, leaving only the property sort.
            /// </summary>
            public readonly ListSortDirection? IsConnectedSortDirection;

            /// <summary>
            /// Needs either a property name from ComparableProperties or a connection-state
            /// direction. If neither is given, or the name is unknown, ArgumentException is thrown.
            /// </summary>
            public static Comparer CreateInstance(string propertyName, ListSortDirection direction, ListSortDirection? isConnectedSortDirection)
            {
                if (string.IsNullOrEmpty(propertyName))
                {
                    if (!isConnectedSortDirection.HasValue)
                    {
                        throw new ArgumentException("Invalid arguments: property name or isConnectedSortDirection must be specified");
                    }
                }
                else
                {
                    if (!ComparableProperties.Any(x => x.Equals(propertyName)))
                    {
                        throw new ArgumentException("Invalid property name");
                    }
                }

                return new Comparer(propertyName, direction, isConnectedSortDirection);
            }

            private Comparer(string propertyName, ListSortDirection direction, ListSortDirection? isConnectedSortDirection)
            {
                PropertyName = propertyName;
                Direction = direction;
                IsConnectedSortDirection = isConnectedSortDirection;
            }

            /// <summary>
            /// The property sort only breaks ties. For example, with connection-state sorting on, a
            /// Connected item and a Disconnected item are ordered by state alone, whatever their
            /// Names.
            /// </summary>
            public int Compare(ServiceListItem item1, ServiceListItem item2)
            {
                int result = Comparer.CompareIsConnected(item1, item2, IsConnectedSortDirection);

                if (result == 0)
                {
                    result = Comparer.CompareProperty(item1, item2, PropertyName, Direction);
                }

                return result;
            }

            /// <summary>
            /// Unsigned comparison. An empty name makes every pair equal, and a null value sorts
            /// before a non-null one. For example, Name null against "abc" gives -1.
            /// </summary>
            private static int CompareProperty(ServiceListItem item1, ServiceListItem item2, string propertyName)
            {
                if (string.IsNullOrEmpty(propertyName))
                {
                    return 0;
                }

                IComparable comparable1 = GetComparableValue(item1, propertyName);
                IComparable comparable2 = GetComparableValue(item2, propertyName);
                if (comparable1 == null)
                {
                    if (comparable2 != null)
                    {
                        return -1;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    if (comparable2 != null)
                    {
                        return comparable1.CompareTo(comparable2);
                    }
                    else
                    {
                        return 1;
                    }
                }
            }

            /// <summary>
            /// A descending direction flips the sign. For example, null against "abc" gives -1
            /// ascending and 1 descending.
            /// </summary>
            private static int CompareProperty(ServiceListItem item1, ServiceListItem item2, string propertyName, ListSortDirection sortDirection)
            {
                int result = Comparer.CompareProperty(item1, item2, propertyName);

                int mult = sortDirection.Equals(ListSortDirection.Ascending) ? 1 : -1;
                return result * mult;
            }

            /// <summary>
            /// Compares on ServiceConnectionState, not on IsConnected itself.
            /// </summary>
            private static int CompareIsConnected(ServiceListItem item1, ServiceListItem item2, ListSortDirection? sortDirection)
            {
                if (!sortDirection.HasValue)
                {
                    return 0;
                }

                return Comparer.CompareProperty(item1, item2, "ServiceConnectionState", sortDirection.Value);
            }

            /// <summary>
            /// Values are lowercased, so "Alpha" and "alpha" compare equal. The key for BaseUri is
            /// "Uri".
            /// </summary>
            private static IComparable GetComparableValue(ServiceListItem item, string propertyName)
            {
                switch (propertyName)
                {
                    case "ServiceId":
                        return item.ServiceId;
                    case "Name":
                        return item.Name != null ? (IComparable)item.Name.ToLower() : null;
                    case "Uri":
                        return item.BaseUri != null ? (IComparable)item.BaseUri.ToString().ToLower() : null;
                    case "ConnectionState":
                        // A null ConnectionState maps to -1, so it sorts before every defined
                        // state when ascending.
                        return item.ConnectionState != null ? (int)item.ConnectionState.Value : -1;
                    case "ServiceConnectionState":
                        // Compares by the enum's underlying value.
                        return (IComparable)item.ServiceConnectionState;
                    default:
                        // Any unlisted name, including BrowserInfo, yields the same boxed 0, so
                        // such items compare equal.
                        return 0;
                }
            }

            /// <summary>
            /// Order-sensitive, and each element is compared with BrowserInfo's own Equals. Two
            /// nulls are equal, and exactly one null is not.
            /// </summary>
            public static bool AreEqual(BrowserInfo[] browserInfo1, BrowserInfo[] browserInfo2)
            {
                if (browserInfo1 == null)
                {
                    return (browserInfo2 == null);
                }

                if (browserInfo2 == null)
                {
                    return false;
                }

                return browserInfo1.SequenceEqual(browserInfo2);
            }

            /// <summary>
            /// Order-insensitive, because both sides are sorted by Name then ServiceId before
            /// element-wise comparison.
            /// </summary>
            public static bool AreEqual(ObservableCollection<BrowserInfo> browserInfo1, ObservableCollection<BrowserInfo> browserInfo2)
            {
                if (browserInfo1 == null)
                {
                    return (browserInfo2 == null);
                }

                if (browserInfo2 == null)
                {
                    return false;
                }

                var list1 = browserInfo1.OrderBy(x => x.Name).ThenBy(x => x.ServiceId);
                var list2 = browserInfo2.OrderBy(x => x.Name).ThenBy(x => x.ServiceId);

                return list1.SequenceEqual(list2);
            }

            /// <summary>
            /// BrowserInfo takes the collection path. Every other name uses CompareProperty, so
            /// unknown names always report equal.
            /// </summary>
            public static bool PropertyEquals(ServiceListItem item1, ServiceListItem item2, string propertyName)
            {
                if ("BrowserInfo".Equals(propertyName))
                {
                    return Comparer.AreEqual(item1.BrowserInfoCollection, item2.BrowserInfoCollection);
                }
                else
                {
                    return Comparer.CompareProperty(item1, item2, propertyName) == 0;
                }
            }

            /// <summary>
            /// Two nulls are equal. Otherwise every name in ComparableProperties must match.
            /// </summary>
            public static bool Equals(ServiceListItem item1, ServiceListItem item2)
            {
                if (item1 == null)
                {
                    return (item2 == null);
                }

                if (item2 == null)
                {
                    return false;
                }

                return ComparableProperties.All(x => Comparer.PropertyEquals(item1, item2, x));
            }

            /// <summary>
            /// CreateInstance validates property names against this list, and Equals checks each
            /// name in it.
            /// </summary>
            public static readonly string[] ComparableProperties = { "ServiceId", "Name", "Uri", "ConnectionState", "ServiceConnectionState" };
            public static readonly string[] EquatableProperties = { "ServiceId", "Name", "Uri", "ConnectionState", "ServiceConnectionState", "BrowserInfo" };
        }
    }
}
