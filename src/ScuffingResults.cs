/*
 * Holds the FVG rows of a scuffing result. AddRow appends, SortRows sorts the stored list in
 * place, and ClearRows empties it. Rows also exposes the live list, so callers can change it
 * directly.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CALLEMEX
{
    [Description("Cylindrical Gear Scuffing Results")]
    public sealed class ScuffingResults
    {
        private readonly List<FVG> m_rows;

        public ScuffingResults()
        {
            m_rows = new List<FVG>();
        }

        public List<FVG> Rows { get { return m_rows; } }

        [Utility.Property.NamedObjectList("Scuffing Results Row")]
        [Browsable(false)]
        public IReadOnlyList<FVG> ResultsRows
        {
            get
            {
                // Sorts a copy with the rows' default comparison on each read, leaving m_rows in
                // insertion order.
                var rows = m_rows.OrderBy(x => x).ToList();
                return rows;
            }
        }

        public void ClearRows()
        {
            m_rows.Clear();
        }

        public void AddRow(FVG row)
        {
            m_rows.Add(row);
        }

        public void SortRows()
        {
            m_rows.Sort();
        }
    }
}
