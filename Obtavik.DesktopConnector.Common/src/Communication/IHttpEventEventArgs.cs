namespace Obtavik.DesktopConnector.Common.Communication
{
    /// <summary>
    /// Event args for HTTP events, whatever the type of the result's data
    /// </summary>
    public interface IHttpEventEventArgs
    {
        IResult Result { get; }
    }
}
