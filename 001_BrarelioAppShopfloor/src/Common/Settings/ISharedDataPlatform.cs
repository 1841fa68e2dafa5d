/*
 * Contract for keyed, typed storage with a default on load, plus removal and clearing.
 */
namespace Brarelio.App.Shopfloor.Common.Settings
{
    public interface ISharedDataPlatform
    {
        void Clear();
        T LoadData<T>(string key, T defaultValue);

        void Remove(string key);
        void SaveData<T>(string key, T value);
    }
}
