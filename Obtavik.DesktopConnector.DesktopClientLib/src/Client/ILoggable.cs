using System.Collections;

namespace Obtavik.DesktopConnector.DesktopClientLib.Client
{
    public interface ILoggable
    {
        ICollection GetLogMessageData();
    }
}
