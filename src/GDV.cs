using System;

namespace CALLEMEX
{
    /// <summary>
    /// A value registered for a type.
    /// </summary>
    public class GDV<T>
    {
        protected readonly T value;

        public GDV(Type P, T TT)
        {
            GT = P;
            value = TT;
        }

        public Type GT { get; }
    }
}
