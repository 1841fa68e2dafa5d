using System;
using System.Threading.Tasks;

using static Brarelio.Common.Serialization.Serialize;

namespace Brarelio.Common.App.Login.SecureStorage
{
    /// <summary>
    /// Converts values to and from JSON strings around the secure storage wrapper. Every exception
    /// becomes false or default instead of propagating.
    /// </summary>
    public class SecureStorageHandler : ISecureStorageHandler
    {
        private readonly ISecureStorageWrapper _SecureStorageWrapper;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="secureStorageWrapper"></param>
        public SecureStorageHandler(ISecureStorageWrapper secureStorageWrapper)
        {
            _SecureStorageWrapper = secureStorageWrapper;
        }


        /// <summary>
        /// Save an item.
        /// </summary>
        /// <param name="key">the key used to store the item</param>
        /// <param name="securedValue">object value</param>
        /// <returns>true for success, false otherweise</returns>
        /// <remarks>
        /// The object will be converted into a string
        /// </remarks>
        public async Task<bool> SaveAsync<T>(string key, T securedValue)
        {
            try
            {
                // Any serialization or storage exception ends in false, and nothing is retried.
                string securedValueAsString = Json.FromObject(securedValue,
                                                              nullablePropertiesAsJsonNull: false);
                await _SecureStorageWrapper.SetAsync(key: key, securedValue: securedValueAsString);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Load an item
        /// </summary>
        /// <param name="key">the key used to store the item</param>
        /// <returns>value or null if it couldn't be read or converted to the expected type</returns>
        /// <remarks>
        /// The string in the secure storage will be converted into the expected type
        /// </remarks>
        public async Task<T> LoadAsync<T>(string key)
        {
            try
            {
                string securedValueAsString = await _SecureStorageWrapper.GetAsync(key);
                // Only the out value is returned; the boolean from ToObject is not consulted.
                Json.ToObject<T>(securedValueAsString,   out T securedValue);
                return securedValue;
            }
            catch (Exception)
            {
                // This is null for reference types, but zero or false for value types, which looks
                // the same as a stored zero.
                return default;
            }
        }


        /// <summary>
        /// Remove an item
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool Remove(string key)
        {
            try
            {
                // The wrapper's boolean is dropped, so true here means only that no exception was
                // thrown, even for an absent key.
                _SecureStorageWrapper.Remove(key);
                return true;
            }
            catch (Exception) 
            {
                return false;
            }
            
        }

        /// <summary>
        /// Removes all items
        /// </summary>
        public bool Clear()
        {
            try
            {
                // This removes every secure storage entry of the app, including the access token.
                _SecureStorageWrapper.Clear();
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }
    }
}
