/*
 * Holds a transform as a 3x3 matrix and a translation, both handed to the base class. Every public
 * constructor leads to the private one, which also keeps its own copy of the 3x3 terms for
 * reading. The indexer writes that copy and the base, through SetR, together so the two stay in
 * step. Rotations are built from an axis and an angle by Rodrigues' formula.
 */
using System;

namespace CALLEMEX
{
    // A rigid transform given as a 3x4 matrix, row by row: rotation terms then the translation of each row.
    public class OOP : BBP
    {
        private readonly double[,] m;

        /// <summary>
        /// The three m-terms of each row form the matrix, and the three t-terms form the
        /// translation.
        /// </summary>
        public OOP(double m00, double m01, double m02, double t0, double m10, double m11, double m12, double t1, double m20, double m21, double m22, double t2)
            : this(new[,] { { m00, m01, m02 }, { m10, m11, m12 }, { m20, m21, m22 } }, new QZP(t0, t1, t2))
        {
        }

        // Translation.
        public OOP(ref readonly QZP offset) : this(Identity(), offset)
        {
        }

        public OOP(QZP offset) : this(in offset)
        {
        }

        // Rotation about an axis through the origin.
        public OOP(ref readonly EZP axis, double angle) : this(Rotation(axis, angle), QZP.KOA)
        {
        }

        public OOP(EZP axis, double angle) : this(in axis, angle)
        {
        }

        private OOP(double[,] rotation, QZP translation) : base(rotation, translation)
        {
            // A clone, so m has storage of its own apart from the array handed to the base.
            m = (double[,])rotation.Clone();
        }

        public static OOP AT() => new OOP(Identity(), QZP.KOA);

        // A term of the 3x3 matrix, by row and column; setting one makes the transform scale or shear.
        public double this[int row, int column]
        {
            get => m[row, column];
            set { m[row, column] = value; SetR(row, column, value); }
        }

        /// <summary>
        /// The nine terms in row order, from m[0,0] to m[2,2].
        /// </summary>
        public double ST => m[0, 0];
        public double HG => m[0, 1];
        public double TG => m[0, 2];
        public double UG => m[1, 0];
        public double EG => m[1, 1];
        public double JG => m[1, 2];
        public double RG => m[2, 0];
        public double KG => m[2, 1];
        public double FG => m[2, 2];

        private static double[,] Identity() => new double[,] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } };

        private static double[,] Rotation(EZP axis, double angle)
        {
            double length = Math.Sqrt(axis.QOA * axis.QOA + axis.ROA * axis.ROA + axis.IOA * axis.IOA);
            // The axis is normalised first, so its length does not scale the matrix.
            double x = axis.QOA / length, y = axis.ROA / length, z = axis.IOA / length;
            double c = Math.Cos(angle), s = Math.Sin(angle), v = 1.0 - c;
            // Example: axis (0,0,1) and angle pi/2 give c=0, s=1, v=1 and rows (0,-1,0), (1,0,0),
            // (0,0,1), which turn (1,0,0) into (0,1,0).
            return new[,]
            {
                { c + x * x * v, x * y * v - z * s, x * z * v + y * s },
                { y * x * v + z * s, c + y * y * v, y * z * v - x * s },
                { z * x * v - y * s, z * y * v + x * s, c + z * z * v }
            };
        }
    }
}
