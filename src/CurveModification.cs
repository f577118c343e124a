global using CurveModifier = CALLEMEX.DGE;

using System;
using System.Collections.Generic;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // A curve modified by a modifier (CurveModifier): the offset along the curve's normal as a
    // function of its parameter, over the range that the selector gives (the whole curve without
    // one); the parts outside the range stay as they were.
    public static class CurveModification
    {
        public static IEnumerable<ETE> Apply(ETE curve, DGE modifier, Func<ETE, DoubleRange> rangeSelector)
        {
            DoubleRange whole = curve.TRange;
            DoubleRange range = rangeSelector == null ? whole : rangeSelector(curve);
            double a = Math.Max(whole.Min, Math.Min(range.Min, range.Max)), b = Math.Min(whole.Max, Math.Max(range.Min, range.Max));
            if (!(b > a))
            {
                yield return curve;
                yield break;
            }
            if (a > whole.Min)
                yield return curve.VJ(whole.Min, a, false);
            yield return new XZM(new DoubleRange(a, b), t =>
            {
                UZP normal = curve.YQ(t).LUUG();
                UZP point = UZP.FUCT(curve.VQ(t), UZP.SOIT(modifier.LT(t, 0), normal));
                return new QZP(point.QOA, point.ROA, 0.0);
            });
            if (b < whole.Max)
                yield return curve.VJ(b, whole.Max, false);
        }
    }
}
