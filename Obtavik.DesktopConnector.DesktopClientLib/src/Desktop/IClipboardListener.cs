using System;

namespace Obtavik.DesktopConnector.DesktopClientLib.Desktop
{
    public interface IClipboardListener : IDisposable
    {
        event ClipboardContentChangedEventHandler ClipboardContentChanged;
        event ClipboardContentChangedEventHandler ClipboardFormatsChanged;

        string[] CurrentFormats { get; }
    }
}
