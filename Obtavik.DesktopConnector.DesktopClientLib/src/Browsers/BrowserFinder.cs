/*
 * Builds a table of installed web browsers keyed by BrowserType, first from the StartMenuInternet
 * client registrations in the local-machine registry, then by locating the Edge app package and
 * parsing its AppxManifest.xml. For each registered client, the default value gives the name, the
 * shell\open\command value gives a launch command that is cut down to an existing .exe path, and
 * DefaultIcon gives the icon reference. The registry helpers return an empty string instead of
 * null or an exception, so every value passed to Browser is a string. Failures are logged through
 * Trace and keep whatever was already collected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Xml;
using Obtavik.DesktopConnector.DesktopClientLib.CookieUtil;
using Obtavik.DesktopConnector.DesktopClientLib.Models;
using Microsoft.Win32;

namespace Obtavik.DesktopConnector.DesktopClientLib.Browsers
{
    public static class BrowserFinder
    {
        public static IReadOnlyDictionary<BrowserType, Browser> FindBrowsers()
        {
            // Filled in two phases, registry clients and then Edge, each in its own try block, so
            // a failure in the first phase does not stop the Edge lookup.
            Dictionary<BrowserType, Browser> browsers = new Dictionary<BrowserType, Browser>();

            RegistryKey key = null;

            try
            {
                // The 32-bit registry view is tried first, and the native path is used only when
                // that key is absent.
                key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Clients\StartMenuInternet");

                if (key == null)
                {
                    key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Clients\StartMenuInternet");
                }

                if (key == null)
                {
                    // Thrown only to reach the catch below, which logs it; the result is then
                    // empty apart from a possible Edge entry.
                    throw new ApplicationException("StartMenuInternet registry key not found");
                }

                // the sub kays are the clients (IE, Chrome, Firefox, etc.)
                foreach (string subkeyName in key.GetSubKeyNames())
                {
                    using (RegistryKey subkey = key.OpenSubKey(subkeyName))
                    {
                        // A null value name reads the key's unnamed default value, which holds the
                        // client's display name.
                        string name = SafeGetStringValue(subkey, null).StripQuotes();
                        // Reads the default value of the shell\open\command subkey; a missing
                        // subkey gives an empty string, which FixAndValidateExePath returns as
                        // empty.
                        string exePath = SafeGetStringValue(subkey, @"shell\open\command", null).FixAndValidateExePath();
                        string iconPath = SafeGetStringValue(subkey, "DefaultIcon", null).StripQuotes();

                        Browser browser = new Browser(name, exePath, iconPath, null);

                        // Clients that produce the Unknown type are logged and skipped rather than
                        // stored under Unknown.
                        if (browser.Type.Equals(BrowserType.Unknown))
                        {
                            Trace.WriteLine($"Unknown browser name in FindBrowsers: \"{name}\"", "WARNING");
                            continue;
                        }

                        // If two clients map to the same type, the first one enumerated is kept
                        // and later ones are dropped without a log entry.
                        if (!browsers.ContainsKey(browser.Type))
                        {
                            Trace.WriteLine($"Found browser: {browser.Name}, version {browser.Version}", "INFO");
                            Trace.WriteLine($"{browser.Name} path: {browser.ExePath}", "DEBUG");
                            browsers.Add(browser.Type, browser);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception here ends the scan, but browsers added before it stay in the
                // result.
                Trace.WriteLine("Exception while finding installed browsers: " + ex.Message, "ERROR");
            }
            finally
            {
                key?.Dispose();
            }

            // find Edge, since it's not a registered client on older versions of Windows
            try
            {
                Browser edge = FindEdge();
                if (edge != null)
                {
                    // Dictionary.Add throws if the registry scan already stored this type; the
                    // empty catch below then leaves the registry entry in place.
                    browsers.Add(edge.Type, edge);
                }
            }
            catch (Exception)
            {
            }

            // Wrapped read-only so callers cannot change the table through the returned reference.
            return new ReadOnlyDictionary<BrowserType, Browser>(browsers);
        }

        /// <summary>
        /// Returns null when no package key starts with the Edge prefix, when its Path value is
        /// empty, or when the manifest is not valid.
        /// </summary>
        private static Browser FindEdge()
        {
            Browser browser = null;

            // find package folder
            string packageFolder = null;
            using (RegistryKey repositoryKey = Registry.ClassesRoot.OpenSubKey(@"Local Settings\Software\Microsoft\Windows\CurrentVersion\AppModel\PackageRepository\Packages\"))
            {
                if (repositoryKey != null)
                {
                    foreach (string subKeyName in repositoryKey.GetSubKeyNames())
                    {
                        // Only the first matching package subkey is used; its Path value names the
                        // installed package folder.
                        if (subKeyName.StartsWith("Microsoft.MicrosoftEdge_"))
                        {
                            packageFolder = SafeGetStringValue(repositoryKey, subKeyName, "Path");
                            break;
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(packageFolder))
            {
                // read manifest
                PackageData manifest = PackageData.ReadManifest(packageFolder);
                if (manifest.Valid)
                {
                    // Unlike registry clients, this entry gets its version from the manifest's
                    // Identity element.
                    browser = new Browser("Edge", manifest.ExePath, manifest.IconPath, manifest.Version);

                    // the microsoft-edge: URL scheme is used to launch Edge
                    browser.UriScheme = "microsoft-edge:";
                }
                else
                {
                    Trace.WriteLine("EdgeFinder: Exception while reading package manifest: " + manifest.ErrorMessage, "ERROR");
                }
            }

            return browser;
        }

        /// <summary>
        /// Called here with throwIfInvalid false, so invalid input yields an empty string rather
        /// than an exception.
        /// </summary>
        private static string FixAndValidateExePath(this string exePath, bool throwIfInvalid = false)
        {
            if (exePath == null)
            {
                if (throwIfInvalid)
                    throw new ArgumentException("Invalid exePath: null");
                else
                    return string.Empty;
            }
            if (exePath == string.Empty)
            {
                if (throwIfInvalid)
                    throw new ArgumentException("Invalid exePath: empty");
                else
                    return string.Empty;
            }

            string s = exePath.Trim();
            // Only the leading quote is removed here; the closing quote and any arguments are cut
            // off by the truncation below.
            if (s.StartsWith("\""))
            {
                s = s.Remove(0, 1);
            }
            // Example: "C:\App\b.exe" -x loses its leading quote, the last .exe is found at index
            // 8, idx becomes 12 (the closing quote), and Remove(12) leaves C:\App\b.exe.
            int idx = s.LastIndexOf(".exe", StringComparison.OrdinalIgnoreCase);
            if (idx > 0)
            {
                idx += 4;
            }
            // When .exe ends the string, idx equals Length and nothing is removed; when no .exe is
            // found (idx is -1), the whole trimmed string is checked as it is.
            if (idx >= 0 && idx < s.Length)
            {
                s = s.Remove(idx);
            }

            // The path is accepted only if the file exists on disk at the time of the call.
            if (!File.Exists(s))
            {
                if (throwIfInvalid)
                    throw new ArgumentException("Invalid exePath: file does not exist");
                else
                    return string.Empty;
            }

            return s;
        }

        /// <summary>
        /// Removes one pair of enclosing double quotes; a string quoted on only one side is
        /// returned unchanged.
        /// </summary>
        public static string StripQuotes(this string s)
        {
            if (s.EndsWith("\"") && s.StartsWith("\""))
            {
                return s.Substring(1, s.Length - 2);
            }

            return s;
        }

        /// <summary>
        /// A missing value, a non-string value, or an exception (including a call on a null key)
        /// all come back as an empty string.
        /// </summary>
        private static string SafeGetStringValue(this RegistryKey registryKey, string name)
        {
            string result = null;

            try
            {
                result = registryKey.GetValue(name) as string;
            }
            catch (Exception)
            {
                // just give back the empty string
            }

            return result ?? string.Empty;
        }

        /// <summary>
        /// Opens the subkey for one read and disposes it; if OpenSubKey returns null, the inner
        /// overload's call on the null key is caught there and yields an empty string.
        /// </summary>
        private static string SafeGetStringValue(this RegistryKey registryKey, string subKeyPath, string name)
        {
            string result = null;

            try
            {
                using (RegistryKey subkey = registryKey.OpenSubKey(subKeyPath))
                {
                    result = SafeGetStringValue(subkey, name);
                }
            }
            catch (Exception)
            {
                // just give back the empty string
            }

            return result ?? string.Empty;
        }

        /// <summary>
        /// Result of parsing one package manifest, built only through ReadManifest; Valid becomes
        /// true only after the executable is confirmed to exist, and otherwise ErrorMessage
        /// describes the failure.
        /// </summary>
        private class PackageData
        {
            public bool Valid { get; private set; }
            public string Version { get; private set; }
            public string PackageFolder { get; private set; }
            public string ExePath { get; private set; }
            public string IconPath { get; private set; }
            public string ErrorMessage { get; private set; }

            private PackageData() { }

            public static PackageData ReadManifest(string packageFolder)
            {
                PackageData result = new PackageData();
                result.PackageFolder = packageFolder;
                result.Valid = false;

                if (!Directory.Exists(packageFolder))
                {
                    result.ErrorMessage = $"Package folder {packageFolder} not found";
                    return result;
                }

                try
                {
                    // Resolvers are disabled on both the document and the reader, so loading does
                    // not fetch external DTDs or entities.
                    XmlDocument doc = new XmlDocument { XmlResolver = null };
                    string manifestFilename = Path.Combine(packageFolder, @"AppxManifest.xml");

                    using (FileStream s = new FileStream(manifestFilename, FileMode.Open, FileAccess.Read))
                    using (XmlTextReader reader = new XmlTextReader(s) { Namespaces = false, XmlResolver = null })
                    {
                        doc.Load(reader);
                    }

                    // Because the reader has namespaces turned off, these unprefixed XPath names
                    // match the manifest's elements without a namespace manager.
                    XmlNode identityNode = doc.SelectSingleNode(@"//Identity");
                    if (identityNode != null)
                    {
                        XmlAttribute versionAttribute = identityNode.Attributes["Version"];
                        // A missing Identity element leaves Version null; a missing attribute
                        // gives the placeholder text.
                        result.Version = versionAttribute == null ? "Version Unknown" : versionAttribute.Value;
                    }

                    XmlNode appNode = doc.SelectSingleNode(@"//Application[@Id='MicrosoftEdge']");
                    if (appNode != null)
                    {
                        XmlAttribute exeAttribute = appNode.Attributes["Executable"];
                        // The Executable attribute is relative to the package folder, so it is
                        // joined to the folder path; a missing attribute leaves ExePath null.
                        result.ExePath = (exeAttribute == null ? null : Path.Combine(packageFolder, exeAttribute.Value));
                    }

                    if (string.IsNullOrEmpty(result.ExePath))
                    {
                        result.ErrorMessage = "Executable path not found in manifest";
                    }
                    else if (File.Exists(result.ExePath))
                    {
                        // The ",0" suffix is the path,index icon form, selecting the first icon
                        // resource in the executable.
                        result.IconPath = result.ExePath + ",0";
                        result.Valid = true;
                    }
                    else
                    {
                        result.ErrorMessage = $"Executable path {result.ExePath} not found";
                    }
                }
                catch (Exception ex)
                {
                    // Any I/O or XML error is stored in ErrorMessage, and Valid stays false.
                    result.ErrorMessage = ex.Message;
                }

                return result;
            }
        }
    }
}
