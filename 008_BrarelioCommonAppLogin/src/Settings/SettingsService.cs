using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using static Brarelio.Common.Serialization.Serialize;

using Xamarin.Essentials;

namespace Brarelio.Common.App.Login.Settings
{
    /// <summary>
    /// Settings service to store and retrieve settings 
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class SettingsService : ISettingsService
    {
        /// <summary>
        /// Per-instance cache in front of Preferences. It holds temporary values and every value
        /// saved through this instance, and on reads it wins over the stored string. Values read
        /// from Preferences are not added to it.
        /// </summary>
        private readonly ConcurrentDictionary<string, object> _TempValues = new ConcurrentDictionary<string, object>();

        /// <summary>
        /// Get a preference
        /// </summary>
        public T GetPreference<T>(string key, T defaultValue)
        {
            // temporary values are first
            if (_TempValues.ContainsKey(key))
            {
                // The cached object is cast directly, which throws InvalidCastException if the key
                // was saved with another type.
                return (T)_TempValues[key];
            }

            // then, other values
            string preference = Preferences.Get(key: key,
                                                 defaultValue: null);

            // Stored values are JSON text. If parsing fails or yields null, the text goes through
            // the type's TypeConverter with invariant culture, which throws on text that converter
            // cannot read.
            if (preference != null)
            {
                if (Json.ToObject<T>(preference, out var setting)
                    && setting != null)
                {
                    return setting;
                }

                // looks like we couldn't serialize, fall back to type convert
                return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(context: null,
                                                                                    culture: System.Globalization.CultureInfo.InvariantCulture, 
                                                                                    text: preference);
            }

            return defaultValue;
        }


        /// <summary>
        /// Save a preference
        /// </summary>
        public void SavePreference<T>(string key, T value, bool tempValue = false)
        {
            // if not temporary, save it into preferences
            if (tempValue == false)
            {
                // Written as JSON so GetPreference can parse it back. Temporary values skip this
                // step and are lost with this instance.
                Json.FromObject(value, out var output, nullablePropertiesAsJsonNull: false);
                Preferences.Set(key: key,
                                value: output);
            }

            // success, update the temp values
            _TempValues.AddOrUpdate(key, value, (k, v) => value);
        }


        /// <summary>
        /// Remove a preference or temporary preference
        /// </summary>
        public void Remove(string key)
        {
            // This removes the key from both Preferences and the cache, so a removed key reads as
            // the default again.
            Preferences.Remove(key);
            _TempValues.TryRemove(key, out _);
        }

        /// <summary>
        /// Clears the settings
        /// </summary>
        public void Clear()
        {
            // This clears all Preferences of the app, not only the keys written through this
            // service.
            Preferences.Clear();
            _TempValues.Clear();
        }
    }
}
