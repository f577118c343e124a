/*
 * Holds curves in order with a tolerance. The start is the first curve's CT and the end is the
 * last curve's KT. The wire counts as closed when JZP.NG of the two is within the tolerance, and
 * it is never closed when empty. An empty wire gives QZP.COA for both ends and for every point.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    // A wire: curves joined end to start, within a tolerance.
    public sealed class LGE : IOM
    {
        public LGE(XGE P, double TT)
        {
            Curves = new List<XGE> { P };
            Tolerance = TT;
        }

        public LGE(LGE P, double TT)
        {
            Curves = P.Curves.ToList();
            Tolerance = TT;
        }

        public LGE(IEnumerable<XGE> P, double TT)
        {
            Curves = P.ToList();
            Tolerance = TT;
        }

        public List<XGE> Curves { get; }

        public double Tolerance { get; }

        public bool IsClosed => Curves.Count > 0 && JZP.NG(CT(), KT()) <= Tolerance;

        public QZP CT() => Curves.Count == 0 ? QZP.COA : Curves[0].CT();

        public QZP KT() => Curves.Count == 0 ? QZP.COA : Curves[Curves.Count - 1].KT();

        // Each curve takes an equal share of the parameter.
        public QZP LQ(double P)
        {
            if (Curves.Count == 0) return QZP.COA;
            // The parameter is clamped to [0, 1] and spread over the curves. With 4 curves, 0.6
            // gives curve 2 at 0.4, and 1.0 gives the last curve at 1.
            double scaled = Math.Max(0.0, Math.Min(1.0, P)) * Curves.Count;
            int index = Math.Min(Curves.Count - 1, (int)Math.Floor(scaled));
            return Curves[index].LQ(scaled - index);
        }

        public LGE Transformed(CQN P) => new LGE(Curves.Select(curve => curve.Transformed(P)), Tolerance);
    }
}
