using System;
using System.Collections.Generic;
using System.Linq;

namespace Defiance
{
    /// <summary>
    /// Extension methods on lists and dictionaries. Random picks use the given System.Random, or the
    /// shared utility.random when none is given.
    /// </summary>
    public static class ExtensionMethodList
    {
        /// <summary> A random element; default when there are none. </summary>
        public static T ChooseOne<T>(this IEnumerable<T> source, System.Random random = null)
        {
            IList<T> list = source as IList<T> ?? source.ToList();
            return list.Count == 0 ? default : list[(random ?? utility.random).Next(list.Count)];
        }

        public static T Choose<T>(this IEnumerable<T> source) => source.ChooseOne();

        /// <summary> Earlier elements are likelier than later ones. </summary>
        public static T ChooseWeighted<T>(this List<T> list) => utility.ChooseOneWeighted(list);
        public static T ChooseOneWeighted<T>(this List<T> list) => utility.ChooseOneWeighted(list);

        public static K ChooseOneKey<K, V>(this Dictionary<K, V> dictionary) => dictionary.Keys.ChooseOne();

        /// <summary> count different elements (all of them when there are fewer); the list is left as it is. </summary>
        public static List<T> ChooseMultiple<T>(this List<T> list, int count) => utility.ChooseMultiple(list, count);
        public static List<T> ChooseMultiple<T>(this List<T> list, System.Random random, int count) => utility.ChooseMultiple(random, list, count);

        /// <summary> Removes a random element and returns it; default when the list is empty. </summary>
        public static T Take<T>(this List<T> list, System.Random random = null) => (random ?? utility.random).Take(list);

        /// <summary> Shuffles the list in place. </summary>
        public static void Shuffle<T>(this List<T> list, System.Random random = null)
        {
            random ??= utility.random;
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = random.Next(i + 1);
                (list[i], list[j]) = (list[j], list[i]);
            }
        }

        public static void AddMany<T>(this List<T> list, T item, int count)
        {
            for (int i = 0; i < count; i++)
                list.Add(item);
        }

        public static void Add<T>(this List<T> list, T first, T second, params T[] more)
        {
            list.Add(first);
            list.Add(second);
            list.AddRange(more);
        }

        /// <summary> Adds every item that the set does not hold yet. </summary>
        public static void Add<T>(this HashSet<T> set, IEnumerable<T> items) => set.UnionWith(items);

        /// <summary> Adds one of the options, picked at random. </summary>
        public static void AddRandom<T>(this List<T> list, params T[] options) => list.Add(options.ChooseOne());

        public static void AddIfDistinct<T>(this List<T> list, T item)
        {
            if (!list.Contains(item))
                list.Add(item);
        }

        public static void AddRangeDistinct<T>(this List<T> list, IEnumerable<T> items)
        {
            foreach (T item in items)
                list.AddIfDistinct(item);
        }

        /// <summary> Removes each of the items once. </summary>
        public static void Remove<T>(this List<T> list, IEnumerable<T> items)
        {
            foreach (T item in items)
                list.Remove(item);
        }

        public static List<T> Clone<T>(this List<T> list) => new List<T>(list);

        /// <summary> Whether an element is of the given type or derives from it. </summary>
        public static bool ContainsType<T>(this List<T> list, Type type) => list.Any(x => type.IsInstanceOfType(x));

        public static string ListToString<T>(this IEnumerable<T> list, string seperator = ", ") => string.Join(seperator, list);
        public static string OutputList<T>(this IEnumerable<T> list) => list.ListToString();

        /// <summary> Adds amount to the key's value, starting from zero for a new key. </summary>
        public static void AddAccumulate<K>(this Dictionary<K, int> dictionary, K key, int amount) => dictionary[key] = dictionary.GetValueOrDefault(key) + amount;
        public static void AddAccumulate<K>(this Dictionary<K, float> dictionary, K key, float amount) => dictionary[key] = dictionary.GetValueOrDefault(key) + amount;

        public static V GetIfExists<K, V>(this Dictionary<K, V> dictionary, K key, V fallback = default) => dictionary.TryGetValue(key, out V value) ? value : fallback;

        /// <summary> Copies every entry of other in, overwriting keys that are already there. </summary>
        public static void Merge<K, V>(this Dictionary<K, V> dictionary, Dictionary<K, V> other)
        {
            foreach (var pair in other)
                dictionary[pair.Key] = pair.Value;
        }

        public static string ToStringDictionary<K, V>(this Dictionary<K, V> dictionary) => string.Join(", ", dictionary.Select(x => $"{x.Key}: {x.Value}"));
    }

    /// <summary> Extension methods on any sequence. </summary>
    public static class ExtensionMethodIEnumerable
    {
        public static bool IsEmpty<T>(this IEnumerable<T> source) => source == null || !source.Any();
        public static bool None<T>(this IEnumerable<T> source) => !source.Any();
        public static bool None<T>(this IEnumerable<T> source, Func<T, bool> predicate) => !source.Any(predicate);

        public static T Second<T>(this IEnumerable<T> source) => source.ElementAt(1);

        public static string ToStringList<T>(this IEnumerable<T> source, string separator = ", ") => string.Join(separator, source);

        /// <summary> "a", "a and b", "a, b and c". </summary>
        public static string ListToStringAnd<T>(this IEnumerable<T> source)
        {
            var items = source.Select(x => x?.ToString()).ToList();
            return items.Count <= 1 ? string.Concat(items) : string.Join(", ", items.Take(items.Count - 1)) + " and " + items[^1];
        }

        public static bool ContainsAny<T>(this IEnumerable<T> source, params T[] items) => items.Any(source.Contains);
        public static bool ContainsAny<T>(this IEnumerable<T> source, IEnumerable<T> items) => items.Any(source.Contains);
        public static bool ContainsAll<T>(this IEnumerable<T> source, IEnumerable<T> items) => items.All(source.Contains);
        public static bool ContainsNone<T>(this IEnumerable<T> source, params T[] items) => !source.ContainsAny(items);
        public static bool ContainsNone<T>(this IEnumerable<T> source, IEnumerable<T> items) => !source.ContainsAny(items);
    }
}
