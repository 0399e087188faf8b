/*
 * Builds records that describe an executable (display name, running flag, cookie flag, path,
 * version and icon) plus service identity fields. The index constructor picks one of three fixed
 * value sets. The parameterless constructor delegates to index 2, and CreateArray returns indices
 * 0, 1 and 2 in that order. ServiceBrowserItemViewModel_Design only forwards both constructors.
 */
using System;
using System.Windows.Media;
using Obtavik.DesktopConnector.DesktopClientLib.Client;
using Obtavik.DesktopConnector.DesktopClientLib.Connections;
using Obtavik.DesktopConnector.DesktopClientLib.Util;

namespace DesktopClient.UserControls
{
    public class SampleBrowserInfo
    {
        public string Name { get; set; }
        public bool IsRunning { get; set; }
        public ImageSource Icon { get; set; }
        /// <summary>
        /// Nullable, and left null when the index matches no case; indices 0 to 2 set true or
        /// false.
        /// </summary>
        public bool? HasCookie { get; set; }
        public string ExePath { get; set; }
        public string Version { get; set; }

        public Guid ServiceId { get; set; }
        public string ServiceName { get; set; }
        public Uri BaseUri { get; set; }
        public Uri DesktopIdCookieUri { get; set; }

        public string UriScheme { get; set; }

        public SampleBrowserInfo() : this(2)
        {
        }

        public SampleBrowserInfo(int index)
        {
            // An index outside 0 to 2 matches no case, leaving Name, ExePath and Version null and
            // IsRunning false.
            switch (index)
            {
                case 0:
                    Name = "Google Chrome";
                    IsRunning = true;
                    HasCookie = true;
                    ExePath = @"C:\Program Files (x86)\Google\Chrome\Application\chrome.exe";
                    Version = "60.0.3112.113";
                    break;
                case 1:
                    Name = "Firefox";
                    IsRunning = false;
                    HasCookie = false;
                    ExePath = @"C:\Program Files (x86)\Mozilla Firefox\firefox.exe";
                    Version = "53.0.3";
                    break;
                case 2:
                    Name = "Internet Explorer";
                    IsRunning = true;
                    HasCookie = true;
                    ExePath = @"C:\Program Files\Internet Explorer\iexplore.exe";
                    Version = "11.00.9600.16428";
                    break;
            }

            // Must run after the switch because it reads ExePath, which only a matched index sets.
            Icon = IconUtil.GetApplicationIconAsImageSource(ExePath);
            // A new Guid per instance, so two records built from the same index still differ in
            // ServiceId.
            ServiceId = Guid.NewGuid();
            ServiceName = "SERVICE_1";
            BaseUri = new Uri("http://service1.company.com/");
            // The service name and both URIs are the same for every index.
            DesktopIdCookieUri = new Uri("http://service1.company.com/dc/api/createdesktopidcookie.aspx?desktop_id=41aaec73-2be4-4563-9fdf-b6303c6c0c50&expires=8640000");
        }

        /// <summary>
        /// Returns a new array of three records built from indices 0, 1 and 2, each loading its own
        /// icon and getting its own ServiceId.
        /// </summary>
        public static SampleBrowserInfo[] CreateArray()
        {
            return new SampleBrowserInfo[] { new SampleBrowserInfo(0), new SampleBrowserInfo(1), new SampleBrowserInfo(2) };
        }
    }

    /// <summary>
    /// Adds no members, so the parameterless form ends up on index 2.
    /// </summary>
    public class ServiceBrowserItemViewModel_Design : SampleBrowserInfo
    {
        public ServiceBrowserItemViewModel_Design() : base() { }
        public ServiceBrowserItemViewModel_Design(int index) : base(index) { }
    }
}
