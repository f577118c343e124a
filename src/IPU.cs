using System;
using CALLEMEX.MastaAPIUtility;

namespace CALLEMEX
{
    /// <summary>
    /// The manufactured tooth geometry of a conical gear, drawn as a 3D object: the points of its
    /// two flanks (UKL, MKL) across the face, and the solid built from them for every tooth (TKL).
    /// </summary>
    public abstract class IPU : COM
    {
        private readonly RNU design;

        protected IPU(RNU P)
        {
            design = P;
        }

        // A copy of the geometry of the same gear.
        protected IPU(IPU P)
        {
            design = P.design;
        }

        // The gear whose teeth these are.
        public ConicalGearDesign GXM => (ConicalGearDesign)design;

        // The flank points of the first and of the second flank, profile by face position.
        protected abstract QZP[,] UKL { get; }

        protected abstract QZP[,] MKL { get; }

        // The solid of all the teeth.
        protected abstract PGE TKL(TaskProgress P);

        // A copy of this geometry, for a manufactured gear to hold as its own.
        public IPU AFL() => (IPU)HKL();

        // The angular position of tooth P about the gear axis: P angular pitches.
        public double EUCT(int P) => 2.0 * Math.PI * P / GXM.SYO;

        // The reference rack of the gear: the tooth's points, profile (rows, both flanks) by face
        // position (columns, first the inner end, last the outer end), as the meshed gear gives it.
        public QZP[,] DXM { get; set; }

        // The tooth profile at the first and at the last face position of DXM (at the inner and
        // the outer end); the first point of each lies on the root.
        public QZP[] WYKT { get; private set; }

        public QZP[] ZYKT { get; private set; }

        // Takes the end profiles WYKT and ZYKT from the reference rack DXM.
        public void MUCT()
        {
            int rows = DXM.GetLength(0), columns = DXM.GetLength(1);
            WYKT = new QZP[rows];
            ZYKT = new QZP[rows];
            for (int row = 0; row < rows; row++)
            {
                WYKT[row] = DXM[row, 0];
                ZYKT[row] = DXM[row, columns - 1];
            }
        }

        // The grid P with its profile points (rows) in the reverse order, so that the flank runs the
        // other way between tip and root; the face positions (columns) keep theirs.
        public static QZP[,] IYKT(QZP[,] P)
        {
            int rows = P.GetLength(0), columns = P.GetLength(1);
            QZP[,] result = new QZP[rows, columns];
            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    result[row, column] = P[rows - 1 - row, column];
                }
            }
            return result;
        }
    }
}
