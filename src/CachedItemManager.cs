/*
 * Builds each item once per key with the given factory and keeps it until Clear; all access locks
 * the dictionary, and CachedItems returns a copy, so enumerating it never meets a concurrent
 * change.
 */
using System;
using System.Collections.Generic;

namespace CALLEMEX
{
    // Items made once per key and kept until cleared.
    public class CachedItemManager<TKey, TItem>
    {
        private readonly Dictionary<TKey, TItem> items = new Dictionary<TKey, TItem>();

        public IEnumerable<TItem> CachedItems
        {
            get
            {
                lock (items)
                    return new List<TItem>(items.Values);
            }
        }

        public TItem GetOrAdd(TKey key, Func<TKey, TItem> create)
        {
            lock (items)
            {
                // A factory that throws leaves no entry stored.
                if (!items.TryGetValue(key, out TItem item))
                    items[key] = item = create(key);
                return item;
            }
        }

        public void Clear()
        {
            lock (items)
                items.Clear();
        }
    }
}
