using System.Linq;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // A surface for a contour chart: a grid of (x, y, value) cells with the units and titles
    // of its axes.
    public class YOM
    {
        public YOM(int rows, int columns, GFV xUnit, GFV yUnit, GFV valueUnit)
        {
            JCIT = new OVP[rows, columns];
            TCIT = xUnit;
            GCIT = yUnit;
            DCIT = valueUnit;
        }

        public YOM(TYP table, GFV xUnit, GFV yUnit, GFV valueUnit)
            : this(table.ZTUG.Length, table.STUG.Length, xUnit, yUnit, valueUnit)
        {
            for (int i = 0; i < QCIT; i++)
                for (int j = 0; j < RCIT; j++)
                    JCIT[i, j] = new OVP(xUnit.QXY(table.ZTUG[i]), yUnit.QXY(table.STUG[j]), table[i, j]);
        }

        public YOM(FYP surface, GFV xUnit, GFV yUnit, GFV valueUnit)
            : this(surface.RT.Count, surface.RT.Count == 0 ? 0 : surface.RT.Max(l => l.Count), xUnit, yUnit, valueUnit)
        {
            for (int i = 0; i < QCIT; i++)
                for (int j = 0; j < surface.RT[i].Count; j++)
                {
                    QZP p = surface.RT[i][j];
                    JCIT[i, j] = new OVP(xUnit.QXY(p.QOA), yUnit.QXY(p.ROA), p.IOA);
                }
        }

        public OVP[,] JCIT { get; }
        public int QCIT => JCIT.GetLength(0);
        public int RCIT => JCIT.GetLength(1);
        public GFV DCIT { get; set; }
        public string ECIT { get; set; }
        public string UCIT { get; set; }
        public string MCIT { get; set; }
        public GFV TCIT { get; set; }
        public GFV GCIT { get; set; }
        public DoubleRange PCIT { get; set; }

        // The range of the values, in SI units.
        public DoubleRange FCIT => new DoubleRange(JCIT.Cast<OVP>().Where(c => c != null).Select(c => c.MT));

        // The range of the values, in the units of DCIT.
        public DoubleRange NCIT => FCIT.FromSIUnitsToCurrentUnitFor(DCIT);

        // A header row of x values, then one row per y value led by that value.
        public string[,] ExportableTextArrayData
        {
            get
            {
                var data = new string[RCIT + 1, QCIT + 1];
                data[0, 0] = "";
                for (int i = 0; i < QCIT; i++)
                    data[0, i + 1] = JCIT[i, 0]?.DT.ToString();
                for (int j = 0; j < RCIT; j++)
                {
                    data[j + 1, 0] = JCIT[0, j]?.UT.ToString();
                    for (int i = 0; i < QCIT; i++)
                        data[j + 1, i + 1] = JCIT[i, j] == null ? "" : DCIT.QXY(JCIT[i, j].MT).ToString();
                }
                return data;
            }
        }
    }
}
