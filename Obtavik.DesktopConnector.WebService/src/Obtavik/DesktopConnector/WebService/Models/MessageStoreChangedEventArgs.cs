/*
 * Carries a message store action and the affected message to handlers; MessageNotifier reads both
 * and tolerates a null message.
 */
using System;

namespace Obtavik.DesktopConnector.WebService.Models
{
    public class MessageStoreChangedEventArgs : EventArgs
    {
        public MessageStoreChangedEventArgs(MessageStoreAction action, Message message)
        {
            Action = action;
            Message = message;
        }

        public MessageStoreAction Action { get; private set; }

        public Message Message { get; private set; }
    }
}
