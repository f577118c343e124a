/*
 * Exposes a collection of THD items through XCV and lookup of a single item by name.
 */
using System.Collections.Generic;

namespace CALLEMEX
{
    public interface NZG
    {
        IEnumerable<THD> XCV { get; }

        THD this[string name] { get; }
    }
}
