namespace CALLEMEX
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A thread-safe cache of values by key.
    /// </summary>
    public class MGV<K, V> : IValueCache<K, V>
    {
        T IValueCache<K, V>.GetOrAdd<T>(K key, Func<T> calculate) => LT(key, calculate);

        private readonly Dictionary<K, V> values = new Dictionary<K, V>();

        public V this[K P]
        {
            get
            {
                lock (values) return values[P];
            }
            set
            {
                lock (values) values[P] = value;
            }
        }

        public void set_CT(K P, V TT) => this[P] = TT;

        // True when the key holds a value.
        public bool PT(K P)
        {
            lock (values) return values.ContainsKey(P);
        }

        public bool FT<T>(K P, out T TT)
        {
            lock (values)
            {
                if (values.TryGetValue(P, out V value) && value is T typed)
                {
                    TT = typed;
                    return true;
                }
            }
            TT = default(T);
            return false;
        }

        // False while the cache is off: LT then calculates every time and keeps nothing.
        public bool OT { get; set; } = true;

        // The cached value, calculated by TT and stored on first use.
        public T LT<T>(K P, Func<T> TT)
        {
            if (OT && FT(P, out T value)) return value;
            value = TT();
            if (OT) lock (values) values[P] = (V)(object)value;
            return value;
        }

        public T LT<T>(K P, Func<K, T> TT) => LT(P, () => TT(P));

        public void AT()
        {
            lock (values) values.Clear();
        }

        public void AT(K P)
        {
            lock (values) values.Remove(P);
        }

        // Takes the value out of the cache: true, with the value, when the key held one.
        public bool WT(K P, out V TT)
        {
            lock (values)
            {
                if (values.TryGetValue(P, out TT))
                {
                    values.Remove(P);
                    return true;
                }
            }
            return false;
        }
    }
}
