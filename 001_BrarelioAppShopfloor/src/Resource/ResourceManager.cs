/*
 * Reads entries from the running application's resource dictionary, either as a typed value or as
 * the icon path declared for the current platform.
 */
using System.Linq;
using Xamarin.Forms;

namespace Brarelio.App.Shopfloor.Resource
{
    public class ResourceManager : IResourceManager
    {
        public string GetPathToIcon(string iconKey)
        {
            // The indexer and cast throw if the key is missing or is not an
            // OnPlatform<ImageSource>. Only the first platform name of each entry is compared, and
            // no match returns null.
            var osSpecificIconPath = ((OnPlatform<ImageSource>)Application.Current.Resources[iconKey]).Platforms.FirstOrDefault(p => p.Platform[0] == Device.RuntimePlatform);
            return (string)osSpecificIconPath?.Value;
        }

        /// <summary>
        /// Returns default(T) when there is no application, no resources or no such key. A value of
        /// another type throws on the cast.
        /// </summary>
        public T GetItem<T>(string key)
        {
            object resource = null;
            T item = default(T);

            if (Application.Current != null && Application.Current.Resources != null)
            {
                Application.Current.Resources.TryGetValue(key, out resource);
            }

            if (resource != null)
            {
                item = (T)resource;
            }

            return item;
        }
    }
}
