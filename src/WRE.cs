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
            HAPT = TT;
            TAPT = GT;
        }

        public object Content { get; set; }

        // Columns and rows the cell spans.
        public int HAPT { get; set; }

        public int TAPT { get; set; }

        public override string JCPT =>
            "<td" + (HAPT > 1 ? " colspan=\"" + HAPT + "\"" : "") + (TAPT > 1 ? " rowspan=\"" + TAPT + "\"" : "") + ">"
            + (Content is MRE element ? element.JCPT : WebUtility.HtmlEncode(Content?.ToString())) + "</td>";

        public override string ToString() => Content?.ToString() ?? string.Empty;
    }
}
