/*
 * Turns a comparison function into an IComparer, so sorting and sorted collections can order
 * values by it.
 */
using System;
using System.Collections.Generic;

namespace CALLEMEX
{
    // A comparer given by a function.
    public class DNP<T> : IComparer<T>
    {
        private readonly Func<T, T, int> compare;

        public DNP(Func<T, T, int> compare)
        {
            this.compare = compare;
        }

        /// <summary>
        /// Returns the stored function's result unchanged.
        /// </summary>
        public int Compare(T x, T y) => compare(x, y);
    }
}
