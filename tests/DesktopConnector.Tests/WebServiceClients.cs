using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Resources;
using System.Text;
using System.Threading.Tasks;
using DesktopConnectorServiceHost;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json;
using Obtavik.DesktopConnector.Common.Message;
using Obtavik.DesktopConnector.Common.Models;
using Obtavik.DesktopConnector.Common.Util;

namespace DesktopConnector.Tests
{
    /// <summary>
    /// The web service, started through the IIS stand-in in an application domain of its own
    /// </summary>
    public sealed class WebService : IDisposable
    {
        private ServiceHost _host;

        public WebService(string dataDirectory = null, Uri baseUri = null)
        {
            DataDirectory = dataDirectory ?? Path.Combine(Path.GetTempPath(), "dcservice-" + Guid.NewGuid());
            if (baseUri == null)
            {
                baseUri = new Uri("http://localhost:" + FreePort() + "/dc/");
            }
            BaseUri = baseUri;
            _host = ServiceHost.Create(Path.GetDirectoryName(new Uri(typeof(ServiceHost).Assembly.CodeBase).LocalPath));
            _host.Start(BaseUri.AbsoluteUri, DataDirectory);
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public Uri BaseUri { get; private set; }
        public string DataDirectory { get; private set; }

        public ServiceConfiguration GetConfig()
        {
            using (var client = new HttpClient())
            {
                return JsonConvert.DeserializeObject<ServiceConfiguration>(client.GetStringAsync(new Uri(BaseUri, "api/v1/config")).Result);
            }
        }

        public void Dispose()
        {
            if (_host != null)
            {
                _host.Stop();
                _host = null;
            }
        }
    }

    /// <summary>
    /// A desktop or browser as the web service sees it: its ids, cookies and notification connection
    /// </summary>
    public sealed class TestClient : IDisposable
    {
        public const string DESKTOPUSERAGENT = "OBTAVIK_DC_Desktop_Client/1.0.0";
        public const string BROWSERUSERAGENT = "Mozilla/5.0";

        private readonly CookieContainer _cookies = new CookieContainer();
        private Connection _connection;

        private TestClient(ServiceConfiguration config, bool isDesktop, Guid? clientId = null)
        {
            Config = config;
            IsDesktop = isDesktop;
            ClientId = clientId ?? Guid.NewGuid();
            Http = new HttpClient(new HttpClientHandler { CookieContainer = _cookies });
            Http.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", isDesktop ? DESKTOPUSERAGENT : BROWSERUSERAGENT);
            Http.DefaultRequestHeaders.Add(isDesktop ? "X-DesktopId" : "X-BrowserId", ClientId.ToString());
        }

        public ServiceConfiguration Config { get; private set; }
        public bool IsDesktop { get; private set; }
        public Guid ClientId { get; private set; }
        public Guid SessionId { get; set; }
        public HttpClient Http { get; private set; }
        public BlockingCollection<NotificationMessage> Notifications { get; } = new BlockingCollection<NotificationMessage>();

        public static string PrivateKey
        {
            get { return new ResourceManager("Obtavik.DesktopConnector.Common.Resources", typeof(DigitalSignatureHelper).Assembly).GetString("OBTAVIKDesktopConnectorPrivateKey"); }
        }

        /// <summary>
        /// A desktop that has passed the DCHandshake and holds the session token cookie
        /// </summary>
        public static TestClient Desktop(ServiceConfiguration config, Guid? desktopId = null)
        {
            var desktop = new TestClient(config, true, desktopId);
            var challenge = desktop.Http.GetAsync(config.SessionUri).Result;
            var nonce = challenge.Headers.WwwAuthenticate.ToString().Split('"')[1];
            var response = desktop.Handshake(nonce, Convert.ToBase64String(DigitalSignatureHelper.HashAndSignBytes(Encoding.ASCII.GetBytes(nonce), PrivateKey)));
            response.EnsureSuccessStatusCode();
            desktop.SessionId = Guid.Parse((string)JsonConvert.DeserializeObject<Dictionary<string, object>>(response.Content.ReadAsStringAsync().Result)["SessionId"]);
            desktop.Http.DefaultRequestHeaders.Add("X-SessionId", desktop.SessionId.ToString());
            return desktop;
        }

        /// <summary>
        /// A browser with a session of its own, paired with the desktop when one is given
        /// </summary>
        public static TestClient Browser(ServiceConfiguration config, Guid? desktopId = null)
        {
            var browser = new TestClient(config, false);
            var response = browser.Http.PostAsync(config.SessionUri, null).Result;
            response.EnsureSuccessStatusCode();
            browser.SessionId = Guid.Parse((string)JsonConvert.DeserializeObject<Dictionary<string, object>>(response.Content.ReadAsStringAsync().Result)["SessionId"]);
            browser.Http.DefaultRequestHeaders.Add("X-SessionId", browser.SessionId.ToString());
            if (desktopId != null)
            {
                browser.Http.GetAsync(new Uri(config.DesktopIdCookieUri, "?desktopid=" + desktopId + "&expires=" + config.DesktopIdCookieMaxAgeSeconds)).Result.EnsureSuccessStatusCode();
            }
            return browser;
        }

        public HttpResponseMessage Handshake(string nonce, string response)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, Config.SessionUri);
            request.Headers.TryAddWithoutValidation("Authorization", "DCHandshake clientid=" + ClientId + " nonce=\"" + nonce + "\" response=\"" + response + "\" useragent=" + DESKTOPUSERAGENT);
            return Http.SendAsync(request).Result;
        }

        public HttpResponseMessage Send(HttpMethod method, Uri uri, object content = null)
        {
            var request = new HttpRequestMessage(method, uri);
            if (content != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(content), Encoding.UTF8, "application/json");
            }
            return Http.SendAsync(request).Result;
        }

        public T Read<T>(HttpResponseMessage response)
        {
            response.EnsureSuccessStatusCode();
            return JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Connects to the notifications endpoint; what arrives is collected in Notifications
        /// </summary>
        public void Connect()
        {
            var query = new Dictionary<string, string>
            {
                { "useragent", IsDesktop ? DESKTOPUSERAGENT : BROWSERUSERAGENT },
                { IsDesktop ? "desktopid" : "browserid", ClientId.ToString() },
                { "sessionid", SessionId.ToString() }
            };
            _connection = new Connection(Config.NotificationsUri.AbsoluteUri, query) { CookieContainer = _cookies };
            _connection.Received += data =>
            {
                NotificationMessage message;
                if (NotificationMessage.TryDeserializeJson(data, out message))
                {
                    Notifications.Add(message);
                }
            };
            _connection.Start().Wait(TimeSpan.FromSeconds(20));
            if (_connection.State != ConnectionState.Connected)
            {
                throw new InvalidOperationException("Not connected to the notifications");
            }
        }

        public Task SendNotification(NotificationMessage message)
        {
            return _connection.Send(message);
        }

        private readonly ConcurrentQueue<NotificationMessage> _putBack = new ConcurrentQueue<NotificationMessage>();

        /// <summary>
        /// Notifications that a reader passed over, to be read again first
        /// </summary>
        public void PutBack(IEnumerable<NotificationMessage> messages)
        {
            foreach (var message in messages)
            {
                _putBack.Enqueue(message);
            }
        }

        public NotificationMessage NextNotification()
        {
            NotificationMessage message;
            if (_putBack.TryDequeue(out message))
            {
                return message;
            }
            if (!Notifications.TryTake(out message, TimeSpan.FromSeconds(20)))
            {
                throw new TimeoutException("No notification arrived");
            }
            return message;
        }

        public void Dispose()
        {
            if (_connection != null)
            {
                _connection.Stop();
            }
            Http.Dispose();
        }
    }
}
