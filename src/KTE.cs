using System.Collections.Generic;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // The curves a cutter cuts.
    public static class KTE
    {
        // What the piece P of the cutter cuts under the motion TT: the point of the piece at each
        // parameter, moved as the motion stands at that parameter; over the range GT of the
        // piece's parameter, or all of it when GT is null.
        public static IEnumerable<GSM> AN(ETE P, KGE TT, DoubleRange GT)
        {
            yield return new Cut(P, TT, GT ?? P.TRange);
        }

        private sealed class Cut : ETE
        {
            private readonly GSM piece;
            private readonly KGE motion;
            private readonly DoubleRange range;

            public Cut(GSM piece, KGE motion, DoubleRange range)
            {
                this.piece = piece;
                this.motion = motion;
                this.range = range;
            }

            public override DoubleRange TRange => range;

            public override UZP VQ(double t) => Derivative(t, 0);

            // The derivatives of the moved point take the motion's own change with the parameter.
            protected internal override UZP Derivative(double t, int order)
            {
                QZP point = motion.Apply(t, k => piece.Derivative(t, k).WOIT(), order);
                return new UZP(point.QOA, point.ROA);
            }
        }
    }
}
