global using CurveIntersection = CALLEMEX.HRN;
using System;

namespace CALLEMEX
{
    // The closest approach (or crossing) of two curves: the parameter and point on the first
    // (MT, JT) and on the second (ET, QT).
    public class HRN
    {
        public HRN(double P, double TT, UZP GT, UZP DT)
        {
            MT = P;
            ET = TT;
            JT = GT;
            QT = DT;
        }

        public double MT { get; }

        public double ET { get; }

        public UZP JT { get; }

        public UZP QT { get; }
        public UZP FirstPoint => JT;
        public UZP SecondPoint => QT;

        // The distance between the two points.
        public double RT => UZP.HVIT(QT, JT).XEY;

        // The distance from the first point to the second across the direction given (such as a
        // curve's tangent there): positive to its left.
        public double CT(UZP P)
        {
            UZP d = UZP.HVIT(QT, JT);
            return P.XEY == 0.0 ? 0.0 : (P.QOA * d.ROA - P.ROA * d.QOA) / P.XEY;
        }
    }
}
