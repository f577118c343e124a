/*
 * Gives material units by name through an indexer, or all of them as a sequence.
 */
using System.Collections.Generic;

namespace CALLEMEX
{
    public interface ICylindricalGearMaterialDatabase
    {
        MaterialDatabaseUnit this[string name] { get; }

        IEnumerable<MaterialDatabaseUnit> Materials { get; }
    }
}
