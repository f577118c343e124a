using System;

namespace CALLEMEX
{
    // A row of a results table; rows sort by their place in the table.
    public abstract class ResultsRowBase : IComparable
    {
        public int RowOrderIndex { get; set; }

        public int CompareTo(object obj) => obj is ResultsRowBase other ? RowOrderIndex.CompareTo(other.RowOrderIndex) : 1;
    }
}
