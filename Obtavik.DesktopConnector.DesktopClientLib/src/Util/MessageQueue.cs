using Obtavik.DesktopConnector.Common.Pipes;

namespace Obtavik.DesktopConnector.DesktopClientLib.Util
{
    public static class MessageQueue
    {
        public static AsyncQueue<MessageReceivedEventArgs> Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AsyncQueue<MessageReceivedEventArgs>();
                }
                return _instance;
            }
        }

        private static AsyncQueue<MessageReceivedEventArgs> _instance;
    }
}
