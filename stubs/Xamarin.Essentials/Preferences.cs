// Stand-in for Xamarin.Essentials.Preferences: Android shared preferences, the default file or a
// named one, kept as files in the device's data folder.
#if __ANDROID__
using Android.App;
using Android.Content;
using Android.Preferences;
#endif

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        public static string Get(string key, string defaultValue) => Get(key, defaultValue, null);

        public static void Set(string key, string value) => Set(key, value, null);

        public static void Remove(string key) => Remove(key, null);

        public static void Clear() => Clear(null);

        public static string Get(string key, string defaultValue, string sharedName)
        {
#if __ANDROID__
            return GetSharedPreferences(sharedName).GetString(key, defaultValue);
#else
            throw new NotImplementedInReferenceAssemblyException();
#endif
        }

        public static void Set(string key, string value, string sharedName)
        {
#if __ANDROID__
            var editor = GetSharedPreferences(sharedName).Edit();
            // A null value removes the key, as on the platform.
            if (value == null)
                editor.Remove(key);
            else
                editor.PutString(key, value);
            editor.Apply();
#else
            throw new NotImplementedInReferenceAssemblyException();
#endif
        }

        public static void Remove(string key, string sharedName)
        {
#if __ANDROID__
            GetSharedPreferences(sharedName).Edit().Remove(key).Apply();
#else
            throw new NotImplementedInReferenceAssemblyException();
#endif
        }

        public static void Clear(string sharedName)
        {
#if __ANDROID__
            GetSharedPreferences(sharedName).Edit().Clear().Apply();
#else
            throw new NotImplementedInReferenceAssemblyException();
#endif
        }

#if __ANDROID__
        static ISharedPreferences GetSharedPreferences(string sharedName) =>
            string.IsNullOrWhiteSpace(sharedName)
                ? PreferenceManager.GetDefaultSharedPreferences(Application.Context)
                : Application.Context.GetSharedPreferences(sharedName, FileCreationMode.Private);
#endif
    }
}
