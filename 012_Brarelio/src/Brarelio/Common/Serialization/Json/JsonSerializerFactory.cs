/*
 * Builds JsonSerializer instances whose Newtonsoft settings come from JsonFormats flags plus
 * converters registered on the factory. AddConverter may be called from several threads, and it
 * returns the factory so calls can be chained. Each CreateSerializer call builds a fresh settings
 * object from the converters registered so far, so converters added later reach only serializers
 * created afterwards.
 */
using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Brarelio.Common.Serialization.Json
{
    public class JsonSerializerFactory : IJsonSerializerFactory
    {
        private readonly ILoggerFactory? _loggerFactory;
        /// <summary>
        /// A concurrent bag tolerates parallel AddConverter calls; it does not keep insertion
        /// order.
        /// </summary>
        private readonly ConcurrentBag<JsonConverter> _converters = new ConcurrentBag<JsonConverter>();

        public JsonSerializerFactory(ILoggerFactory? loggerFactory = null)
        {
            _loggerFactory = loggerFactory;
        }

        private JsonSerializerSettings CreateJsonSerializerSettings(JsonFormats jsonFormats)
        {
            var settings = new JsonSerializerSettings();
            // Registered converters go in before the built-in enum converter, so Newtonsoft, which
            // uses the first converter that can handle a type, prefers a registered one.
            foreach (var converter in _converters)
            {
                settings.Converters.Add(converter);
            }

            if (jsonFormats.HasFlag(JsonFormats.IncludeEquivocalTypes))
            {
                // Auto writes a $type entry only where a value's runtime type differs from its
                // declared type.
                settings.TypeNameHandling = TypeNameHandling.Auto;
            }

            // Without the flag, enums are written by name; with it, Newtonsoft's default integer
            // output remains.
            if (!jsonFormats.HasFlag(JsonFormats.KeepIntegerEnumValues))
            {
                settings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter
                {
                    CamelCaseText = false
                });
            }

            if (jsonFormats.HasFlag(JsonFormats.RemoveNullValues))
            {
                settings.NullValueHandling = NullValueHandling.Ignore;
            }

            if (jsonFormats.HasFlag(JsonFormats.RemoveEmptyValues))
            {
                // This resolver camel-cases names as well, so both branches give the same naming.
                settings.ContractResolver = new SkipEmptyContractResolver();
            }
            else
            {
                settings.ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver()
                {
                    NamingStrategy = new Newtonsoft.Json.Serialization.CamelCaseNamingStrategy()
                };
            }

            if (jsonFormats.HasFlag(JsonFormats.RemoveDefaultValues))
            {
                // Drops properties equal to their type's default value, for example 0 or false.
                settings.DefaultValueHandling = DefaultValueHandling.Ignore;
            }

            return settings;
        }

        public IJsonSerializerFactory AddConverter(JsonConverter jsonConverter)
        {
            _converters.Add(jsonConverter);
            return this;
        }

        public IJsonSerializer CreateSerializer(JsonFormats jsonFormats = JsonFormats.None)
        {
            return new JsonSerializer(_loggerFactory, CreateJsonSerializerSettings(jsonFormats));
        }
    }
}
