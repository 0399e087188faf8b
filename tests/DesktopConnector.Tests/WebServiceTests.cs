using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using Newtonsoft.Json;
using Obtavik.DesktopConnector.Common.Message;
using Obtavik.DesktopConnector.Common.Models;
using Xunit;

namespace DesktopConnector.Tests
{
    public class WebServiceTests : IClassFixture<WebServiceTests.ServiceFixture>
    {
        public sealed class ServiceFixture : IDisposable
        {
            public WebService Service { get; } = new WebService();
            public void Dispose() { Service.Dispose(); }
        }

        private readonly WebService _service;
        private readonly ServiceConfiguration _config;

        public WebServiceTests(ServiceFixture fixture)
        {
            _service = fixture.Service;
            _config = _service.GetConfig();
        }

        private static Message Command(string data)
        {
            return new Message { action = "execute", application = "LordaTix", version = "6.2.0.0", data = data };
        }

        private class Message
        {
            public string action { get; set; }
            public string application { get; set; }
            public string version { get; set; }
            public string data { get; set; }
        }

        [Fact]
        public void ConfigGivesAbsoluteUrisAndThePublicOnesBehindAProxy()
        {
            Assert.Equal(new Uri(_service.BaseUri, "api/v1/messages/"), _config.MessagesUri);
            Assert.Equal(new Uri(_service.BaseUri, "notifications"), _config.NotificationsUri);
            Assert.Equal("DCDesktopId", _config.DesktopIdCookieName);

            using (var client = new HttpClient())
            {
                var request = new HttpRequestMessage(HttpMethod.Get, new Uri(_service.BaseUri, "api/v1/config"));
                request.Headers.Add("X-Forwarded-Host", "public.example.com");
                request.Headers.Add("X-Forwarded-Proto", "https");
                var config = JsonConvert.DeserializeObject<ServiceConfiguration>(client.SendAsync(request).Result.Content.ReadAsStringAsync().Result);
                Assert.Equal("https://public.example.com/dc/api/v1/session", config.SessionUri.AbsoluteUri);
                Assert.Equal("https://public.example.com/dc/notifications", config.NotificationsUri.AbsoluteUri);
            }
        }

        [Fact]
        public void ADesktopLogsInBySigningTheNonceAndAnythingElseIsRefused()
        {
            using (var stranger = new HttpClient())
            {
                var challenge = stranger.GetAsync(_config.SessionUri).Result;
                Assert.Equal(HttpStatusCode.Unauthorized, challenge.StatusCode);
                Assert.StartsWith("DCHandshake nonce=\"", challenge.Headers.WwwAuthenticate.ToString());
            }

            using (var browser = TestClient.Browser(_config))
            {
                browser.SessionId = Guid.NewGuid();
                Assert.Contains("401", Assert.Throws<AggregateException>(() => browser.Connect()).InnerException.Message);
            }

            using (var desktop = TestClient.Desktop(_config))
            {
                Assert.NotEqual(Guid.Empty, desktop.SessionId);
                Assert.Equal(HttpStatusCode.OK, desktop.Http.GetAsync(_config.SessionUri).Result.StatusCode);
            }

            using (var forger = TestClient.Desktop(_config))
            {
                var nonce = forger.Http.GetAsync(new Uri(_config.SessionUri, "?sessionid=" + Guid.NewGuid())).Result.Headers.WwwAuthenticate.ToString().Split('"')[1];
                var wrongSignature = Convert.ToBase64String(new byte[128]);
                Assert.Equal(HttpStatusCode.Unauthorized, forger.Handshake(nonce, wrongSignature).StatusCode);
            }

            using (var client = new HttpClient(new HttpClientHandler { UseCookies = false }))
            {
                var request = new HttpRequestMessage(HttpMethod.Get, _config.SessionUri);
                request.Headers.TryAddWithoutValidation("User-Agent", TestClient.DESKTOPUSERAGENT);
                request.Headers.Add("X-DesktopId", Guid.NewGuid().ToString());
                request.Headers.Add("X-SessionId", Guid.NewGuid().ToString());
                request.Headers.Add("Cookie", "DCSessionToken=unknown");
                Assert.Equal(HttpStatusCode.Unauthorized, client.SendAsync(request).Result.StatusCode);
            }
        }

        [Fact]
        public void ACommandTravelsFromTheBrowserToTheDesktopAndItsResultBack()
        {
            using (var desktop = TestClient.Desktop(_config))
            using (var browser = TestClient.Browser(_config, desktop.ClientId))
            {
                desktop.Connect();
                browser.Connect();

                var posted = browser.Read<RequestMessage>(browser.Send(HttpMethod.Post, _config.MessagesUri, Command("aGVsbG8=")));
                var received = desktop.NextNotification();
                Assert.Equal(NotificationType.MessageReceived, received.Type);
                Assert.Equal(posted.Uri.AbsoluteUri, received.Data);
                Assert.Equal(_config.GetMessageUri(posted.MessageId), posted.Uri);

                var request = desktop.Read<RequestMessage>(desktop.Send(HttpMethod.Get, new Uri(received.Data)));
                Assert.Equal("aGVsbG8=", request.data);
                Assert.Equal(MessageStatus.created, request.Status);

                var response = new ResponseMessage(desktop.ClientId, request.MessageId, 0, Result.ResultStatus.Success, Result.ResultType.CommandExecuted, "ZG9uZQ==", MessageStatus.success);
                Assert.Equal(HttpStatusCode.OK, desktop.Send(HttpMethod.Put, request.Uri, response).StatusCode);

                var result = browser.NextNotification();
                Assert.Equal(NotificationType.MessageResult, result.Type);
                var resultMessage = JsonConvert.DeserializeObject<ResponseMessage>(result.Data);
                Assert.Equal(request.MessageId, resultMessage.MessageId);
                Assert.Equal("ZG9uZQ==", resultMessage.result.content);
                Assert.Equal(Result.ResultStatus.Success, resultMessage.result.code);

                desktop.SendNotification(new NotificationMessage(NotificationType.PING, "ping", Guid.Empty, Guid.Empty)).Wait();
                var pong = desktop.NextNotification();
                Assert.Equal(NotificationType.PING, pong.Type);
                Assert.Equal("PONG", pong.Data);
            }
        }

        [Fact]
        public void AnUnpairedBrowserAndAnUnknownMessageAreRefused()
        {
            using (var desktop = TestClient.Desktop(_config))
            using (var browser = TestClient.Browser(_config))
            {
                Assert.Equal(HttpStatusCode.BadRequest, browser.Send(HttpMethod.Post, _config.MessagesUri, Command("eA==")).StatusCode);
                Assert.Equal(HttpStatusCode.NotFound, desktop.Send(HttpMethod.Get, _config.GetMessageUri(Guid.NewGuid())).StatusCode);
                Assert.Equal(HttpStatusCode.NotFound, desktop.Send(HttpMethod.Put, _config.GetMessageUri(Guid.NewGuid()), new ResponseMessage()).StatusCode);
            }
        }

        [Fact]
        public void ABrowserIsPairedByTheDesktopIdCookieAndTheDesktopCanDropItsConnection()
        {
            using (var desktop = TestClient.Desktop(_config))
            using (var browser = TestClient.Browser(_config, desktop.ClientId))
            {
                var cookie = browser.Http.GetAsync(new Uri(_config.DesktopIdCookieUri, "?desktopid=" + desktop.ClientId + "&expires=60")).Result;
                Assert.Contains(cookie.Headers.GetValues("Set-Cookie"), x => x.StartsWith("DCDesktopId=" + desktop.ClientId));

                var myDesktop = browser.Read<Dictionary<string, Guid>>(browser.Http.GetAsync(_config.MyDesktopIdUri).Result);
                Assert.Equal(desktop.ClientId, myDesktop["DesktopId"]);

                desktop.Connect();
                Assert.Equal(HttpStatusCode.OK, desktop.Http.PostAsync(new Uri(_config.AbandonClientUri, "?id=" + desktop.ClientId), null).Result.StatusCode);

                var page = new HttpClient().GetStringAsync(new Uri(_config.BrowserConnectPageUri, "?browser=Chrome")).Result;
                Assert.Contains("desktopconnector://command?action=addservice&amp;baseuri=" + HttpUtility.UrlEncode(_service.BaseUri.AbsoluteUri), page);
                Assert.Contains("&amp;action=setcookie&amp;browser=Chrome", page);
            }

            using (var unpaired = TestClient.Browser(_config))
            {
                Assert.Equal(HttpStatusCode.NotFound, unpaired.Http.GetAsync(_config.MyDesktopIdUri).Result.StatusCode);
            }
        }

        [Fact]
        public void TheVersionUriGivesTheServiceVersion()
        {
            var version = JsonConvert.DeserializeObject<FullVersionInfo>(new HttpClient().GetStringAsync(_config.VersionUri).Result);
            Assert.False(string.IsNullOrEmpty(version.FileVersion));
        }

        [Fact]
        public void MessagesAreSavedAtStopAndLoadedAtTheNextStart()
        {
            string dataDirectory;
            Guid messageId;
            var desktopId = Guid.NewGuid();
            using (var service = new WebService())
            {
                var config = service.GetConfig();
                dataDirectory = service.DataDirectory;
                using (var desktop = TestClient.Desktop(config, desktopId))
                using (var browser = TestClient.Browser(config, desktop.ClientId))
                {
                    messageId = browser.Read<RequestMessage>(browser.Send(HttpMethod.Post, config.MessagesUri, Command("c2F2ZWQ="))).MessageId;
                }
            }
            Assert.Contains(messageId.ToString(), File.ReadAllText(Path.Combine(dataDirectory, "messages.bin")));

            using (var service = new WebService(dataDirectory))
            {
                var config = service.GetConfig();
                using (var desktop = TestClient.Desktop(config, desktopId))
                {
                    Assert.Equal("c2F2ZWQ=", desktop.Read<RequestMessage>(desktop.Send(HttpMethod.Get, config.GetMessageUri(messageId))).data);
                }
            }
        }
    }
}
