/*
 * Routes message store changes to the clients that need them. After StartListener subscribes to
 * MessageDatabaseListener, each added or updated message goes to NotifyClient. NotifyClient sends
 * created and processing messages to the desktop, and finished ones (success, error, cancelled) to
 * the browser. A finished message goes to a callback registered with SetAction if there is one;
 * that callback runs once on the thread pool and is then dropped. Otherwise the message becomes a
 * NotificationMessage sent through Notifier. The callback table is a concurrent dictionary keyed
 * by MessageId and shared by all callers.
 */
using System;
using System.Threading.Tasks;
using Obtavik.DesktopConnector.Common.Message;
using Obtavik.DesktopConnector.WebService.Models;
using Obtavik.DesktopConnector.WebService.Storage;
using Newtonsoft.Json;
using System.Diagnostics;
using System.Collections.Concurrent;

namespace Obtavik.DesktopConnector.WebService.Notifications
{
    /// <summary>
    /// Provides notifications of dequeued message results.
    /// </summary>
    public static class MessageNotifier
    {
        static MessageNotifier()
        {
            // Runs before any static member is used, so the callback table exists before SetAction
            // or the event handler touch it.
            _messageActions = new ConcurrentDictionary<Guid, Action<Message>>();
        }

        /// <summary>
        /// Starts the notification process.
        /// </summary>
        public static void StartListener()
        {
            // Each call adds another subscription, so calling this twice would deliver every
            // change twice.
            MessageDatabaseListener.MessageStoreChanged += MessageDatabaseListener_MessageChanged;
            Trace.WriteLine("MessageNotifier added listener: MessageDatabaseListener_MessageChanged for MessageDatabaseListener.MessageStoreChanged", "VERBOSE");
        }

        private static void MessageDatabaseListener_MessageChanged(object source, MessageStoreChangedEventArgs e)
        {
            Trace.WriteLine("MessageNotifier receieved MessageStoreChanged event: action=" + e.Action.ToString() + ", MessageId=" + e.Message?.MessageId.ToString() + ", status=" + e.Message?.Status.ToString(), "VERBOSE");

            // Only Add and Update with a non-null message lead to a notification; the task
            // returned by NotifyClient is discarded, so the handler does not wait for delivery.
            if (e.Message != null)
            {
                // new messages aren't completed until the work is done. Notify
                // desktops of the new message. Notify browsers when message is complete.
                if (e.Action.Equals(MessageStoreAction.Add) || e.Action.Equals(MessageStoreAction.Update))
                {
                    if (e.Message != null)
                        NotifyClient(e.Message);
                }
            }
        }

        private static ConcurrentDictionary<Guid, Action<Message>> _messageActions;

        internal static void SetAction(Message message, Action<Message> callback)
        {
            // Indexer assignment replaces any callback already stored for this MessageId, so only
            // the latest one runs.
            _messageActions[message.MessageId] = callback;
        }

        /// <summary>
        /// Notifies the appropriate recipient of the message based on the message type.
        /// Messages can be from and to Desktops and Browsers.
        /// </summary>
        /// <param name="message"></param>
        public static Task NotifyClient(Message message)
        {
            Trace.WriteLine($"MessageNotifier.NotifyClient: MessageId={message?.MessageId}", "VERBOSE");
            if (message != null)
            {
                // Any other status, or a null message, yields an already completed task and sends
                // nothing.
                switch (message.Status)
                {
                    case MessageStatus.created:
                    case MessageStatus.processing:
                        // indicates a work message to the destop
                        return NotifyDesktop(message);
                    case MessageStatus.success:
                    case MessageStatus.error:
                    case MessageStatus.cancelled:
                        // indicates to the browser that work completed
                        return NotifyBrowser(message);
                }
            }
            return Task.FromResult<object>(null);
        }

        private static Task NotifyBrowser(Message message)
        {
            Action action = null;

            Action<Message> callback = null;
            // A registered callback replaces the default browser notification for this message.
            if (_messageActions.TryGetValue(message.MessageId, out callback))
            {
                if (message.Status.Equals(MessageStatus.success) || message.Status.Equals(MessageStatus.error) || message.Status.Equals(MessageStatus.cancelled))
                {
                    // The finally block removes the entry as soon as the task has started, not
                    // when the callback finishes, so a later finished status for the same
                    // MessageId goes to NotifyBrowserDefault. A null callback is also removed, and
                    // nothing is sent.
                    try
                    {
                        return callback != null
                            ? Task.Run(action = () => { callback(message); })
                            : Task.FromResult<object>(null);
                    }
                    finally
                    {
                        _messageActions.TryRemove(message.MessageId, out _);
                    }
                }
                else
                    return Task.FromResult<object>(null);
            }
            return NotifyBrowserDefault(message);
        }

        private static Task NotifyBrowserDefault(Message message)
        {
            Trace.WriteLine($"MessageNotifier.NotifyBrowser: {message.BrowserId}, MessageId={message.MessageId}", "VERBOSE");

            NotificationMessage message2 = CreateNotificationMessage(message.DesktopId, message.BrowserId,message);
            // A message with no BrowserId (Guid.Empty) is handed to Notifier.Broadcast instead of
            // Notifier.Send; the desktop is the sender.
            if (message2.ForClientId.Equals(Guid.Empty))
                return Notifier.Broadcast(message2);
            else
                return Notifier.Send(message2);
        }

        private static Task NotifyDesktop(Message message)
        {
            Trace.WriteLine($"MessageNotifier.NotifyDesktop: {message.DesktopId}, MessageId={message.MessageId}", "VERBOSE");

            // Sender and recipient are the reverse of NotifyBrowserDefault: here the browser is
            // the sender and the desktop the recipient.
            NotificationMessage message2 = CreateNotificationMessage(message.BrowserId, message.DesktopId, message);
            return Notifier.Send(message2);
        }

        private static NotificationMessage CreateNotificationMessage(Guid fromClientId, Guid forClientId, Message message)
        {
            var notificationType = Common.Message.NotificationType.MessageReceived;
            // Without a result the type stays MessageReceived; for example, a newly created
            // message with a null result produces a MessageReceived notification that carries its
            // Uri.
            if (message.result != null)
            {
                switch (message.result.type)
                {
                    case Common.Message.Result.ResultType.CommandExecuted:    //Json
                        notificationType = (Common.Message.NotificationType.MessageResult);
                        break;
                    case Common.Message.Result.ResultType.Bytes:  // Uri
                        notificationType = (Common.Message.NotificationType.MessageReceived);
                        break;
                    case Common.Message.Result.ResultType.Error:  // Error
                        notificationType = (Common.Message.NotificationType.MessageError);
                        break;
                    default:
                        notificationType = (Common.Message.NotificationType.MessageReceived);
                        break;
                }

            }
            // if the message type is MessageResult, Content must be JSon serialized, and class MessageResult
            string content = null;
            // The default branch is reached only for MessageError, which is set only when result
            // is non-null, so reading result.content there relies on that check.
            switch (notificationType)
            {
                case NotificationType.MessageReceived: 
                    // includes a uri but no content
                    content = message.Uri.ToString();
                    break;
                case NotificationType.MessageResult:
                    // MessageResult content is the JSON of GetResponseMessage, not the raw result
                    // content.
                    content = JsonConvert.SerializeObject(message.GetResponseMessage());
                    break;
                default:
                    content = message.result.content;
                    break;
            }

            NotificationMessage message2 = new NotificationMessage
                (notificationType, content , fromClientId, forClientId);

            return message2;
        }
    }
}
