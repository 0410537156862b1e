// Stands in for the JsonFx JSON library (JsonFx.Json): only its JsonIgnore attribute.
using System;

namespace JsonFx.Json
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class JsonIgnoreAttribute : Attribute
    {
    }
}
