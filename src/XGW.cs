namespace CALLEMEX
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Holds the one shared instance of each database and settings class, made on first use.
    /// </summary>
    public class XGW
    {
        public static XGW OT { get; } = new XGW();

        private readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public T GT<T>() where T : class
        {
            lock (instances)
            {
                if (!instances.TryGetValue(typeof(T), out object instance))
                {
                    instance = Activator.CreateInstance(typeof(T), true);
                    instances[typeof(T)] = instance;
                }
                return (T)instance;
            }
        }
    }
}
