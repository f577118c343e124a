/*
 * Computes tolerances from an average pitch diameter and XU, taking quality numbers from a KMM
 * variant. Each tolerance evaluates a power formula, scales it by 1e-6 and passes it through the
 * static RoundTolerance, which rounds in bands and handles metric conversion. TMM reuses that
 * rounding with its own formulas and variant.
 */
using System;

namespace CALLEMEX
{
    /// <summary> AGMA 2000 Accuracy Grader
    /// </summary>
    [System.ComponentModel.Description("AGMA 2000 Accuracy Grader")]
    public class ZUM : CMM
    {
        public ZUM(JMM design) : base(design)
        {
        }

        public double AveragePitchDiameter
        {
            get
            {
                // RBO is divided by cos(MBO); with MBO 0 it equals RBO.
                return FU.RBO / Math.Cos(FU.MBO);
            }
        }

        internal virtual KMM MethodVariant
        {
            get
            {
                // Throws InvalidCastException when NU is not a KMM; TMM overrides this.
                return (KMM)NU;
            }
        }

        static bool IsMetric
        {
            get
            {
                return (YDM.LYY.JWXT == CALLEMEX.Utility.UnitsAndMeasurements.MeasurementSystem.Metric);
            }
        }

        /// <summary> Rounds a tolerance value to the reporting precision.
        /// </summary>
        public static double RoundTolerance(double target)
        {

            if (IsMetric)
            {
                // In metric, the value passes through QXY and is scaled by 1e-6 before the bands
                // apply; it is scaled by 1e6 and passed through RXY afterwards.
                target = SCV.SU.QOQG.QXY(target)*0.000001;

            }
            // In metric, values above 0.4e-6 reach the 0.1e-6 band; imperial values must exceed
            // 1e-6.
            double tempFiddle = IsMetric ? 0.4 : 1d;

            // Each band adds 0.7 of a step and floors, so a value 0.3 of a step or more above a
            // multiple rounds up. For example, 0.000124 becomes 0.00013, while 0.000121 becomes
            // 0.00012.
            if (target > 0.0001)
            {
                double multiplied = target * 100000d;
                double newplusTempFiddle = multiplied + 0.7d;
                double newnew = Math.Floor(newplusTempFiddle);
                target = newnew * 0.00001;
            }
            else if (target > 0.00001)
            {
                double multiplied = target * 1000000d;
                double newplusminus = multiplied + 0.7d;
                double nearundered = Math.Floor(newplusminus);
                target = nearundered * 0.000001;
            }
            else if (target > tempFiddle*0.000001)
            {
                double multiplied = target * 10000000d;
                double respoomed = multiplied + 0.7d;
                double newnewnew = Math.Floor(respoomed);
                target = newnewnew * 0.0000001;
            }
            else if (IsMetric)
            {
                // Small metric values are set to the fixed floor 0.0000004 rather than rounded.
                target = 0.0000004;
            }
            else
            {
                target = Math.Round(target, 7, MidpointRounding.AwayFromZero);
            }
            if (YDM.LYY.JWXT == CALLEMEX.Utility.UnitsAndMeasurements.MeasurementSystem.Metric)
            {
                target = SCV.SU.QOQG.RXY(target * 1000000);
            }
            return target;
        }

        public override double KT
        {
            get
            {
                double returnValue = (7.289d * Math.Pow(AveragePitchDiameter, 0.177d) * Math.Pow(XU, 0.401d) * Math.Pow(1.42d, (double)(8 - MethodVariant.FSXT)));
                double millimicrons = returnValue * 0.000001d;
                double targetValue = RoundTolerance(millimicrons);
                return targetValue;
            }
        }

        double QualityFactor
        {
            get
            {
                // This falls by 5.0337 per decade of XU; at XU 1 it is 6.5562.
                double returnValue = (6.5562d - 5.0337d * Math.Log10(XU));
                return returnValue;
            }
        }

        public override double CT
        {
            get
            {
                double returnValue = 0.0d;
                if (AveragePitchDiameter <= 20.2d)
                {
                    returnValue = 38.1d * Math.Pow(0.7953d * XU, 0.1477d * Math.Pow(XU, 0.15d)) * Math.Pow(1.16d, 10d - QualityFactor) * Math.Pow(1.4d, (double)(8 - MethodVariant.XSXT));
                    // For XU 1 and an average diameter of 10, the added term is −0.15·(−0.27)·10 =
                    // 0.405.
                    if (XU <= 1.27)
                    {
                        returnValue += (-0.15d * (XU - 1.27d) * (20 - AveragePitchDiameter));
                    }
                }
                else
                {
                    returnValue = 36.83d * Math.Pow(0.03937d * AveragePitchDiameter * XU, 0.1477d * Math.Pow(XU, 0.15d)) * Math.Pow(1.16d, 10d - QualityFactor) * Math.Pow(1.4d, (double)(8 - MethodVariant.XSXT));
                }
                double millimicrons = returnValue * 0.000001d;
                double targetValue = RoundTolerance(millimicrons);
                return targetValue;
            }
        }

        public override double FT
        {
            get
            {
                double internalvalue = Math.Pow(1.4d, (double)(8 - MethodVariant.XSXT));
                double returnValue = internalvalue;
                // Boundaries are inclusive here, so diameters of exactly 20 and 32 use the lower
                // branches.
                if (AveragePitchDiameter <= 20d)
                {
                    returnValue *= (63.92d * Math.Pow(AveragePitchDiameter, -0.24d) * Math.Pow(XU, 0.24d));
                }
                else if (AveragePitchDiameter <= 32d)
                {
                    returnValue *= (46.11d * Math.Pow(AveragePitchDiameter, -0.13d) * Math.Pow(XU, 0.23d));
                }
                else
                {
                    returnValue *= (29.22d * Math.Pow(XU, 0.24d));
                }

                double millimicrons = returnValue * 0.000001d;
                double targetValue = RoundTolerance(millimicrons);
                return targetValue;
            }
        }

        public override double XT
        {
            get
            {
                double returnValue = (14.255d * Math.Pow(AveragePitchDiameter, 0.238d) * Math.Pow(XU, 0.722d) * Math.Pow(1.4d, (double)(8 - MethodVariant.XSXT)));
                double millimicrons = returnValue * 0.000001d;
                double targetValue = RoundTolerance(millimicrons);
                return targetValue;
            }
        }

        public double IndividualPitchDeviation
        {
            get
            {
                // This is the only formula here driven by KSXT.
                double returnValue = (8.125d * Math.Pow(AveragePitchDiameter, 0.154d) * Math.Pow(XU, 0.589d) * Math.Pow(1.4d, (double)(8 - MethodVariant.KSXT)));
                double millimicrons = returnValue * 0.000001d;
                double targetValue = RoundTolerance(millimicrons);
                return targetValue;
            }
        }

        [System.ComponentModel.Description("Formerly Total Load Tolerance")]
        public double CompositeToothToothDifference
        {
            get
            {
                double returnValue = ((-0.0062 * KWP.KT(MethodVariant.CSXT)) + (0.34641d * KWP.RT(MethodVariant.CSXT)) - (6.8371d * MethodVariant.CSXT) + 48.148d);
                // Above PU 25, the base value is multiplied by 0.0974·PU^0.72; at PU 100 that
                // factor is about 2.68.
                if (PU > 25d)
                {
                    returnValue *= (0.0974d * Math.Pow(PU, 0.72d));
                }

                double millimicrons = returnValue * 0.000001d;
                double targetValue = RoundTolerance(millimicrons);
                return targetValue;
            }
        }

        protected override string AT
        {
            get
            {
                return "AGMA 2000-A88";
            }
        }
    }
}
