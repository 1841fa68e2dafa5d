/*
 * Contract for looking up icon paths and typed resource items by key.
 */
namespace Brarelio.App.Shopfloor.Resource
{
    public interface IResourceManager
    {
        string GetPathToIcon(string iconKey);

        T GetItem<T>(string key);
    }
}
