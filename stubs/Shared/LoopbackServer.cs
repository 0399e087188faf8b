// What the stand-ins of outside web servers (stubs/NotebookServer, stubs/KnowledgebaseServer) share: an HttpListener
// at a loopback URL that hands each request to the stand-in on a pool thread. Compiled into each of them.
using System;
using System.Net;
using System.Threading;

namespace StandIns
{
    public abstract class LoopbackServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        protected LoopbackServer(string baseUri)
        {
            BaseUri = new Uri(baseUri.EndsWith("/") ? baseUri : baseUri + "/");
            _listener.Prefixes.Add(BaseUri.ToString());
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public Uri BaseUri { get; private set; }

        /// <summary>
        /// Answers one request and closes the response
        /// </summary>
        protected abstract void Answer(HttpListenerContext context);

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(x => Answer(context));
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
