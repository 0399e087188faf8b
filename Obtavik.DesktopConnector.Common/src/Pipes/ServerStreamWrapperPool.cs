using System;
using System.Diagnostics;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using Obtavik.DesktopConnector.Common.Message;

namespace Obtavik.DesktopConnector.Common.Pipes
{
    /// <summary>
    /// When a <see cref="PipeServer"/> is instantiated, this class is called to create ServerStreamWrapper(s) and manage the ServerStreamWrapper(s) for listening to client requests.
    /// This manager class removes the disconnected ServerStreamWrapper and automatically fills the queue up.  For more details about the ServerStreamWrapper initialization
    /// and de-initialization, please see the class file ServerStreamWrapper.cs.
    /// </summary>
    internal class ServerStreamWrapperPool : IMessageListener, IDisposable
    {
        #region Events ========================================================

        public event MessageReceivedEventHandler MessageReceived;

        #endregion



        #region Locals ========================================================

        private readonly PipeSecurity _pipeSecurity;
        private AutoResetEvent _lockEvent;
        private ServerStreamWrapper[] _internalArray;
        private int _minCount;
        private int _maxCount;

        #endregion



        #region Constructors ==================================================

        public ServerStreamWrapperPool(string pipeName, PipeSecurity pipeSecurity, int initialNumListeners, int maxNumListeners)
        {
            this.PipeName = pipeName;
            _pipeSecurity = pipeSecurity;
            _minCount = initialNumListeners;
            _maxCount = maxNumListeners;

            // create the lock events for thread-level safety of pool restocking
            _lockEvent = new AutoResetEvent(true);

            _internalArray = new ServerStreamWrapper[maxNumListeners];
        }

        #endregion



        #region Properties ====================================================

        public string PipeName { get; private set; }
        public bool IsDisposing { get; private set; }
        public bool IsDisposed { get; private set; }

        public int MaxNumListeners
        {
            get { return _maxCount; }
        }

        public int CurrentNumListeners
        {
            get { return this.Count; }
        }

        public int CurrentAvailableListeners
        {
            get { return this.CountAvailable; }
        }

        #endregion

        #region Public Methods ================================================

        public void Start()
        {
            // populate the pool of stream wrappers
            PopulatePool();
        }

        /// <summary>
        /// Get the count of non-null stream wrappers in the underlying array
        /// </summary>
        public int Count
        {
            get { return _internalArray.Count(x => x != null); }
        }

        /// <summary>
        /// Get the count of available stream wrappers in the underlying array
        /// </summary>
        public int CountAvailable
        {
            get { return _internalArray.Count(x => (x != null) && x.IsAvailable); }
        }

        #endregion

        #region Private Methods ===============================================

        /// <summary>
        /// Maintains the pool of stream wrappers.
        /// </summary>
        private void PopulatePool()
        {
            // ignore if disposing
            if (this.IsDisposing || this.IsDisposed)
            {
                return;
            }

            try
            {
                _lockEvent.WaitOne();

                // cleanup the disposed & disposing stream wrappers
                Cleanup();

                // add new stream wrappers to maintain minimum availability
                AddStreamWrappers();
            }
            catch (Exception e)
            {
                if (this.IsDisposing || this.IsDisposed)
                {
                    return;
                }

                Trace.WriteLine($"CELN-9529: ServerStreamWrapperPool.PopulatePool exception: {e.Message}",
                    "WARNING");
            }
            finally
            {
                try
                {
                    _lockEvent.Set();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Removes any stream wrappers that are disposing or disposed from the internal array
        /// </summary>
        private void Cleanup()
        {
            for (int i = 0; i < _internalArray.Length; i++)
            {
                var streamWrapper = _internalArray[i];
                if (streamWrapper == null)
                {
                    continue;
                }

                if (streamWrapper.IsDisposing || streamWrapper.IsDisposed)
                {
                    _internalArray[i] = null;
                    Trace.WriteLine($"CELN-9529: PipeServer listener pool: removed stream wrapper ({streamWrapper.Id}): {this.Count}", "DEBUG");
                }
            }
        }

        /// <summary>
        /// Adds new stream wrappers as necessary to maintain surplus availability and maximum capacity.
        /// </summary>
        private void AddStreamWrappers()
        {
            // add new stream wrappers to maintain surplus availability and maximum capacity
            while (!this.IsDisposing && !this.IsDisposed && (CountAvailable < _minCount) && (Count < _maxCount))
            {
                AddStreamWrapper();
            }
        }

        /// <summary>
        /// Adds a new stream wrapper to the internal array
        /// </summary>
        private void AddStreamWrapper()
        {
            // find an empty slot in the internal array
            var index = Array.IndexOf(_internalArray, null);
            if (index < 0)
            {
                throw new InvalidOperationException("Cannot add stream wrapper, no available slot found");
            }

            // create the new stream wrapper and add it to the internal array
            var streamWrapper = CreateStreamWrapper();
            _internalArray[index] = streamWrapper;

            // and start it listening
            streamWrapper.Start();

            Trace.WriteLine($"CELN-9529: PipeServer listener pool: added stream wrapper ({streamWrapper.Id}): {this.Count}", "DEBUG");
        }

        /// <summary>
        /// Creates a new <see cref="ServerStreamWrapper"/> instance and configures its event handlers
        /// </summary>
        /// <returns>instance of <see cref="ServerStreamWrapper"/></returns>
        private ServerStreamWrapper CreateStreamWrapper()
        {
            var streamWrapper = ServerStreamWrapper.CreateInstance(this.PipeName, _pipeSecurity, _maxCount);
            streamWrapper.Connected += StreamWrapper_Connected;
            streamWrapper.MessageReceived += StreamWrapper_MessageReceived;
            streamWrapper.Disposing += StreamWrapper_Disposing;
            return streamWrapper;
        }

        private void StreamWrapper_Connected(object sender, EventArgs e)
        {
            var streamWrapper = (ServerStreamWrapper)sender;
            Trace.WriteLine($"CELN-9529: PipeServer listener pool: stream connected ({streamWrapper.Id})", "DEBUG");

            // ensure that pool has minimal surplus availability (ie. do not create too many stream wrappers )
            PopulatePool();
        }

        private void StreamWrapper_MessageReceived(object sender, MessageReceivedEventArgs e)
        {
            var streamWrapper = (ServerStreamWrapper)sender;
            Trace.WriteLine($"CELN-9529: PipeServer listener pool message received ({streamWrapper.Id}): {e.Message}", "DEBUG");

            // raise the message received event
            if (!this.IsDisposing && !this.IsDisposed)
            {
                this.MessageReceived?.Invoke(sender, e);
            }
        }

        private void StreamWrapper_Disposing(object sender, EventArgs e)
        {
            var streamWrapper = (ServerStreamWrapper)sender;
            Trace.WriteLine($"CELN-9529: PipeServer listener pool: stream disposing ({streamWrapper.Id})", "DEBUG");

            // ensure that pool has minimal surplus availability (ie. do clean up stream wrappers that are disposing)
            PopulatePool();
        }

        #endregion

        #region IDisposable Members ===========================================

        public void Dispose()
        {
            Trace.WriteLine($"CELN-9529: PipeServer listener pool disposing", "DEBUG");

            this.IsDisposing = true;

            // release the MessageReceived event to stop listening to responses
            DisconnectListeners(this.MessageReceived);
            this.MessageReceived = null;

            _lockEvent?.Dispose();

            var streamWrappers = Interlocked.Exchange(ref _internalArray, null);
            if (streamWrappers != null)
            {
                for (int i = 0; i < streamWrappers.Length; ++i)
                {
                    var streamWrapper = streamWrappers[i];
                    if (streamWrapper != null && !streamWrapper.IsDisposed)
                    {
                        streamWrapper.Dispose();
                    }
                }
            }

            this.IsDisposed = true;
            this.IsDisposing = false;

            Trace.WriteLine($"CELN-9529: PipeServer listener pool disposed", "DEBUG");
        }

        /// <summary>
        /// Disconnects all listeners from the specified event
        /// </summary>
        /// <param name="handler"></param>
        private static void DisconnectListeners(MessageReceivedEventHandler handler)
        {
            // remove the event handlers
            if (handler != null)
            {
                var listeners = handler.GetInvocationList();
                foreach (var listener in listeners)
                {
                    handler -= (MessageReceivedEventHandler)listener;
                }
            }
        }

        #endregion
    }
}
