namespace CALLEMEX
{
    using System.Net;

    /// <summary>
    /// A cell of a report table: text or a report element, spanning columns and rows.
    /// </summary>
    public class WRE : MRE
    {
        public WRE(object P, int TT = 1, int GT = 1)
        {
            Content = P;
            ColumnSpan = TT;
            RowSpan = GT;
        }

        public object Content { get; set; }

        public int ColumnSpan { get; set; }

        public int RowSpan { get; set; }

        public override string JCPT =>
            "<td" + (ColumnSpan > 1 ? " colspan=\"" + ColumnSpan + "\"" : "") + (RowSpan > 1 ? " rowspan=\"" + RowSpan + "\"" : "") + ">"
            + (Content is MRE element ? element.JCPT : WebUtility.HtmlEncode(Content?.ToString())) + "</td>";

        public override string ToString() => Content?.ToString() ?? string.Empty;
    }
}
