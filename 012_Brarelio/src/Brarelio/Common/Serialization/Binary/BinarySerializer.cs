/*
 * Converts objects to and from byte arrays by passing them through JSON text encoded as UTF-8.
 * Serializing asks the injected or default JSON serializer for a string and then encodes it.
 * Deserializing decodes the bytes and hands the string to that same JSON serializer. Failures are
 * logged and reported as a false return with a default out value, not thrown. An empty byte array
 * counts as a successful read of a default value, and a null object counts as a successful write
 * of the caller's default bytes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Brarelio.Common.Serialization.Json;

namespace Brarelio.Common.Serialization.Binary
{
    public class BinarySerializer : IBinarySerializer
    {
        private readonly ILogger _logger;
        private readonly IJsonSerializer _jsonSerializer;

        public BinarySerializer(ILoggerFactory? loggerFactory = null, IJsonSerializer? jsonSerializer = null)
        {
            // Falls back to the no-op logger factory so later logging calls need no null checks.
            _logger = (loggerFactory ?? NullLoggerFactory.Instance).CreateLogger<BinarySerializer>();
            // The fallback JSON serializer gets the same logger factory, which may be null, and
            // uses its own default settings.
            _jsonSerializer = jsonSerializer ?? new JsonSerializer(loggerFactory);
        }

        public bool ToObject<T>(byte[] bytes, out T deserializedObject)
        {
            try
            {
                // A null array throws here; the catch below logs it and the method returns false.
                if (bytes.Length == 0)
                {
                    deserializedObject = default(T);
                    return true;
                }

                var json = DecodeString(bytes);

                // If decoding yields an empty string, control falls through to the false result
                // below.
                if (!string.IsNullOrEmpty(json))
                {
                    // The JSON serializer's success flag and value are passed straight back.
                    return _jsonSerializer.ToObject(json!, out deserializedObject);
                }
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, $"Could not deserialize binary data to {typeof(T).FullName}.");
            }

            deserializedObject = default(T);
            return false;
        }

        public bool ToObject(byte[] bytes, Type dataType, out object? deserializedObject)
        {
            try
            {
                if (bytes.Length == 0)
                {
                    deserializedObject = null;
                    return true;
                }

                var json = DecodeString(bytes);

                if (!string.IsNullOrEmpty(json))
                {
                    return _jsonSerializer.ToObject(json!, dataType, out deserializedObject);
                }
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, $"Could not deserialize binary data to object {dataType.FullName}.");
            }

            deserializedObject = null;
            return false;
        }

        public bool FromObject<T>(T objectToSerialize, out byte[] bytes, byte[]? defaultValue = null)
        {
            if (objectToSerialize == null)
            {
                bytes = defaultValue;
                return true;
            }

            try
            {
                // Uses the JSON overload that returns null on failure rather than throwing.
                var json = _jsonSerializer.FromObject(objectToSerialize);
                if (json == null)
                {
                    bytes = defaultValue;
                    return false;
                }

                bytes = EncodeString(json);
                return true;
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, $"Could not serialize object {objectToSerialize} as binary data.");
            }

            bytes = defaultValue;
            return false;
        }

        /// <summary>
        /// On success the bytes are returned, which for a null object are already defaultValue; on
        /// failure defaultValue is returned too.
        /// </summary>
        public byte[]? FromObject<T>(T objectToSerialize, byte[] defaultValue = null)
        {
            return FromObject(objectToSerialize, out var bytes, defaultValue)
                ? bytes
                : defaultValue;
        }

        public byte[] EncodeString(string data)
        {
            // A null string becomes an empty array, which ToObject reads back as a default value.
            return data == null ? new byte[] {} : Encoding.UTF8.GetBytes(data);
        }

        public string DecodeString(byte[] data)
        {
            try
            {
                // Encoding.UTF8 replaces invalid byte sequences instead of throwing, so the catch
                // covers cases such as a null array, which becomes an empty string.
                return Encoding.UTF8.GetString(data);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
