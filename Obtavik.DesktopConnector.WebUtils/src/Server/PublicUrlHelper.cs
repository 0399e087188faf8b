/*
 * Builds URLs for a Web API service and rewrites them into the form outside clients should use.
 * Configure sets process-wide state: the HttpConfiguration and its route table, the service path
 * and the resource templates. CreateHttpRequestMessage attaches that configuration to a request,
 * and CreateInstance wraps the request and its proxy header values in a helper. Generators build
 * an internal URL through a lazily created UrlHelper and append query pairs. The Public variants
 * then pass it through CreatePublicUri, which picks host and scheme from Forwarded, X-Forwarded or
 * PublicBaseUri and applies the path regex.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Routing;

namespace Obtavik.DesktopConnector.WebUtils.Server
{
    /// <summary>
    /// Instances come from CreateInstance, since the constructor is private; each instance holds
    /// one request and its proxy headers, while routing and rewrite settings live in static members
    /// shared by every instance.
    /// </summary>
    public class PublicUrlHelper
    {
        #region Global Static Configuration

        /// <summary>
        /// Runs before any static member is used, so Configuration is read from the config section
        /// and a default HttpConfiguration exists even before Configure; route-based generators
        /// still throw until Configure supplies routes.
        /// </summary>
        static PublicUrlHelper()
        {
            Configuration = PublicUrlHelperConfigSection.Settings;
            HttpConfiguration = new HttpConfiguration();
        }

        private PublicUrlHelper()
        {
        }

        /// <summary>
        /// True when the current route collection has a non-empty virtual root; content, link and
        /// resource builders refuse to run without it.
        /// </summary>
        public static bool HasVirtualPathRoot
        {
            get { return !string.IsNullOrEmpty(VirtualPathRoot); }
        }

        /// <summary>
        /// Set only by Configure, and only when a configuration callback is passed; Route, link and
        /// resource builders throw while it is false.
        /// </summary>
        public static bool HasRoutes
        {
            get;
            private set;
        }

        /// <summary>
        /// Null until Configure is called with both a callback and a template collection; resource
        /// URIs require it.
        /// </summary>
        public static bool HasResourceRouteTemplates
        {
            get { return (ResourceRouteTemplates != null); }
        }

        public static string VirtualPathRoot
        {
            get { return HttpConfiguration.VirtualPathRoot; }
        }

        /// <summary>
        /// Segment placed after the virtual root for service URLs, trimmed by Configure; an empty
        /// value makes service URLs identical to application URLs, because CreatePathExpr then uses
        /// no base.
        /// </summary>
        public static string ServiceRelativePath
        {
            get;
            private set;
        }

        /// <summary>
        /// Read on every call by CreatePublicUri and ReplacePath rather than cached, so replacing
        /// it changes forwarding, base URI and path rewriting for all instances at once.
        /// </summary>
        public static PublicUrlHelperConfiguration Configuration { get; set; }

        public static HttpConfiguration HttpConfiguration { get; private set; }

        public static ResourceRouteTemplateCollection ResourceRouteTemplates
        {
            get;
            private set;
        }

        /// <summary>
        /// Replaces the shared HttpConfiguration with one whose route collection is rooted at
        /// virtualPathRoot and hands it to the callback to register routes. Without a callback,
        /// HasRoutes and ResourceRouteTemplates keep whatever an earlier call set and the templates
        /// argument is ignored.
        /// </summary>
        public static void Configure(string virtualPathRoot, string serviceRelativePath, Action<HttpConfiguration> configurationCallback, ResourceRouteTemplateCollection resourceRouteTemplates = null)
        {
            var routes = new HttpRouteCollection(virtualPathRoot);
            HttpConfiguration = new HttpConfiguration(routes);

            if (configurationCallback != null)
            {
                // HasRoutes becomes true after the callback returns even if no route was added;
                // CheckRouteName then rejects every name.
                configurationCallback(HttpConfiguration);
                HasRoutes = true;
                ResourceRouteTemplates = resourceRouteTemplates;
            }

            // Null becomes empty; e.g. " svc " is stored as "svc".
            ServiceRelativePath = (serviceRelativePath ?? string.Empty).Trim();
        }

        #endregion Global Static Configuration

        #region Route Generators

        /// <summary>
        /// Produces the route's path (no scheme or host) from UrlHelper.Route and runs the string
        /// ReplacePath on it; unlike the link builders it does not require a virtual path root.
        /// </summary>
        public string Route(string routeName, IDictionary<string, object> routeValues)
        {
            CheckConfiguration(requireVirtualPathRoot: false, requireRoutes: true, requireResourceTemplates: false);
            CheckRouteName(routeName);
            var internalUrl = InternalHelper.Route(routeName, routeValues);
            return ReplacePath(internalUrl);
        }

        public string Route(string routeName, object routeValues)
        {
            CheckConfiguration(requireVirtualPathRoot: false, requireRoutes: true, requireResourceTemplates: false);
            CheckRouteName(routeName);
            var internalUrl = InternalHelper.Route(routeName, routeValues);
            return ReplacePath(internalUrl);
        }

        #endregion Route Generators

        #region Link Generators

        /// <summary>
        /// Absolute URL for a named route built from the request's base address, with query pairs
        /// appended; null when UrlHelper builds no link.
        /// </summary>
        public Uri InternalLink(string routeName, IDictionary<string, object> routeValues, params string[] paramNamesAndValues)
        {
            return GetLinkUri(InternalHelper, routeName, routeValues, paramNamesAndValues);
        }

        public Uri InternalLink(string routeName, object routeValues, params string[] paramNamesAndValues)
        {
            return GetLinkUri(InternalHelper, routeName, routeValues, paramNamesAndValues);
        }

        /// <summary>
        /// Same link as InternalLink, then mapped to the public host, scheme and path; a null link
        /// stays null because CreatePublicUri returns null for it.
        /// </summary>
        public Uri PublicLink(string routeName, IDictionary<string, object> routeValues, params string[] paramNamesAndValues)
        {
            var internalLink = InternalLink(routeName, routeValues, paramNamesAndValues);
            return CreatePublicUri(internalLink);
        }

        public Uri PublicLink(string routeName, object routeValues, params string[] paramNamesAndValues)
        {
            var internalLink = InternalLink(routeName, routeValues, paramNamesAndValues);
            return CreatePublicUri(internalLink);
        }

        #endregion Link Generators

        #region Service URI generators

        /// <summary>
        /// String form of InternalServiceUri, or null when no URI was built; e.g. path "items" with
        /// ServiceRelativePath "svc" resolves "~/svc/items".
        /// </summary>
        public string InternalServiceUrl(string path = null, params string[] paramNamesAndValues)
        {
            var internalUri = InternalServiceUri(path, paramNamesAndValues);
            return (internalUri == null) ? null : internalUri.AbsoluteUri;
        }

        public Uri InternalServiceUri(string path = null, params string[] paramNamesAndValues)
        {
            return GetContentUri(InternalHelper, ServiceRelativePath, path, paramNamesAndValues);
        }

        public string PublicServiceUrl(string path = null, params string[] paramNamesAndValues)
        {
            var publicUri = PublicServiceUri(path, paramNamesAndValues);
            return (publicUri == null) ? null : publicUri.AbsoluteUri;
        }

        /// <summary>
        /// CreatePublicUri_ReplaceBaseUri also calls InternalServiceUrl with no path, to find the
        /// prefix it swaps for the public base.
        /// </summary>
        public Uri PublicServiceUri(string path = null, params string[] paramNamesAndValues)
        {
            var internalUri = InternalServiceUri(path, paramNamesAndValues);
            return CreatePublicUri(internalUri);
        }

        #endregion Service URI generators

        #region Application URI generators

        public string InternalApplicationUrl(string path = null, params string[] paramNamesAndValues)
        {
            var internalUri = InternalApplicationUri(path, paramNamesAndValues);
            return (internalUri == null) ? null : internalUri.AbsoluteUri;
        }

        /// <summary>
        /// No base path is passed, so path "x" resolves "~/x" directly under the virtual root.
        /// </summary>
        public Uri InternalApplicationUri(string path = null, params string[] paramNamesAndValues)
        {
            return GetContentUri(InternalHelper, null, path, paramNamesAndValues);
        }

        public string PublicApplicationUrl(string path = null, params string[] paramNamesAndValues)
        {
            var publicUri = PublicApplicationUri(path, paramNamesAndValues);
            return (publicUri == null) ? null : publicUri.AbsoluteUri;
        }

        public Uri PublicApplicationUri(string path = null, params string[] paramNamesAndValues)
        {
            var internalUri = InternalApplicationUri(path, paramNamesAndValues);
            return CreatePublicUri(internalUri);
        }

        #endregion Application URI generators

        #region Resource URI generators

        /// <summary>
        /// Looks up the template registered for the object's runtime type and the method, fills
        /// route values from the object and builds the link; null for a null object or when lookup
        /// or linking fails.
        /// </summary>
        public Uri InternalResourceUri(string method, object resource, params string[] paramNamesAndValues)
        {
            return GetResourceUri(InternalHelper, method, resource, paramNamesAndValues);
        }

        /// <summary>
        /// Type-only overload: the template's GetRouteValues receives no instance.
        /// </summary>
        public Uri InternalResourceUri(string method, Type resourceType, params string[] paramNamesAndValues)
        {
            return GetResourceUri(InternalHelper, method, resourceType, paramNamesAndValues);
        }

        public Uri PublicResourceUri(string method, object resource, params string[] paramNamesAndValues)
        {
            var internalUri = InternalResourceUri(method, resource, paramNamesAndValues);
            return CreatePublicUri(internalUri);
        }

        public Uri PublicResourceUri(string method, Type resourceType, params string[] paramNamesAndValues)
        {
            var internalUri = InternalResourceUri(method, resourceType, paramNamesAndValues);
            return CreatePublicUri(internalUri);
        }

        #endregion Resource URI generators

        #region Public URL functions

        public Uri GetPublicRequestUri(Uri internalUri)
        {
            return CreatePublicUri(internalUri);
        }

        /// <summary>
        /// Static, so only the path regex is applied; no forwarding headers or base URI are
        /// involved.
        /// </summary>
        public static string GetPublicPath(string internalPath)
        {
            return ReplacePath(internalPath);
        }

        /// <summary>
        /// Appends query parameters to the existing query. <para />
        /// Pairs with an empty or whitespace name, or an empty value, are skipped.
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="paramNamesAndValues"></param>
        /// <returns></returns>
        public static Uri AppendQuery(Uri uri, params string[] paramNamesAndValues)
        {
            return InternalAppendQuery(uri, paramNamesAndValues);
        }

        #endregion Public URL functions

        #region Internals

        /// <summary>
        /// Set by CreateInstance; every internal URL of this instance is built against this
        /// request's URI and attached configuration.
        /// </summary>
        private HttpRequestMessage InternalRequest { get; set; }

        /// <summary>
        /// Raw Forwarded values, read only when Configuration.UseForwardedHeaders is set.
        /// </summary>
        private IEnumerable<string> ForwardedHeaders { get; set; }

        /// <summary>
        /// Raw X-Forwarded-Host values, read only when Forwarded supplied neither host nor proto
        /// and UseXForwardedHeaders is set.
        /// </summary>
        private IEnumerable<string> XForwardedHostHeaders { get; set; }

        /// <summary>
        /// Raw X-Forwarded-Proto values, read under the same conditions as the host values.
        /// </summary>
        private IEnumerable<string> XForwardedProtoHeaders { get; set; }

        private UrlHelper _internalHelper;

        /// <summary>
        /// Created on first use from InternalRequest and then reused by every generator on this
        /// instance.
        /// </summary>
        private UrlHelper InternalHelper
        {
            get
            {
                if (_internalHelper == null)
                {
                    _internalHelper = new UrlHelper(InternalRequest);
                }

                return _internalHelper;
            }
        }

        #endregion Internals

        #region Uri Builders

        /// <summary>
        /// Throws one ConfigurationErrorsException naming every missing requirement; e.g. requiring
        /// routes and templates when neither is set gives "Routes, ResourceRouteTemplates not
        /// defined". The outer test lets the usual case return without building the list.
        /// </summary>
        private static void CheckConfiguration(bool requireVirtualPathRoot, bool requireRoutes, bool requireResourceTemplates)
        {
            if ((requireVirtualPathRoot && !HasVirtualPathRoot) || (requireRoutes && !HasRoutes) || (requireResourceTemplates && !HasResourceRouteTemplates))
            {
                var errors = new List<string>();

                if (requireVirtualPathRoot && !HasVirtualPathRoot)
                {
                    errors.Add("VirtualPathRoot");
                }

                if (requireRoutes && !HasRoutes)
                {
                    errors.Add("Routes");
                }

                if (requireResourceTemplates && !HasResourceRouteTemplates)
                {
                    errors.Add("ResourceRouteTemplates");
                }

                throw new ConfigurationErrorsException(string.Join(", ", errors) + " not defined");
            }
        }

        /// <summary>
        /// A null name throws ArgumentNullException; a name absent from the shared route table
        /// throws ConfigurationErrorsException before UrlHelper is asked.
        /// </summary>
        private static void CheckRouteName(string routeName)
        {
            if (routeName == null)
            {
                string message = "PublicUrlHelper: Route name cannot be null";
                throw new ArgumentNullException("routeName", message);
            }

            // Checks the static HttpConfiguration, i.e. the table from the last Configure call,
            // which can differ from the configuration attached to an older request.
            if (!HttpConfiguration.Routes.ContainsKey(routeName))
            {
                string message = "PublicUrlHelper: Route name \"" + routeName + "\" not found";
                throw new ConfigurationErrorsException(message);
            }
        }

        /// <summary>
        /// Builds an application-relative expression for UrlHelper.Content; the path is trimmed and
        /// leading slashes removed so it is joined under the base, e.g. ("svc", " /items ") gives
        /// "~/svc/items" and (null, null) gives "~/".
        /// </summary>
        private static string CreatePathExpr(string basePath, string path)
        {
            path = (path ?? string.Empty).Trim().TrimStart('/');
            return string.IsNullOrEmpty(basePath) ? string.Format("~/{0}", path) : string.Format("~/{0}/{1}", basePath, path);
        }

        private static Uri GetContentUri(UrlHelper helper, string basePath, string path, string[] paramNamesAndValues)
        {
            CheckConfiguration(requireVirtualPathRoot: true, requireRoutes: false, requireResourceTemplates: false);

            var pathExpr = CreatePathExpr(basePath, path);
            // Content resolves "~" against the request's virtual root; a null result is traced and
            // returned as null rather than thrown.
            var internalUrl = helper.Content(pathExpr);
            if (internalUrl == null)
            {
                Trace.WriteLine("CELN-10437: PublicUrlHelper.GetContentUri: No Uri created for path \"" + pathExpr, "WARNING");
                return null;
            }

            // The string overload parses the URL first and returns null if parsing fails.
            return InternalAppendQuery(internalUrl, paramNamesAndValues);
        }

        /// <summary>
        /// Dictionary overload; on failure the trace lists each key = value pair so the failed link
        /// can be matched to its inputs.
        /// </summary>
        private static Uri GetLinkUri(UrlHelper helper, string routeName, IDictionary<string, object> routeValues, string[] paramNamesAndValues)
        {
            CheckConfiguration(requireVirtualPathRoot: true, requireRoutes: true, requireResourceTemplates: false);
            CheckRouteName(routeName);

            // UrlHelper.Link returns null when the route yields no path for these values.
            var internalUrl = helper.Link(routeName, routeValues);
            if (internalUrl == null)
            {
                var traceValues = (routeValues == null) ? "(null)" : ("{ " + string.Join(",", routeValues.Select(x => x.Key + " = " + x.Value)) + " }");
                Trace.WriteLine("CELN-10437: PublicUrlHelper.GetLinkUri: No link created for route \"" + routeName + "\" and dictionary " + traceValues, "WARNING");
                return null;
            }

            return InternalAppendQuery(internalUrl, paramNamesAndValues);
        }

        /// <summary>
        /// Object overload; the trace can only show the object's ToString, which for an anonymous
        /// type lists its properties.
        /// </summary>
        private static Uri GetLinkUri(UrlHelper helper, string routeName, object routeValues, string[] paramNamesAndValues)
        {
            CheckConfiguration(requireVirtualPathRoot: true, requireRoutes: true, requireResourceTemplates: false);
            CheckRouteName(routeName);

            var internalUrl = helper.Link(routeName, routeValues);
            if (internalUrl == null)
            {
                var traceValues = (routeValues == null) ? "(null)" : routeValues.ToString();
                Trace.WriteLine("CELN-10437: PublicUrlHelper.GetLinkUri: No link created for route \"" + routeName + "\" and object " + traceValues, "WARNING");
                return null;
            }

            return InternalAppendQuery(internalUrl, paramNamesAndValues);
        }

        private static Uri GetResourceUri(UrlHelper helper, string method, Type resourceType, params string[] paramNamesAndValues)
        {
            if (resourceType == null)
            {
                return null;
            }

            return _GetResourceUri(helper, method, resourceType, null, paramNamesAndValues);
        }

        private static Uri GetResourceUri(UrlHelper helper, string method, object resource, params string[] paramNamesAndValues)
        {
            if (resource == null)
            {
                return null;
            }

            return _GetResourceUri(helper, method, resource.GetType(), resource, paramNamesAndValues);
        }

        /// <summary>
        /// Shared body of both resource overloads; resource is null on the type-only path. Lookup
        /// and value extraction sit inside the try so any failure becomes a traced null instead of
        /// an exception.
        /// </summary>
        private static Uri _GetResourceUri(UrlHelper helper, string method, Type resourceType, object resource, params string[] paramNamesAndValues)
        {
            CheckConfiguration(requireVirtualPathRoot: true, requireRoutes: true, requireResourceTemplates: true);

            try
            {
                // Templates are keyed by resource type and method; an absent pair surfaces as the
                // KeyNotFoundException handled below.
                var resourceRouteTemplate = ResourceRouteTemplates.GetResourceRouteTemplate(resourceType, method);
                // Route values are resolved against the static route table, the same one
                // CheckRouteName consults.
                var routeValues = resourceRouteTemplate.GetRouteValues(resource, HttpConfiguration.Routes);
                return GetLinkUri(helper, resourceRouteTemplate.RouteName, routeValues, paramNamesAndValues);
            }
            catch (KeyNotFoundException ex)
            {
                // Missing templates for collections and value types are traced at DEBUG, all other
                // types at ERROR; e.g. a List<T> or an int without a template only logs a debug
                // line.
                var traceLevel = typeof(System.Collections.IEnumerable).IsAssignableFrom(resourceType) || resourceType.IsValueType ? "DEBUG" : "ERROR";
                Trace.WriteLine("CELN-10437: Exception in PublicUrlHelper._GetResourceUri:\r\n" + ex.Message, traceLevel);
                return null;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("CELN-10437: Exception in PublicUrlHelper._GetResourceUri:\r\n" + ex.ToString(), "ERROR");
                return null;
            }
        }

        #endregion Uri Builders

        #region Factory

        /// <summary>
        /// Creates a GET request carrying the shared HttpConfiguration so a helper built over it
        /// sees the routes and virtual root from Configure; the configuration object current at
        /// this moment is attached.
        /// </summary>
        internal static HttpRequestMessage CreateHttpRequestMessage(Uri requestUri)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, requestUri);
            request.SetConfiguration(HttpConfiguration);
            return request;
        }

        /// <summary>
        /// Only the request is checked; it becomes the base of every internal URL the instance
        /// builds.
        /// </summary>
        internal static PublicUrlHelper CreateInstance(HttpRequestMessage request, IEnumerable<string> forwardedHeaders, IEnumerable<string> xForwardedHostHeaders, IEnumerable<string> xForwardedProtoHeaders)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            // The use of the ForwardedHeaders and X-ForwardedHeaders are determined later, when knowing the external request.
            var instance = new PublicUrlHelper()
            {
                InternalRequest = request,
                ForwardedHeaders = forwardedHeaders,
                XForwardedHostHeaders = xForwardedHostHeaders,
                XForwardedProtoHeaders = xForwardedProtoHeaders,
            };

            return instance;
        }

        #endregion Factory

        #region URL Path Mapping

        // RESTRICTIONS:
        // Must preserve query strings.

        private static Uri InternalAppendQuery(Uri uri, string[] paramNamesAndValues)
        {
            // Absolute URIs go through UriBuilder; relative ones are handled as strings because
            // UriBuilder cannot take them. Any exception is traced and the input returned
            // unchanged, so a failed append keeps the URL.
            try
            {
                if (paramNamesAndValues != null && paramNamesAndValues.Length > 0)
                {
                    if (uri.IsAbsoluteUri)
                    {
                        var uriBuilder = new UriBuilder(uri);
                        // The Query getter includes the leading '?', which BuildQueryString trims,
                        // and the setter adds one back; e.g. "?a=1" plus ("b","2") becomes
                        // "?a=1&b=2".
                        uriBuilder.Query = BuildQueryString(uriBuilder.Query, paramNamesAndValues);
                        return uriBuilder.Uri;
                    }
                    else
                    {
                        // Splits at the first '?' only, so a later '?' stays in the query; e.g.
                        // "/x?a=1" with ("b","2") becomes "/x?a=1&b=2".
                        var parts = uri.OriginalString.Split(new[] { '?' }, 2);
                        var query = (parts.Length <= 1) ? null : parts[1];
                        var queryString = BuildQueryString(query, paramNamesAndValues);

                        var localUrl = parts[0];
                        return new Uri(localUrl + "?" + queryString, UriKind.Relative);
                    }
                }

                // With no pairs the same Uri instance is returned untouched.
                return uri;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("CELN-10437: PublicUrlHelper.InternalAppendQuery: Exception:\r\n" + ex.Message, "WARNING");
                return uri;
            }
        }

        private static Uri InternalAppendQuery(string url, string[] paramNamesAndValues)
        {
            try
            {
                // RelativeOrAbsolute accepts both absolute and relative input; a string that
                // parses as neither throws and is traced as null.
                var uri = new Uri(url, UriKind.RelativeOrAbsolute);
                return InternalAppendQuery(uri, paramNamesAndValues);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("CELN-10437: PublicUrlHelper.InternalAppendQuery: Exception:\r\n" + ex.Message, "WARNING");
                return null;
            }
        }

        /// <summary>
        /// Joins the existing query (without '?') and each kept pair with '&amp;'; names and values
        /// are inserted verbatim, not URL-encoded. E.g. ("?a=1", ["b","2","c","","d"]) gives
        /// "a=1&amp;b=2": c has an empty value and d has no partner.
        /// </summary>
        private static string BuildQueryString(string queryString, string[] paramNamesAndValues)
        {
            var queryValues = new List<string>();
            if (!string.IsNullOrEmpty(queryString))
            {
                // Trimming avoids a doubled '?' once the UriBuilder setter adds its own.
                queryValues.Add(queryString.TrimStart('?'));
            }

            if (paramNamesAndValues != null)
            {
                // Ignore odd trailing parameter.
                for (int i = 0; i + 1 < paramNamesAndValues.Length; i += 2)
                {
                    if (!string.IsNullOrWhiteSpace(paramNamesAndValues[i]) && !string.IsNullOrEmpty(paramNamesAndValues[i + 1]))
                    {
                        var paramValue = string.Format("{0}={1}", paramNamesAndValues[i], paramNamesAndValues[i + 1]);
                        queryValues.Add(paramValue);
                    }
                }
            }

            return string.Join("&", queryValues);
        }

        /// <summary>
        /// Chooses the public authority in priority order: the first Forwarded element, then the
        /// first X-Forwarded host and proto values, then the configured PublicBaseUri, else the
        /// internal URI as is; relative URIs skip this. The path regex runs last for both absolute
        /// and relative URIs, and a null builder result passes through as null.
        /// </summary>
        internal Uri CreatePublicUri(Uri internalUri)
        {
            Uri uri = null;

            if (internalUri == null)
            {
                return null;
            }

            if (internalUri.IsAbsoluteUri)
            {
                string publicHostAndPort = null, publicProto = null;
                bool hasForwarded = false;
                bool hasXForwarded = false;

                // Forwarded is read only when enabled and at least one header value was captured.
                if (Configuration.UseForwardedHeaders && ForwardedHeaders.Count() > 0)
                {
                    try
                    {
                        var forwarded = ForwardedHeader.Parse(ForwardedHeaders);
                        // Only the first element is used; under RFC 7239 proxies append elements,
                        // so the first one describes the request as the client sent it.
                        var publicOrigin = forwarded.Elements.FirstOrDefault();
                        if (publicOrigin != null)
                        {
                            publicOrigin.Values.TryGetValue("host", out publicHostAndPort);
                            publicOrigin.Values.TryGetValue("proto", out publicProto);

                            // Host or proto alone is enough; the missing part keeps its internal
                            // value in CreatePublicUri_FromForwarded.
                            hasForwarded = (!string.IsNullOrEmpty(publicHostAndPort)) || (!string.IsNullOrEmpty(publicProto));

                            if (hasForwarded)
                            {
                                Trace.WriteLine("CELN-10437: PublicUrlHelper.CreatePublicUri (Forwarded): Using hostandport=\"" + publicHostAndPort + "\", proto=\"" + publicProto + "\"", "DEBUG");
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Cannot throw since this method is also used for internal Uris.
                    }
                }

                // X-Forwarded values are read only when Forwarded supplied nothing, so host and
                // proto never come from two different sources; e.g. X-Forwarded-Host "a, b" yields
                // host "a".
                if (!hasForwarded && Configuration.UseXForwardedHeaders)
                {
                    var forwarded = MultiValueHeader.Parse(XForwardedHostHeaders);
                    publicHostAndPort = forwarded.Values.FirstOrDefault();

                    forwarded = MultiValueHeader.Parse(XForwardedProtoHeaders);
                    publicProto = forwarded.Values.FirstOrDefault();

                    hasXForwarded = (!string.IsNullOrEmpty(publicHostAndPort)) || (!string.IsNullOrEmpty(publicProto));

                    if (hasXForwarded)
                    {
                        Trace.WriteLine("CELN-10437: PublicUrlHelper.CreatePublicUri (X-Forwarded): Using hostandport=\"" + publicHostAndPort + "\", proto=\"" + publicProto + "\"", "DEBUG");
                    }
                }

                if (hasForwarded || hasXForwarded)
                {
                    uri = CreatePublicUri_FromForwarded(internalUri, publicHostAndPort, publicProto);
                }
                else if (Configuration.PublicBaseUri != null)
                {
                    // Reached only when no forwarding header applied; swaps the internal service
                    // prefix for the configured base.
                    uri = CreatePublicUri_ReplaceBaseUri(internalUri, Configuration.PublicBaseUri);

                    Trace.WriteLine("CELN-10437: PublicUrlHelper.CreatePublicUri (PublicBaseUri): Using uri=\"" + Configuration.PublicBaseUri + "\"", "DEBUG");
                }
                else
                {
                    uri = internalUri;
                }
            }
            else
            {
                uri = internalUri;
            }

            uri = ReplacePath(uri);
            return uri;
        }

        private static Uri CreatePublicUri_FromForwarded(Uri internalUri, string publicHostAndPort, string publicProto)
        {
            try
            {
                var uriBuilder = new UriBuilder(internalUri);
                if (!string.IsNullOrEmpty(publicHostAndPort))
                {
                    var hostAndPort = publicHostAndPort.Split(':');
                    // A value starting with ':' has an empty host part and leaves both host and
                    // port unchanged.
                    if (!string.IsNullOrEmpty(hostAndPort[0]))
                    {
                        uriBuilder.Host = hostAndPort[0];
                        var port = -1;
                        // A missing or non-numeric port also gives -1.
                        uriBuilder.Port = (hostAndPort.Length > 1) && int.TryParse(hostAndPort[1], out port) ? port : -1;
                    }
                }

                if (!string.IsNullOrEmpty(publicProto))
                {
                    // A -1 port makes the built Uri use this scheme's default port, e.g. 443 for
                    // https.
                    uriBuilder.Scheme = publicProto;
                }

                return uriBuilder.Uri;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("CELN-10437: Exception when creating public Uri:\r\n" + ex.ToString(), "WARNING");
                return null;
            }
        }

        private Uri CreatePublicUri_ReplaceBaseUri(Uri internalUri, Uri publicBaseUri)
        {
            try
            {
                var searchString = InternalServiceUrl();                // BaseUri + VirtualPathRoot + ServiceRelativePath
                var replacementString = publicBaseUri.AbsoluteUri;
                // string.Replace replaces every occurrence, not only the leading one, and throws
                // if the service URL is null; that exception is traced and yields null.
                var buf = internalUri.AbsoluteUri.Replace(searchString, replacementString);

                var uri = new Uri(buf);
                return uri;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("CELN-10437: Exception when creating public Uri:\r\n" + ex.ToString(), "WARNING");
                return null;
            }
        }

        /// <summary>
        /// Absolute URIs get the regex on the path only, so scheme, host, query and fragment are
        /// kept; relative URIs are matched as one string. An unset PathRegex or a null URI returns
        /// the input.
        /// </summary>
        private static Uri ReplacePath(Uri uri)
        {
            if (Configuration.PathRegex == null || uri == null)
            {
                return uri;
            }

            if (uri.IsAbsoluteUri)
            {
                var uriBuilder = new UriBuilder(uri);
                // A null PathReplacement deletes every match; the replacement may use Regex
                // substitution tokens such as $1.
                uriBuilder.Path = Configuration.PathRegex.Replace(uriBuilder.Path, Configuration.PathReplacement ?? string.Empty);
                return uriBuilder.Uri;
            }
            else
            {
                // 1) We have experienced that Uri and UriBuilder have serious trouble with relative Uris.
                // Uri.AbsolutePath throws an InvalidOperationException, Uri.PathAndQuery does not replace the path.
                // UriBuilder.Path also throws an InvalidOperationException.

                // 2) Avoid using Uri.FromHexString() in this method since it uses a deprectated indexer. 
                // See: https://connect.microsoft.com/VisualStudio/feedback/details/526167/msdn-windows-com-database-contains-errors

                var localUrl = Configuration.PathRegex.Replace(uri.OriginalString, Configuration.PathReplacement ?? string.Empty);
                // Any query on a relative URI is part of the matched text here, unlike the string
                // overload, which splits at '?'.
                return new Uri(localUrl, UriKind.Relative);
            }
        }

        /// <summary>
        /// String counterpart used by Route and GetPublicPath; e.g. with PathRegex "^/internal" and
        /// replacement "/pub", "/internal/a?q=1" becomes "/pub/a?q=1".
        /// </summary>
        private static string ReplacePath(string url)
        {
            if (Configuration.PathRegex == null || string.IsNullOrEmpty(url))
            {
                return url;
            }

            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                var localUrl = Configuration.PathRegex.Replace(uri.AbsolutePath, Configuration.PathReplacement ?? string.Empty);
                var queryAndFragment = localUrl + uri.Query;
                // Resolving the new path and query against the original keeps scheme and
                // authority; the fragment is not carried over because only Query is appended.
                uri = new Uri(uri, queryAndFragment);
                return uri.AbsoluteUri;
            }
            else
            {
                // The regex runs only on the part before the first '?', so the query is kept
                // exactly.
                var parts = url.Split(new[] { '?' }, 2);
                parts[0] = Configuration.PathRegex.Replace(parts[0], Configuration.PathReplacement ?? string.Empty);
                return string.Join("?", parts);
            }
        }

        /// <summary>
        /// Small parser for the Forwarded header: each value is split into comma-ended elements,
        /// each element into semicolon-ended token=value pairs.
        /// </summary>
        private class ForwardedHeader
        {
            /// <summary>
            /// Each match is one item ending in the delimiter; Parse appends a delimiter so the
            /// last item matches too. The pattern has a quoted-string alternative for quoted text
            /// within an item.
            /// </summary>
            private const string ELEMENTSPATTERN = @"(("".*?""|.*?)*?)\s*?,";
            private const string PAIRSPATTERN = @"(("".*?""|.*?)*?)\s*?;";
            private const string TOKENVALUEPATTERN = @"([A-Za-z]+)=(.*)";
            /// <summary>
            /// Bounds each regex evaluation; a timeout is caught by the surrounding try and traced,
            /// and items parsed before it are kept.
            /// </summary>
            private static TimeSpan TIMEOUT = TimeSpan.FromMilliseconds(1000);

            public List<ForwardedElement> Elements { get; private set; }

            public ForwardedHeader()
            {
                this.Elements = new List<ForwardedElement>();
            }

            public static ForwardedHeader Parse(string value)
            {
                return ForwardedHeader.Parse(new[] { value });
            }

            /// <summary>
            /// Elements from all header values are concatenated in order; blank values are skipped
            /// and a failing value is traced without affecting the others.
            /// </summary>
            public static ForwardedHeader Parse(IEnumerable<string> values)
            {
                var instance = new ForwardedHeader();

                if (values != null)
                {
                    foreach (var buf in values)
                    {
                        if (!string.IsNullOrWhiteSpace(buf))
                        {
                            try
                            {
                                var matches = Regex.Matches(buf + ",", ELEMENTSPATTERN, RegexOptions.Singleline, TIMEOUT);
                                for (var i = 0; i < matches.Count; i++)
                                {
                                    var element = ForwardedHeader.ForwardedElement.Parse(matches[i].Groups[1].Value);
                                    instance.Elements.Add(element);
                                }
                            }
                            catch (Exception ex)
                            {
                                Trace.WriteLine("CELN-10437: Exception in ForwardedHeader.Parse:\r\n" + ex.ToString(), "WARNING");
                            }
                        }
                    }
                }

                return instance;
            }

            public override string ToString()
            {
                var values = this.Elements.Select(x => x.ToString());
                return string.Join(",", values);
            }

            /// <summary>
            /// One element of the header, its pairs keyed by lowercased token.
            /// </summary>
            public class ForwardedElement
            {
                public Dictionary<string, string> Values { get; private set; }

                public ForwardedElement()
                {
                    this.Values = new Dictionary<string, string>();
                }

                /// <summary>
                /// Keeps the first occurrence of each token and drops pairs lacking a token or
                /// value; e.g. "Host=a;host=b;proto=" gives only host=a.
                /// </summary>
                public static ForwardedElement Parse(string expr)
                {
                    var element = new ForwardedElement();

                    if (expr != null)
                    {
                        try
                        {
                            var matches = Regex.Matches(expr + ";", PAIRSPATTERN, RegexOptions.Singleline, TIMEOUT);
                            for (var i = 0; i < matches.Count; i++)
                            {
                                var pair = ForwardedPair.Parse(matches[i].Groups[1].Value);
                                if (pair.Valid && !element.Values.ContainsKey(pair.Token))
                                {
                                    element.Values.Add(pair.Token, pair.Value);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine("CELN-10437: Exception in ForwardedElement.Parse:\r\n" + ex.ToString(), "WARNING");
                        }
                    }

                    return element;
                }

                /// <summary>
                /// A present but empty value counts as missing and returns defaultValue.
                /// </summary>
                public string GetValue(string key, string defaultValue = null)
                {
                    string value;

                    if (!this.Values.TryGetValue(key, out value) || string.IsNullOrEmpty(value))
                    {
                        return defaultValue;
                    }
                    else
                    {
                        return value;
                    }
                }

                public override string ToString()
                {
                    // Keys are sorted so the text does not depend on insertion order.
                    var values = this.Values.OrderBy(x => x.Key).Select(x => x.Key + "=" + x.Value);
                    return string.Join(";", values);
                }

                /// <summary>
                /// One token=value pair; Valid requires both parts non-empty.
                /// </summary>
                private class ForwardedPair
                {
                    public string Token { get; set; }

                    public string Value { get; set; }

                    public bool Valid
                    {
                        get { return (!string.IsNullOrEmpty(this.Token)) && (!string.IsNullOrEmpty(this.Value)); }
                    }

                    public static ForwardedPair Parse(string expr)
                    {
                        var pair = new ForwardedPair();

                        if (expr != null)
                        {
                            try
                            {
                                // With no match both groups are empty, so the pair is invalid and
                                // ignored; the greedy value keeps later '=' signs, e.g. "host=a=b"
                                // gives value "a=b".
                                var match = Regex.Match(expr, TOKENVALUEPATTERN, RegexOptions.Singleline, TIMEOUT);
                                pair.Token = match.Groups[1].Value.Trim().ToLower();        // Should be case-insensitive.
                                pair.Value = match.Groups[2].Value.Trim();
                            }
                            catch (Exception ex)
                            {
                                Trace.WriteLine("CELN-10437: Exception in ForwardedPair.Parse:\r\n" + ex.ToString(), "WARNING");
                            }
                        }

                        return pair;
                    }

                    public static bool TryParse(string expr, out ForwardedPair pair)
                    {
                        pair = ForwardedPair.Parse(expr);
                        return pair.Valid;
                    }
                }
            }
        }

        /// <summary>
        /// Splits comma-separated header values such as X-Forwarded-Host into trimmed items, with
        /// the same item pattern and timeout handling as ForwardedHeader.
        /// </summary>
        private class MultiValueHeader
        {
            private const string PATTERN = @"(("".*?""|.*?)*?)\s*?,";
            private static TimeSpan TIMEOUT = TimeSpan.FromMilliseconds(1000);

            public List<string> Values { get; private set; }

            private MultiValueHeader()
            {
                this.Values = new List<string>();
            }

            public static MultiValueHeader Parse(string value)
            {
                return MultiValueHeader.Parse(new[] { value });
            }

            public static MultiValueHeader Parse(IEnumerable<string> values)
            {
                var instance = new MultiValueHeader();

                if (values != null)
                {
                    foreach (var buf in values)
                    {
                        if (!string.IsNullOrWhiteSpace(buf))
                        {
                            try
                            {
                                var matches = Regex.Matches(buf + ",", PATTERN, RegexOptions.Singleline, TIMEOUT);
                                for (var i = 0; i < matches.Count; i++)
                                {
                                    // Items are trimmed but empty ones are still kept, so " , b"
                                    // yields "" then "b", and CreatePublicUri then sees an empty
                                    // first value.
                                    var value = matches[i].Groups[1].Value.Trim();
                                    instance.Values.Add(value);
                                }
                            }
                            catch (Exception ex)
                            {
                                Trace.WriteLine("CELN-10437: Exception in MultiValueHeader.Parse:\r\n" + ex.ToString(), "WARNING");
                            }
                        }
                    }
                }

                return instance;
            }

            public override string ToString()
            {
                return string.Join(",", this.Values);
            }
        }

        #endregion URL Path Mapping
    }
}
