using System;

namespace CALLEMEX
{
    // A curve: a segment (run backwards when reversed) or a circular arc in the xy plane, placed
    // by a transform.
    public sealed class XGE : IOM
    {
        private readonly IOM curve;
        private readonly bool reversed;
        private readonly UZP centre;
        private readonly double radius;
        private readonly double startAngle;
        private readonly double sweep;
        private readonly CQN transform;

        public XGE(IOM P, bool TT)
        {
            curve = P;
            reversed = TT;
            transform = CQN.Identity;
        }

        // The arc of the circle P from angle TT to angle GT.
        public XGE(BYM P, double TT, double GT)
        {
            centre = P.Centre;
            radius = P.Radius;
            startAngle = TT;
            sweep = GT - TT;
            transform = CQN.Identity;
        }

        private XGE(XGE source, CQN next)
        {
            curve = source.curve;
            reversed = source.reversed;
            centre = source.centre;
            radius = source.radius;
            startAngle = source.startAngle;
            sweep = source.sweep;
            transform = source.transform.Then(next);
        }

        // The whole circle P.
        public static XGE OT(BYM P) => new XGE(P, 0.0, 2.0 * Math.PI);

        public XGE Transformed(CQN P) => new XGE(this, P);

        public QZP CT() => LQ(0.0);

        public QZP KT() => LQ(1.0);

        public QZP LQ(double P)
        {
            QZP point;
            if (curve != null)
            {
                point = curve.LQ(reversed ? 1.0 - P : P);
            }
            else
            {
                double angle = startAngle + P * sweep;
                point = new QZP(centre.QOA + radius * Math.Cos(angle), centre.ROA + radius * Math.Sin(angle), 0.0);
            }
            return transform.NT(ref point);
        }
    }
}
