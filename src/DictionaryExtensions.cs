/*
 * Copies every entry of a Dictionary into a new SerializableDictionary through TryAdd, leaving the
 * source dictionary unchanged.
 */
using System.Collections.Generic;

namespace Archmage
{
    public static class DictionaryExtensions
    {
        public static SerializableDictionary<Key, Value> ToSerializableDictionary<Key, Value>(this Dictionary<Key, Value> dictionary)
        {
            var output = new SerializableDictionary<Key, Value>();
            foreach (var item in dictionary)
            {
                output.TryAdd(item.Key, item.Value);
            }
            return output;
        }
    }
}
