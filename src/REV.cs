using System;

namespace CALLEMEX
{
    // A value made by its factory when it is first asked for.
    public class REV<T> : Lazy<T>
    {
        public REV(Func<T> factory) : base(factory)
        {
        }
    }
}
