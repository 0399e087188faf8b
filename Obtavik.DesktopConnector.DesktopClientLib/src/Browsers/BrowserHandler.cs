/*
 * Holds a process-wide browser table, filled by BrowserFinder when the static class is first used,
 * and answers lookups against it by BrowserType or by enum name. Lookups by type ignore whether a
 * browser was Found, while IsFound, AvailableBrowsers and GetAvailableBrowserTypes filter on that
 * flag. It also fills an observable collection with BrowserInfo entries for the found, supported
 * browsers of one service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Obtavik.DesktopConnector.DesktopClientLib.Configuration;
using Obtavik.DesktopConnector.DesktopClientLib.CookieUtil;
using Obtavik.DesktopConnector.DesktopClientLib.Models;
using Obtavik.DesktopConnector.DesktopClientLib.Util;

namespace Obtavik.DesktopConnector.DesktopClientLib.Browsers
{
    public static class BrowserHandler
    {
        #region Data Members

        /// <summary>
        /// Runs once, before the first member access, so the table is built on first use.
        /// </summary>
        static BrowserHandler()
        {
            Init(false);
        }

        #endregion

        #region Properties

        public static IReadOnlyDictionary<BrowserType, Browser> Browsers { get; private set; }

        /// <summary>
        /// Recomputed on every access, returning a new array each time.
        /// </summary>
        public static Browser[] AvailableBrowsers { get { return Browsers.Values.Where(x => x.Found).ToArray(); } }

        #endregion

        #region Initialize

        private static void Init(bool createNewId)
        {
            try
            {
                Browsers = BrowserFinder.FindBrowsers();
            }
            catch (Exception ex)
            {
                // On failure Browsers keeps its previous value, which is null on first
                // initialization.
                Trace.WriteLine("Exception in FindBrowsers: " + ex.Message, "WARNING");
            }
        }

        #endregion

        #region GetBrowser

        public static BrowserType[] GetAvailableBrowserTypes()
        {
            return Browsers.Where(x => x.Value.Found).Select(x => x.Key).ToArray();
        }

        public static bool TryGetBrowser(BrowserType browserType, out Browser browser)
        {
            // Returns the entry even when its Found flag is false; use IsFound to require that
            // flag.
            return Browsers.TryGetValue(browserType, out browser);
        }

        public static Browser GetBrowser(BrowserType browserType)
        {
            Browser browser;
            if (!TryGetBrowser(browserType, out browser))
            {
                throw new ArgumentException("Browser " + browserType + " not found", nameof(browserType));
            }

            return browser;
        }

        public static bool TryGetBrowser(string browserTypeName, out Browser browser)
        {
            browser = null;
            BrowserType x;
            // Enum.TryParse is case-sensitive here and also accepts numeric strings; a parsed
            // value absent from the table still returns false, with browser null.
            return Enum.TryParse(browserTypeName, out x) && TryGetBrowser(x, out browser);
        }

        public static Browser GetBrowser(string browserTypeName)
        {
            BrowserType x;
            // Unlike the TryGetBrowser overload, a bad name throws here; a valid name missing from
            // the table throws from GetBrowser(BrowserType).
            if (!Enum.TryParse(browserTypeName, out x))
            {
                throw new ArgumentException("Invalid browser type" + browserTypeName, nameof(browserTypeName));
            }
            return GetBrowser(x);
        }

        #endregion

        #region SupportsExtensions, IsFound, IsRunning

        public static bool IsFound(BrowserType browserType)
        {
            Browser browser;
            return Browsers.TryGetValue(browserType, out browser) && browser.Found;
        }

        public static bool IsRunning(BrowserType browserType)
        {
            Browser browser;
            // Returns false both for types not in the table and for browsers that are not running.
            return TryGetBrowser(browserType, out browser) && browser.IsRunning();
        }

        #endregion

        #region PopulateBrowserInfoCollection

        /// <summary>
        /// Clear menu items
        /// </summary>
        public static async Task ClearBrowserInfoCollectionAsync(ObservableCollection<BrowserInfo> collection)
        {
            if (collection == null)
            {
                Trace.WriteLine("PopulateBrowserInfoCollectionAsync: collection is null", "WARNING");
                return;
            }

            // Clear runs on a thread-pool thread, so collection-changed handlers run off the
            // caller's thread.
            await Task.Run(() => collection.Clear());
        }

        /// <summary>
        /// Clear menu items, then find browsers
        /// </summary>
        public static void PopulateBrowserInfoCollection(ObservableCollection<BrowserInfo> collection, Guid serviceId)
        {
            if (collection == null)
            {
                Trace.WriteLine("PopulateBrowserInfoCollectionAsync: collection is null", "WARNING");
                return;
            }

            // Cleared synchronously before the loop, so the collection ends up holding only this
            // call's entries.
            collection.Clear();

            // Entries are added in Name order, limited to browsers that are both found and
            // supported.
            foreach (Browser browser in AvailableBrowsers.Where(x => x.Supported).OrderBy(x => x.Name))
            {
                ServiceInfo serviceInfo;
                // A browser is added only when the service id resolves to a ServiceInfo.
                if (ServiceInfoHandler.TryGet(serviceId, out serviceInfo))
                {
                    collection.Add(browser.GetBrowserInfo(serviceInfo));
                }
            }
        }

        #endregion
    }
}
