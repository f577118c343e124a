/*
 * Gives a string-keyed MGV several interchangeable method names. The three get-or-compute names
 * all forward to LT, and the three try-get names all forward to FT, with their arguments
 * unchanged.
 */
using System;

namespace CALLEMEX
{
    public class HGV : MGV<string, object>
    {
        public T GetOrAdd<T>(string key, Func<T> calculate) => LT(key, calculate);

        public T GetOrSetCached<T>(string key, Func<T> calculate) => LT(key, calculate);

        public T GetOrCalculateValueItem<T>(string key, Func<T> calculate) => LT(key, calculate);

        public bool TryGetValue<T>(string key, out T value) => FT(key, out value);

        public bool TryGetItem<T>(string key, out T value) => FT(key, out value);

        public bool TryGet<T>(string key, out T value) => FT(key, out value);
    }
}
