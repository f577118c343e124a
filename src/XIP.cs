using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace CALLEMEX
{
    /// <summary>
    /// S-N curve: allowable stress against number of load cycles, as points (cycles, stress) in
    /// order of cycles, read on log-log axes between them and flat beyond the ends.
    /// </summary>
    public sealed class XIP
    {
        public XIP()
        {
        }

        public XIP(IEnumerable<UZP> points)
        {
            UPDG.AddRange(points.OrderBy(p => p.QOA));
        }

        public XIP(XmlElement element)
        {
            foreach (XmlElement point in element.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "Point"))
            {
                UPDG.FGO(double.Parse(point.GetAttribute("Cycles"), CultureInfo.InvariantCulture), double.Parse(point.GetAttribute("Stress"), CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// The points (cycles, stress).
        /// </summary>
        public CEN UPDG { get; } = new CEN();

        public int AWY => UPDG.Count;

        /// <summary>
        /// The stress of the static region, the highest of the curve.
        /// </summary>
        public double NXMT => UPDG.Count == 0 ? double.NaN : UPDG.Max(p => p.ROA);

        /// <summary>
        /// The endurance stress, the lowest of the curve.
        /// </summary>
        public double KXMT => UPDG.Count == 0 ? double.NaN : UPDG.Min(p => p.ROA);

        /// <summary>
        /// N-0: the cycles at which the static region ends.
        /// </summary>
        public double KPDG => PPDG(NXMT);

        /// <summary>
        /// The allowable stress after <paramref name="cycles"/> load cycles.
        /// </summary>
        public double JPDG(double cycles)
        {
            if (UPDG.Count == 0)
            {
                return double.NaN;
            }

            if (cycles <= UPDG[0].QOA)
            {
                return UPDG[0].ROA;
            }

            for (int i = 1; i < UPDG.Count; i++)
            {
                if (cycles <= UPDG[i].QOA)
                {
                    return logInterpolate(UPDG[i - 1].QOA, UPDG[i - 1].ROA, UPDG[i].QOA, UPDG[i].ROA, cycles);
                }
            }

            return UPDG[UPDG.Count - 1].ROA;
        }

        /// <summary>
        /// The cycles at which the curve comes down to <paramref name="stress"/>: the end of a flat
        /// stretch at the top stress, the start of one at the endurance stress.
        /// </summary>
        public double PPDG(double stress)
        {
            if (UPDG.Count == 0)
            {
                return double.NaN;
            }

            if (stress >= NXMT)
            {
                return UPDG.Last(p => p.ROA >= NXMT).QOA;
            }

            for (int i = 1; i < UPDG.Count; i++)
            {
                if (UPDG[i].ROA <= stress)
                {
                    UZP a = UPDG[i - 1];
                    UZP b = UPDG[i];
                    return a.ROA == b.ROA ? a.QOA : logInterpolate(a.ROA, a.QOA, b.ROA, b.QOA, stress);
                }
            }

            return double.PositiveInfinity;
        }

        /// <summary>
        /// Cycles to failure at <paramref name="stress"/> (over <paramref name="factor"/>), as the ISO 10300 and hypoid
        /// flank ratings' cycles to failure (WPG, NNG ESO) take it: the cycles at which the curve comes down to that
        /// stress, infinite below the endurance stress. The flank's <paramref name="cycles"/> and derating flag
        /// <paramref name="fatigue"/> do not change the reading.
        /// </summary>
        public double ESO(double stress, double cycles, bool fatigue, double factor = 1) => PPDG(stress / factor);

        /// <summary>
        /// Factor on the stress of a point between the static limit and the knee: the loading-rate
        /// factor at the static limit turning into the temperature factor at the knee, linearly in
        /// log cycles.
        /// </summary>
        public static double IHMT(double temperatureFactor, double loadingRateFactor, double cycles, double staticLimitCycles, double kneeCycles)
        {
            if (kneeCycles <= staticLimitCycles)
            {
                return temperatureFactor;
            }

            double t = (Math.Log10(cycles) - Math.Log10(staticLimitCycles)) / (Math.Log10(kneeCycles) - Math.Log10(staticLimitCycles));
            t = Math.Max(0.0, Math.Min(1.0, t));
            return loadingRateFactor + (temperatureFactor - loadingRateFactor) * t;
        }

        /// <summary>The allowable stress after the given cycles (the readable name of JPDG).</summary>
        public double StressAtCycles(double cycles) => JPDG(cycles);

        /// <summary>The stress of the static region (the readable name of NXMT).</summary>
        public double StaticStress => NXMT;

        /// <summary>
        /// Damage of the given load cycles at a stress (Miner): the cycles over the cycles the curve
        /// allows at that stress; none below the endurance stress. Whole counts every cycle; else
        /// only those beyond the static region, which the static check rates.
        /// </summary>
        public double Damage(double stress, double cycles, bool whole)
        {
            double allowed = PPDG(stress);
            return (whole ? cycles : Math.Max(0.0, cycles - KPDG)) / allowed;
        }

        public XIP AFL() => new XIP(UPDG);

        public bool AOO(XIP P) => P != null && P.AWY == AWY && UPDG.Zip(P.UPDG, (a, b) => XBP.UD(a.QOA, b.QOA) && XBP.UD(a.ROA, b.ROA)).All(x => x);

        public void ZHV(XmlElement parent, string name)
        {
            XmlElement element = HRV.WT(parent, name);
            foreach (UZP point in UPDG)
            {
                XmlElement child = HRV.WT(element, "Point");
                child.SetAttribute("Cycles", point.QOA.ToString("R", CultureInfo.InvariantCulture));
                child.SetAttribute("Stress", point.ROA.ToString("R", CultureInfo.InvariantCulture));
            }
        }

        private static double logInterpolate(double x1, double y1, double x2, double y2, double x)
        {
            if (x1 <= 0 || x2 <= 0 || y1 <= 0 || y2 <= 0 || x <= 0)
            {
                return y1 + (y2 - y1) * (x - x1) / (x2 - x1);
            }

            double t = (Math.Log10(x) - Math.Log10(x1)) / (Math.Log10(x2) - Math.Log10(x1));
            return Math.Pow(10.0, Math.Log10(y1) + t * (Math.Log10(y2) - Math.Log10(y1)));
        }
    }
}
