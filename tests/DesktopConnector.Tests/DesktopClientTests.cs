using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Obtavik.DesktopConnector.Common.Communication;
using Obtavik.DesktopConnector.Common.Message;
using Obtavik.DesktopConnector.Common.Util;
using Obtavik.DesktopConnector.DesktopClientLib.Client;
using Obtavik.DesktopConnector.DesktopClientLib.Configuration;
using Obtavik.DesktopConnector.DesktopClientLib.Connections;
using Xunit;
using ClientConfig = Obtavik.DesktopConnector.DesktopClientLib.Configuration.Config;

namespace DesktopConnector.Tests
{
    /// <summary>
    /// The desktop client library, started as DesktopClient's App starts it, against the web service on loopback
    /// </summary>
    public partial class DesktopClientTests : IClassFixture<DesktopClientTests.DesktopFixture>
    {
        public sealed class DesktopFixture : IDisposable
        {
            public DesktopFixture()
            {
                // the client's settings files go to a folder of this test run
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "dcdesktop-" + Guid.NewGuid().ToString("N")));
                RestClient.Configure(ClientConfig.UserAgent, Settings.DesktopId, Settings.SessionId);
                DesktopController.Instance.StartupAsync().Wait();
            }

            public void Dispose()
            {
                DesktopController.Instance.ShutDown();
            }
        }

        private static void WaitFor(Func<bool> condition, string what, int seconds = 30)
        {
            var stopwatch = Stopwatch.StartNew();
            while (!condition())
            {
                if (stopwatch.Elapsed.TotalSeconds > seconds)
                {
                    throw new TimeoutException("Waited in vain for " + what);
                }
                Thread.Sleep(100);
            }
        }

        private static ServiceInfo Stored(Guid serviceId)
        {
            ServiceInfo stored;
            return new ServiceInfoStore("services").TryGetValue(serviceId, out stored) ? stored : null;
        }

        private static ResponseMessage Ask(TestClient browser, string action, string data, string application = "LordaTix", string version = "6.2.0.0")
        {
            return Ask(browser, new { action, application, version, data });
        }

        /// <summary>
        /// Posts the message and waits for its result
        /// </summary>
        private static ResponseMessage Ask(TestClient browser, object message)
        {
            var posted = browser.Read<RequestMessage>(browser.Send(HttpMethod.Post, browser.Config.MessagesUri, message));
            // what arrives before the result (a clipboard update may overtake it) is read again later
            var passedOver = new System.Collections.Generic.List<NotificationMessage>();
            while (true)
            {
                var notification = browser.NextNotification();
                var response = JsonConvert.DeserializeObject<ResponseMessage>(notification.Data);
                if (notification.Type.Equals(NotificationType.MessageResult) && response.MessageId.Equals(posted.MessageId))
                {
                    browser.PutBack(passedOver);
                    return response;
                }
                passedOver.Add(notification);
            }
        }

        /// <summary>
        /// Signs the desktop's challenge as the page's side does, so that the desktop runs its commands
        /// </summary>
        private static ResponseMessage Authenticate(TestClient browser)
        {
            var dataToSign = Text(Ask(browser, "getauthentication", null));
            var signature = DigitalSignatureHelper.HashAndSignBytes(Encoding.ASCII.GetBytes(dataToSign), SignatureTests.LegacyHostPrivateKey);
            return Ask(browser, "authenticate", Convert.ToBase64String(signature));
        }

        private static string Text(ResponseMessage response)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(response.result.content));
        }

        [Fact]
        public void TheDesktopAnswersEachRequestOfABrowserThroughTheService()
        {
            using (var service = new WebService())
            {
                var serviceInfo = DesktopController.Instance.AddService(null, service.BaseUri, true).Result;
                WaitFor(() => ConnectionHandler.IsConnected(serviceInfo.ServiceId), "the connection");
                using (var browser = TestClient.Browser(service.GetConfig(), Settings.DesktopId))
                {
                    browser.Connect();

                    var version = Ask(browser, "getversion", null);
                    Assert.Equal(Result.ResultStatus.Success, version.result.code);
                    Assert.Equal(ClientConfig.GetVersion(), Text(version));
                    Assert.Equal(ClientConfig.GetVersionName(), Text(Ask(browser, "getversionname", null)));
                    var details = JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, string>>(Text(Ask(browser, "getversionandversionname", null)));
                    Assert.Equal(ClientConfig.GetVersion(), details["version"]);

                    Assert.Equal(Result.ResultStatus.Error, Ask(browser, "authenticate", Convert.ToBase64String(new byte[128])).result.code);
                    var unauthenticated = Ask(browser, "execute", Command("init", new object[0]));
                    Assert.Equal(Result.ResultStatus.Error, unauthenticated.result.code);
                    Assert.Contains("not authenticated", unauthenticated.result.content);
                    var authenticated = Authenticate(browser);
                    Assert.Equal(Result.ResultStatus.Success, authenticated.result.code);
                    Assert.Equal("authenticated", Text(authenticated));

                    var unknown = Ask(browser, "formatdisk", null);
                    Assert.Equal(Result.ResultStatus.Error, unknown.result.code);
                    Assert.Contains("unknown action", unknown.result.content);
                    var noPlugin = Ask(browser, "execute", Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"cmd\":\"init\"}")), "NoSuchPlugin", "1.0.0.0");
                    Assert.Equal(Result.ResultStatus.Error, noPlugin.result.code);
                }
                DesktopController.RemoveServiceAsync(serviceInfo.ServiceId).Wait();
            }
        }

        [Fact]
        public void TheConnectCommandOfAWebPageAddsAndConnectsTheService()
        {
            using (var service = new WebService())
            {
                var command = "desktopconnector://command?action=addservice&baseuri=" + System.Web.HttpUtility.UrlEncode(service.BaseUri.AbsoluteUri) + "&action=setcookie&browser=Chrome";
                // the browser's part needs the WPF types of Browser, which Mono cannot load: it fails with a message for the user
                var cookieError = Assert.Throws<AggregateException>(() => CommandHandler.Execute(command).Wait()).InnerException;
                Assert.IsType<InvalidOperationException>(cookieError);
                Assert.Contains("could not connect the browser Chrome", cookieError.Message);
                ServiceInfo serviceInfo;
                Assert.True(Settings.ServiceStore.TryGet(service.BaseUri, out serviceInfo));
                WaitFor(() => ConnectionHandler.IsConnected(serviceInfo.ServiceId), "the connection");

                var sameServiceElsewhere = new UriBuilder(service.BaseUri) { Host = "127.0.0.1" }.Uri;
                var conflict = Assert.Throws<AggregateException>(() => CommandHandler.Execute("desktopconnector://command?action=addservice&baseuri=" + System.Web.HttpUtility.UrlEncode(sameServiceElsewhere.AbsoluteUri)).Wait()).InnerException as ConflictingServiceException;
                Assert.NotNull(conflict);
                Assert.Equal(serviceInfo.ServiceId, conflict.ConflictingService.ServiceId);
                Assert.Equal(sameServiceElsewhere, conflict.NewService.BaseUri);

                foreach (var malformed in new[] { "desktopconnector://command?action=formatdisk", "desktopconnector://command?action=addservice&baseuri=notaurl", "Show me" })
                {
                    var error = Assert.Throws<AggregateException>(() => CommandHandler.Execute(malformed).Wait()).InnerException;
                    Assert.IsType<ArgumentException>(error);
                    Assert.False(string.IsNullOrEmpty(error.Message));
                }
                DesktopController.RemoveServiceAsync(serviceInfo.ServiceId).Wait();
            }
        }

        [Fact]
        public void AServiceIsStoredConnectedEditedReconnectedAndRemoved()
        {
            var service = new WebService();
            try
            {
                var serviceInfo = DesktopController.Instance.AddService("Notebook", service.BaseUri, true).Result;
                Assert.Equal(service.BaseUri, Stored(serviceInfo.ServiceId).BaseUri);
                WaitFor(() => ConnectionHandler.IsConnected(serviceInfo.ServiceId), "the connection");

                var edited = (ServiceInfo)serviceInfo.Clone();
                edited.Name = "Notebook 2";
                DesktopController.AddOrUpdateServiceAsync(edited).Wait();
                Assert.Equal("Notebook 2", Stored(serviceInfo.ServiceId).Name);
                WaitFor(() => ConnectionHandler.IsConnected(serviceInfo.ServiceId), "the connection of the edited service");

                DesktopController.Instance.DisconnectService(serviceInfo.ServiceId);
                WaitFor(() => !ConnectionHandler.IsConnected(serviceInfo.ServiceId), "the disconnection");
                DesktopController.Instance.ConnectToServiceAsync(serviceInfo.ServiceId).Wait();
                WaitFor(() => ConnectionHandler.IsConnected(serviceInfo.ServiceId), "the connection again");

                service.Dispose();
                WaitFor(() => !ConnectionHandler.IsConnected(serviceInfo.ServiceId), "the lost connection", 60);
                service = new WebService(service.DataDirectory, service.BaseUri);
                WaitFor(() => ConnectionHandler.IsConnected(serviceInfo.ServiceId), "the connection to the restarted service", 60);

                DesktopController.RemoveServiceAsync(serviceInfo.ServiceId).Wait();
                Assert.Null(Stored(serviceInfo.ServiceId));
                Assert.False(ConnectionHandler.IsConnected(serviceInfo.ServiceId));

                service.Dispose();
                var unreachable = RestClient.GetAsync(serviceInfo.ServiceId, service.BaseUri).Result;
                Assert.False(unreachable.Success);
                Assert.NotNull(unreachable.Exception);
            }
            finally
            {
                service.Dispose();
            }
        }
    }
}
