/*
 * Exposes process-wide default JSON and binary serializers together with an empty-object JSON
 * literal. The binary serializer builds its own default JSON serializer rather than sharing Json.
 */
using System.Diagnostics.CodeAnalysis;
using Brarelio.Common.Serialization.Binary;
using Brarelio.Common.Serialization.Json;

namespace Brarelio.Common.Serialization
{
    public static class Serialize
    {
        public static readonly string EmptyJsonObject = "{}";

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static IJsonSerializer Json { get; } = new JsonSerializer();
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static IBinarySerializer Binary { get; } = new BinarySerializer();
    }
}
