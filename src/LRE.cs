using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    /// <summary>
    /// A report table: its rows, each of cells, in the order they are added.
    /// </summary>
    public abstract class LRE : MRE
    {
        public List<BRE> ILB { get; } = new List<BRE>();

        public BRE ONB(params object[] cells) => ONB(new BRE(cells));

        public BRE ONB(BRE row)
        {
            ILB.Add(row);
            return row;
        }

        public void CXPT(int index, BRE row) => ILB.Insert(index, row);

        /// <summary>
        /// A title across the given number of columns.
        /// </summary>
        public BRE AXPT(string title, int columns) => ONB(new WRE(title, columns));

        /// <summary>
        /// A line of text across the given number of columns.
        /// </summary>
        public BRE IXPT(string text, int columns) => ONB(new WRE(text, columns));

        /// <summary>
        /// An empty line across the given number of columns.
        /// </summary>
        public BRE JXPT(int columns = 1) => ONB(new WRE(string.Empty, columns));

        /// <summary>
        /// A row of column headings.
        /// </summary>
        public BRE XXPT(params string[] headings) => ONB(headings.Cast<object>().ToArray());

        /// <summary>
        /// A row holding another report element, such as an anchor or a chart.
        /// </summary>
        public BRE FGO(MRE element) => ONB(new BRE(element));

        public WRE FCV(int row, int column) => ILB[row].PAPT[column];

        public override string JCPT => "<table>" + string.Concat(ILB.Select(row => row.JCPT)) + "</table>";

        public override string ToString() => string.Join("\n", ILB);
    }
}
