// Stand-in for the HSUCF sorted tree (outside code): a map ordered by the given key comparison.
// Adding a key that is already there replaces its value.
using System;
using System.Collections.Generic;

namespace HSUCF.Tools
{
    public class LeftLeaningRedBlackTree<TKey, TValue>
    {
        private readonly SortedDictionary<TKey, TValue> items;

        public LeftLeaningRedBlackTree(Comparison<TKey> keyComparison)
        {
            items = new SortedDictionary<TKey, TValue>(Comparer<TKey>.Create(keyComparison));
        }

        public void Add(TKey key, TValue value)
        {
            items[key] = value;
        }

        /// <summary>Throws KeyNotFoundException for a key never added.</summary>
        public TValue GetValueForKey(TKey key)
        {
            return items[key];
        }
    }
}
