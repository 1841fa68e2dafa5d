/*
 * Abstracts typed secure storage by key: save or load asynchronously, remove one key, or clear
 * all.
 */
using System.Threading.Tasks;
using Brarelio.Common.App.Login.Settings;

namespace Brarelio.Common.App.Login.SecureStorage
{
    public interface ISecureStorageHandler
    {
        Task<bool> SaveAsync<T>(string key, T securedValue);
        Task<T> LoadAsync<T>(string key);
        bool Remove(string key);
        bool Clear();
    }
}
