namespace Obtavik.DesktopConnector.DesktopClientLib.Client
{
    public enum AddBehaviour
    {
        AddFirst,
        AddLast
    }
}
