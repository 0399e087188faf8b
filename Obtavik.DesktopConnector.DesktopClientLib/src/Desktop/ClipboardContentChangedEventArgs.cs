using System;

namespace Obtavik.DesktopConnector.DesktopClientLib.Desktop
{
    public class ClipboardContentChangedEventArgs : EventArgs
    {
        public ClipboardContentChangedEventArgs(string[] formats)
        {
            Formats = formats;
        }

        /// <summary>
        /// The formats on the clipboard
        /// </summary>
        public string[] Formats { get; private set; }
    }
}
