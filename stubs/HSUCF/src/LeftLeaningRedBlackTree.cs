// Stand-in for the HSUCF ordered tree map (outside code): keys kept in the order of the
// comparison it is given, one value per key.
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

        /// <summary>Adds a key; a key already there throws ArgumentException.</summary>
        public void Add(TKey key, TValue value)
        {
            items.Add(key, value);
        }

        /// <summary>The value of the key; a missing key throws KeyNotFoundException.</summary>
        public TValue GetValueForKey(TKey key)
        {
            return items[key];
        }
    }
}
