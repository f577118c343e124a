using System;

namespace CALLEMEX
{
    public sealed class ScuffingResultsRow : IComparable<ScuffingResultsRow>
    {
        public int RowOrderIndex { get; set; }

        public int CompareTo(ScuffingResultsRow other) => other == null ? 1 : RowOrderIndex.CompareTo(other.RowOrderIndex);
    }
}
