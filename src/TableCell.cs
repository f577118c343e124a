/*
 * Builds a WRE from content and its column and row counts, adding nothing else.
 */
namespace CALLEMEX
{
    public class TableCell : WRE
    {
        public TableCell(object content, int columns, int rows)
            : base(content, columns, rows)
        {
        }
    }
}
