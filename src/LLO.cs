using System.Collections.Generic;

namespace CALLEMEX
{
    /// <summary>
    /// The numbered sets of a solver's model (material properties and the like), numbered from
    /// one in the order they were added, as the deck numbers them.
    /// </summary>
    public sealed class LLO<T> : List<T>
    {
        /// <summary>The set numbered P.</summary>
        public T get_DUT(int P) => this[P - 1];
    }
}
