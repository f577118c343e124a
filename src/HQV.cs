using System;
using System.Collections.Concurrent;

namespace CALLEMEX
{
    // Holds one shared instance of each type asked for.
    public sealed class HQV
    {
        private readonly ConcurrentDictionary<Type, object> instances = new ConcurrentDictionary<Type, object>();

        public static HQV AHQG { get; } = new HQV();

        public T GT<T>() where T : class => (T)instances.GetOrAdd(typeof(T), type => Activator.CreateInstance(type, true));
    }
}
