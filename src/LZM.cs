using System;
using System.Linq;
using CALLEMEX.Geometry.TwoD.Curves;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // A basic curve of a cutter section: line, arc, spline and so on.
    public abstract class LZM : ETE
    {
        public abstract BasicCurveTypes QD { get; }

        // The parameter of the point of the curve nearest to the point.
        public double AQ(UZP point)
        {
            var grid = TRange.GriddedValues(200, true).ToList();
            double best = grid.OrderBy(t => UZP.HVIT(VQ(t), point).XEY).First();
            double step = TRange.Spread / 200.0;
            for (int i = 0; i < 60; i++)
            {
                step /= 2.0;
                foreach (double t in new[] { best - step, best + step })
                    if (TRange.ContainsApproximately(t, 0.0) && UZP.HVIT(VQ(t), point).XEY < UZP.HVIT(VQ(best), point).XEY)
                        best = t;
            }
            return best;
        }
    }
}
