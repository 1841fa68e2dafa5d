/*
 * Registered through the Xamarin.Forms Dependency attribute as the ISharedDataPlatform
 * implementation. Each call opens the private preferences file again, and each write ends with
 * Apply, which stores asynchronously.
 */
using Android.App;
using Android.Content;
using Brarelio.App.Shopfloor.Common.Settings;
using Brarelio.App.Shopfloor.Droid;
using Brarelio.Common.Serialization;

[assembly: Xamarin.Forms.Dependency(typeof(SharedDataPlatform))]
namespace Brarelio.App.Shopfloor.Droid
{
    /// <summary>
    /// Keeps values as JSON strings in the shared preferences file "Brarelio", where
    /// AzureFireBaseService reads the notification texts the app writes.
    /// </summary>
    public class SharedDataPlatform : ISharedDataPlatform
    {
        private const string FILENAME = "Brarelio";

        private static ISharedPreferences SharedPreferences => Application.Context.GetSharedPreferences(FILENAME, FileCreationMode.Private);

        public void Clear()
        {
            SharedPreferences.Edit().Clear().Apply();
        }

        public T LoadData<T>(string key, T defaultValue)
        {
            // A missing key passes null to the JSON reader. Whenever ToObject reports failure,
            // defaultValue is returned, so a stored string that no longer reads as T also falls
            // back.
            return Serialize.Json.ToObject(SharedPreferences.GetString(key, null), out T value) ? value : defaultValue;
        }

        public void Remove(string key)
        {
            SharedPreferences.Edit().Remove(key).Apply();
        }

        public void SaveData<T>(string key, T value)
        {
            // Overwrites any earlier value under the same key.
            SharedPreferences.Edit().PutString(key, Serialize.Json.FromObject(value)).Apply();
        }
    }
}
