/*
 * Holds the desktop client's process-wide settings as static members, filled once by the static
 * constructor before first use. The constructor reads the file version, the default service
 * section and app settings, and sets fixed defaults for cookie timing and the browser list
 * display. The default messaging mode is derived from whether the local websocket server is
 * disabled. The version helpers read file metadata of this library's assembly. The supported
 * application list and process name overrides are rebuilt on every read.
 */
using Obtavik.DesktopConnector.DesktopClientLib.CookieUtil;
using Obtavik.DesktopConnector.DesktopClientLib.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Reflection;

namespace Obtavik.DesktopConnector.DesktopClientLib.Configuration
{
    public static class Config
    {
        /// <summary>
        /// Passed as the fallback when the constructor reads the UsePluginClipboardMonitor app
        /// setting; being a const, its value is compiled into any caller that uses it.
        /// </summary>
        public const bool UsePluginClipboardMonitorDefault = false;

        /// <summary>
        /// Default messaging mode.
        /// </summary>
        public static MessagingMode DefaultMessagingMode = MessagingMode.Both;

        /// <summary>
        /// Name of this assembly.
        /// </summary>
        private static string _assemblyName = Assembly
            .GetAssembly(typeof(Config)).GetName().Name;

        /// <summary>
        /// Sets the default parameters
        /// </summary>
        static Config()
        {
            // GetVersion runs here, so the user agent follows the assembly file version; if
            // FileVersion is null, concatenation leaves just the prefix and slash.
            UserAgent = "OBTAVIK_DC_Desktop_Client/" + GetVersion();
            DefaultService = DefaultServiceConfigSection.GetServiceInfo();
            AppSettingsReader appSettingsReader = new AppSettingsReader();
            // The second argument is the value to use for this setting when reading it, here false
            // through the const default.
            UsePluginClipboardMonitor = appSettingsReader.GetValue<bool>("UsePluginClipboardMonitor", UsePluginClipboardMonitorDefault);
            // Zero sets the minimum seconds to expiry at nothing; callers can raise it later
            // through the public setter.
            CookieMinSecondsToExpiry = 0;
            GetCookieTimeoutSeconds = 30;
            // 0.3 means a disconnected browser's icon is drawn at 30 percent opacity.
            DisconnectedBrowserIconOpacity = 0.3f;
            OrderBrowserListByConnectionState = true;
            // This must be read before the next step, because the default messaging mode depends
            // on it.
            DisableLocalWebsocketServer = appSettingsReader.GetValue<bool>("DisableLocalWebsocketServer", false);
            // For example, DisableLocalWebsocketServer = true gives MessagingService only, and
            // false keeps Both; this overwrites the field initializer's value.
            DefaultMessagingMode = DisableLocalWebsocketServer
                ? MessagingMode.MessagingService
                : MessagingMode.Both;
        }

        /// <summary>
        /// Gets the user agent set in the request header.
        /// </summary>
        /// <value>
        /// The user agent.
        /// </value>
        public static string UserAgent
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the default service.
        /// </summary>
        /// <value>
        /// The default service.
        /// </value>
        public static ServiceInfo DefaultService
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the cookie minimum seconds to expiry.
        /// </summary>
        /// <value>
        /// The cookie minimum seconds to expiry.
        /// </value>
        public static int CookieMinSecondsToExpiry
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the get cookie timeout seconds.
        /// </summary>
        /// <value>
        /// The get cookie timeout seconds.
        /// </value>
        public static int GetCookieTimeoutSeconds
        {
            get;
            set;
        }

        public static float DisconnectedBrowserIconOpacity
        {
            get;
            set;
        }

        public static bool OrderBrowserListByConnectionState
        {
            get;
            set;
        }

        /// <summary>
        /// Setting this later does not change DefaultMessagingMode, which is derived from it only
        /// once in the static constructor.
        /// </summary>
        public static bool DisableLocalWebsocketServer { get; set; }

        public static bool UsePluginClipboardMonitor { get; set; }
        /// <summary>
        /// Returns the version number of the Desktop Client.
        /// </summary>
        /// <returns></returns>
        public static string GetVersion()
        {
            // The executing assembly is the one holding this method, so the version comes from
            // this library's file, not from the host executable's.
            Assembly assembly = Assembly.GetExecutingAssembly();
            FileVersionInfo fileVersion =
                FileVersionInfo.GetVersionInfo(assembly.Location);
            // FileVersion is the file version resource string; GetVersionName returns
            // ProductVersion instead, and the two can differ.
            return fileVersion.FileVersion;
        }
        /// <summary>
        /// Returns the product version of the Desktop Client.
        /// </summary>
        /// <returns></returns>
        public static string GetVersionName()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            FileVersionInfo fileVersion =
                FileVersionInfo.GetVersionInfo(assembly.Location);
            return fileVersion.ProductVersion;
        }

        /// <summary>
        /// List of supported applications.
        /// </summary>
        public static ApplicationInfo[] SupportedApplications
        {
            get
            {
                // A new array with new icons from IconUtil is built on each read, so changing a
                // returned entry has no effect on later reads; every entry uses "-" as its
                // Version.
                return new ApplicationInfo[]
                {
                    new ApplicationInfo()
                    {
                        Name = "Word",
                        Version = "-",
                        ApplicationKey = "msword",
                        Icon = IconUtil.GetApplicationIcon(IconUtil.Applications.Word),
                    },

                    new ApplicationInfo()
                    {
                        Name = "Excel",
                        Version = "-",
                        ApplicationKey = "msexcel",
                        Icon =  IconUtil.GetApplicationIcon(IconUtil.Applications.Excel)
                    },

                    new ApplicationInfo()
                    {
                        Name = "OBTAVIK Draw",
                        Version = "-",
                        ApplicationKey = "seltezodraw",
                        Icon = IconUtil.GetApplicationIcon(IconUtil.Applications.ObtavikDraw),
                    },

                    new ApplicationInfo()
                    {
                        Name = "ChemDraw",
                        Version = "-",
                        ApplicationKey = "chemdraw",
                        Icon = IconUtil.GetApplicationIcon(IconUtil.Applications.ChemDraw),
                    },

                    new ApplicationInfo()
                    {
                        Name = "Marvin",
                        Version = "-",
                        ApplicationKey = "marvin",
                        Icon = IconUtil.GetApplicationIcon(IconUtil.Applications.Marvin),
                    },
                };
            }
        }

        public static IReadOnlyDictionary<BrowserType, string> ProcessNameOverride
        {
            get
            {
                // A new dictionary is built on each read and holds only Opera; other browser types
                // have no entry, so callers must look keys up with TryGetValue or ContainsKey
                // rather than the indexer.
                return new Dictionary<BrowserType, string>()
                {
                    {BrowserType.Opera, "opera"}
                };
            }
        }
    }
}
