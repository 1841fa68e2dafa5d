/*
 * Abstracts typed preferences by key: save, read with a default, remove one key, or clear all.
 */
namespace Brarelio.Common.App.Login.Settings
{
    public interface ISettingsService
    {
        void SavePreference<T>(string key, T value, bool tempValue = false);

        T GetPreference<T>(string key, T defaultValue);

        void Remove(string key);

        void Clear();
    }
}
