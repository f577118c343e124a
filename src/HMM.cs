/*
 * Abstract grader base that declares the deviation tolerances a concrete grader must supply. It
 * turns a measured value into a quality grade by passing it, together with the matching tolerance,
 * to CMM.VU. It also supplies tolerance rounding, which is skipped when WU is set. PG reports an
 * effective profile form deviation that NU can override.
 */
using System;
using System.ComponentModel;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary> Cylindrical Accuracy Grader With Profile Form And Slope
    /// </summary>
    [System.ComponentModel.Description("Cylindrical Accuracy Grader With Profile Form And Slope")]
    public abstract class HMM : CMM
    {
        protected HMM(JMM design) : base(design)
        {
        }

        protected HMM(JMM design, double scale) : base(design, scale)
        {
        }

        // Rounding of a calculated tolerance (ISO 1328-1 and AGMA 2015-1): above 10 µm to the
        // whole µm, from 5 to 10 µm to 0.5 µm, below 5 µm to 0.1 µm (RoundToleranceValue); none
        // when WU asks for unrounded values. Values are in metres.
        protected double KG(double P) => RoundTolerance(P);


        [SFL("Total Cumulative Pitch Deviation", "F<sub>p</sub>", MeasurementType.Length)]
        public abstract double IT
        {
            get;
        }

        [SFL("Profile Form Deviation", "f<sub>f&alpha;</sub>", MeasurementType.Length)]
        public abstract double PT
        {
            get;
        }

        [SFL("Profile Slope Deviation", "f<sub>H&alpha;</sub>", MeasurementType.Length)]
        public abstract double NT
        {
            get;
        }

        [SFL("Helix Slope Deviation", "f<sub>H&beta;</sub>", MeasurementType.Length)]
        public abstract double OT
        {
            get;
        }

        [SFL("Helix Form Deviation", "f<sub>f&beta;</sub>", MeasurementType.Length)]
        public abstract double VT
        {
            get;
        }

        public abstract double LT
        {
            get;
        }

        public abstract double WT
        {
            get;
        }

        [SFL("Cumulative Pitch Deviation", "F<sub>pk</sub>", MeasurementType.Length)]
        public abstract double YT
        {
            get;
        }

        public abstract double BT
        {
            get;
        }

        public abstract double ZT
        {
            get;
        }

        public abstract double ST
        {
            get;
        }

        public abstract double TG
        {
            get;
        }

        public abstract double HG
        {
            get;
        }

        public abstract double DG
        {
            get;
        }

        public abstract double UG
        {
            get;
        }

        public abstract double EG
        {
            get;
        }

        public abstract double JG
        {
            get;
        }

        public double ReferenceProfileFormDeviation
        {
            get
            {
                // OT is divided by SCV.SD.TIQG.QXY applied to IU.
                return OT / SCV.SD.TIQG.QXY(IU);
            }
        }

        public double EffectiveProfileFormDeviation
        {
            get
            {
                // When NU.PSXT is set, NU.AHMT replaces the computed PT.
                if (NU.PSXT)
                {
                    return NU.AHMT;
                }
                return PT;
            }
        }
        public override double PG => EffectiveProfileFormDeviation;

        public double RoundTolerance(double target)
        {
            if (WU)
            {
                return target;
            }
            return RoundToleranceValue(target);
        }

        /// <summary>
        /// The static forms ignore WU and always round.
        /// </summary>
        public static double NG(double P) => RoundToleranceValue(P);

        /// <summary>
        /// Outside metric, 0.0000123 rounds to 0.000012. 0.0000073 is doubled to 0.0000146, rounded
        /// to 0.000015 and halved to 0.0000075, and 0.00000432 becomes 0.0000043.
        /// </summary>
        public static double RoundToleranceValue(double target)
        {
            // In metric, the value passes through QXY and is scaled by 1e-6 before the bands;
            // afterwards it is scaled by 1e6 and passed through RXY.
            if (YDM.LYY.JWXT == CALLEMEX.Utility.UnitsAndMeasurements.MeasurementSystem.Metric)
            {
                target = SCV.SU.QOQG.QXY(target) * 0.000001;
            }

            // Bands are tested from the largest down, so exactly 0.00001 falls into the half-step
            // band.
            if (target > 0.00001)
            {
                target = Math.Round(target, 6, MidpointRounding.AwayFromZero);
            }
            else if (target > 0.000005)
            {
                target = Math.Round(target * 2d, 6, MidpointRounding.AwayFromZero) / 2d;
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

        /// <summary>
        /// Each grading method pairs the measured value with a different abstract tolerance (BT,
        /// ST, HG, TG, ZT, DG, UG, EG or JG); the grade is what CMM.VU returns for that pair.
        /// </summary>
        public int PitchDeviationQualityGrade(double target)
        {
            return CMM.VU(target, BT);
        }

        public int ToothToothPitchTolerancequalitygrade(double target)
        {
            return CMM.VU(target, ST);
        }

        public int TotalPitchTolerancequalitygrade(double target)
        {
            return CMM.VU(target, HG);
        }

        public int PitchVariationTolerancequalitygrade(double target)
        {
            return CMM.VU(target, TG);
        }

        public int RunoutTolerancequalitygrade(double target)
        {
            return CMM.VU(target, ZT);
        }

        public int IndividualPitchDeviationQualityGrade(double target)
        {
            return CMM.VU(target, DG);
        }

        public int ToothToothElementComposite(double target)
        {
            return CMM.VU(target, UG);
        }

        public int ToothToothunelementComposite(double target)
        {
            return CMM.VU(target, EG);
        }

        public int TotalCompositeToleranceQualityGrade(double target)
        {
            return CMM.VU(target, JG);
        }

        // The graders under their short names. Profile: total Fα (OG), slope fHα (ZG), form ffα
        // (BG). Pitch: single fpt (VG), sector Fpk (LG), total Fp (WG). Helix: total Fβ (YG),
        // slope fHβ (TD), form ffβ (HD).
        public int OG(double P) => PitchDeviationQualityGrade(P);

        /// <summary>
        /// The short names only forward, so each grades against whichever tolerance its target
        /// method uses; for example, ZG uses UG.
        /// </summary>
        public int ZG(double P) => ToothToothElementComposite(P);

        public int BG(double P) => IndividualPitchDeviationQualityGrade(P);

        public int VG(double P) => ToothToothPitchTolerancequalitygrade(P);

        public int LG(double P) => PitchVariationTolerancequalitygrade(P);

        public int WG(double P) => TotalPitchTolerancequalitygrade(P);

        public int YG(double P) => RunoutTolerancequalitygrade(P);

        public int TD(double P) => TotalCompositeToleranceQualityGrade(P);

        public int HD(double P) => ToothToothunelementComposite(P);

        [Description("The closest integer to the number of teeth divided by 8. The smallest useful value is 2.")]
        public int PtcheightBasket
        {
            get
            {
                // Math.Round defaults to banker's rounding, so a CGM.LG value of 20 gives 2.5 → 2
                // and 28 gives 3.5 → 4; Math.Abs makes the count non-negative whatever sign CGM.LG
                // gives.
                return (int)Math.Round(Math.Abs(CGM.LG(FU)) / 8d);
            }
        }
    }
}
