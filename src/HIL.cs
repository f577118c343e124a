using System;
using System.Collections.Generic;

namespace CALLEMEX
{
    // An equality comparer given by a function; all items share one hash code, so that
    // items equal within a tolerance meet.
    public class HIL<T> : IEqualityComparer<T>
    {
        private readonly Func<T, T, bool> equal;

        public HIL(Func<T, T, bool> equal)
        {
            this.equal = equal;
        }

        public bool Equals(T x, T y) => equal(x, y);

        public int GetHashCode(T obj) => 0;
    }
}
