/*
 * Defines the message store contract: messages are added, updated, fetched and deleted by Guid,
 * and listed per browser client id. Delete returns nothing, while TryDelete reports success as a
 * bool. The enum and delegate type the message store change events.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

using Obtavik.DesktopConnector.WebService.Clients;
using Obtavik.DesktopConnector.WebService.Models;
using Obtavik.DesktopConnector.WebService.Controllers;

using Microsoft.AspNet.SignalR;

namespace Obtavik.DesktopConnector.WebService.Models
{
    public enum MessageStoreAction
    {
        Add,
        Update,
        Remove,
        Unknown
    }

    public delegate void MessageStoreChangedEventHandler(object source, MessageStoreChangedEventArgs e);
}

namespace Obtavik.DesktopConnector.WebService.Storage
{
    public interface IMessageStore
        {
        void Add(Message message);
        void Update(Message message);
        Message Get(Guid Id);
        void Delete(Guid Id);
        bool TryDelete(Guid Id);
        void Cleanup();

        List<Message> GetMessagesForBrowser(Guid clientId);
    }
}
