using System;

namespace CALLEMEX
{
    // A point carried through a chain of rotations, translations and transforms, step by step.
    public class MZP
    {
        private double x;

        public MZP(ref readonly QZP point)
        {
            x = point.QOA;
            UT = point.ROA;
            MT = point.IOA;
        }

        public double UT { get; set; }

        public double MT { get; set; }

        public static QZP ET(MZP point) => new QZP(point.x, point.UT, point.MT);

        // Rotation about the z axis.
        public void CT(double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            double nx = c * x - s * UT;
            UT = s * x + c * UT;
            x = nx;
        }

        // Rotation about the y axis, the line of centres.
        public void KT(double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            double nz = c * MT - s * x;
            x = s * MT + c * x;
            MT = nz;
        }

        // A half turn about the z axis.
        public void AT()
        {
            x = -x;
            UT = -UT;
        }

        public void QT(double dx, double dy, double dz)
        {
            x += dx;
            UT += dy;
            MT += dz;
        }

        public void XT(BBP transform)
        {
            QZP moved = QZP.SOIT(transform, new QZP(x, UT, MT));
            x = moved.QOA;
            UT = moved.ROA;
            MT = moved.IOA;
        }
    }
}
