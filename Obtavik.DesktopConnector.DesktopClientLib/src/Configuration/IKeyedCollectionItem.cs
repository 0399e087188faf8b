namespace Obtavik.DesktopConnector.DesktopClientLib.Configuration
{
    public interface IKeyedCollectionItem<TKey>
    {
        TKey GetKeyForItem();
    }
}
