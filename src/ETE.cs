using System;

namespace CALLEMEX
{
    // A single smooth piece of a plane curve.
    public abstract class ETE : GSM
    {
        public new ETE KK() => (ETE)MemberwiseClone();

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
