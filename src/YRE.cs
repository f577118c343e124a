namespace CALLEMEX
{
    using System.Net;

    /// <summary>
    /// A header cell of a report table.
    /// </summary>
    public class YRE : WRE
    {
        public YRE(string P, int TT = 1, int GT = 1) : base(P, TT, GT)
        {
        }

        public override string JCPT =>
            "<th" + (HAPT > 1 ? " colspan=\"" + HAPT + "\"" : "") + (TAPT > 1 ? " rowspan=\"" + TAPT + "\"" : "") + ">"
            + WebUtility.HtmlEncode(Content?.ToString()) + "</th>";
    }
}
