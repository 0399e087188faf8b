using System;
using System.IO;
using System.Threading.Tasks;
using Obtavik.DesktopConnector.Common.Message;
using Obtavik.DesktopConnector.WebService.Clients;
using Obtavik.DesktopConnector.WebService.Controllers;
using Obtavik.DesktopConnector.WebService.Models;
using Obtavik.DesktopConnector.WebService.Notifications;
using Obtavik.DesktopConnector.WebService.Storage;
using Xunit;

namespace DesktopConnector.Tests
{
    public class WebServiceRuleTests
    {
        static WebServiceRuleTests()
        {
            ClientStore.Type = typeof(ClientDictionary);
            SessionStore.Type = typeof(SessionDictionary);
            AppDomain.CurrentDomain.SetData("DataDirectory", Path.GetTempPath());
            MessageStore.Type = typeof(MessageDictionary);
        }

        [Fact]
        public void OnlyAnAuthenticatedBrowserWithADesktopMaySendNotifications()
        {
            string failure;
            var unpaired = Client.CreateInstance(ClientType.Browser, "5.0", Guid.Empty, Guid.NewGuid(), Guid.NewGuid());
            Assert.True(unpaired.Validate(true, false, out failure));
            Assert.False(unpaired.Validate(false, true, out failure));
            Assert.Contains("no paired desktop", failure);

            var unauthenticated = Client.CreateInstance(ClientType.Desktop, "1.0", Guid.NewGuid(), Guid.Empty, Guid.NewGuid(), null, null, false);
            Assert.False(unauthenticated.Trusted);
            Assert.False(unauthenticated.Validate(true, false, out failure));
        }

        [Fact]
        public void ASessionKnowsItsTokenAndItsClients()
        {
            var session = Session.CreateInstance(Guid.NewGuid());
            Assert.True(session.ValidateToken(session.SessionToken));
            Assert.False(session.ValidateToken(session.SessionToken.ToUpperInvariant() + "x"));
            Assert.False(session.ValidateToken(null));
            Assert.NotEqual(session.SessionToken, Session.CreateInstance(Guid.NewGuid()).SessionToken);

            Assert.True(session.HasClient(Client.CreateInstance(ClientType.Browser, "5.0", Guid.Empty, Guid.NewGuid(), session.SessionId)));
            Assert.False(session.HasClient(Client.CreateInstance(ClientType.Browser, "5.0", Guid.Empty, Guid.NewGuid(), Guid.NewGuid())));
        }

        [Fact]
        public void ABrowserIsPairedOnlyWithADesktopTheServiceKnows()
        {
            var desktopId = Guid.NewGuid();
            var browser = ClientStore.Instance.AddOrUpdate(Client.CreateInstance(ClientType.Browser, "5.0", desktopId, Guid.NewGuid(), Guid.NewGuid()));
            Guid pairedDesktopId;
            Assert.False(ClientHandler.TryGetDesktopIdByBrowserId(browser.ClientId, out pairedDesktopId));

            ClientStore.Instance.AddOrUpdate(Client.CreateInstance(ClientType.Desktop, "1.0", desktopId, Guid.Empty, Guid.NewGuid()));
            Assert.True(ClientHandler.TryGetDesktopIdByBrowserId(browser.ClientId, out pairedDesktopId));
            Assert.Equal(desktopId, pairedDesktopId);
            Assert.Empty(ClientHandler.GetBrowserConnectionIdsByDesktopId(Guid.Empty));
        }

        [Fact]
        public void AServiceCommandThatTheDesktopCancelsEndsTheWaitForIt()
        {
            var ended = new TaskCompletionSource<MessageStatus>();
            var message = new Message { MessageId = Guid.NewGuid(), DesktopId = Guid.NewGuid(), BrowserId = Guid.NewGuid(), Status = MessageStatus.created, Uri = new Uri("http://localhost/dc/api/v1/messages/1") };
            MessageController.PostMessage(message, completed => ended.SetResult(completed.Status));

            var cancelled = message.Copy();
            cancelled.Status = MessageStatus.cancelled;
            MessageNotifier.NotifyClient(cancelled);
            Assert.True(ended.Task.Wait(5000));
            Assert.Equal(MessageStatus.cancelled, ended.Task.Result);
        }
    }
}
