using System.Linq;

namespace CALLEMEX
{
    public class HtmlTable : PRE
    {
        // Widest row, counting the columns each cell spans.
        public int ColumnCount => ILB.Count == 0 ? 0 : ILB.Max(row => row.PAPT.Sum(cell => cell.HAPT));

        // A row holding the text in one cell across the table.
        public void AddText(string text) => ONB(new WRE(text, System.Math.Max(1, ColumnCount)));

        public void AddRow(TableCell cell) => ONB(new BRE(cell));
    }
}
