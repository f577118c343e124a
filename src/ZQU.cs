using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Conical;

namespace CALLEMEX
{
    /// <summary>
    /// The flank geometry of one member taken from the Gleason CAGE link's flank data (HUE), in
    /// the manufacturing coordinate system: the flank grid is the inner surface, the fillet grid
    /// the outer one.
    /// </summary>
    public sealed class ZQU : HRU
    {
        private readonly HUE data;

        public ZQU(RNU gearData, HUE flankData, ConicalFlanks conicalFlank) : base(gearData, conicalFlank)
        {
            data = flankData;
        }

        private bool Concave => WT == ConicalFlanks.Concave;

        public override QZP[,] IT => Convert(Concave ? data.CT : data.KT);

        public override QZP[,] AT => Convert(Concave ? data.XT : data.FT);

        public override EZP[,] XT
        {
            get
            {
                QZP[,] points = IT;
                EZP[,] result = new EZP[points.GetLength(0), points.GetLength(1)];
                for (int i = 0; i < points.GetLength(0); i++)
                    for (int j = 0; j < points.GetLength(1); j++)
                        result[i, j] = new EZP(in points[i, j]);
                return result;
            }
        }

        public override EZP FT(int i, int j) => new EZP(in IT[i, j]);

        public override EZP FT(double u, double v)
        {
            QZP point = new GDE(IT).LQ(u, v);
            return new EZP(in point);
        }

        // The grid in the manufacturing coordinate system, its rows read from the last, as the
        // CAGE data tables are shown.
        private QZP[,] Convert(QZP[,] source)
        {
            int rows = source.GetLength(0);
            QZP[,] result = new QZP[rows, source.GetLength(1)];
            for (int i = 0; i < rows; i++)
                for (int j = 0; j < source.GetLength(1); j++)
                    result[i, j] = VT(LT, ref source[rows - 1 - i, j], WT);
            return result;
        }

        /// <summary>
        /// Takes a point from CAGE's coordinate system to the manufacturing one: the axial (third)
        /// component is reversed and, for the concave flank of a gear whose grids are not stored
        /// (NAGT false), the point is turned by YYRT, signed by hand, as HRU.XG does.
        /// </summary>
        public static QZP VT(RNU design, ref QZP point, ConicalFlanks flank)
        {
            QZP result = new QZP(point.IOA, point.ROA, -point.QOA);
            if (!design.NAGT && flank == 0)
            {
                int sign = design.YSRT == Hand.Right ? -1 : 1;
                result = JZP.JT(in result, sign * design.YYRT);
            }
            return result;
        }

        public static EZP VT(RNU design, ref EZP vector, ConicalFlanks flank)
        {
            QZP point = new QZP(in vector);
            QZP result = VT(design, ref point, flank);
            return new EZP(in result);
        }
    }
}
