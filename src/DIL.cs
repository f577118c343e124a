/*
 * A comparer built from a comparison function, adding nothing to DNP.
 */
using System;

namespace CALLEMEX
{
    public class DIL<T> : DNP<T>
    {
        public DIL(Func<T, T, int> compare)
            : base(compare)
        {
        }
    }
}
