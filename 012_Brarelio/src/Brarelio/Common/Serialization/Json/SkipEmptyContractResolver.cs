/*
 * Extends Newtonsoft's default contract resolver to camel-case property names and to leave out
 * enumerable properties that are null or empty collections. It does this by attaching a
 * ShouldSerialize predicate to each such property, combined with any predicate that is already
 * present.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Brarelio.Common.Serialization.Json
{
    public class SkipEmptyContractResolver : DefaultContractResolver
    {
        public SkipEmptyContractResolver()
        {
            base.NamingStrategy = new Newtonsoft.Json.Serialization.CamelCaseNamingStrategy();
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);

            // JsonProperty.DefaultValueHandling is nullable, so this check passes unless a member
            // explicitly sets Include. Strings are enumerable, but IsNotEmpty keeps an empty
            // string because it is not an ICollection.
            if (property.DefaultValueHandling != DefaultValueHandling.Include && typeof(IEnumerable).IsAssignableFrom(property.PropertyType))
            {
                var oldShouldSerialize = property.ShouldSerialize;

                // can't just assign to as it'll cause an infinite recursion
                if (oldShouldSerialize != null)
                {
                    property.ShouldSerialize = o => oldShouldSerialize(o) && IsNotEmpty(property, o);
                }
                else
                {
                    property.ShouldSerialize = o => IsNotEmpty(property, o);
                }
            }

            return property;
        }

        bool IsNotEmpty(JsonProperty property, object obj)
        {
            var value = property.ValueProvider.GetValue(obj);
            // Example: a null list and a List with Count 0 are both skipped, while "" and a
            // one-item list are written.
            return value != null && (!(value is ICollection collection) || collection.Count != 0);
        }
    }
}
