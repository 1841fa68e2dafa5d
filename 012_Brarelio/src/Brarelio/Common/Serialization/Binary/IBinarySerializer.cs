/*
 * Contract for turning objects into bytes and back, reporting success through Boolean results with
 * out parameters, plus raw string-to-byte encoding and decoding.
 */
using System;

namespace Brarelio.Common.Serialization.Binary
{
    public interface IBinarySerializer
    {
        bool ToObject<T>(byte[] bytes, out T deserializedObject);
        bool ToObject(byte[] bytes, Type dataType, out object? deserializedObject);
        bool FromObject<T>(T objectToSerialize, out byte[] bytes, byte[]? defaultValue = null);
        byte[]? FromObject<T>(T objectToSerialize, byte[]? defaultValue = null);
        byte[] EncodeString(string data);
        string DecodeString(byte[] data);
    }
}
