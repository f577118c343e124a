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

        // The distance between the two points.
        public double RT => UZP.HVIT(QT, JT).XEY;

        // The signed distance of the point from the first point along the direction to the
        // second; zero where the curves meet.
        public double CT(UZP P)
        {
            UZP direction = UZP.HVIT(QT, JT);
            return direction.XEY == 0.0 ? 0.0 : UZP.HVIT(P, JT).MYDG(direction) / direction.XEY;
        }
    }
}
