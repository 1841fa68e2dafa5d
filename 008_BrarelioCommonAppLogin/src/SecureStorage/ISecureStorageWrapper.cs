/*
 * Abstracts a secure store of strings by key, with asynchronous get and set and synchronous remove
 * and clear.
 */
#nullable disable
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Brarelio.Common.App.Login.SecureStorage
{
    public interface ISecureStorageWrapper
    {
        Task SetAsync(string key, string securedValue);
        Task<string> GetAsync(string key);
		bool Remove(string key);
		void Clear();
	}
}
