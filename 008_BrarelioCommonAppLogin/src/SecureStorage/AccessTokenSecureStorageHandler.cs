/*
 * Persists one AccessTokenData object under a single fixed key through ISecureStorageHandler. It
 * offers a blocking Read, a Remove and an async Write, and all three use that same key.
 */
using System.Threading.Tasks;

using Brarelio.Common.Api.Interface.Authorization;

namespace Brarelio.Common.App.Login.SecureStorage
{
    public class AccessTokenSecureStorageHandler : IAccessTokenSecureStorageHandler
    {
        /// <summary>
        /// nameof gives the constant its own name as its value, so the storage key is the string
        /// KEY_ACCESS_TOKEN_DATA.
        /// </summary>
        private const string KEY_ACCESS_TOKEN_DATA = nameof(KEY_ACCESS_TOKEN_DATA);

        private readonly ISecureStorageHandler _SecureStorageHandler;

        public AccessTokenSecureStorageHandler(ISecureStorageHandler secureStorageHandler)
        {
            _SecureStorageHandler = secureStorageHandler;
        }

        /// <summary>
        /// Read the access token data. 
        /// </summary>
        /// <remarks>
        /// This method is sync to match interface.
        /// </remarks>
        /// <returns>data or null</returns>
        public AccessTokenData Read()
        {
            // Task.Run moves the load onto a thread-pool thread, so its continuations do not need
            // the calling thread's synchronization context while the caller blocks on Wait.
            var readTask = Task.Run(() => _SecureStorageHandler.LoadAsync<AccessTokenData>(KEY_ACCESS_TOKEN_DATA));
#pragma warning disable VSTHRD002 // OK since we need to be sync
            readTask.Wait();
#pragma warning restore VSTHRD002 // OK since we need to be sync
            return readTask.Result;
        }

        /// <summary>
        /// Remove acceess token
        /// </summary>
        /// <returns></returns>
        public bool Remove()
        {
            return _SecureStorageHandler.Remove(KEY_ACCESS_TOKEN_DATA);
        }

        public async Task<bool> WriteAsync(AccessTokenData accessTokenData)
        {
             return await _SecureStorageHandler.SaveAsync<AccessTokenData>(KEY_ACCESS_TOKEN_DATA, accessTokenData);
        }
    }
}
