namespace CALLEMEX
{
    /// <summary>
    /// A table of a report, filled row by row.
    /// </summary>
    public class ContentSection : PRE
    {
        public BRE AddRowItems(params object[] items) => ONB(items);

        public BRE AddTitle(string title, int columns) => ONB(new WRE(SQE.WKPT(title), columns));

        public BRE AddSubTitle(string title, int columns) => ONB(new WRE(SQE.BKPT(title), columns));

        public BRE AddEmptyRow(int columns) => JXPT(columns);
    }
}
