/*
 * Describes one browser executable: its name, path, icon and version, with its type worked out
 * once from the name by matching lowercase substrings against a static pattern table. File
 * existence, version and icon are looked up lazily on first read and cached in private fields, so
 * the constructor itself touches no disk. Whether the browser is running is checked live against
 * the process list, using a configured per-type process name when one exists. GetBrowserInfo
 * copies these values into a BrowserInfo snapshot and, given a service, starts loading its further
 * properties without waiting.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using Obtavik.DesktopConnector.DesktopClientLib.CookieUtil;
using System.Threading.Tasks;
using System.Windows.Media;

namespace Obtavik.DesktopConnector.DesktopClientLib.Models
{
    using Obtavik.DesktopConnector.DesktopClientLib.Configuration;
    using Util;

    public class Browser
    {
        /// <summary>
        /// Maps lowercase substrings to browser types; the static constructor fills it before any
        /// instance exists, which matters because the instance constructor reads it through
        /// GetBrowserType.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, BrowserType> NamePatterns;
        /// <summary>
        /// Only these types get Supported set to true; Opera, Safari and Unknown can be recognised
        /// but are not supported.
        /// </summary>
        public static BrowserType[] SupportedBrowserTypes = new[]
        {
            BrowserType.Chrome,
            BrowserType.FireFox,
            BrowserType.InternetExplorer,
            BrowserType.Edge
        };

        static Browser()
        {
            NamePatterns = CreateNamePatterns();
        }
      
        #region Fields

        private string _name = string.Empty;
        /// <summary>
        /// Null means not yet checked; it stays null when the path is empty or the check throws, so
        /// the check runs again on the next read.
        /// </summary>
        private bool? _found = null;
        private string _version = null;
        private ImageSource _iconAsImageSource;
        private string _uriScheme;
        #endregion

        public Browser(string name, string path, string iconPath, string version = null)
        {
            Name = name;
            ExePath = path;
            IconPath = iconPath;
            Type = GetBrowserType(name);
            Supported = SupportedBrowserTypes.Any(x => x.Equals(Type));
            CookieStatus = CookieStatusValue.Unknown;
            Connected = false;
            // A version given here is kept as is, so the file version lookup in the getter is
            // skipped.
            if (version != null)
            {
                Version = version;
            }
        }

        #region Properties

        public string Name { get; private set; }

        public string ExePath { get; private set; }

        public string IconPath { get; private set; }  

        public string Version
        {
            get
            {
                // Reads the product version from the executable only once the file is known to
                // exist; any failure is swallowed and, as _version stays null, retried on the next
                // read.
                if (_version == null && Found)
                {
                    try
                    {
                        _version = FileVersionInfo.GetVersionInfo(ExePath).ProductVersion;
                    }
                    catch (Exception)
                    {
                    }
                }
                // Callers never get null: an unknown version reads as an empty string.
                return _version ?? string.Empty;
            }
            set
            {
                _version = value;
            }
        }

        public bool Found
        {
            get
            {
                if (_found == null && !string.IsNullOrEmpty(ExePath))
                {
                    try
                    {
                        _found = File.Exists(ExePath);
                    }
                    catch (Exception)
                    {
                    }
                }
                // Comparing against the nullable makes both an unchecked and a missing file report
                // false.
                return true.Equals(_found);
            }
        }

        public BrowserType Type { get; private set; }

        public string UriScheme
        {
            get
            {
                return _uriScheme;
            }
            set
            {
                _uriScheme = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Browser"/> is supported.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if supported; otherwise, <c>false</c>.
        /// </value>
        public bool Supported { get; private set; }

        public CookieStatusValue CookieStatus { get; set; }

        public enum CookieStatusValue
        {
            Unknown,
            CookieOK,
            CookieFail,
        }

        public bool Connected { get; set; }
        #endregion

        #region Methods

        public ImageSource IconAsImageSource
        {
            get
            {
                // Loaded on first access and cached; an empty icon path gives null without calling
                // IconUtil.
                if (_iconAsImageSource == null && !string.IsNullOrEmpty(IconPath))
                {
                    _iconAsImageSource = IconUtil.GetApplicationIconAsImageSource(IconPath);
                }
                return _iconAsImageSource;
            }
        }

        private string ProcessName
        {
            get
            {
                string name = null;
                // A configured name for this browser type wins; otherwise the executable's file
                // name without extension is used, so a path ending in chrome.exe gives chrome.
                if (!Config.ProcessNameOverride.TryGetValue(Type, out name))
                {
                    name = Path.GetFileNameWithoutExtension(ExePath);
                }
                return name;
            }
        }

        public bool TrySetCookie(Uri targetUri, string name, string value, int maxAgeSeconds)
        {
            // The expiry is an absolute UTC time, e.g. a maxAgeSeconds of 3600 gives one hour from
            // now.
            DateTime expireAt = DateTime.UtcNow.AddSeconds(maxAgeSeconds);

            return CookieHandler.TrySetCookie(Type, targetUri, name, value, true, expireAt);
        }

        public bool IsRunning()
        {
            // True if at least one process with that name exists at this moment; the result is not
            // cached.
            return Process.GetProcessesByName(ProcessName).Any();
        }

        #endregion

        #region Methods - Private

        /// <summary>
        /// Create dictionary of name patterns to search for in browser name.
        /// </summary>
        /// <returns>Dictionary of name patterns to search for in browser name.</returns>
        private static IReadOnlyDictionary<string, BrowserType> CreateNamePatterns()
        {
            return new ReadOnlyDictionary<string, BrowserType>(new Dictionary<string, BrowserType>()
            {
                {"firefox", BrowserType.FireFox},
                {"chrome", BrowserType.Chrome},
                {"internet explorer", BrowserType.InternetExplorer},
                {"opera", BrowserType.Opera},
                {"safari", BrowserType.Safari},
                {"edge", BrowserType.Edge},
            });
        }

        private static BrowserType GetBrowserType(string browserName)
        {
            if (string.IsNullOrEmpty(browserName))
                return BrowserType.Unknown;

            // Lowercases the name and returns the type of the first pattern it contains, so
            // "Mozilla Firefox" gives FireFox; a name matching no pattern gives Unknown.
            bool found = NamePatterns.Any(x => browserName.ToLower().Contains(x.Key));
            return found
                ? NamePatterns.First(x => browserName.ToLower().Contains(x.Key)).Value
                : BrowserType.Unknown;
        }

        public BrowserInfo GetBrowserInfo()
        {
            return GetBrowserInfo(null);
        }

        public BrowserInfo GetBrowserInfo(ServiceInfo service)
        {
            BrowserInfo info = new BrowserInfo();
            info.BrowserType = Type;
            info.Name = Name;
            info.IsRunning = IsRunning();
            info.Icon = IconAsImageSource;
            info.ExePath = ExePath;
            info.Version = Version;
            info.UriScheme = UriScheme;

            // Without a service the snapshot holds only the values copied above.
            if (service != null)
            {
                info.ServiceInfo = service;
                // The task is not awaited, so the info is returned before its properties finish
                // loading.
                info.GetPropertiesAsync(false).DoNotWait();
            }
            return info;
        }

        #endregion
    }
}
