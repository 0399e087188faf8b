/*
 * Keeps messages in memory in a ConcurrentDictionary keyed by MessageId and exposes them through
 * IMessageStore. Add gives a message an id and a timestamp. Update merges an incoming message with
 * the stored one and swaps it in only if the stored value has not changed in between. Cleanup
 * drops entries not updated for a day. StoreToDisk writes the whole dictionary as JSON, and
 * LoadFromDisk replaces the dictionary instance with what it reads back.
 */
using Obtavik.DesktopConnector.WebService.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Diagnostics;

namespace Obtavik.DesktopConnector.WebService.Storage
{
    public class MessageDictionary : IMessageStore
    {
        /// <summary>
        /// Computed once, when the class is first used. The AppDomain's DataDirectory value must
        /// already be set at that point, or the ToString call fails inside the static initializer.
        /// </summary>
        private static string storeFile = Path.Combine(AppDomain.CurrentDomain.GetData("DataDirectory").ToString(), "messages.bin");

        private ConcurrentDictionary<Guid, Message> messages = new ConcurrentDictionary<Guid, Message>();

        #region public methods

        /// <summary>
        /// Changes the caller's object: it gives it an id if it has none, stamps it with local
        /// time, and stores that same instance. If the id is already taken, it retries once with a
        /// fresh Guid, so the caller's MessageId can change.
        /// </summary>
        public void Add(Message message)
        {
            if (message.MessageId.Equals(Guid.Empty))
            {
                message.MessageId = Guid.NewGuid();
            }
            message.LastUpdated = DateTime.Now;

            bool add = false;
            try
            {
                add = messages.TryAdd(message.MessageId, message);
                if (!add)
                {
                    message.MessageId = Guid.NewGuid();
                    add = messages.TryAdd(message.MessageId, message);
                    if (!add)
                    {
                        throw new ApplicationException("Failed to add request message to MessageDictionary");
                    }
                }
            }
            catch (OverflowException)
            {
                // ConcurrentDictionary throws OverflowException when it already holds
                // Int32.MaxValue entries.
                throw new ApplicationException("MessageDictionary is full, cannot add request message");
            }
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for an unknown id. The merge runs before the
        /// checks, so omitted BrowserId, DesktopId or data values are filled in and pass; only an
        /// explicitly different value is rejected.
        /// </summary>
        public void Update(Message message)
        {
            Message currentMessage = messages[message.MessageId];

            message.CopyMissingValues(currentMessage);
            if (message.BrowserId != currentMessage.BrowserId)
            {
                throw new ArgumentException("Browser ID mismatch, cannot update message");
            }
            if (message.DesktopId != currentMessage.DesktopId)
            {
                throw new ArgumentException("Desktop ID mismatch, cannot update message");
            }
            if (message.data != currentMessage.data)
            {
                throw new ArgumentException("Cannot change request data of message");
            }

            message.LastUpdated = DateTime.Now;
            // TryUpdate compares the stored value with currentMessage using
            // Message.Equals(object). If another thread changed the entry since the read, the
            // update fails. On success, the incoming object itself becomes the stored instance.
            bool update = messages.TryUpdate(message.MessageId, message, currentMessage);
            if (!update)
            {
                throw new ApplicationException("Failed to update stored message");
            }
        }

        /// <summary>
        /// Returns the stored instance, so changes the caller makes show up in the store directly.
        /// An unknown id throws.
        /// </summary>
        public Message Get(Guid Id)
        {
            return messages[Id];
        }

        /// <summary>
        /// An id that is already absent is not an error. The method throws only if removal failed
        /// while the entry is still present.
        /// </summary>
        public void Delete(Guid Id)
        {
            Message message = null;
            bool delete = messages.TryRemove(Id, out message);
            if (!delete)
            {
                bool find = messages.TryGetValue(Id, out message);
                if (find)
                {
                    throw new ApplicationException("Failed to delete message");
                }
            }
        }

        /// <summary>
        /// Returns true for a missing id as well; it returns false only when Delete throws.
        /// </summary>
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

        public void Cleanup()
        {
            // Uses local time, like the stamps in Add and Update. For example, a run at 10:00
            // removes messages last updated before 10:00 the previous day. ToArray collects the
            // ids first, so removal does not disturb the enumeration.
            DateTime cutoff = DateTime.Now.AddDays(-1);
            foreach (Guid messageId in messages.Values.Where(x => x.LastUpdated < cutoff).Select(x => x.MessageId).ToArray())
            {
                Message message = null;
                messages.TryRemove(messageId, out message);
            }
        }

        /// <summary>
        /// Failures are only traced and never thrown. If creating the directory fails, the write is
        /// still attempted.
        /// </summary>
        public void StoreToDisk()
        {
            Trace.WriteLine(string.Format("Obtavik.DesktopConnector.WebService storing {0} messages to disk...", messages.Count()));
            try
            {
                Trace.WriteLine(string.Format("Obtavik.DesktopConnector.WebService no file found, creating one..."));
                try
                {
                    Directory.CreateDirectory(AppDomain.CurrentDomain.GetData("DataDirectory").ToString());
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(string.Format("Obtavik.DesktopConnector.WebService failed to create file, ex: {0}", ex.Message), "ERROR");
                }

                JsonSerializer serializer = new JsonSerializer();
                // FileMode.Create truncates an existing file, so each store replaces the previous
                // snapshot entirely.
                using (StreamWriter writer = new StreamWriter(new FileStream(storeFile, FileMode.Create, FileAccess.Write, FileShare.None)))
                {
                    serializer.Serialize(writer, messages);
                    writer.Close();
                }
                Trace.WriteLine(string.Format("Obtavik.DesktopConnector.WebService storing messages to disk is done"));
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("Obtavik.DesktopConnector.WebService storing messages to disk failed, ex: {0}", ex.Message), "ERROR");
            }
        }

        /// <summary>
        /// If the file is missing, or deserializes to null, the current contents stay. Otherwise
        /// the loaded dictionary replaces the current one wholesale, discarding any entries added
        /// before the load. Errors are traced, not thrown.
        /// </summary>
        public void LoadFromDisk()
        {
            Trace.WriteLine(string.Format("Obtavik.DesktopConnector.WebService loading messages from disk..."));
            try
            {
                if (File.Exists(storeFile))
                {
                    JsonSerializer serializer = new JsonSerializer();
                    ConcurrentDictionary<Guid, Message> loaded;
                    using (StreamReader reader = new StreamReader(new FileStream(storeFile, FileMode.Open, FileAccess.Read, FileShare.Read)))
                    {
                        loaded = (ConcurrentDictionary<Guid, Message>)serializer.Deserialize(reader, typeof(ConcurrentDictionary<Guid, Message>));
                        reader.Close();
                    }
                    if (loaded != null)
                    {
                        messages = loaded;
                    }
                    Trace.WriteLine(string.Format("Obtavik.DesktopConnector.WebService loaded {0} messages from disk", messages.Count()));
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("Obtavik.DesktopConnector.WebService loading messages from disk failed, ex: {0}", ex.Message), "ERROR");
            }
        }

        /// <summary>
        /// Scans every entry and returns the stored instances themselves, not copies.
        /// </summary>
        public List<Message> GetMessagesForBrowser(Guid clientId)
        {
            return messages.Where(p => p.Value.BrowserId.Equals(clientId))
                .Select(p => p.Value).ToList();
        }

        #endregion public methods
    }
}
