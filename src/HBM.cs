namespace CALLEMEX
{
    using System;

    /// <summary>
    /// A circular arc: centre VD, radius TM, from the start angle through the sweep ZU.
    /// </summary>
    public class HBM : WYM
    {
        public HBM(UZP P, double TT, double GT, double DT)
        {
            VD = P;
            TM = TT;
            StartAngle = GT;
            ZU = DT;
        }

        public HBM(double P, double TT, double GT, double DT, double ET)
            : this(new UZP(P, TT), GT, DT, ET)
        {
        }

        public UZP VD { get; }

        public double TM { get; }

        public double StartAngle { get; }

        public double ZU { get; }

        public override System.Collections.Generic.IEnumerable<UZP> Outline => HM(65, true);

        // P points spread evenly along the arc, the end point included when TT is set.
        public UZP[] HM(int P, bool TT)
        {
            var points = new UZP[P];
            int intervals = TT ? Math.Max(1, P - 1) : P;
            for (int i = 0; i < P; i++)
            {
                double angle = StartAngle + ZU * i / intervals;
                points[i] = Place(new UZP(VD.QOA + TM * Math.Cos(angle), VD.ROA + TM * Math.Sin(angle)));
            }
            return points;
        }
    }
}
