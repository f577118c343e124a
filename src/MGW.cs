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
        /// Adds <paramref name="P"/> as a new item, under its own name made unique against the
        /// items already held, and returns it.
        /// </summary>
        T CRKG(T P);
    }
}
