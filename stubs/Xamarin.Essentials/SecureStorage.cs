// Stand-in for Xamarin.Essentials.SecureStorage: values in the app's own private shared
// preferences file "<package>.xamarinessentials" in the device's data folder (not encrypted).
using System.Threading.Tasks;
#if __ANDROID__
using Android.App;
using Android.Content;
#endif

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        public static Task<string> GetAsync(string key)
        {
#if __ANDROID__
            return Task.FromResult(Store.GetString(key, null));
#else
            throw new NotImplementedInReferenceAssemblyException();
#endif
        }

        public static Task SetAsync(string key, string value)
        {
#if __ANDROID__
            Store.Edit().PutString(key, value).Apply();
            return Task.CompletedTask;
#else
            throw new NotImplementedInReferenceAssemblyException();
#endif
        }

        public static bool Remove(string key)
        {
#if __ANDROID__
            var store = Store;
            if (!store.Contains(key))
                return false;
            store.Edit().Remove(key).Apply();
            return true;
#else
            throw new NotImplementedInReferenceAssemblyException();
#endif
        }

        public static void RemoveAll()
        {
#if __ANDROID__
            Store.Edit().Clear().Apply();
#else
            throw new NotImplementedInReferenceAssemblyException();
#endif
        }

#if __ANDROID__
        static ISharedPreferences Store =>
            Application.Context.GetSharedPreferences(Application.Context.PackageName + ".xamarinessentials", FileCreationMode.Private);
#endif
    }
}
