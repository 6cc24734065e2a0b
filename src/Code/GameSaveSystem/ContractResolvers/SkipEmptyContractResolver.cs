/*
 * A Json.NET contract resolver that leaves out members of collection type when their value is an
 * empty collection. This applies only when the member's default-value handling is unset or
 * includes Ignore.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Code.GameSaveSystem.ContractResolvers
{
    public class SkipEmptyContractResolver : DefaultContractResolver
    {
        public SkipEmptyContractResolver(bool shareCache = false)
        {
        }
        
        
        protected override JsonProperty CreateProperty(
            MemberInfo member,
            MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);

            // Strings are IEnumerable too, so they are excluded. A null DefaultValueHandling
            // counts as Ignore, so only members that set a handling without the Ignore flag keep
            // their empty collections.
            if (((property.DefaultValueHandling ?? DefaultValueHandling.Ignore) & DefaultValueHandling.Ignore) != 0
                && !typeof(string).IsAssignableFrom(property.PropertyType)
                && typeof(IEnumerable).IsAssignableFrom(property.PropertyType))
            {
                var shouldSerialize = new Predicate<object>(obj =>
                {
                    var collection = property.ValueProvider.GetValue(obj) as ICollection;

                    // Null values and values that are not an ICollection are still written; only a
                    // Count of zero skips the member.
                    return collection == null || collection.Count != 0;
                });

                var currentShouldSerialize = property.ShouldSerialize;

                // Any existing ShouldSerialize condition is kept, and both checks must pass.
                property.ShouldSerialize = currentShouldSerialize != null
                    ? o => currentShouldSerialize(o) && shouldSerialize(o)
                    : shouldSerialize;
            }

            return property;
        }
    }

}
