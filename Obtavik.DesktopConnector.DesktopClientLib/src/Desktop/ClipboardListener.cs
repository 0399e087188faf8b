using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Obtavik.DesktopConnector.DesktopClientLib.Desktop
{
    /// <summary>
    /// Watches the clipboard from a thread of its own and raises its events when the formats on it change
    /// </summary>
    public class ClipboardListener : IClipboardListener
    {
        private const int POLLINTERVALMILLISECONDS = 1000;

        /// <summary>
        /// Taken around each read of the clipboard in this process: under Mono two threads that read the clipboard at
        /// once get each other's answers, or none
        /// </summary>
        public static readonly object SyncRoot = new object();

        private readonly Thread _thread;
        private volatile bool _disposed;

        public ClipboardListener()
        {
            CurrentFormats = new string[0];
            _thread = new Thread(Watch) { IsBackground = true, Name = "ClipboardListener" };
            _thread.SetApartmentState(ApartmentState.STA);
            _thread.Start();
        }

        public event ClipboardContentChangedEventHandler ClipboardContentChanged;
        public event ClipboardContentChangedEventHandler ClipboardFormatsChanged;

        public string[] CurrentFormats { get; private set; }

        private void Watch()
        {
            while (!_disposed)
            {
                string[] formats;
                try
                {
                    lock (SyncRoot)
                    {
                        var dataObject = Clipboard.GetDataObject();
                        formats = dataObject == null ? new string[0] : dataObject.GetFormats();
                    }
                }
                catch (Exception)
                {
                    formats = CurrentFormats;
                }

                if (!formats.SequenceEqual(CurrentFormats))
                {
                    CurrentFormats = formats;
                    var e = new ClipboardContentChangedEventArgs(formats);
                    ClipboardContentChanged?.Invoke(this, e);
                    ClipboardFormatsChanged?.Invoke(this, e);
                }
                Thread.Sleep(POLLINTERVALMILLISECONDS);
            }
        }

        public void Dispose()
        {
            _disposed = true;
        }
    }
}
