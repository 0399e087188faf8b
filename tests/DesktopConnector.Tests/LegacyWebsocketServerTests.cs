using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using DesktopClient.LegacyPlugin;
using MelvaRo.Message;
using Newtonsoft.Json;
using Obtavik.DesktopConnector.Common.Util;
using WebSocketSharp;
using Xunit;

namespace DesktopConnector.Tests
{
    /// <summary>
    /// The legacy local wss server of DesktopClient.exe, started as App starts it, in a domain whose settings file is DesktopClient.exe.config
    /// </summary>
    public class LegacyWebsocketServerTests : IClassFixture<LegacyWebsocketServerTests.ServerFixture>
    {
        public class ServerHost : MarshalByRefObject
        {
            private WebsocketServer _server;

            public void Start()
            {
                _server = new WebsocketServer();
                _server.Start();
            }

            public void Stop()
            {
                _server.Dispose();
            }
        }

        public sealed class ServerFixture : IDisposable
        {
            public ServerFixture()
            {
                var directory = Path.GetDirectoryName(new Uri(typeof(WebsocketServer).Assembly.CodeBase).LocalPath);
                // the server takes the first free port from HostProcessPort on
                var port = int.Parse(System.Xml.Linq.XDocument.Load(Path.Combine(directory, "DesktopClient.exe.config")).Root
                    .Element("appSettings").Element("add").Attribute("value").Value);
                while (IPGlobalPropertiesHelper.IsListening(port))
                {
                    port++;
                }
                Uri = "wss://127.0.0.1:" + port;

                var setup = new AppDomainSetup { ApplicationBase = directory, ConfigurationFile = Path.Combine(directory, "DesktopClient.exe.config") };
                Domain = AppDomain.CreateDomain("DesktopClient", null, setup);
                Host = (ServerHost)Domain.CreateInstanceAndUnwrap(typeof(ServerHost).Assembly.FullName, typeof(ServerHost).FullName);
                Host.Start();
            }

            public string Uri { get; private set; }
            public AppDomain Domain { get; private set; }
            public ServerHost Host { get; private set; }

            public void Dispose()
            {
                Host.Stop();
                AppDomain.Unload(Domain);
            }
        }

        private static class IPGlobalPropertiesHelper
        {
            public static bool IsListening(int port)
            {
                foreach (var endPoint in System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners())
                {
                    if (endPoint.Port == port)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        private readonly ServerFixture _fixture;

        public LegacyWebsocketServerTests(ServerFixture fixture)
        {
            _fixture = fixture;
        }

        private sealed class LegacyClient : IDisposable
        {
            private readonly WebSocket _socket;
            private readonly BlockingCollection<string> _replies = new BlockingCollection<string>();
            private int _transactionId;

            public LegacyClient(string uri)
            {
                _socket = new WebSocket(uri);
                _socket.SslConfiguration.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => true;
                _socket.OnMessage += (sender, e) => _replies.Add(e.Data);
                _socket.Connect();
                Assert.Equal(WebSocketState.Open, _socket.ReadyState);
            }

            /// <summary>
            /// The reply's text, or null when none comes
            /// </summary>
            public string Ask(string action, string data = "", string application = null, string version = null)
            {
                var transactionId = ++_transactionId;
                _socket.Send(JsonConvert.SerializeObject(new { action, transactionid = transactionId, application, version, data }));
                string json;
                if (!_replies.TryTake(out json, TimeSpan.FromSeconds(3)))
                {
                    return null;
                }
                var response = JsonConvert.DeserializeObject<ResponseMessage>(json);
                Assert.Equal(transactionId, response.transactionid);
                return (response.result.code == 0 ? "" : "error: ") + Encoding.UTF8.GetString(Convert.FromBase64String(response.result.content));
            }

            public void Dispose()
            {
                _socket.Close();
            }
        }

        [Fact]
        public void ALocalClientGetsVersionsAndChallengeAndRunsCommandsOnlyAfterSigningIt()
        {
            using (var client = new LegacyClient(_fixture.Uri))
            {
                Assert.Equal(WebsocketServer.GetVersion(), client.Ask("getversion"));
                Assert.Equal(WebsocketServer.GetVersionName(), client.Ask("getversionname"));
                var challenge = client.Ask("getauthentication");
                Assert.True(Guid.TryParse(challenge, out _));

                Assert.Null(client.Ask("execute", "e30=", "LordaTix", "6.2.0.0"));
                Assert.Null(client.Ask("authenticate", Convert.ToBase64String(new byte[256])));
                Assert.Null(client.Ask("execute", "e30=", "LordaTix", "6.2.0.0"));

                var privateKey = SignatureTests.LegacyHostPrivateKey;
                var signature = DigitalSignatureHelper.HashAndSignBytes(Encoding.ASCII.GetBytes(challenge), privateKey);
                Assert.Equal("authenticated", client.Ask("authenticate", Convert.ToBase64String(signature)));
                Assert.StartsWith("error: ", client.Ask("execute", "e30=", "NoSuchPlugin", "1.0.0.0"));
                var init = JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, object>>(client.Ask("execute", DesktopClientTests.Command("init", new object[0]), "LordaTix", "6.2.0.0"));
                Assert.Equal("6.2.0.0", init["version"]);
            }
        }

        [Fact]
        public void AConnectionFromAnotherAddressIsClosed()
        {
            var port = new Uri(_fixture.Uri).Port;
            using (var tcp = new TcpClient(new IPEndPoint(IPAddress.Parse("127.0.0.2"), 0)))
            {
                tcp.Connect(IPAddress.Loopback, port);
                using (var tls = new SslStream(tcp.GetStream(), false, (sender, certificate, chain, errors) => true))
                {
                    tls.AuthenticateAsClient("127.0.0.1");
                    var upgrade = "GET / HTTP/1.1\r\nHost: 127.0.0.1:" + port + "\r\nUpgrade: websocket\r\nConnection: Upgrade\r\n"
                        + "Sec-WebSocket-Key: " + Convert.ToBase64String(Guid.NewGuid().ToByteArray()) + "\r\nSec-WebSocket-Version: 13\r\n\r\n";
                    var bytes = Encoding.ASCII.GetBytes(upgrade);
                    tls.Write(bytes, 0, bytes.Length);

                    tls.ReadTimeout = 5000;
                    var received = new MemoryStream();
                    var buffer = new byte[1024];
                    int read;
                    while ((read = tls.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        received.Write(buffer, 0, read);
                        var text = Encoding.ASCII.GetString(received.ToArray());
                        var headerEnd = text.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                        if (headerEnd >= 0 && received.Length > headerEnd + 4)
                        {
                            break;
                        }
                    }
                    var reply = received.ToArray();
                    var headerLength = Encoding.ASCII.GetString(reply).IndexOf("\r\n\r\n", StringComparison.Ordinal) + 4;
                    Assert.StartsWith("HTTP/1.1 101", Encoding.ASCII.GetString(reply));
                    // the first frame after the handshake is the server's close frame
                    Assert.Equal(0x88, reply[headerLength]);
                }
            }
        }
    }
}
