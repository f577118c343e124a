/*
 * Builds a report table row from cells and renders it as an HTML tr element.
 */
namespace CALLEMEX
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A row of a report table.
    /// </summary>
    public class BRE : MRE
    {
        public BRE()
        {
        }

        public BRE(params object[] P)
        {
            foreach (object cell in P) FAPT(cell);
        }

        public List<WRE> PAPT { get; } = new List<WRE>();

        public WRE this[int P] => PAPT[P];

        public WRE get_FCV(int P) => PAPT[P];

        /// <summary>
        /// A value that is already a WRE is added as is; any other value, null included, is wrapped
        /// in a new WRE.
        /// </summary>
        public void FAPT(object P) => PAPT.Add(P as WRE ?? new WRE(P));

        public override string JCPT => "<tr>" + string.Concat(PAPT.Select(cell => cell.JCPT)) + "</tr>";

        public override string ToString() => string.Join(" ", PAPT);
    }
}
