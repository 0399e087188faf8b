/*
 * Builds a list of service items with generated names, addresses and connection states, five by
 * default, plus the shared PersonalSettings. Each item also carries three browser records from
 * SampleBrowserInfo.CreateArray.
 */
using System.Collections.ObjectModel;
using Obtavik.DesktopConnector.DesktopClientLib.Client;
using Obtavik.DesktopConnector.DesktopClientLib.Configuration;
using Obtavik.DesktopConnector.DesktopClientLib.Connections;
using Obtavik.DesktopConnector.DesktopClientLib.Util;

namespace DesktopClient.UserControls
{
    public class ServiceListViewModel_Design
    {
        public ServiceListViewModel_Design() : this(5)
        {
        }

        public ServiceListViewModel_Design(int itemCount)
        {
            Services = new ObservableCollection<ServiceItemViewModel_Design>();

            // A zero or negative itemCount leaves the collection empty.
            for (int i = 0; i < itemCount; i++)
            {
                Services.Add(new ServiceItemViewModel_Design(i));
            }
        }

        public ObservableCollection<ServiceItemViewModel_Design> Services { get; set; }

        public PersonalSettings PersonalSettings { get { return Settings.PersonalSettings; } }
    }

    public class ServiceItemViewModel_Design
    {
        /// <summary>
        /// Unlike the index constructor, this one always sets the Connected state.
        /// </summary>
        public ServiceItemViewModel_Design()
        {
            Name = "SERVICE_1";
            BaseUri = new System.Uri("http://service1.company.com/");
            ServiceConnectionState = ServiceConnection.State.Connected;
            ServiceConnectionStateExt = ServiceListItem.StateExt.Connected;
            // Derived once here, so a later change to ServiceConnectionState does not update
            // IsConnected.
            IsConnected = ServiceConnectionState.Equals(ServiceConnection.State.Connected);
            BrowserInfoCollection = SampleBrowserInfo.CreateArray();
        }

        public ServiceItemViewModel_Design(int i)
        {
            // The index goes into both the name and the host of BaseUri; for example, i = 3 gives
            // SERVICE_3.
            Name = $"SERVICE_{i}";
            BaseUri = new System.Uri($"http://service{i}.company.com/");
            // Taking i modulo 3 and modulo 5 cycles the items through the enum values. For
            // example, i = 4 gives State value 1 and StateExt value 4.
            ServiceConnectionState = (ServiceConnection.State)(i % 3);
            ServiceConnectionStateExt = (ServiceListItem.StateExt)(i % 5);
            IsConnected = ServiceConnectionState.Equals(ServiceConnection.State.Connected);
            BrowserInfoCollection = SampleBrowserInfo.CreateArray();
        }

        public string Name { get; set; }
        public bool IsConnected { get; set; }
        public System.Uri BaseUri { get; set; }
        public ServiceConnection.State ServiceConnectionState { get; set; }
        public ServiceListItem.StateExt ServiceConnectionStateExt { get; set; }
        public SampleBrowserInfo[] BrowserInfoCollection { get; set; }
    }

}
