/*
 * Contract for a disposable source that raises MessageReceived for incoming messages and reports
 * its maximum, current and available listener counts.
 */
using System;

namespace Obtavik.DesktopConnector.Common.Pipes
{
    public interface IMessageListener : IDisposable
    {
        event MessageReceivedEventHandler MessageReceived;

        int MaxNumListeners { get; }
        int CurrentNumListeners { get; }
        int CurrentAvailableListeners { get; }
    }

    public delegate void MessageReceivedEventHandler(object sender, MessageReceivedEventArgs e);
}
