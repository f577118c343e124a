using System;
using System.Collections.Generic;

namespace CALLEMEX
{
    /// <summary>
    /// A database as its users see it: items of type <typeparamref name="T"/> found by keys of
    /// type <typeparamref name="TKey"/>.
    /// </summary>
    public interface MGW<TKey, T>
    {
        /// <summary>
        /// The items, in the order they were added.
        /// </summary>
        IEnumerable<T> XCV { get; }

        /// <summary>
        /// Makes a new item, lets <paramref name="P"/> fill it in (its key included) and adds it.
        /// </summary>
        T CRKG(Action<T> P);
    }
}
