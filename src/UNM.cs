using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    // The surface a curve sweeps under a motion: the curve placed as the motion stands at each
    // of the motion's parameters.
    public sealed class UNM
    {
        private readonly GSM curve;
        private readonly KGE sweep;

        public UNM(GSM P, KGE TT)
        {
            curve = P;
            sweep = TT;
        }

        // The curve as the sweep places it at each of the parameters, in space.
        public IEnumerable<GSM> MT(double[] P) =>
            P.Select(s => ESM.P(curve.UU.Select(piece => (GSM)piece.MP(sweep.Fixed(s))))).ToList();

        // The surface's point at the sweep parameter P and the curve parameter TT, or its
        // derivative of the order GT in the sweep parameter.
        public EZP UT(double P, double TT, int GT)
        {
            QZP point = sweep.Apply(P, curve.FD(TT), GT);
            return new EZP(point.QOA, point.ROA, point.IOA);
        }
    }
}
