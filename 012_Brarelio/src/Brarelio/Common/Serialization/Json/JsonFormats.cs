/*
 * Bit flags selecting JSON output options that can be combined; OptimizeSpace is the union of null
 * removal and empty removal.
 */
using System;

namespace Brarelio.Common.Serialization.Json
{
    [Flags]
    public enum JsonFormats
    {
        None = 0,

        RemoveNullValues   = 1 << 1,
        RemoveEmptyValues  = 1 << 2,
        RemoveDefaultValues = 1 << 3,

        OptimizeSpace = RemoveNullValues + RemoveEmptyValues,

        KeepIntegerEnumValues = 1 << 4,

        IncludeEquivocalTypes = 1 << 5
    }
}
