using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using Obtavik.DesktopConnector.Common.Message;
using Obtavik.DesktopConnector.WebService.Clients;
using Obtavik.DesktopConnector.WebService.Notifications;
using Obtavik.DesktopConnector.WebService.Storage;
using Obtavik.DesktopConnector.WebUtils.Server;
using Message = Obtavik.DesktopConnector.WebService.Models.Message;

namespace Obtavik.DesktopConnector.WebService.Controllers
{
    /// <summary>
    /// Command messages: a browser posts one for its paired desktop; the desktop gets it and puts its result
    /// </summary>
    public class MessageController : ApiController
    {
        public HttpResponseMessage Post(Message message)
        {
            Client browser;
            Request.ValidateBrowser(out browser);
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            message.MessageId = Guid.NewGuid();
            message.BrowserId = browser.ClientId;
            message.DesktopId = browser.DesktopId;
            message.Status = MessageStatus.none;
            message.result = null;
            message.Uri = Request.CreatePublicUrlHelper().PublicLink(WebApiConfig.MESSAGESROUTE, new { id = message.MessageId });
            PostMessage(message, null);
            return Request.CreateResponse(HttpStatusCode.Created, message.GetRequestMessage());
        }

        public RequestMessage Get(Guid id)
        {
            Client desktop;
            Request.ValidateDesktop(out desktop);
            return GetMessageForDesktop(id, desktop).GetRequestMessage();
        }

        public ResponseMessage Put(Guid id, ResponseMessage response)
        {
            Client desktop;
            Request.ValidateDesktop(out desktop);
            if (response == null)
            {
                throw new ArgumentNullException("response");
            }
            var message = GetMessageForDesktop(id, desktop).Copy();
            message.result = response.result ?? new Result();
            message.Status = response.Status.Equals(MessageStatus.none) ? message.result.GetMessageStatus() : response.Status;
            MessageStore.Instance.Update(message);
            MessageNotifier.NotifyClient(message);
            return message.GetResponseMessage();
        }

        /// <summary>
        /// Stores a message for its desktop and notifies the desktop; the callback, when given, takes the
        /// completed message in place of the browser
        /// </summary>
        public static void PostMessage(Message message, Action<Message> callback)
        {
            if (message.Status.Equals(MessageStatus.none))
            {
                message.Status = MessageStatus.created;
            }
            if (callback != null)
            {
                MessageNotifier.SetAction(message, callback);
            }
            MessageStore.Instance.Add(message);
            MessageNotifier.NotifyClient(message);
        }

        private static Message GetMessageForDesktop(Guid id, Client desktop)
        {
            var message = MessageStore.Instance.Get(id);
            if (message == null || !message.DesktopId.Equals(desktop.ClientId))
            {
                throw new KeyNotFoundException("Message " + id + " not found");
            }
            return message;
        }
    }
}
