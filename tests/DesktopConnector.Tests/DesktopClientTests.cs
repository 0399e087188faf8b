using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Resources;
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
    public class DesktopClientTests : IClassFixture<DesktopClientTests.DesktopFixture>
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
            }
            finally
            {
                service.Dispose();
            }
        }
    }
}
