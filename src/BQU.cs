/*
 * Turns the abstract point grids KT and CT into output grids through XG. FT rotates one KT entry
 * by a sign-dependent angle before XG, and XT applies FT to every KT cell, while AT and IT pass CT
 * and KT cell by cell through TransformSurfaceData.
 */
namespace CALLEMEX
{
    public abstract class BQU : HRU
    {
        public abstract QED[,] KT { get; }
        public abstract QED[,] CT { get; }

        protected BQU(RNU parent, CALLEMEX.Gears.GearDesigns.Conical.ConicalFlanks flanks) : base(parent, flanks) { }
        public sealed override EZP FT(int row, int column)
        {
            QED[,] points = KT;
            EZP position = points[row, column].EM;
            int handSign = LT.NQCT(WT);
            // The sign from LT.NQCT(WT) is negated before rotating, and rotation happens before
            // XG.
            EZP rotated = EZP.SOIT(-handSign, ref position);
            return XG(ref rotated);
        }
        public override EZP[,] XT
        {
            get
            {
                // The result has KT's shape, so cell (r, c) holds FT(r, c), and an empty KT gives
                // an empty array.
                EZP[,] positions = new EZP[KT.GetLength(0), KT.GetLength(1)];
                for (int row = 0; row != KT.GetLength(0); row++)
                    for (int column = 0; column != KT.GetLength(1); column++)
                        positions[row, column] = FT(row, column);
                return positions;
            }
        }
        public sealed override QZP[,] AT
        {
            get
            {
                QED[,] points = CT;
                return TransformSurfaceData(points);
            }
        }
        public sealed override QZP[,] IT
        {
            get
            {
                return TransformSurfaceData(KT);
            }
        }
        private QZP[,] TransformSurfaceData(QED[,] points)
        {
            QZP[,] result = new QZP[points.GetLength(0), points.GetLength(1)];
            for (int row = 0; row < points.GetLength(0); row++)
                for (int column = 0; column < points.GetLength(1); column++)
                {
                    QZP[,] target = result;
                    int targetRow = row;
                    int targetColumn = column;
                    // Only UM is used here and no rotation is applied, unlike FT, which uses EM.
                    QZP data = points[row, column].UM;
                    target[targetRow, targetColumn] = XG(ref data);
                }
            return result;
        }
    }
}
