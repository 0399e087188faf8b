using System;
using Obtavik.DesktopConnector.Common.Message;

namespace Obtavik.DesktopConnector.Common
{
    /// <summary>
    /// A product plug-in: runs a request for a desktop and hands its response to the callback
    /// </summary>
    public interface PluginInterface
    {
        void Execute(Guid desktopId, RequestMessage requestMessage, Action<ResponseMessage> callback);
    }
}
