using CALLEMEX.Gears.Rating.Cylindrical;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.ComponentModel;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    /// <summary>
    /// ISO 6336 2006 Mesh Rating
    /// </summary>
    [Description("ISO 6336 2006 Mesh Single Flank Rating")]
    public class LBG : KBG
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="P">The associated mesh</param>
        public LBG(XBG P) : base(P) { }

        /// <summary>
        /// The ZKGT pinion of the mesh.
        /// </summary>
        public new OBG ZKGT
        {
            get
            {
                return (OBG)base.ZKGT;
            }
            set
            {
                base.ZKGT = value;
            }
        }

        /// <summary>
        /// The gear of the mesh.
        /// </summary>
        public new OBG SKGT
        {
            get
            {
                return (OBG)base.SKGT;
            }
            set
            {
                base.SKGT = value;
            }
        }

        /// <summary>
        /// Creates a new gear rating using the cylindrical gear rating defintion in ISO 6336 (2006)
        /// </summary>
        /// <param name="P"></param>
        /// <returns></returns>
        protected override JFG HDV(QXG P)
        {
            return new OBG((FBG)P, this);
        }

        /// <summary>
        /// gets a ISO 6336 Gear Rating
        /// </summary>
        /// <param name="P">The gear to get</param>
        /// <returns>The ISO 6336 2006 version of the gear</returns>
        public new OBG SGUT(FBG P)
        {
            return (OBG)base.SGUT(P);
        }

        /// <summary>
        /// The standard
        /// </summary>
        [SFL("Rating Standard Name")]
        public override string TDV
        {
            get
            {
                return "ISO 6336:2006";
            }
        }

        /// <summary>
        /// Mesh Stiffness in N/mm/um
        /// </summary>
        [SFL("Mesh Stiffness (Transverse)", "c<sub>&gamma;&alpha;</sub>", MeasurementType.Stiffness)]
        public double SEMT
        {
            get
            {
                return TTMT;
            }
        }

        /// <summary>
        /// Mesh Stiffness in N/mm/um
        /// </summary>
        [SFL("Mesh Stiffness (Face)", "c<sub>&gamma;&beta;</sub>", MeasurementType.Stiffness)]
        public double HJMT
        {
            get
            {
                return 0.85 * SEMT;
            }
        }

        /// <summary>
        /// The Kv exponents
        /// </summary>
        /// <returns></returns>
        protected override double URV()
        {
            // The ratio of DTMT times the face mesh stiffness to 2 * NJMT / UVGT picks which
            // branch supplies the Kv exponent.
            double KVExp1 = DTMT * HJMT / (2 * NJMT / UVGT);
            // At a ratio of exactly 1, both branches return 2, so the two pieces meet with no
            // jump.
            if (KVExp1 >= 1)
            {
                return Math.Sqrt(KVExp1 * 4);
            }
            else
            {
                // Below 1, the result grows linearly from 1. For example, a ratio of 0.5 gives
                // 1.5.
                return KVExp1 + 1;
            }
        }

        /// <summary>
        /// Gets the pinion and gear contact factor
        /// </summary>
        /// <returns></returns>
        protected override double WKV()
        {
            double gHafac = 1;
            double x = 0;
            double gCprat = 1;
            double gFactor = 1; // Pinion and gear tooth, so factor = 1 for both members
            double gCpy = WGMT; // returns C (positve or negative is correct)

            // check correct face width to account for in calc
            if (PKGT.GHGT == MisalignmentContactPatternEnhancements.ContactPatternFavourable)
            {
                // With a favourable contact pattern, the tip relief fraction TJMT is subtracted
                // from the magnitude of C. The outer Abs keeps x non-negative whichever one is
                // larger.
                x = Math.Abs(Math.Abs(gHafac * gCprat * gCpy) - TJMT);
            }
            else
            {
                // In every other case, the overridable YGMT value is added on top of the magnitude
                // of C.
                x = gHafac * gCprat * Math.Abs(gCpy) + gFactor * OverridableBase<double>.TGUG(YGMT);
            }

            // UGMT is a floor, so the result is never below it.
            return Math.Max(x, UGMT);
        }

        /// <summary>
        /// get the dynamic factor calculation method
        /// </summary>
        [Description("Non-dimensional parameter taking into account the effect of tip and root reliefs on the dynamic load.")]
        [SFL("Micro-Geometry Factor for the Dynamic Load", "B<sub>k</sub>", MeasurementType.NotApplicable)]
        public override double FKV
        {
            get
            {
                double absRelief = HTUT;

                // A zero or negative HTUT falls back to FHMT.
                if (absRelief <= 0)
                {
                    absRelief = FHMT;
                }

                // Only the pinion's quality grade selects the branch. Grades from 0 up to but not
                // including 6 use the relief formula, grades from 6 to 12 give 1, and any other
                // grade throws.
                if (ZKGT.IKGT.SJMT.EXL >= 0 && ZKGT.IKGT.SJMT.EXL < 6)
                {
                    // Abs keeps the factor non-negative when the relief term is larger than 1.
                    return Math.Abs(1 - HUDT * absRelief / XKV);
                }
                else if (ZKGT.IKGT.SJMT.EXL >= 6 && ZKGT.IKGT.SJMT.EXL <= 12)
                {
                    return 1;
                }
                else
                {
                    throw new InvalidOperationException("ISO quality grade out of range");
                }
            }
        }

        /// <summary>
        /// Gets KFalpha for this rating
        /// </summary>
        [SFL("Transverse Load Factor (Bending)", "K<sub>F&alpha;</sub>")]
        public override double TKV
        {
            get
            {
                // A user-set override in PKGT bypasses the calculation entirely.
                if (PKGT.CQMT)
                {
                    return PKGT.FQMT;
                }

                double kfAlpha = DGMT;

                // Limit the value to at most JDDT / (0.25 * FYGT + 0.75) and at least 1. For
                // example, with FYGT = 2 the divisor is 1.25.
                kfAlpha = Math.Max(1, Math.Min(kfAlpha, JDDT / (0.25 * FYGT + 0.75)));

                return kfAlpha;
            }
        }

        /// <summary>
        /// Returns the tooth tip relief fraction of the tooth depth
        /// per ISO 6336
        /// </summary>
        public double TJMT
        {
            get
            {
                // Take the larger of the pinion and gear GM(5) values.
                double x = ZKGT.IKGT.HQMT.GM(5);
                double y = SKGT.IKGT.HQMT.GM(5);
                return Math.Max(x, y);
            }
        }

        /// <summary>
        /// Single tooth stiffness derived from the pinion and gear tangential stiffnesses
        /// </summary>
        public double GJMT
        {
            get
            {
                // Convert the tangential stiffness to N/mm/um
                double csPinion = ZKGT.IPGT * 1e6;
                double csGear = SKGT.IPGT * 1e6;
                double bethadash = YUB.CCDG;
                double fphit = ADUT;
                double wbt = QGMT * 1000;

                // Scale the pinion stiffness by the width term and the pinion-to-gear stiffness
                // ratio. Both exponents are applied to values already in N/mm/um, and wbt is QGMT
                // multiplied by 1000.
                double csbg = csPinion * Math.Pow(10.0 / wbt, 0.33) * Math.Pow(csPinion / csGear, 0.66);

                // Divide by the basic rack and pitch term. A product of 1500 leaves csbg unchanged
                // by this step.
                csbg /= Math.Pow(bethadash * fphit / 1500, 0.33);

                // Clamp csbg to the range 3 to 16 N/mm/um before converting back. For example, a
                // raw value of 20 becomes 16, and a raw value of 2 becomes 3.
                csbg = Math.Max(Math.Min(csbg, 16.0), 3.0);

                // Return the value in the same scale as IPGT, undoing the 1e6 applied above.
                return csbg * 1e-6;
            }
        }

        /// <summary>
        /// Helix Angle Factor (Contact)
        /// </summary>
        [SFL("Helix Angle Factor (Contact)", "Z<sub>&beta;</sub>")]
        public override double DKV
        {
            get
            {
                // The factor is 1 at a zero MBO angle and grows as the angle increases.
                return 1 / Math.Sqrt(Math.Cos(ZKGT.MBO));
            }
        }

        /// <summary>
        /// Deep Tooth Factor
        /// </summary>
        [SFL("Deep Tooth Factor", "Y<sub>DT</sub>")]
        public double DJMT
        {
            get
            {
                // The coarser of the two quality grades decides. A deep tooth factor below 1
                // applies only when both grades are 4 or better.
                double qual = Math.Max(ZKGT.IKGT.SJMT.EXL, SKGT.IKGT.SJMT.EXL);

                if (qual <= 4)
                {
                    if (SHDT > 2.5)
                    {
                        return 0.7;
                    }
                    else if (SHDT > 2.05)
                    {
                        // The straight line meets the constant branches at both ends. At SHDT =
                        // 2.5 it gives about 0.701, and at 2.05 it gives about 1.001.
                        return -0.666 * SHDT + 2.366;
                    }
                }
                return 1.0;
            }
        }

        /// <summary>
        /// Checks gear quality and high contact ratio of the mesh
        /// </summary>
        protected override void updateStatus(HAL status)
        {
            base.updateStatus(status);

            var highMeshStatus = PXL.TT(status, this, x => x.FYGT);
            // Values of FYGT below 1.0 or above 2.5 tag this status with the geometry scope.
            if (highMeshStatus.NT(1.0) || highMeshStatus.AT(2.5))
            {
                highMeshStatus.QT.IBRG = TLG.GeometryScope.ToString();
            }

            highMeshStatus = PXL.TT(status, this, x => x.SHDT);
            if (highMeshStatus.AT(2.5))
            {
                highMeshStatus.QT.IBRG = TLG.GeometryScope.ToString();
            }

            // Method C with NTMT above 3 triggers a warning that the 1996 curves are used. LKV
            // tests the same condition to append " (1996)".
            if (PTMT == DynamicFactorMethods.MethodC && NTMT > 3)
            {
                status.QT(methodCCurveLimitWarning, SCV.YU.TEQG(3d, true));
            }

            if (UJMT)
            {
                var qualPinion = ZKGT.IKGT.SJMT;
                var qualGear = SKGT.IKGT.SJMT;
                var minQual = 6;

                WXL flag;

                // The plain warning is used only when both pitch grades are below 6. If either
                // gear is grade 6 or coarser, the low-precision warning lists both grades.
                if (qualPinion.QXL < (int)minQual && qualGear.QXL < (int)minQual)
                {
                    flag = status.QT(highContactRatioWarning, Name);
                }
                else
                {
                    flag = status.JT(highContactRatioLowPrecisionWarning, Name, "(" + qualPinion.QXL + "," + qualGear.QXL + ")");
                }

                flag.IBRG = TLG.GeometryScope.ToString();
            }
        }

        protected override double VKV
        {
            get
            {
                // Piecewise in NTMT: 2 at 0.2 or below, 1 above 3.0, and linear in between. The
                // line gives about 1.9996 at 0.2 and 1.0 at 3.0.
                if (NTMT <= 0.2)
                {
                    return 2;
                }
                else if (NTMT > 3.0)
                {
                    return 1;
                }
                return -0.357 * NTMT + 2.071;
            }
        }

        /// <summary>
        /// Dynamic Factor Source
        /// </summary>
        [SFL("Dynamic Factor Source", MeasurementType.Text)]
        public override string LKV
        {
            get
            {
                var source = base.LKV;
                if (PTMT == DynamicFactorMethods.MethodC && NTMT > 3)
                {
                    source += " (1996)";
                }
                return source;
            }
        }

        /// <summary>
        /// Whether the mesh has a transverse contact ratio above 2
        /// </summary>
        public bool UJMT
        {
            get
            {
                // The threshold is strict, so a contact ratio of exactly 2 does not count as high.
                return FYGT > 2;
            }
        }

        /// <summary>
        /// Added due to the addition of method C curves being caused by
        /// the addition of tangential gear ratios
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var item in base.invalidReportableProperties)
                {
                    yield return item;
                }

                // JUMT and DJMT are reported invalid only when both the FCUT and ICUT settings are
                // on.
                if (PKGT.FCUT && PKGT.ICUT)
                {
                    yield return () => JUMT;
                    yield return () => DJMT;
                }
            }
        }

        #region translated strings

        /// <summary>
        /// {0} mesh is a high contact ratio mesh.
        /// MASTA does not consider pitch accuracy grades of (pinion, gear)
        /// to be high precision.
        /// The single pair tooth contact factor calculation for high precision gears has been used.
        /// ISO does not give a suggestion for this factor for high contact ratio, low precision gears.
        /// Care should be taken when interpreting results.
        /// </summary>
        [ParameterDescription("Mesh Name", "Pitch Accuracy Grade")]
        private static readonly TranslatableString2Parameters highContactRatioLowPrecisionWarning = "{0} is a high transverse contact ratio mesh. MASTA does not consider pitch accuracy grades of {1} to be high precision. The single pair tooth contact factor calculation for high precision gears has been used. ISO does not give a suggestion for this factor for high contact ratio, low precision gears. Care should be taken when interpreting results.";

        /// <summary>
        /// {0} mesh is a high contact ratio mesh.
        /// The single tooth tooth contact factor for these gears has been calculated
        /// as for high precision gears.
        /// </summary>
        [ParameterDescription("Mesh Name")]
        private static readonly TranslatableString1Parameter highContactRatioWarning = "{0} is a high transverse contact ratio mesh. The single pair tooth contact factor for these gears been calculated as for high precision gears.";

        /// <summary>
        /// "ISO 6336:2006 dynamic factor method C curves only extend to {0} for the 
        /// dynamic factor parameter. Using ISO 6336:1996 method C
        /// to calculate the dynamic factor."
        /// </summary>
        [ParameterDescription("3 m/s")]
        private static readonly TranslatableString1Parameter methodCCurveLimitWarning = "ISO 6336:2006 dynamic factor method C curves only extend to {0} for the dynamic factor parameter. Using ISO 6336:1996 method C to calculate the dynamic factor.";
        #endregion
    }
}
