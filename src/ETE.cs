global using Curve = CALLEMEX.ETE;
using System;
using System.Collections.Generic;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // A single smooth piece of a plane curve.
    public abstract class ETE : GSM
    {
        // The piece run the other way over the same parameter range.
        public new ETE KK() => this is Backwards back ? back.Curve as ETE ?? Reversed(this) : Reversed(this);

        internal static ETE Reversed(GSM P) => P is RSM ? new BackwardsArc(P) : new Backwards(P);

        // A curve run the other way: its point at t is the curve's at Min + Max − t.
        private class Backwards : ETE
        {
            public Backwards(GSM curve)
            {
                Curve = curve;
            }

            public GSM Curve { get; }

            public override DoubleRange TRange => Curve.TRange;
            public override UZP VQ(double t) => Curve.VQ(Mirror(t));

            protected internal override UZP Derivative(double t, int order)
            {
                UZP d = Curve.Derivative(Mirror(t), order);
                return order % 2 == 0 ? d : new UZP(-d.QOA, -d.ROA);
            }

            protected internal override QZP DerivativeInSpace(double t, int order)
            {
                QZP d = Curve.DerivativeInSpace(Mirror(t), order);
                return order % 2 == 0 ? d : new QZP(-d.QOA, -d.ROA, -d.IOA);
            }

            private double Mirror(double t) => Curve.TRange.Min + Curve.TRange.Max - t;
        }

        // A reversed arc is still an arc.
        private sealed class BackwardsArc : Backwards, RSM
        {
            public BackwardsArc(GSM curve) : base(curve)
            {
            }

            public bool QF => ((RSM)Curve).QF;
        }

        // A basic piece is its own piece at every parameter.
        public override ETE MU(double t) => this;

        // The piece moved in space by the motion: the point at each parameter moved as the motion
        // stands at that parameter (a fixed transform moves every point alike).
        public ETE MP(KGE P) => new InSpace(this, P);

        // The piece on a parameter shifted by P: its point at t is this piece's at t − P.
        internal ETE OnShifted(double P) => P == 0.0 ? this : this is RSM ? new ShiftedArc(this, P) : new Shifted(this, P);

        private class Shifted : ETE
        {
            private readonly ETE piece;
            private readonly double shift;

            public Shifted(ETE piece, double shift)
            {
                this.piece = piece;
                this.shift = shift;
            }

            public override DoubleRange TRange => new DoubleRange(piece.TRange.Min + shift, piece.TRange.Max + shift);
            public override UZP VQ(double t) => piece.VQ(t - shift);
            protected internal override QZP DerivativeInSpace(double t, int order) => piece.DerivativeInSpace(t - shift, order);
            protected internal override UZP Derivative(double t, int order) => piece.Derivative(t - shift, order);
            protected ETE Piece => piece;
        }

        // A shifted arc is still an arc.
        private sealed class ShiftedArc : Shifted, RSM
        {
            public ShiftedArc(ETE piece, double shift) : base(piece, shift)
            {
            }

            public bool QF => ((RSM)Piece).QF;
        }

        // A piece moved in space; its plane point is the moved point's x and y.
        private sealed class InSpace : ETE, IEnumerable<GSM>
        {
            private readonly ETE piece;
            private readonly KGE motion;

            public InSpace(ETE piece, KGE motion)
            {
                this.piece = piece;
                this.motion = motion;
            }

            public override DoubleRange TRange => piece.TRange;
            public override UZP VQ(double t) => Derivative(t, 0);

            // The derivatives of the moved point take the motion's own change with the parameter.
            protected internal override UZP Derivative(double t, int order)
            {
                QZP d = DerivativeInSpace(t, order);
                return new UZP(d.QOA, d.ROA);
            }

            protected internal override QZP DerivativeInSpace(double t, int order) => motion.Apply(t, k => piece.DerivativeInSpace(t, k), order);

            // The moved piece as the one curve of a list of curves.
            public IEnumerator<GSM> GetEnumerator()
            {
                yield return this;
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        }

        // The parameter at which the piece is P from the origin: the sign change of the distance
        // less P on the parameter range, halved until the step is below TT or the miss below GT;
        // NaN when the piece does not reach P.
        public double FP(double P, double TT, double GT)
        {
            double lo = TRange.Min, hi = TRange.Max;
            double fLo = VQ(lo).XEY - P, fHi = VQ(hi).XEY - P;
            if (Math.Abs(fLo) <= GT) return lo;
            if (Math.Abs(fHi) <= GT) return hi;
            if (fLo * fHi > 0.0) return double.NaN;
            while (hi - lo > TT)
            {
                double mid = 0.5 * (lo + hi), fMid = VQ(mid).XEY - P;
                if (Math.Abs(fMid) <= GT) return mid;
                if (fLo * fMid < 0.0) hi = mid;
                else { lo = mid; fLo = fMid; }
            }
            return 0.5 * (lo + hi);
        }
    }
}
