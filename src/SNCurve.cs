using System;

namespace CALLEMEX
{
    /// <summary>
    /// S-N curve as the spiral bevel ratings read it: allowable stress, static limit and Miner
    /// damage, on the points of an XIP curve.
    /// </summary>
    public sealed class SNCurve
    {
        public SNCurve(XIP curve)
        {
            Curve = curve;
        }

        public XIP Curve { get; }

        /// <summary>The stress of the static region.</summary>
        public double StaticLimit => Curve.NXMT;

        /// <summary>The allowable stress after the given number of cycles.</summary>
        public double AllowableStress(double cycles) => Curve.JPDG(cycles);

        /// <summary>
        /// Cycles to failure at a stress; below the endurance stress the life is infinite, unless
        /// the limit is not applied, when the last sloped part of the curve is extended.
        /// </summary>
        public double CyclesToFailure(double stress, bool applyLimit = true)
        {
            double cycles = Curve.PPDG(stress);
            if (applyLimit || !double.IsPositiveInfinity(cycles))
            {
                return cycles;
            }
            for (int i = Curve.AWY - 1; i > 0; i--)
            {
                UZP a = Curve.UPDG[i - 1];
                UZP b = Curve.UPDG[i];
                if (a.ROA != b.ROA)
                {
                    return b.QOA * Math.Pow(stress / b.ROA, Math.Log(b.QOA / a.QOA) / Math.Log(b.ROA / a.ROA));
                }
            }
            return cycles;
        }

        /// <summary>Miner damage of the given cycles at a stress.</summary>
        public double Damage(double stress, double cycles, bool applyLimit = true) => cycles / CyclesToFailure(stress, applyLimit);
    }
}
