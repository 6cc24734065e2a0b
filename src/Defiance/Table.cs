using System;
using System.Collections;
using System.Collections.Generic;

namespace Defiance
{
    /// <summary>
    /// A weighted table: each item is rolled with a chance of its weight over the total weight.
    /// Enumerating it gives the items in the order they were added.
    /// </summary>
    public class Table<T> : IEnumerable<T>
    {
        private readonly List<(int weight, T item)> entries = new List<(int weight, T item)>();
        private int totalWeight;

        public void Add(int weight, T item)
        {
            entries.Add((weight, item));
            totalWeight += weight;
        }

        /// <summary>
        /// An item picked by weight, or the default of T when the table has no weight at all.
        /// For example, weights 50, 33 and 17 give their items 50, 33 and 17 times in 100.
        /// </summary>
        public T Roll(Random random)
        {
            if (totalWeight <= 0)
                return default;

            int roll = random.Next(totalWeight);
            foreach ((int weight, T item) in entries)
            {
                if (roll < weight)
                    return item;
                roll -= weight;
            }
            return default;
        }

        public IEnumerator<T> GetEnumerator()
        {
            foreach ((int weight, T item) in entries)
                yield return item;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
