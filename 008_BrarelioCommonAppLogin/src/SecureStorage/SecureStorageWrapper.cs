using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

using Xamarin.Essentials;

namespace Brarelio.Common.App.Login.SecureStorage
{
    /// <summary>
    /// Forwards each call to Xamarin.Essentials SecureStorage so it can be replaced in tests.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class SecureStorageWrapper : ISecureStorageWrapper
    {
        /// <summary>
        /// Asynchronously gets a <see cref="string"/> for the provided key.
        /// </summary>
        public async Task<string> GetAsync(string key)
        {
            // Xamarin.Essentials returns null when the key is absent.
            return await Xamarin.Essentials.SecureStorage.GetAsync(key);
        }

        /// <summary>
        /// Removes the value for the key
        /// </summary>
        public bool Remove(string key)
        {
            // Returns false when the key was not present.
            return Xamarin.Essentials.SecureStorage.Remove(key);
        }

        /// <summary>
        /// Asynchronously sets a <see cref="string"/> for the provided key.
        /// </summary>
        public async Task SetAsync(string key, string securedValue)
        {
            await Xamarin.Essentials.SecureStorage.SetAsync(key, securedValue);
        }

        /// <summary>
        /// Remove all values from secure storage
        /// </summary>
        public void Clear()
        {
            // This removes every entry the app holds in secure storage.
            Xamarin.Essentials.SecureStorage.RemoveAll();
        }
    }
}
