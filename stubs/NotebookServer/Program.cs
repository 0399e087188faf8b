// Stand-in for the notebook's REST server: serves NotebookServer at the URL of its first argument, or
// http://localhost:8092/notebook/, until Enter or Ctrl+C (SIGINT).
using System;
using System.Threading;

namespace NotebookServerStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (var server = new NotebookServer(args.Length > 0 ? args[0] : "http://localhost:8092/notebook/"))
            {
                var stopped = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stopped.Set(); };
                Console.WriteLine("Notebook stand-in listening at " + server.BaseUri);
                new Thread(() => { if (Console.ReadLine() != null) stopped.Set(); }) { IsBackground = true }.Start();
                stopped.WaitOne();
            }
        }
    }
}
