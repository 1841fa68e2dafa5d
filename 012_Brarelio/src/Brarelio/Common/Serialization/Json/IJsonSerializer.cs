/*
 * Contract for converting between objects and JSON text, for either a generic type or a runtime
 * Type. The Boolean overloads report success and set an out value; the returning overloads give
 * null or a caller-supplied default on failure, and can indent output or omit null properties.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Brarelio.Common.Serialization.Json
{
    public interface IJsonSerializer
    {
        bool ToObject<T>(string json, [NotNullWhen(true)] out T? deserializedObject);
        bool ToObject(string json, Type dataType, [NotNullWhen(true)] out object? deserializedObject);
        bool FromObject<T>(T objectToSerialize, [NotNullWhen(true)] out string? json, bool optimizeReadability = false, bool nullablePropertiesAsJsonNull = true);
        bool FromObject<T>(T objectToSerialize, [NotNullWhen(true)] out string? json, string? defaultJson, bool optimizeReadability = false);
        string? FromObject<T>(T objectToSerialize, bool optimizeReadability = false, bool nullablePropertiesAsJsonNull = true);
        string FromObject<T>(T objectToSerialize, string defaultJson, bool optimizeReadability = false);
    }
}
