using System.Collections.Generic;

namespace CALLEMEX
{
    /// <summary>
    /// Key-value pairs in the order they were added; a key may occur more than once.
    /// </summary>
    public class KeyedList<TKey, TValue> : List<KeyValuePair<TKey, TValue>>
    {
        public void Add(TKey key, TValue value) => Add(new KeyValuePair<TKey, TValue>(key, value));
    }
}
