/*
 * Wraps Newtonsoft.Json so that conversion failures are logged and reported through a false return
 * or a default value, not exceptions. Each instance holds one settings object, which is either
 * passed in by the factory or a shared default, and all conversions use it. The Boolean FromObject
 * and ToObject methods do the work, and the two value-returning FromObject overloads call them and
 * translate a failure into null or the caller's default.
 */
using System;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;
using Brarelio.Common.Serialization.Json;

namespace Brarelio.Common.Serialization.Json
{
    public class JsonSerializer : IJsonSerializer
    {
        private readonly ILogger _logger;
        public JsonSerializerSettings JsonSerializerSettings { get; }

        public JsonSerializer(ILoggerFactory? loggerFactory = null, JsonSerializerSettings? jsonSerializerSettings = null)
        {
            _logger = (loggerFactory ?? NullLoggerFactory.Instance).CreateLogger<JsonSerializer>();
            // Settings are fixed at construction; every call on this instance reuses them.
            JsonSerializerSettings = jsonSerializerSettings ?? DefaultSerializerSettings;
        }

        public bool ToObject<T>(string? json, [NotNullWhen(true)] out T? deserializedObject)
        {
            // Null or empty input returns false without logging, unlike a parse failure.
            if (string.IsNullOrEmpty(json))
            {
                deserializedObject = default(T);
                return false;
            }

            try
            {
                // A JSON literal null deserializes to a null value and still returns true.
                deserializedObject = JsonConvert.DeserializeObject<T>(json, JsonSerializerSettings);
                return true;
            }
            catch (Exception exception)
            {
                // The whole input string is written to the log along with the target type.
                _logger.LogError(exception, $"Could not deserialize JSON string to {typeof(T).FullName}: {json}.");
            }

            deserializedObject = default(T);
            return false;
        }

        public bool ToObject(string? json, System.Type dataType, [NotNullWhen(true)] out object? deserializedObject)
        {
            if (string.IsNullOrEmpty(json))
            {
                deserializedObject = null;
                return false;
            }

            try
            {
                deserializedObject = JsonConvert.DeserializeObject(json, dataType, JsonSerializerSettings);
                return true;
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, $"Could not deserialize JSON string to object: {json}.");
            }

            deserializedObject = null;
            return false;
        }

        /// <summary>
        /// Used when no settings are given: property names are camel-cased and enums are written by
        /// their declared names, not as integers.
        /// </summary>
        private static readonly JsonSerializerSettings DefaultSerializerSettings = new Newtonsoft.Json.JsonSerializerSettings()
        {
            ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver()
            {
                NamingStrategy = new Newtonsoft.Json.Serialization.CamelCaseNamingStrategy()
            },
            Converters = new System.Collections.Generic.List<JsonConverter>()
            {
                new Newtonsoft.Json.Converters.StringEnumConverter()
                {
                    CamelCaseText = false
                }
            }
        };

        /// <summary>
        /// Used when nullablePropertiesAsJsonNull is false: properties holding null are left out of the JSON.
        /// </summary>
        private static JsonSerializerSettings WithoutNullValues(JsonSerializerSettings settings) => new JsonSerializerSettings()
        {
            ContractResolver = settings.ContractResolver,
            Converters = settings.Converters,
            NullValueHandling = NullValueHandling.Ignore
        };

        public bool FromObject<T>(T? objectToSerialize, [NotNullWhen(true)] out string? json, bool optimizeReadability = false, bool nullablePropertiesAsJsonNull = true)
        {
            // Handle null objects.
            if (objectToSerialize == null)
            {
                // A null object counts as success, with json left null.
                json = null;
                return true;
            }

            try
            {
                // With the default of true the instance settings are used unchanged, so null
                // properties appear as JSON null.
                var settings = nullablePropertiesAsJsonNull ? JsonSerializerSettings : WithoutNullValues(JsonSerializerSettings);
                // Indented output is chosen only when readability is requested; otherwise the text
                // is compact.
                json = JsonConvert.SerializeObject(objectToSerialize, optimizeReadability ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None, settings);
                return true;
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, $"Could not serialize object {objectToSerialize} as JSON string.");
            }

            json = null;
            return false;
        }

        /// <summary>
        /// This overload has no option for dropping null properties, so it always uses the instance
        /// settings.
        /// </summary>
        public bool FromObject<T>(T objectToSerialize, [NotNullWhen(true)] out string? json, string? defaultJson, bool optimizeReadability = false)
        {
            // Handle null objects.
            if (objectToSerialize == null)
            {
                // A null object yields the caller's default JSON and still counts as success.
                json = defaultJson;
                return true;
            }

            try
            {
                json = JsonConvert.SerializeObject(objectToSerialize, optimizeReadability ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None, JsonSerializerSettings);
                return true;
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, $"Could not serialize object {objectToSerialize} as JSON string.");
            }

            json = defaultJson;
            return false;
        }

        public string? FromObject<T>(T objectToSerialize, bool optimizeReadability = false, bool nullablePropertiesAsJsonNull = true)
        {
            // Maps a failed conversion to null; a null object also gives null, through the out
            // value.
            return FromObject(objectToSerialize, out var json, optimizeReadability, nullablePropertiesAsJsonNull)
                ? json
                : null;
        }

        public string FromObject<T>(T objectToSerialize, string defaultJson, bool optimizeReadability = false)
        {
            // For a null object the first overload already returns defaultJson as its out value,
            // so both branches give defaultJson in that case.
            return FromObject(objectToSerialize, out var json, defaultJson, optimizeReadability)
                ? json
                : defaultJson;
        }
    }
}
