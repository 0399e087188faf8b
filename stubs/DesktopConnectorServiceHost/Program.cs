// Stand-in for IIS: starts the web service (010) through ServiceHost until Enter or Ctrl+C (SIGINT).
using System;
using System.Threading;

namespace DesktopConnectorServiceHost
{
    public static class Program
    {
        public static void Main()
        {
            var host = ServiceHost.Create(AppDomain.CurrentDomain.BaseDirectory);
            var stopped = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stopped.Set(); };
            Console.WriteLine("Desktop Connector web service listening at " + host.Start());
            new Thread(() => { if (Console.ReadLine() != null) stopped.Set(); }) { IsBackground = true }.Start();
            stopped.WaitOne();
            host.Stop();
            Console.WriteLine("Desktop Connector web service stopped");
        }
    }
}
