/*
 * Wraps one named-pipe server stream that accepts a single client, reads one message from it and
 * then disposes itself. A caller builds it through CreateInstance, subscribes to Connected,
 * MessageReceived and Disposing, then calls Start. The connection callback raises Connected, reads
 * a message with the PipeStream ReadMessage extension, raises MessageReceived and disposes in a
 * finally block. Dispose raises Disposing, drops the subscribers and closes the stream, and the
 * IsAvailable, IsDisposing and IsDisposed flags tell callers which stage an instance is in. Event
 * subscriptions are updated with lock-free compare-and-swap loops.
 */
using System;
using System.Diagnostics;
using System.IO.Pipes;
using System.Threading;

namespace Obtavik.DesktopConnector.Common.Pipes
{
    internal class ServerStreamWrapper : IMessageListener, IDisposable
    {
        #region -- Private fields --

        /// <summary>
        /// Shared by all instances; each constructor call takes the current value and then
        /// increments it, so the first wrapper gets Id 0 and the next gets 1.
        /// </summary>
        private static int _nextId = 0;

        /// <summary>
        /// Backing delegates for the custom event accessors below; they are read directly when an
        /// event is raised and set to null in Dispose.
        /// </summary>
        private EventHandler _connected;
        private MessageReceivedEventHandler _messageReceived;
        private EventHandler _disposing;

        /// <summary>
        /// The PipeSecurity object to be used when creating instances of this listener.
        /// </summary>
        private readonly PipeSecurity _pipeSecurity;

        /// <summary>
        /// The underlying NamedPipeServerStream object.
        /// </summary>
        private readonly NamedPipeServerStream PipeStream;

        /// <summary>
        /// Whether the NamedPipeServerStream is started and listening for incoming connections.
        /// </summary>
        private bool _isStarted;

        #endregion

        #region -- Public events --

        public event EventHandler Connected
        {
            // Lock-free add: read the current delegate, build a combined one, and swap it in only
            // if the field still holds what was read. If another thread changed the field in the
            // meantime, CompareExchange returns that newer value and the loop retries with it, so
            // no concurrent subscription is lost.
            add
            {
                EventHandler _this;
                EventHandler _new;
                EventHandler _old;

                _this = _connected;
                do
                {
                    _old = _this;
                    _new = (EventHandler)Delegate.Combine(_old, value);
                    _this = Interlocked.CompareExchange(ref _connected, _new, _old);
                } while (_this != _old);
            }
            // Same retry loop as add, but with Delegate.Remove; removing a handler that is not
            // subscribed leaves the delegate unchanged.
            remove
            {
                EventHandler _this;
                EventHandler _new;
                EventHandler _old;

                _this = _connected;
                do
                {
                    _old = _this;
                    _new = (EventHandler)Delegate.Remove(_old, value);
                    _this = Interlocked.CompareExchange(ref _connected, _new, _old);
                } while (_this != _old);
            }
        }

        public event MessageReceivedEventHandler MessageReceived
        {
            // Same compare-and-swap pattern as Connected, applied to the message delegate.
            add
            {
                MessageReceivedEventHandler _this;
                MessageReceivedEventHandler _new;
                MessageReceivedEventHandler _old;

                _this = _messageReceived;
                do
                {
                    _old = _this;
                    _new = (MessageReceivedEventHandler)Delegate.Combine(_old, value);
                    _this = Interlocked.CompareExchange(ref _messageReceived, _new, _old);
                } while (_this != _old);
            }
            remove
            {
                MessageReceivedEventHandler _this;
                MessageReceivedEventHandler _new;
                MessageReceivedEventHandler _old;

                _this = _messageReceived;
                do
                {
                    _old = _this;
                    _new = (MessageReceivedEventHandler)Delegate.Remove(_old, value);
                    _this = Interlocked.CompareExchange(ref _messageReceived, _new, _old);
                } while (_this != _old);
            }
        }

        /// <summary>
        /// Same compare-and-swap pattern, applied to the disposing delegate.
        /// </summary>
        public event EventHandler Disposing
        {
            add
            {
                EventHandler _this;
                EventHandler _new;
                EventHandler _old;

                _this = _disposing;
                do
                {
                    _old = _this;
                    _new = (EventHandler)Delegate.Combine(_old, value);
                    _this = Interlocked.CompareExchange(ref _disposing, _new, _old);
                } while (_this != _old);
            }
            remove
            {
                EventHandler _this;
                EventHandler _new;
                EventHandler _old;

                _this = _disposing;
                do
                {
                    _old = _this;
                    _new = (EventHandler)Delegate.Remove(_old, value);
                    _this = Interlocked.CompareExchange(ref _disposing, _new, _old);
                } while (_this != _old);
            }
        }

        #endregion

        #region -- Public fields. --

        /// <summary>
        /// The unique ID of this instance.
        /// </summary>
        public readonly int Id;

        /// <summary>
        /// The pipe name this server is listening on.
        /// </summary>
        public readonly string PipeName;

        /// <summary>
        /// The maximum number of server instances to create at one time for new incoming connections.
        /// </summary>
        public readonly int MaxServerInstances;

        #endregion

        #region -- Public properties --

        /// <summary>
        /// True from Start until a client connects or the wrapper is disposed.
        /// </summary>
        public bool IsAvailable { get; private set; }

        public bool IsDisposing { get; private set; }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// A wrapper is always a single listener, so these counts are fixed at 1 and only
        /// availability varies.
        /// </summary>
        public int MaxNumListeners => 1;

        public int CurrentNumListeners => 1;

        public int CurrentAvailableListeners => IsAvailable ? 1 : 0;

        #endregion

        #region -- Constructors --

        /// <summary>
        /// The pipe stream is created here but does not listen until Start is called.
        /// </summary>
        private ServerStreamWrapper(string pipeName, PipeSecurity pipeSecurity, int maxServerInstances)
        {
            this.Id = _nextId++;
            this.PipeName = pipeName;
            this._pipeSecurity = pipeSecurity;
            this.MaxServerInstances = maxServerInstances;
            this.PipeStream = Factory.CreateNamedPipeServerStream(this.PipeName, _pipeSecurity, this.MaxServerInstances);
        }

        #endregion

        #region -- Public methods --

        public static ServerStreamWrapper CreateInstance(string pipeName, PipeSecurity pipeSecurity, int maxServerInstances)
        {
            var instance = new ServerStreamWrapper(pipeName, pipeSecurity, maxServerInstances);
            return instance;
        }

        /// <summary>
        /// Starts listening for incoming connections.
        /// </summary>
        public void Start()
        {
            // Guards against a second Start beginning a second wait on the same stream. The flags
            // are set only after BeginWaitForConnection returns, so if that call throws, the
            // wrapper stays unstarted.
            if (!_isStarted)
            {
                PipeStream.BeginWaitForConnection(WaitForConnectionCallback, null /* no state */);
                _isStarted = true;
                IsAvailable = true;
            }
        }

        #endregion

        #region -- Private methods --

        /// <summary>
        /// Runs when the asynchronous wait completes, either because a client connected or because
        /// the stream was closed while waiting. Availability is cleared first so the wrapper is no
        /// longer reported as free.
        /// </summary>
        private void WaitForConnectionCallback(IAsyncResult result)
        {
            Trace.WriteLine($"CELN-9529: ServerStreamWrapper ({Id}) got connection", "DEBUG");
            try
            {
                IsAvailable = false;

                //Call EndWaitForConnection to complete the connection operation.
                PipeStream.EndWaitForConnection(result);

                // EndWaitForConnection throws if the stream was closed, which lands in the catch
                // below. This check also skips the events when Dispose began between the
                // connection and this point.
                if (!IsDisposing && !IsDisposed && PipeStream.IsConnected)
                {
                    OnConnected();
                    ReadMessage();
                }
            }
            catch (Exception)
            {
                //The server has been stopped and named pipe is not listening for connections.
                this.Dispose();
            }
        }

        /// <summary>
        /// Reads exactly one message. Whether it succeeds, finds the pipe unusable or throws, the
        /// finally block disposes the wrapper, so each instance serves one message per connection.
        /// </summary>
        private void ReadMessage()
        {
            try
            {
                try
                {
                    if (!IsDisposing && !IsDisposed && PipeStream.IsConnected && PipeStream.CanRead)
                    {
                        var message = PipeStream.ReadMessage();
                        Trace.WriteLine($"CELN-9529: ServerStreamWrapper ({Id}) read message: {message}", "VERBOSE");

                        OnMessageReceived(message);
                    }
                }
                catch (Exception ex)
                {
                    // Read failures are only traced, not rethrown, so subscribers see no
                    // MessageReceived and the finally block still disposes.
                    Trace.WriteLine($"CELN-9529: ServerStreamWrapper ({Id}) ReadMessage exception: {ex.Message}", "ERROR");
                }
            }
            finally
            {
                this.Dispose();
            }
        }

        private void OnConnected()
        {
            _connected?.Invoke(this, EventArgs.Empty);
        }

        private void OnMessageReceived(string message)
        {
            // A null message raises no event.
            if (message != null)
            {
                _messageReceived?.Invoke(this, new MessageReceivedEventArgs(message));
            }
        }

        private void OnDisposing()
        {
            _disposing?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region -- IDisposable Implementation --

        /// <summary>
        /// IsDisposing is set first so a callback running at the same time skips raising Connected
        /// or reading. Disposing is raised before the delegates are cleared so that its subscribers
        /// still hear it.
        /// </summary>
        public void Dispose()
        {
            Trace.WriteLine($"CELN-9529: ServerStreamWrapper ({Id}) disposing", "DEBUG");

            this.IsAvailable = false;
            this.IsDisposing = true;

            this.OnDisposing();

            DisconnectListeners(_connected);
            DisconnectListeners(_messageReceived);
            DisconnectListeners(_disposing);
            // Nulling the backing fields is what drops the subscribers, so nothing raised later
            // reaches them.
            _connected = null;
            _messageReceived = null;
            _disposing = null;

            if (this.PipeStream != null)
            {
                // SafeDispose ignores any exception from Close or Dispose, so closing an already
                // closed stream does not throw here.
                PipeStream.SafeDispose();
            }

            // IsDisposing is reset only after IsDisposed is set, so checks that test both flags
            // never see a moment where neither is true.
            this.IsDisposed = true;
            this.IsDisposing = false;

            Trace.WriteLine($"CELN-9529: ServerStreamWrapper ({Id}) disposed", "DEBUG");
        }

        /// <summary>
        /// Each entry of the invocation list is subtracted from the handler argument; a null
        /// handler, as after an earlier Dispose, is skipped.
        /// </summary>
        private static void DisconnectListeners(EventHandler handler)
        {
            if (handler != null)
            {
                foreach (var item in handler.GetInvocationList())
                {
                    handler -= (EventHandler)item;
                }
            }
        }

        /// <summary>
        /// Same as the EventHandler overload, for the message delegate type.
        /// </summary>
        private static void DisconnectListeners(MessageReceivedEventHandler handler)
        {
            if (handler != null)
            {
                foreach (var item in handler.GetInvocationList())
                {
                    handler -= (MessageReceivedEventHandler)item;
                }
            }
        }

        #endregion
    }
}
