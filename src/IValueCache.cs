using System;

namespace CALLEMEX
{
    // A cache of values by key: the value held for the key, else the one calculated and kept.
    public interface IValueCache<K, V>
    {
        T GetOrAdd<T>(K key, Func<T> calculate);
    }
}
