using System;

namespace CALLEMEX
{
    // Creates new instances: of the given type when one is given, else of T.
    public static class WSL
    {
        public static T DT<T>(Type type) => (T)Activator.CreateInstance(type ?? typeof(T), true);
    }
}
