/*
 * Contract for a listener that raises MessageStoreChanged, whose notification can be started,
 * force-restarted, stopped with an optional wait timeout, and checked via IsEnabled.
 */
using Newtonsoft.Json;
using Obtavik.DesktopConnector.WebService.Models;

namespace Obtavik.DesktopConnector.WebService.Storage
{
    public interface IMessageDatabaseListener
    {
        event MessageStoreChangedEventHandler MessageStoreChanged;

        bool TryStartNotification();
        bool TryStartNotification(bool forceRestart);
         bool StopNotification();
        bool StopNotification(int waitTimeout);
        bool IsEnabled { get; }
    }
}
