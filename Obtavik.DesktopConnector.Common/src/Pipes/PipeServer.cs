using System;
using System.Diagnostics;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading.Tasks;

namespace Obtavik.DesktopConnector.Common.Pipes
{
    /// <summary>
    /// Pipe server instance
    /// </summary>
    public class PipeServer : IMessageListener, IDisposable
    {
        //Fields
        public const int DEFAULTINITIALLISTENERS = 4;
        public const int DEFAULTMAXLISTENERS = 20;

        //Events
        public event MessageReceivedEventHandler MessageReceived;

        //Private Field
        private ServerStreamWrapperPool _listenerPool;
        private readonly int _maxNumListeners;

        //Public Fields
        /// <summary>
        /// The name of the pipe
        /// </summary>
        public readonly string PipeName;
        private readonly PipeSecurity _pipeSecurity;
        /// <summary>
        /// The initial number of listeners running on the pipe
        /// </summary>
        public readonly int InitialNumListeners;

        //Public properties
        /// <summary>
        /// The Maximum number of possible listeners on the pipe
        /// </summary>
        public int MaxNumListeners
        {
            get
            {
                return _maxNumListeners;
            }
        }
        /// <summary>
        /// The current number of listeners running on the pipe
        /// </summary>
        public int CurrentNumListeners
        {
            get
            {
                return _listenerPool.Count;
            }
        }
        /// <summary>
        /// The current number of listeners awaiting connection on the pipe
        /// </summary>
        public int CurrentAvailableListeners
        {
            get
            {
                return _listenerPool.CountAvailable;
            }
        }

        //Constructors
        /// <summary>
        /// Initiates the PipeServer with the default number of initial and maximum listeners
        /// </summary>
        /// <param name="pipeName"></param>
        public PipeServer(string pipeName)
            : this(pipeName, DEFAULTINITIALLISTENERS, DEFAULTMAXLISTENERS, false)
        {
        }
        /// <summary>
        /// Initiates the PipeServer with the default number of initial and maximum listeners
        /// </summary>
        /// <param name="pipeName"></param>
        /// <param name="startAsTask">Whether to start the listeners with Task.Run()</param>
        public PipeServer(string pipeName, bool startAsTask)
            : this(pipeName, DEFAULTINITIALLISTENERS, DEFAULTMAXLISTENERS, startAsTask) { }
        /// <summary>
        /// Initiates the PipeServer with the specified number of listeners
        /// </summary>
        /// <param name="pipeName"></param>
        /// <param name="initialNumListeners">How many listeners should start out on the pipe</param>
        /// <param name="maxNumListeners">The maximum number of possible listeners on the pipe</param>
        /// <param name="startAsTask">Whether to start the listeners with Task.Run()</param>
        public PipeServer(string pipeName, int initialNumListeners, int maxNumListeners, bool startAsTask)
        {
            this.PipeName = pipeName;
            this._pipeSecurity = PipeServer.CreatePipeSecurity();
            this.InitialNumListeners = initialNumListeners;
            this._maxNumListeners = maxNumListeners;
            Start(startAsTask);
        }

        //Public Methods
        /// <summary>
        /// Starts the listener pool on this pipe
        /// </summary>
        /// <param name="startAsTask"></param>
        public void Start(bool startAsTask)
        {
            this._listenerPool = new ServerStreamWrapperPool(PipeName, _pipeSecurity, InitialNumListeners, MaxNumListeners);
            this._listenerPool.MessageReceived += this.ListenerPool_MessageReceived;
			
            if (startAsTask)
            {
                Task.Run(() => {
                    this.StartListenerPool();
                });
            }
            else
            {
                StartListenerPool();
            }
        }

        //Private Methods
        private void StartListenerPool()
        {
            this._listenerPool.Start();
            Trace.WriteLine("CELN-9529: PipeServer started", "DEBUG");
        }

        //Private static methods
        private static PipeSecurity CreatePipeSecurity()
        {
            try
            {
                var currentUserSid = WindowsIdentity.GetCurrent().User;
                var rule = new PipeAccessRule(currentUserSid, PipeAccessRights.FullControl, AccessControlType.Allow);
                var security = new PipeSecurity();
                security.AddAccessRule(rule);

                return security;
            }
            catch (NotImplementedException)
            {
                // Mono has no pipe access rules: the pipe is created without them
                return null;
            }
        }

        private void ListenerPool_MessageReceived(object sender, MessageReceivedEventArgs e)
        {
            Trace.WriteLine("CELN-9529: PipeServer message received: " + e.Message, "DEBUG");

            if (this.MessageReceived != null)
            {
                this.MessageReceived(sender, e);
            }
        }

        /// <summary>
        /// Closes the pipe and the message reciever
        /// </summary>
        public void Dispose()
        {
            Trace.WriteLine("CELN-9529: PipeServer disposing", "DEBUG");

            if (this._listenerPool != null)
            {
                this._listenerPool.Dispose();
            }

            Trace.WriteLine("CELN-9529: PipeServer disposed", "DEBUG");
        }
    }
}
