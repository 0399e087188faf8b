/*
 * Keeps a bounded, level-filtered log for data binding. InsertItem drops messages above MaxLevel.
 * It places each accepted message at the front or the back according to the add behaviour, and
 * once MaxSize is reached it evicts from the opposite end. When a SynchronizationContext is
 * supplied, the insertion and every ListChanged notification are sent synchronously to that
 * context's thread, so bound controls are updated there. Without one, everything runs on the
 * caller's thread.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;

using Obtavik.DesktopConnector.DesktopClientLib.Models;

namespace Obtavik.DesktopConnector.DesktopClientLib.Client
{
    public class LogMessageList : BindingList<LogMessage>
    {
        /// <summary>
        /// Null unless the four-argument constructor is used; OnListChanged and InsertItem test it
        /// to choose between running directly and marshalling.
        /// </summary>
        private SynchronizationContext _ctx;

        public bool AutoTrace { get; set; }

        public LogMessage.Levels MaxLevel { get; set; }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="maxSize"></param>
        /// <param name="maxLevel"></param>
        /// <param name="addBehaviour"></param>
        /// <param name="ctx"></param>
        public LogMessageList(int maxSize, LogMessage.Levels maxLevel, AddBehaviour addBehaviour, SynchronizationContext ctx):this(maxSize, maxLevel, addBehaviour)
        {
            _ctx = ctx;
        }
        /// <summary>
        /// Held around the size check, the eviction and the insert so that these run as one step.
        /// </summary>
        protected object _lockobject = new object();
        private readonly AddBehaviour _addBehaviour = AddBehaviour.AddLast;

        public LogMessageList(int maxSize, LogMessage.Levels maxLevel, AddBehaviour addBehaviour)
        {
            MaxLevel = maxLevel;
            MaxSize = maxSize;
            _addBehaviour = addBehaviour;

            // Bound views may neither edit rows nor add blank ones.
            AllowEdit = false;
            AllowNew = false;
        }

        /// <summary>
        /// Raises the <see cref="E:System.ComponentModel.BindingList`1.ListChanged" /> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.ComponentModel.ListChangedEventArgs" /> that contains the event data.</param>
        protected override void OnListChanged(ListChangedEventArgs e)
        {
            if (_ctx == null)
            {
                base.OnListChanged(e);
            }
            else
            {
                // Send blocks until the handler has run on the context's thread, so listeners see
                // the change before the caller continues.
                _ctx.Send(b=> base.OnListChanged(e), null) ;
            }
        }

        public int MaxSize { get; set; }

        /// <summary>
        /// insert an item into the list
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        protected override void InsertItem(int index, LogMessage item)
        {
            // The requested index is ignored and the add behaviour decides the position; a message
            // whose level is above MaxLevel is dropped without raising any event.
            if (item.Level > MaxLevel)
                return;

            // The list changes on the context's thread, so no thread holds the lock while it waits for that thread.
            SendOrPostCallback insert = state =>
            {
                lock (_lockobject)
                {
                    switch (_addBehaviour)
                    {
                        case AddBehaviour.AddFirst:
                            // Example with MaxSize 3 and three items held: AddFirst removes the
                            // last item and puts the new one at index 0, leaving 3; AddLast
                            // removes index 0 and appends.
                            if (Count >= MaxSize)
                                RemoveAt(Count - 1);
                            base.InsertItem(0, item);
                            break;
                        case AddBehaviour.AddLast:
                            if (Count >= MaxSize)
                                RemoveAt(0);
                            base.InsertItem(Count, item);
                            break;
                    }
                }
            };
            if (_ctx == null)
                insert(null);
            else
                _ctx.Send(insert, null);

            // The trace line is written on the calling thread after the insert has returned, using
            // the level name as its category.
            if (AutoTrace)
            {
                Trace.WriteLine(item.GetTraceMessage(), item.Level.ToString());
            }
        }

        private void Purge()
        {
            while (Count > MaxSize)
            {
                switch (_addBehaviour)
                {
                    case AddBehaviour.AddFirst:
                        RemoveItem(Count - 1);
                        break;
                    case AddBehaviour.AddLast:
                        RemoveItem(0);
                        break;
                }
            }
        }
    }
}
