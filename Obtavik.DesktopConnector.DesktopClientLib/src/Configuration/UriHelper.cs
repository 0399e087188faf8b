using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace Obtavik.DesktopConnector.DesktopClientLib.Configuration
{
    public static class UriHelper
    {
        /// <summary>
        /// Gets the host entry for the host name contained in URI
        /// </summary>
        /// <param name="uri">uri containing the host name</param>
        /// <param name="createDefault">Creates a default entry when there is no entry found</param>
        /// <returns>host entry info</returns>
        public static async Task<IPHostEntry> GetHostEntryAsync(Uri uri, bool createDefault = false)
        {
            return await GetHostEntryAsync(uri.Host, createDefault);
        }

        /// <summary>
        /// Gets the host entry for the host name
        /// </summary>
        /// <param name="hostName">host name</param>
        /// <param name="createDefault">Creates a default entry when there is no entry found</param>
        /// <returns>host entry info</returns>
        public static async Task<IPHostEntry> GetHostEntryAsync(string hostName, bool createDefault = false)
        {
            try
            {
                var ipHostEntry = await Dns.GetHostEntryAsync(hostName);
                return ipHostEntry;
            }
            catch (Exception)
            {
                return createDefault ?
                    new IPHostEntry()
                    {
                        HostName = hostName,
                        Aliases = new string[] { },
                        AddressList = new IPAddress[] { }
                    } : null;
            }
        }

        /// <summary>
        /// Checks the equality of the Hostname, Port, Path and Scheme of the two URIs
        /// </summary>
        /// <param name="uri1">First URI</param>
        /// <param name="uri2">Second URI</param>
        /// <returns>true if all are equal, false otherwise</returns>
        public static bool Matches(Uri uri1, Uri uri2)
        {
            return uri1 == null || uri2 == null ? false :
                    ComparePaths(uri1, uri2) &&
                    ComparePorts(uri1, uri2) &&
                    uri1.Scheme.Equals(uri2.Scheme) &&
                    CompareHostsLiteral(uri1, uri2);
        }

        /// <summary>
        /// Checks the equality of the Hostname, Port, Path and Scheme of the two URIs
        /// </summary>
        /// <param name="uri1">First URI</param>
        /// <param name="uri2">Second URI</param>
        /// <param name="matchUsingDns">True if we want to try using DNS if literal matching didn't produce a result</param>
        /// <returns>true if all are equal, false otherwise</returns>
        public static async Task<bool> MatchesAsync(Uri uri1, Uri uri2, bool matchUsingDns)
        {
            return uri1 == null || uri2 == null ? false :
                    ComparePaths(uri1, uri2) &&
                    ComparePorts(uri1, uri2) &&
                    uri1.Scheme.Equals(uri2.Scheme) &&
                    (CompareHostsLiteral(uri1, uri2) ? true : matchUsingDns ? await CompareHostEntriesAsync(uri1, uri2) : false);
        }

        /// <summary>
        /// Returns whether the resource represented by the two services provided is conflicting
        /// with each other. We define that two services conflict with each other if the Port, Hostname
        /// and Path are the same but the schemes are NOT.
        /// </summary>
        /// <param name="item1">First service to check conflict with</param>
        /// <param name="item2">Second service to check conflict with</param>
        /// <returns>true if there is a conflict, false otherwise</returns>
        public static async Task<bool> ConflictsWith(ServiceInfo item1, ServiceInfo item2)
        {
            return item1 != null &&
                    item1.BaseUri != null &&
                    item2 != null &&
                    item2.BaseUri != null &&
                    ComparePaths(item1.BaseUri, item2.BaseUri) &&
                    ComparePorts(item1.BaseUri, item2.BaseUri) ?
                   CompareHostsLiteral(item1.BaseUri, item2.BaseUri) ? true :
                   CompareHostEntriesAsync(await item1.GetHostEntryAsync(),
                                            await item2.GetHostEntryAsync()) : false;
        }

        /// <summary>
        /// Compares the two uris for identical hostname and the literal comparison returned equality
        /// </summary>
        /// <param name="uri1">First uri</param>
        /// <param name="uri2">Second uri</param>
        /// <returns>true if equality is true</returns>
        private static bool CompareHostsLiteral(Uri uri1, Uri uri2)
        {
            return uri1.Host.Equals(uri2.Host, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns true if both hosts have one address in their IP address list, false otherwise
        /// </summary>
        /// <param name="uri1">First URI</param>
        /// <param name="uri2">Second URI</param>
        /// <returns>true if there is a match, false otherwise</returns>
        private static async Task<bool> CompareHostEntriesAsync(Uri uri1, Uri uri2)
        {
            IPHostEntry ipHostEntry1;
            IPHostEntry ipHostEntry2;

            ipHostEntry1 = await GetHostEntryAsync(uri1);
            ipHostEntry2 = await GetHostEntryAsync(uri2);

            return CompareHostEntriesAsync(ipHostEntry1, ipHostEntry2);
        }

        /// <summary>
        /// Returns true if the URI host address is in the list of the entry's IP address list
        /// </summary>
        /// <param name="ipHostEntry">IP host entry info</param>
        /// <param name="uri">URI</param>
        /// <returns>true if there is a match, false otherwise</returns>
        private static async Task<bool> CompareHostEntriesAsync(IPHostEntry ipHostEntry, Uri uri)
        {
            return CompareHostEntriesAsync(ipHostEntry, (await GetHostEntryAsync(uri)));
        }

        /// <summary>
        /// Returns true if there are at least one or more matches on the IP address list, false otherwise
        /// </summary>
        /// <param name="ipHostEntry1">First IP host entry info</param>
        /// <param name="ipHostEntry2">Second IP host entry info</param>
        /// <returns>true if there is a match, false otherwise</returns>
        private static bool CompareHostEntriesAsync(IPHostEntry ipHostEntry1, IPHostEntry ipHostEntry2)
        {
            Func<IPHostEntry, IPHostEntry, bool> isIntersect = (ipHost1, ipHost2) =>
                ipHost1 != null && ipHost2 != null &&
                ipHost1.AddressList
                .Intersect(ipHost2.AddressList).Any();
            return isIntersect(ipHostEntry1, ipHostEntry2);
        }

        /// <summary>
        /// Compares the two URIs for identical absolute path and the literal comparison returned equality
        /// </summary>
        /// <param name="uri1">First URI</param>
        /// <param name="uri2">Second URI</param>
        /// <returns>true if equality is true</returns>
        private static bool ComparePaths(Uri uri1, Uri uri2)
        {
            var absolutePath = uri1.AbsolutePath.TrimEnd('/');
            return absolutePath.Equals(uri2.AbsolutePath.TrimEnd('/'), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Requires the two URIs to be valid
        /// </summary>
        /// <param name="uri1">First URI</param>
        /// <param name="uri2">Second URI</param>
        /// <returns>true if equality is true</returns>
        private static bool ComparePorts(Uri uri1, Uri uri2)
        {
            var port1 = uri1.IsDefaultPort ? -1 : uri1.Port;
            var port2 = uri2.IsDefaultPort ? -1 : uri2.Port;
            return port1 == port2;
        }

    }
}
