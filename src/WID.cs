/*
 * Reduces one set of measured points to three form values, returned by IT, PT and NT. The
 * constructor splits the points into a band inside D, the points between E.Max and D.Max, and,
 * when E.Min differs from D.Min, the points between E.Min and D.Min. It also picks a baseline
 * function Foo from OTM and fits RainawayCurve to the inner band after subtracting that baseline.
 * NT measures the spread of baseline-removed values, PT the spread of residuals against fitted
 * curve plus baseline, and IT scales the curve's UT by D's width.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Collections.Generic;

using CALLEMEX.MastaAPIUtility;

using CALLEMEX.UtilityGUI;
using CALLEMEX.UtilityGUI.Charts;

using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Report;

using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    [System.ComponentModel.Description("Calculate ISO Profile And Lead Deviation Form Data")]
    public sealed class WID
    {

        public WID(DZU p, List<UZP> T, DoubleRange D, DoubleRange E, bool e)
        {
            Range = p;

            RainawayActual = T;


            // Points within 0.00001 of the limits are included, so a point on a shared boundary
            // can fall into two sets.
            RainawayLeftActual = (from w in RainawayActual
                                  where D.ContainsApproximately(w.QOA, 0.00001)
                                  select w).ToList();

            var calculation = new OTM(Range);
            var yUpper = new DoubleRange(E.Min, D.Min);

            // When E and D share a lower limit there is no lower outer band; the baseline then
            // uses ZFL with a fixed first argument of 0.
            if (yUpper.Spread == 0)
            {
                isBandRange = true;
                Foo = (x, workAsLeft) => calculation.ZFL(0, x, CGM.WD(Range, OverridableBase<double>.TGUG(Range.JSFT.WTXT.ROXT)), workAsLeft);
            }
            else
            {
                isBandRange = false;
                RainawayLeftActual_Upper = (from w in RainawayActual
                                            where yUpper.ContainsApproximately(w.QOA, 0.00001)
                                            select w).ToList();


                Foo = calculation.BFL;
            }

            var isoUpper = new DoubleRange(D.Max, E.Max);
            Rainaway3Upper = (from w in RainawayActual
                              where isoUpper.ContainsApproximately(w.QOA, 0.00001)
                              select w).ToList();

            uppery = e;

            xabc = D.Spread;

            RainawayCurve = new YSP(NormalizeRainToYAvg(RainawayLeftActual));
        }

        private double RainawayXabc()
        {
            var lower = KWP.MT(NormalizeRainToYAvg(RainawayLeftActual), ryq => ryq.ROA);

            var upper = KWP.MT(NormalizeRainToYAvg(Rainaway3Upper), ryq => ryq.ROA);
            if (!isBandRange)
            {
                var upper2 = KWP.MT(NormalizeRainToYAvg(RainawayLeftActual_Upper), qrq => qrq.ROA);
                upper = upper.Union(upper2);
            }

            return XnRange(upper, lower);

        }

        /// <summary>
        /// Subtracts Foo at each point's QOA from its ROA; e.g. ROA 0.05 with a baseline of 0.02
        /// becomes 0.03.
        /// </summary>
        private List<UZP> NormalizeRainToYAvg(List<UZP> workingSet)
        {
            var result = new List<UZP>();
            foreach (var i in workingSet)
            {
                result.Add(new UZP(i.QOA, i.ROA - Foo(i.QOA, uppery)));
            }

            return result;
        }

        private double RainawayXqxa()
        {
            // The fitted value adds Foo back onto the curve, so the residuals below are measured
            // against actual ROA, not normalized values.
            Func<UZP, UZP> fitted = p => new UZP(p.QOA, RainawayCurve.QT(p.QOA).ROA + Foo(p.QOA, uppery));

            var lower_normal = RainawayLeftActual.Select(p => new UZP(p.QOA, p.ROA - fitted(p).ROA));

            var upper_normal = Rainaway3Upper.Select(p => new UZP(p.QOA, p.ROA - fitted(p).ROA));

            var u1 = KWP.MT(lower_normal, u => u.ROA);
            var u2 = KWP.MT(upper_normal, u => u.ROA);

            if (!isBandRange)
            {
                var upper_normal2 = RainawayLeftActual_Upper.Select(p => new UZP(p.QOA, p.ROA - fitted(p).ROA));

                var u3 = KWP.MT(upper_normal2, u => u.ROA);
                u2 = u2.Union(u3);
            }

            return XnRange(u2, u1);
        }

        /// <summary>
        /// Outer-band values count only a third as much below Min as above Max. With firstRange
        /// [-0.9, 0.6] and secondRange [-0.2, 0.4], the start is -0.3, widened to 0.6, and the
        /// union gives a spread of 0.9.
        /// </summary>
        private static double XnRange(DoubleRange firstRange, DoubleRange secondRange)
        {
            var FalseRange = new DoubleRange(firstRange.Min / 3);

            if (firstRange.Max > 0)
            {
                FalseRange.ExpandToInclude(firstRange.Max);
            }

            var TrueRange = FalseRange.Union(secondRange);

            return TrueRange.Spread;
        }

        private double RainawayXsab()
        {
            var curve = RainawayCurve;
            // The absolute value keeps the result non-negative; with UT 0.002 and D 10 wide it
            // gives 0.02.
            var seemw = Math.Abs(curve.UT * xabc);
            return seemw;
        }

        /// <summary>
        /// IT, PT and NT are recomputed on every read, not cached.
        /// </summary>
        public double IT
        {
            get
            {
                return RainawayXsab();
            }
        }

        public double PT
        {
            get
            {
                return RainawayXqxa();
            }
        }

        public double NT
        {
            get
            {
                return RainawayXabc();
            }
        }

        private readonly DZU Range;
        private readonly List<UZP> RainawayActual;
        private readonly List<UZP> RainawayLeftActual;
        private readonly List<UZP> RainawayLeftActual_Upper;
        private readonly List<UZP> Rainaway3Upper;
        private readonly bool isBandRange;
        private readonly bool uppery;
        private readonly double xabc;


        private readonly Func<double, bool, double> Foo;
        private YSP RainawayCurve;
    }
}
