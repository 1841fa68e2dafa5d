/*
 * Builds configured JSON serializers from format flags, collecting extra converters through a
 * chainable method.
 */
using Newtonsoft.Json;

namespace Brarelio.Common.Serialization.Json
{
    public interface IJsonSerializerFactory
    {
        IJsonSerializerFactory AddConverter(JsonConverter jsonConverter);
        IJsonSerializer CreateSerializer(JsonFormats jsonFormats = JsonFormats.None);
    }
}
