using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Obtavik.DesktopConnector.Common.Models;
using Obtavik.DesktopConnector.Common.Util;

namespace Obtavik.DesktopConnector.Common.Communication
{
    /// <summary>
    /// The desktop's HTTP client for its services. Every request carries the desktop's user agent, desktop id
    /// and session id; a service that answers 401 with a DCHandshake nonce gets the nonce signed with the
    /// desktop's private key, and its session token cookie is kept per service.
    /// </summary>
    public static class RestClient
    {
        private static readonly ConcurrentDictionary<Guid, HttpClient> _clients = new ConcurrentDictionary<Guid, HttpClient>();
        private static readonly ConcurrentDictionary<Guid, CookieContainer> _cookies = new ConcurrentDictionary<Guid, CookieContainer>();

        public static string UserAgent { get; private set; }
        public static Guid DesktopId { get; private set; }
        public static Guid SessionId { get; private set; }

        public static void Configure(string userAgent, Guid desktopId, Guid sessionId)
        {
            UserAgent = userAgent;
            DesktopId = desktopId;
            SessionId = sessionId;
        }

        /// <summary>
        /// The cookies of the service, among them its session token
        /// </summary>
        public static CookieContainer GetCookies(Guid serviceId)
        {
            return _cookies.GetOrAdd(serviceId, id => new CookieContainer());
        }

        public static Task<RestResult<string>> GetAsync(Guid serviceId, Uri uri)
        {
            return SendAsync(serviceId, HttpMethod.Get, uri, null);
        }

        public static Task<RestResult<string>> PostAsync(Guid serviceId, Uri uri, string jsonContent = null)
        {
            return SendAsync(serviceId, HttpMethod.Post, uri, jsonContent);
        }

        public static Task<RestResult<string>> PutAsync(Guid serviceId, Uri uri, string jsonContent)
        {
            return SendAsync(serviceId, HttpMethod.Put, uri, jsonContent);
        }

        /// <summary>
        /// One request to a server other than the desktop's services (the notebook): the URL parameters are added to
        /// the query, Authorization and Accept are sent as given
        /// </summary>
        public class Request
        {
            private static readonly HttpClient Client = new HttpClient();

            public Uri RequestUri { get; set; }
            public string MethodName { get; set; }
            public NameValueCollection UrlParams { get; set; }
            public string Content { get; set; }
            public string ContentType { get; set; }
            public string Authorization { get; set; }
            public string Accept { get; set; }

            public void AddUrlParameter(string name, string value)
            {
                if (UrlParams == null)
                {
                    UrlParams = new NameValueCollection();
                }
                UrlParams.Add(name, value);
            }

            public RestResult<string> Execute()
            {
                return ExecuteAsync().GetAwaiter().GetResult();
            }

            public async Task<RestResult<string>> ExecuteAsync()
            {
                var method = new HttpMethod(string.IsNullOrEmpty(MethodName) ? "GET" : MethodName.ToUpperInvariant());
                var uri = RequestUri;
                var result = new RestResult<string> { HttpMethod = method, RequestUri = uri };
                try
                {
                    if (UrlParams != null && UrlParams.Count > 0)
                    {
                        var query = string.Join("&", UrlParams.AllKeys.SelectMany(key => UrlParams.GetValues(key).Select(value => Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(value))));
                        uri = new UriBuilder(uri) { Query = string.IsNullOrEmpty(uri.Query) ? query : uri.Query.Substring(1) + "&" + query }.Uri;
                        result.RequestUri = uri;
                    }
                    var request = new HttpRequestMessage(method, uri);
                    if (!string.IsNullOrEmpty(Authorization))
                    {
                        request.Headers.TryAddWithoutValidation("Authorization", Authorization);
                    }
                    if (!string.IsNullOrEmpty(Accept))
                    {
                        request.Headers.TryAddWithoutValidation("Accept", Accept);
                    }
                    if (Content != null)
                    {
                        request.Content = new StringContent(Content, Encoding.UTF8, ContentType ?? "application/json");
                        result.RequestContentLength = Encoding.UTF8.GetByteCount(Content);
                    }
                    await ReadResponseAsync(await Client.SendAsync(request).ConfigureAwait(false), result).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    result.Exception = ex;
                }
                return result;
            }
        }

        private static async Task<RestResult<string>> SendAsync(Guid serviceId, HttpMethod method, Uri uri, string jsonContent)
        {
            var result = new RestResult<string> { HttpMethod = method, RequestUri = uri };
            try
            {
                var client = _clients.GetOrAdd(serviceId, id => new HttpClient(new HttpClientHandler { CookieContainer = GetCookies(id) }));
                var response = await client.SendAsync(CreateRequest(method, uri, jsonContent, null)).ConfigureAwait(false);
                string nonce;
                if (response.StatusCode == HttpStatusCode.Unauthorized && TryGetNonce(response, out nonce))
                {
                    response = await client.SendAsync(CreateRequest(method, uri, jsonContent, CreateHandshake(nonce))).ConfigureAwait(false);
                }

                result.RequestContentLength = jsonContent == null ? 0 : Encoding.UTF8.GetByteCount(jsonContent);
                await ReadResponseAsync(response, result).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                result.Exception = ex;
            }
            return result;
        }

        private static async Task ReadResponseAsync(HttpResponseMessage response, RestResult<string> result)
        {
            result.StatusCode = response.StatusCode;
            result.Location = response.Headers.Location == null ? null : response.Headers.Location.ToString();
            if (response.Content != null)
            {
                result.Data = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                result.ContentType = response.Content.Headers.ContentType == null ? null : response.Content.Headers.ContentType.MediaType;
                result.ResponseContentLength = result.Data.Length;
            }
        }

        private static HttpRequestMessage CreateRequest(HttpMethod method, Uri uri, string jsonContent, string authorization)
        {
            var request = new HttpRequestMessage(method, uri);
            request.Headers.TryAddWithoutValidation("User-Agent", UserAgent);
            request.Headers.Add("X-DesktopId", DesktopId.ToString());
            request.Headers.Add("X-SessionId", SessionId.ToString());
            if (authorization != null)
            {
                request.Headers.TryAddWithoutValidation("Authorization", authorization);
            }
            if (jsonContent != null)
            {
                request.Content = new StringContent(jsonContent, Encoding.UTF8, "application/json");
            }
            return request;
        }

        private static bool TryGetNonce(HttpResponseMessage response, out string nonce)
        {
            var challenge = response.Headers.WwwAuthenticate.FirstOrDefault(x => string.Equals(x.Scheme, DCAuthenticationSchemes.DCHandshake.ToString(), StringComparison.OrdinalIgnoreCase));
            var parameter = challenge == null || challenge.Parameter == null ? null : challenge.Parameter.Trim();
            nonce = parameter != null && parameter.StartsWith("nonce=", StringComparison.OrdinalIgnoreCase) ? parameter.Substring(6).Trim('"') : null;
            return !string.IsNullOrEmpty(nonce);
        }

        /// <summary>
        /// The answer to the service's challenge: the nonce signed with the desktop's private key
        /// </summary>
        private static string CreateHandshake(string nonce)
        {
            var signature = DigitalSignatureHelper.HashAndSignBytes(Encoding.ASCII.GetBytes(nonce), Resources.OBTAVIKDesktopConnectorPrivateKey);
            return string.Format("{0} clientid={1} sessionid={2} nonce=\"{3}\" response=\"{4}\" useragent={5}",
                DCAuthenticationSchemes.DCHandshake, DesktopId, SessionId, nonce, Convert.ToBase64String(signature), UserAgent);
        }
    }
}
