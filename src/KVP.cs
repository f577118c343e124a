/*
 * Stores a table with flags for fixed x values, a fixed count and sorting, plus an optional owner.
 * Nothing here enforces the flags.
 */
namespace CALLEMEX
{
    // A lookup table as it is shown for editing.
    public class KVP
    {
        public KVP(CEN table, bool fixedXValues = false, bool fixedCount = false, bool sorted = true, object owner = null)
        {
            KWDG = table;
            FixedXValues = fixedXValues;
            FixedCount = fixedCount;
            Sorted = sorted;
            Owner = owner;
        }

        public CEN KWDG { get; }
        public bool FixedXValues { get; }
        public bool FixedCount { get; }
        public bool Sorted { get; }
        public object Owner { get; }
    }
}
