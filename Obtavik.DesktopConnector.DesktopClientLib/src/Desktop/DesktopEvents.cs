namespace Obtavik.DesktopConnector.DesktopClientLib.Desktop
{
    public delegate void ClipboardContentChangedEventHandler(object source, ClipboardContentChangedEventArgs e);

    public delegate void DesktopCommandExecutedEventHandler(object sender, DesktopEventArgs e);
    public delegate void DesktopClipboardUpdatedEventHandler(object sender, DesktopEventArgs e);
    public delegate void DesktopErrorEventHandler(object sender, DesktopEventArgs e);
}
