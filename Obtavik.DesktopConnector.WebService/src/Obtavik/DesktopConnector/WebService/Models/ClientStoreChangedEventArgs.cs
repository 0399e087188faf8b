/*
 * Carries one client store change to event handlers: the action plus the new and old Client, all
 * set once in the constructor and read-only afterwards.
 */
using Obtavik.DesktopConnector.WebService.Clients;
using System;

namespace Obtavik.DesktopConnector.WebService.Models
{
    public class ClientStoreChangedEventArgs : EventArgs
    {
        public ClientStoreChangedEventArgs(ClientStoreAction action, Client newItem, Client oldItem)
        {
            Action = action;
            NewItem = newItem;
            OldItem = oldItem;
        }

        public ClientStoreAction Action { get; private set; }

        public Client NewItem { get; private set; }

        public Client OldItem { get; private set; }
    }
}
