// Stand-in for the knowledge base's REST API: serves KnowledgebaseServer at the URL of its first argument, or
// http://localhost:8093/ekb/, with the external cutting types named by the further arguments, until Enter or
// Ctrl+C (SIGINT).
using System;
using System.Linq;
using System.Threading;

namespace KnowledgebaseServerStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (var server = new KnowledgebaseServer(args.Length > 0 ? args[0] : "http://localhost:8093/ekb/", args.Skip(1).ToArray()))
            {
                var stopped = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stopped.Set(); };
                Console.WriteLine("Knowledge base stand-in listening at " + server.BaseUri);
                new Thread(() => { if (Console.ReadLine() != null) stopped.Set(); }) { IsBackground = true }.Start();
                stopped.WaitOne();
            }
        }
    }
}
