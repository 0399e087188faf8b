using Obtavik.DesktopConnector.WebService.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Obtavik.DesktopConnector.WebService.Configuration;
using Pelrizo.ElnAPI.DbUtil;

namespace Obtavik.DesktopConnector.WebService.Storage
{
    /// <summary>
    /// Thread-safe storage of Messages passed between the Browsers and the Desktops, implemented using the database
    /// </summary>
    public class MessageDatabaseDictionary : IMessageStore
    {
        /// <summary>
        /// Create an instance of MessageDatabaseDictionary that uses the database
        /// </summary>
        public MessageDatabaseDictionary() : base()
        {
        }

        /// <summary>
        /// Add a message to the message dictionary
        /// </summary>
        /// <param name="message"></param>
        /// <exception cref="ApplicationException">Thrown if there are too many messages in the dictionary alreay</exception>
        public void Add(Message message)
        {
            if (message.MessageId.Equals(Guid.Empty)) message.MessageId = Guid.NewGuid();
    
            try
            {
                ElnDbHelper.AddMessage(DbConfig.ClientImpl.CreateDBConnection(), message);
            }
            catch (OverflowException)
            {
                throw new ApplicationException("MessageDictionary is full, cannot add request message");
            }
        }

        /// <summary>
        /// Update a message in the store, that is NOT being added to a desktop or browser queue, it is just being updated
        /// </summary>
        /// <param name="message"></param>
        public void Update(Message message)
        {
            Message storedMessage = ElnDbHelper.GetMessage(DbConfig.ClientImpl.CreateDBConnection(), message.MessageId);
            message.CopyMissingValues(storedMessage);

            if (message.BrowserId != storedMessage.BrowserId)
                throw new ArgumentException("Browser ID mismatch, cannot update message");
            if (message.DesktopId != storedMessage.DesktopId)
                throw new ArgumentException("Desktop ID mismatch, cannot update message");
            if (message.data != storedMessage.data)
                throw new ArgumentException("Cannot change request data of message");

            ElnDbHelper.AddMessage(DbConfig.ClientImpl.CreateDBConnection(), message);
        }

        /// <summary>
        /// Return a message from the store for a given messageId
        /// </summary>
        /// <param name="Id"></param>
        /// <returns>An instance of a message in the store if the message exists, or null if the message does not exist</returns>
        public Message Get(Guid Id)
        {
            return ElnDbHelper.GetMessage(DbConfig.ClientImpl.CreateDBConnection(), Id);
        }

        /// <summary>
        /// Delete a message from the store
        /// </summary>
        /// <param name="Id"></param>
        public void Delete(Guid Id)
        {
            ElnDbHelper.DeleteMessage(DbConfig.ClientImpl.CreateDBConnection(), Id);
        }

        /// <summary>
        /// Try to delete a message from the store, if the message cannot be removed then the method will return false, else it will return true
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public bool TryDelete(Guid Id)
        {
            try
            {
                Delete(Id);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Clean up old messages that are no longer relevant
        /// </summary>
        public void Cleanup()
        {
            ElnDbHelper.CleanUpMessage(DbConfig.ClientImpl.CreateDBConnection());
        }

        /// <summary>
        /// Return all messages for a particular browser - messages and history of messages will be removed from the store as a result of calling this method
        /// </summary>
        /// <param name="clientId"></param>
        /// <returns></returns>
        public List<Message> GetMessagesForBrowser(Guid clientId)
        {
            return ElnDbHelper.GetMessagesForBrowser(DbConfig.ClientImpl.CreateDBConnection(), clientId);
        }
    }
}
