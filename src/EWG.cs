using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Translation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

namespace CALLEMEX
{
    /// <summary>
    /// Encapsulates an external AGMA 2101 gear
    /// </summary>
    [Description("AGMA 2101 Gear Single Flank Rating")]
    public sealed class EWG : CylindricalGearSingleFlankRating
    {
        private readonly XYO surfaceAngleLock = new XYO();

        /// <summary>
        /// Create the new external gear
        /// </summary>
        /// <param name="P">The parent gear</param>
        /// <param name="TT">The gear set</param>
        public EWG(FWG P, CWG TT)
            : base(P, TT)
        {
        }

        static readonly TranslatableString0Parameters NDD = "Single Pitch Deviation AGMA ( f_pt ) cannot be calculated, " +
            "as the Normal Module is out of range.";
        static readonly TranslatableString0Parameters ODD = "Unable to determine Transmission Accuracy Number. " +
            "Tolerance Diameter is out of range.";

        #region Typed accessors

        /// <summary>
        /// The gear being rated
        /// </summary>
        public new FWG IKGT
        {
            get
            {
                return (FWG)base.IKGT;
            }
            set
            {
                base.IKGT = value;
            }
        }

        /// <summary>
        /// The gear set being rated
        /// </summary>
        public new CWG FUV
        {
            get
            {
                return (CWG)base.FUV;
            }
            set
            {
                base.FUV = value;
            }
        }

        /// <summary>
        /// The basic rack of the gear
        /// </summary>
        public new XWG PKGT
        {
            get
            {
                return (XWG)base.PKGT;
            }
            set
            {
                base.PKGT = value;
            }
        }

        /// <summary>
        /// The geometry of the gear
        /// </summary>
        public YYD EIUT => IKGT.EIUT;

        /// <summary>
        /// The material of the gear
        /// </summary>
        public JHD JIUT => IKGT.SDV;

        /// <summary>
        /// The material of the gear
        /// </summary>
        public override WHD Material => JIUT;

        /// <summary>
        /// Gets the quality number of the gear
        /// </summary>
        public int QIUT => IKGT.PLUT.QXL;

        #endregion

        #region Strength Results

        /// <summary>
        /// Tooth form factor
        /// </summary>
        [SFL("Tooth Form Factor", "Y", MeasurementType.NotApplicable, new UVL[] { })]
        public double RIUT
        {
            get
            {
                double thickness = ENUT;
                // This is the Lewis-style form factor. It uses the tooth thickness ENUT and the
                // parabola height SPUT at the load angle KPUT, divided by the helical factor CNUT.
                double formFactor = FNUT / (Math.Cos(KPUT) / Math.Cos(FUV.UDUT)
                    * (6.0 * SPUT / (KWP.RT(thickness) * CNUT) - Math.Tan(KPUT) / thickness));
                double angleFactor = Math.Cos(PKGT.YLUT) / Math.Cos(EIUT.JBO);
                return formFactor * angleFactor;
            }
        }

        /// <summary>
        /// Geometry factor J
        /// </summary>
        [SFL("Geometry Factor J", "J", MeasurementType.NotApplicable, new UVL[] { })]
        public double VWGT => AGY
                    ? 0.0
                    : RIUT * FUV.MVUT / (KNUT * FUV.VRDT);

        /// <summary>
        /// Rim backup ratio
        /// </summary>
        [SFL("Backup Ratio", "m<sub>B</sub>", MeasurementType.NotApplicable, new UVL[] { })]
        public double KIUT => Math.Abs(DTUT / TUL);

        /// <summary>
        /// Rim thickness factor
        /// </summary>
        [SFL("Rim Thickness Factor", "K<sub>B</sub>", MeasurementType.NotApplicable, new UVL[] { })]
        public override double DQV
        {
            get
            {
                // The rim factor applies only when the LYY option is on and the backup ratio is
                // below 1.2. Otherwise it is 1. For example, a ratio of 1.0 gives 1.6*ln(2.242) ≈
                // 1.29.
                if (PLG.LYY.WEUT && KIUT < 1.2)
                {
                    return 1.6 * Math.Log(2.242 / KIUT);
                }
                return 1.0;
            }
        }

        #endregion

        #region Hardness ratio factor

        /// <summary>
        /// False for the listed steel material classes
        /// </summary>
        public bool UXTT
        {
            get
            {
                switch (JIUT.BCMT)
                {
                    case Materials.AGMAMaterialClasses.SAE_AMS_4130:
                    case Materials.AGMAMaterialClasses.AISI_8620:
                    case Materials.AGMAMaterialClasses.AISI_8822:
                    case Materials.AGMAMaterialClasses.AISI_9310:
                    case Materials.AGMAMaterialClasses.DIN_16MnCr5:
                    case Materials.AGMAMaterialClasses.DIN_20MnCr5:
                    case Materials.AGMAMaterialClasses.DIN_18CrNiMo7_6:
                    case Materials.AGMAMaterialClasses.DIN_34CrNiMo6:
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// True for the listed steel material classes
        /// </summary>
        public bool MFV
        {
            get
            {
                switch (JIUT.BCMT)
                {
                    case Materials.AGMAMaterialClasses.SAE_AMS_4130:
                    case Materials.AGMAMaterialClasses.DIN_16MnCr5:
                    case Materials.AGMAMaterialClasses.DIN_20MnCr5:
                    case Materials.AGMAMaterialClasses.DIN_18CrNiMo7_6:
                    case Materials.AGMAMaterialClasses.DIN_34CrNiMo6:
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Hardness ratio factor
        /// </summary>
        [SFL("Hardness Ratio Factor", "Z<sub>W</sub>", MeasurementType.NotApplicable, new UVL[] { })]
        [Description("A value of 1 will be shown when using a Custom SN Curve and the 'Apply Derating Factors to Custom SN Curve' on the gear's material is deselected.")]
        public double JMV
        {
            get
            {
                // When HasRangeFactorsContact is false the factor is 1, which matches the note on the attribute
                // about custom SN curves.
                if (!HasRangeFactorsContact)
                {
                    return 1.0;
                }
                // The ZKGT gear of the set always gets 1, so the adjustment only ever applies to
                // the other gear.
                if (this == FUV.ZKGT)
                {
                    return 1.0;
                }
                // Both gears outside the listed steel classes give 1, with no hardness adjustment.
                if (FUV.ZKGT.UXTT && FUV.SKGT.UXTT)
                {
                    return 1.0;
                }
                if (FUV.ZKGT.UXTT && FUV.SKGT.MFV)
                {
                    // The rate term decays exponentially with IPGT. Because IPGT is scaled by 1e6
                    // before the exponent, it is taken in a base unit that this scaling converts.
                    double factor = 0.00075 * Math.Pow(Math.E, -0.4488 * IPGT / 6.0 * 1e6);
                    // The adjustment grows as this gear's Material.ICV falls below 450 and turns
                    // negative above it.
                    return 1.0 + factor * (450.0 - Material.ICV);
                }

                // The ratio is taken as the ZKGT gear's RADG over the SKGT gear's RADG, whichever
                // gear is being rated.
                double hardnessRatio = FUV.ZKGT.Material.RADG / FUV.SKGT.Material.RADG;

                double ratioFactor;
                // The ratio factor is zero below 1.2 and held at 0.00698 above 1.7. In between it
                // is linear, for example a ratio of 1.5 gives 0.00898*1.5-0.00829 = 0.00518.
                if (hardnessRatio < 1.2)
                {
                    ratioFactor = 0.0;
                }
                else if (hardnessRatio > 1.7)
                {
                    ratioFactor = 0.00698;
                }
                else
                {
                    ratioFactor = 0.00898 * hardnessRatio - 0.00829;
                }

                // The factor scales with FUV.GVGT minus one, so a GVGT of 1 always gives exactly
                // 1.
                return 1.0 + ratioFactor * (FUV.GVGT - 1.0);
            }
        }

        [Description("A value of 1 will be shown when using a Custom SN Curve and the 'Apply Derating Factors to Custom SN Curve' on the gear's material is deselected.")]
        [SFL("Reliability Factor Contact", "Y<sub>Z</sub>", MeasurementType.NotApplicable, new UVL[] { })]
        public double EYGT => !HasRangeFactorsContact ? 1.0 : FUV.EOUT();

        [SFL("Reliability Factor Bending", "Y<sub>Z</sub>", MeasurementType.NotApplicable, new UVL[] { })]
        [Description("A value of 1 will be shown when using a Custom SN Curve and the 'Apply Derating Factors to Custom SN Curve' on the gear's material is deselected.")]
        public double JYGT => !HasRangeFactorsBending ? 1.0 : FUV.EOUT();

        #endregion

        #region The safety factor

        /// <summary>
        /// Get the combined derating for the given failure mode
        /// </summary>
        /// <param name="P">The failure mode</param>
        /// <returns>The inverse of the combined factors</returns>
        protected override double FailureProbability(Materials.FailureModes P)
        {
            // Only failure modes in GIP.KLRT are accepted. Any other mode throws instead of
            // returning a factor.
            if (!GIP.KLRT.Contains(P))
            {
                throw new ArgumentException("Invalid failure mode for metal gears.");
            }
            double factors;
            // Contact and scuffing modes use the contact reliability factor and divide by the
            // hardness ratio factor. Every other accepted mode uses the bending reliability factor
            // scaled by 1 + XJV.
            if (P == Materials.FailureModes.ContactStrength || P == Materials.FailureModes.StaticContact || P == Materials.FailureModes.ScuffingThermalFlash)
            {
                factors = FUV.UBGT * EYGT / JMV;
            }
            else
            {
                factors = FUV.UBGT * JYGT * (1.0 + XJV);
            }
            // The combined factors are returned inverted, so a larger derating gives a smaller
            // result.
            return 1.0 / factors;
        }

        /// <summary>
        /// Theoretical load for the gear
        /// </summary>
        /// <returns>The load</returns>
        protected override double CalculatedBendingStress()
        {
            // When AGY is set the load is NaN, so no rating comes from geometry that is flagged as
            // invalid.
            if (AGY)
            {
                return Double.NaN;
            }
            return FUV.CDUT * BendingStressScale * LoadDistributionFactor;
        }

        #endregion

        #region Stress conversions

        /// <summary>
        /// The scale from load to bending stress
        /// </summary>
        double BendingStressScale => FUV.YBDT * FUV.PUV * FUV.MOUT * DQV / (FUV.UVGT * FUV.UOUT * VWGT);

        /// <summary>
        /// The load distribution factor
        /// </summary>
        double LoadDistributionFactor => FUV.ZUTT;

        /// <summary>
        /// Convert the units of measurement from load to stress
        /// </summary>
        /// <param name="P">The load</param>
        /// <param name="TT">Apply the load distribution factor if true</param>
        /// <returns>The stress</returns>
        public override double ContactStressAt(double P, bool TT)
        {
            // ContactStressAt and BendingStressAt are exact inverses for the same TT. The load distribution factor is
            // divided out here and multiplied back in BendingStressAt.
            double stress = P / BendingStressScale;
            if (TT)
            {
                stress /= LoadDistributionFactor;
            }
            return stress;
        }

        /// <summary>
        /// Convert the units of measurement from stress to load
        /// </summary>
        /// <param name="P">The stress</param>
        /// <param name="TT">Apply the load distribution factor if true</param>
        /// <returns>The load</returns>
        public override double BendingStressAt(double P, bool TT)
        {
            double load = P * BendingStressScale;
            if (TT)
            {
                load *= LoadDistributionFactor;
            }
            return load;
        }

        /// <summary>
        /// Strength limit
        /// </summary>
        protected override double CalculatedContactStress()
            => FUV.JOUT;

        /// <summary>
        /// Convert the units of measurement from contact stress to load
        /// </summary>
        /// <param name="P">The contact stress</param>
        /// <param name="TT">Apply the gear set scale if true</param>
        /// <returns>The load</returns>
        public override double PermissibleContactStressAt(double P, bool TT)
        {
            // Contact stress goes as the square root of load (FUV.JOUT), so the load is the square of the stress;
            // PermissibleBendingStressAt below undoes this by taking the root.
            double stress = KWP.RT(P);
            if (TT)
            {
                stress /= KWP.RT(FUV.QOUT);
            }
            return stress;
        }

        /// <summary>
        /// Convert the units of measurement from load to contact stress
        /// </summary>
        /// <param name="P">The load</param>
        /// <param name="TT">Apply the gear set scale if true</param>
        /// <returns>The contact stress</returns>
        public override double PermissibleBendingStressAt(double P, bool TT)
        {
            // This is the inverse of PermissibleContactStressAt. Math.Sqrt of a negative load gives NaN.
            double load = Math.Sqrt(P);
            if (TT)
            {
                // The root of the load is multiplied by QOUT, as FUV.JOUT does, while PermissibleContactStressAt
                // divides the square by QOUT squared. So the two are exact inverses for either TT.
                load *= FUV.QOUT;
            }
            return load;
        }

        #endregion

        #region Pitting Power Rating

        /// <summary>
        /// Allowable contact load factor
        /// </summary>
        [SFL("Allowable Contact Load Factor", "K<sub>az</sub>", MeasurementType.Pressure, new UVL[] { })]
        public double XIUT
        {
            get
            {
                // This is the allowable contact load factor, built from the set factors and the
                // square of allowable over calculated-scale stress.
                double factor = FUV.VYGT / FUV.YBDT / FUV.PUV / GQV / FUV.ZUTT / FUV.SWGT / FUV.LVUT;
                double stressRatio = IJV / FUV.JQV;
                return factor * stressRatio * stressRatio;
            }
        }

        /// <summary>
        /// Stress cycle factor
        /// </summary>
        [SFL("Stress Cycle Factor For Pitting", "Z<sub>N</sub>", MeasurementType.NotApplicable, new UVL[] { }, Shorthand = "Stress Cycle Factor")]
        public override double YJV
        {
            get { return base.YJV; }
        }

        #endregion

        #region Accuracy description

        /// <summary>
        /// Transmission accuracy number
        /// </summary>
        public double AIUT
        {
            get
            {
                double toleranceTerm;
                // The tolerance term has two branches, split at a tolerance diameter of 0.4. The
                // diameter is scaled by 1e3 inside each branch before use.
                if (IIUT <= 0.4)
                {
                    toleranceTerm = 3e-3 * IIUT * 1e3 + 5.2;
                }
                else
                {
                    toleranceTerm = 1.2e-1 * Math.Sqrt(IIUT * 1e3) + 4.0;
                }
                // The grade comes from the log ratio of the single pitch deviation, scaled by 1e6,
                // to a module-and-diameter tolerance, divided by the step 0.3466 and offset by 5.
                // Math.Abs keeps the log defined when the deviation is negative, but a zero
                // deviation gives negative infinity.
                double grade = (Math.Log(Math.Abs(PIUT * 1e6)) -
                    Math.Log(3e-1 * UBO * 1e3 + toleranceTerm)) /
                    0.3466 + 5e0;
                // The grade is rounded up to a whole number and capped at 12, with no lower cap.
                return Math.Min(12, Math.Ceiling(grade));
            }
        }

        /// <summary>
        /// Tolerance Diameter
        /// </summary>
        [SFL("Tolerance Diameter", "d<sub>T</sub>", MeasurementType.Length, new UVL[] { })]
        public double IIUT => Math.Abs(HWO - 2.0 * UBO);

        /// <summary>
        /// Single Pitch Deviation AGMA
        /// </summary>
        [SFL("Single Pitch Deviation AGMA", "f<sub>pt</sub>", MeasurementType.LengthVeryShort, new UVL[] { }, Shorthand = "Single Pitch Deviation")]
        public double PIUT => IKGT.NLUT.KT;

        #endregion

        #region Power Calculations

        /// <summary>
        /// Pitting resistance power rating
        /// </summary>
        [SFL("Pitting Resistance Power Rating", "P<sub>az</sub>", MeasurementType.Power, new UVL[] { })]
        public double NIUT
        {
            get
            {
                return CalculatePittingPower(IJV, FUV.YBDT);
            }
        }

        private double CalculatePittingPower(double P, double TT)
        {
            // This is the speed part of the power formula. The 2000 and the final 1000 factor are
            // unit scalings paired with each other.
            double speedTerm = TTO * FUV.UVGT / 2000.0;
            double factorTerm = FUV.VYGT / (TT * FUV.PUV * FUV.MOUT * FUV.ZUTT * FUV.SWGT);
            double stressTerm = P / FUV.JQV;
            // The stress ratio is squared, then scaled by the sizes of this gear's ZDL and of the ZKGT
            // gear's ZDL (an internal gear's is signed). For the ZKGT gear itself that means ZDL squared.
            stressTerm = stressTerm * stressTerm * Math.Abs(ZDL);
            if (this == FUV.ZKGT)
            {
                stressTerm *= Math.Abs(ZDL);
            }
            else
            {
                stressTerm *= Math.Abs(FUV.OTGT(this).ZDL);
            }
            return speedTerm * factorTerm * stressTerm * 1000.0;
        }

        /// <summary>
        /// Allowable transmitted power for pitting resistance at unity service factor
        /// </summary>
        [SFL("Allowable Transmitted Power for Pitting Resistance at Unity Service Factor",
            "P<sub>azu</sub>", MeasurementType.Power, new UVL[] { })]
        public double VIUT
        {
            get
            {
                // The allowable stress at unity service factor is derated by the stress cycle and
                // hardness factors and divided by UBGT. It is then passed with a scale of 1 in
                // place of YBDT.
                double stress = OJV * YJV * JMV / FUV.UBGT;
                return CalculatePittingPower(stress, 1.0);
            }
        }

        /// <summary>
        /// Allowable transmitted power for bending strength at unity service factor
        /// </summary>
        [SFL("Allowable Transmitted Power for Bending Strength at Unity Service Factor",
            "P<sub>ayu</sub>", MeasurementType.Power, new UVL[] { })]
        public double LIUT
        {
            get
            {
                double speedTerm = TTO / 2000.0 * ZDL / FUV.PUV;
                double geometryTerm = FUV.UVGT * FUV.UOUT / FUV.MOUT;
                // CGUT is resolved through TGUG, so an overridden value takes precedence over the
                // calculated one.
                double stressTerm = VWGT / FUV.ZUTT / DQV * VJV * SJV * CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(CGUT);
                return speedTerm * geometryTerm * stressTerm * 1000.0;
            }
        }

        /// <summary>
        /// Allowable transmitted power for bending strength
        /// </summary>
        [SFL("Allowable Transmitted Power For Bending Strength",
            "P<sub>ay</sub>", MeasurementType.Power, new UVL[] { })]
        public double WIUT
        {
            get
            {
                // This differs from the unity-service-factor power only by the extra division by
                // YBDT and by using PJV as the stress.
                double speedTerm = TTO / 2000.0 * ZDL / FUV.YBDT / FUV.PUV;
                double geometryTerm = FUV.UVGT * FUV.UOUT / FUV.MOUT;
                double stressTerm = VWGT / FUV.ZUTT / DQV * PJV;
                return speedTerm * geometryTerm * stressTerm * 1000.0;
            }
        }

        /// <summary>
        /// Allowable unit load for bending
        /// </summary>
        [SFL("Allowable Unit Load For Bending Strength", "U<sub>ay</sub>", MeasurementType.Pressure, new UVL[] { })]
        public double YIUT
        {
            get
            {
                // The helix angle MBO is divided out through its cosine to give the unit load in
                // the normal plane.
                double factor = VWGT / Math.Cos(MBO) / FUV.YBDT / FUV.PUV / GQV / FUV.ZUTT / DQV;
                return factor * PJV;
            }
        }

        #endregion

        #region Gear geometric properties

        /// <summary>
        /// Pitch radius
        /// </summary>
        public double BIUT => 0.5 * SYO / Math.Cos(MBO);

        /// <summary>
        /// Base radius
        /// </summary>
        public double ZIUT => BIUT * Math.Cos(DVGT);

        public double SIUT => 0.5 * RTUT / UBO;

        // Standard pitch radius in module units, as the virtual outside radius (DPUT) takes it off.
        public double XTUT => BIUT;

        public double HPUT
        {
            get
            {
                double cosine = Math.Cos(MBO);
                // The virtual pitch diameter of a helical gear is the pitch diameter over cos³ of
                // the helix angle. At zero helix it equals SYO.
                return SYO / (cosine * cosine * cosine);
            }
        }

        public double TPUT => HPUT / 2.0;

        public double GPUT => TPUT * Math.Cos(EIUT.JBO);

        public double DPUT => TPUT + SIUT - XTUT;

        public double UPUT
        {
            get
            {
                EWG mate = FUV.OTGT(this);
                double mateBase = mate.GPUT;
                double ownBase = GPUT;
                return (mateBase + ownBase) * Math.Tan(FUV.UDUT);
            }
        }

        public double MPUT
        {
            get
            {
                EWG mate = FUV.OTGT(this);
                double length = UPUT;
                double mateOuter = mate.DPUT;
                double mateBase = mate.GPUT;
                // The mate's outer radius must be at least its base radius, or the square root
                // gives NaN.
                double result = length - Math.Sqrt(mateOuter * mateOuter - mateBase * mateBase);
                return result;
            }
        }

        public double EPUT => MPUT + FUV.LOUT;

        public double JPUT
        {
            get
            {
                double angle = 0;
                double ratio;
                // A spur gear with an extended addendum/dedendum uses the lengths from the set to
                // find the angle. Other spur gears fall through to the outer-radius formula below.
                if (MBO == 0)
                {
                    if (FUV.HOUT == Gears.GearDesigns.Cylindrical.SpurGearLoadSharingCodes.LoadAtHPSTC)
                    {
                        double length;
                        if (this == FUV.ZKGT)
                        {
                            length = FUV.ZOUT;
                        }
                        else
                        {
                            length = FUV.WOUT - FUV.HVUT;
                        }
                        angle = Math.Atan(length / GPUT);
                        return angle;
                    }
                }
                else if (FUV.EDUT <= 1)
                {
                    angle = Math.Atan(EPUT / GPUT);
                    return angle;
                }
                ratio = DPUT / GPUT;
                // This requires DPUT to be at least GPUT, or the square root gives NaN.
                angle = Math.Atan(Math.Sqrt(ratio * ratio - 1.0));
                return angle;
            }
        }

        public double QPUT => IKGT.VLUT;

        public double RPUT
        {
            get
            {
                double result = 0.5 * Math.PI + 2.0 * QPUT * Math.Tan(JBO) - 2.0 * IKGT.LLUT / IKGT.UBO;
                return result;
            }
        }

        /// <summary>
        /// Load angle
        /// </summary>
        [SFL("Load Angle", "&phi;<sub>nL</sub>", MeasurementType.Angle, new UVL[] { })]
        public double KPUT
        {
            get
            {
                // A nonzero IMUT on the gear overrides the calculated load angle. Zero means the
                // angle is calculated.
                if (IKGT.IMUT != 0.0)
                {
                    return IKGT.IMUT;
                }
                return Math.Tan(JPUT) - XBP.NU(JBO) - RPUT / HPUT;
            }
        }

        public double CPUT => GPUT / Math.Cos(KPUT);

        public double FPUT
        {
            get
            {
                double radius = QPUT;
                // ROXT is resolved through TGUG, so an override replaces the calculated offset.
                double offset = CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(EIUT.AEJT.WNJT.ROXT);
                double total = offset + radius;
                double thickness = 2.0 * total * Math.Tan(EIUT.JBO);
                return XBP.NU(EIUT.JBO) + thickness / (HPUT + EIUT.DNJT);
            }
        }

        /// <summary>
        /// Generating pressure angle, cached
        /// </summary>
        public double XPUT
        {
            get
            {
                double angle;
                // The cached value is keyed by name on the shared cache, so it is worked out from
                // FPUT only once per cache lifetime.
                if (!base.Cache.FT("GeneratingPressureAngle", out angle))
                {
                    base.Cache["GeneratingPressureAngle"] = angle = XBP.LU(FPUT);
                }
                return angle;
            }
        }

        public double APUT => TPUT * Math.Cos(EIUT.JBO) / Math.Cos(XPUT);

        public double IPUT => EIUT.UNJT * Math.Cos(EIUT.JBO) / Math.Cos(XPUT);

        /// <summary>
        /// Surface angle, found iteratively and cached
        /// </summary>
        public double PPUT
        {
            get
            {
                // The lock keeps concurrent readers from running the iteration together, since
                // each step writes its guess into the cache before the next step reads it back.
                lock (surfaceAngleLock)
                {
                    double angle;
                    if (!base.Cache.FT("AngleOfSurface", out angle))
                    {
                        // The search starts at a quarter of Math.PI. That seed is stored in the
                        // cache before the loop because HNUT, GNUT and the geometry they use read
                        // PPUT, and PPUT returns the cached value while the search is running.
                        base.Cache["AngleOfSurface"] = angle = 0.25 * Math.PI;
                        int iterations = 0;
                        // This is a Newton iteration on HNUT. It stops once the residual is within
                        // 1e-6 or after 1000 steps, whichever comes first.
                        for (; Math.Abs(HNUT()) > 1e-6 && iterations < 1000; iterations++)
                        {
                            angle = GNUT;
                            // Each new estimate goes back into the cache so the next HNUT and TNUT
                            // evaluation sees it through PPUT.
                            base.Cache["AngleOfSurface"] = angle;
                        }
                        // If the search does not converge, the cached angle is NaN, and every
                        // result derived from PPUT comes out NaN rather than an unconverged value.
                        if (iterations >= 1000)
                        {
                            base.Cache["AngleOfSurface"] = angle = Double.NaN;
                        }
                    }
                    return angle;
                }
            }
        }

        /// <summary>
        /// The argument to Acos must lie within [-1, 1], or NPUT and everything that depends on it
        /// come out NaN.
        /// </summary>
        public double NPUT => Math.Acos(IPUT * Math.Cos(PPUT) / EIUT.ENJT) - PPUT;

        public double OPUT => IPUT * Math.Sin(PPUT) -
                EIUT.ENJT * Math.Sin(PPUT + NPUT);

        public double VPUT => OPUT - EIUT.ZPJT;

        public double LPUT
        {
            get
            {
                double baseTerm = EIUT.DNJT;
                double radius = HPUT;
                return baseTerm / radius * (NPUT - 0.5 * WPUT + Math.PI / baseTerm);
            }
        }

        public double WPUT
        {
            get
            {
                double angle = EIUT.RNJT - XBP.NU(EIUT.JNJT) + (EIUT.SPJT - EIUT.ZPJT) / EIUT.MNJT;
                // The base angle is doubled before LPUT uses it, and LPUT then halves it again.
                return angle * 2.0;
            }
        }

        public double YPUT => PPUT - LPUT;

        public double BPUT => APUT * Math.Sin(LPUT) + VPUT * Math.Cos(YPUT);

        public double ZPUT => APUT * Math.Cos(LPUT) + VPUT * Math.Sin(YPUT);

        public double SPUT
        {
            get
            {
                // When OLUT is set, the values given on the gear take precedence over the
                // calculated ones. They are divided by the normal module to match the calculated
                // values, which are in module units. DNUT and ENUT follow the same rule.
                if (IKGT.OLUT)
                {
                    return IKGT.GJV / UBO;
                }
                return CPUT - ZPUT;
            }
        }

        public double HNUT()
        {
            return 2.0 * SPUT * Math.Tan(YPUT) - BPUT;
        }

        public double TNUT
        {
            get
            {
                double cosine = Math.Cos(YPUT);
                double sine = Math.Sin(YPUT);
                double tangent = sine / cosine;
                double first = 2.0 * SPUT / (cosine * cosine) - VPUT * sine;
                double second = EIUT.DNJT / HPUT * (IPUT * Math.Sin(PPUT) / (EIUT.ENJT * Math.Sin(PPUT + NPUT)) - 1.0);
                double third = 2.0 * BPUT * tangent - ZPUT - 2.0 * SPUT / (cosine * cosine);
                double fourth = -IPUT * (Math.Cos(PPUT) - Math.Sin(PPUT) / Math.Tan(PPUT + NPUT));
                double fifth = (1.0 + sine * sine) / cosine;
                return first + second * third + fourth * fifth;
            }
        }

        public double GNUT
        {
            get
            {
                // This is a Newton step, the old angle minus HNUT divided by TNUT.
                double next = PPUT - HNUT() / TNUT;
                // A step that goes below zero is replaced by halving the current angle, so the
                // estimate stays positive.
                if (next < 0.0)
                {
                    return PPUT / 2.0;
                }
                // A step above half of Math.PI is replaced by the midpoint between the current
                // angle and that bound, so the estimate stays inside the interval.
                if (next > Math.PI / 2.0)
                {
                    return (PPUT + Math.PI / 2.0) / 2.0;
                }
                return next;
            }
        }

        public double DNUT
        {
            get
            {
                if (IKGT.OLUT)
                {
                    return IKGT.DJV / UBO;
                }
                double difference = IPUT - EIUT.ENJT;
                // The fillet radius combines two radii as in a parallel combination. If the
                // combined value reaches zero, the division gives an infinite radius.
                double combined = APUT * IPUT / (APUT + IPUT);
                combined -= difference;
                difference *= difference;
                double radius = EIUT.ZPJT + difference / combined;
                return radius;
            }
        }

        public double UNUT
        {
            get
            {
                double angle = Math.Atan(Math.Tan(MBO) * Math.Sin(JBO));
                return angle;
            }
        }

        public double MNUT
        {
            get
            {
                double thickness = ENUT * UBO;
                return thickness;
            }
        }

        public double ENUT
        {
            get
            {
                if (IKGT.OLUT)
                {
                    return IKGT.TJV / UBO;
                }
                return 2.0 * BPUT;
            }
        }

        /// <summary>
        /// These three exponents are linear in the rack angle YLUT and rounded to two decimals,
        /// with halves rounded away from zero.
        /// </summary>
        public double JNUT => Math.Round(0.331 - 0.436 * PKGT.YLUT, 2, MidpointRounding.AwayFromZero);

        public double QNUT => Math.Round(0.324 - 0.492 * PKGT.YLUT, 2, MidpointRounding.AwayFromZero);

        public double RNUT => Math.Round(0.261 + 0.545 * PKGT.YLUT, 2, MidpointRounding.AwayFromZero);

        /// <summary>
        /// Stress correction factor
        /// </summary>
        [SFL("Stress Correction Factor (AGMA)", "K<sub>f</sub>", MeasurementType.NotApplicable, new UVL[] { })]
        public double KNUT => JNUT + Math.Pow(ENUT / DNUT, QNUT) * Math.Pow(ENUT / SPUT, RNUT);

        /// <summary>
        /// Helical factor
        /// </summary>
        [SFL("Helical Factor", "C<sub>h</sub>", MeasurementType.NotApplicable, new UVL[] { })]
        public double CNUT
        {
            get
            {
                // Gears with EDUT of 1 or less use a helical factor of 1. FNUT follows the same
                // rule.
                if (FUV.EDUT <= 1.0)
                {
                    return 1.0;
                }
                // The formula takes the angle in degrees. For 20 degrees, 0.2*0.8 = 0.16, its
                // square root is 0.4, and the factor is 1/0.6 ≈ 1.67.
                double degrees = CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToDegrees(UNUT);
                double factor = degrees / 100.0 * (1.0 - degrees / 100.0);
                // An angle above 100 degrees makes the term negative, and that throws instead of
                // returning NaN.
                if (factor < 0.0)
                {
                    throw new InvalidOperationException("Cannot calculate the Helical Factor. Cannot square root a negative number. ");
                }
                factor = 1.0 - Math.Sqrt(factor);
                factor = 1.0 / factor;
                return factor;
            }
        }

        /// <summary>
        /// Helix angle factor
        /// </summary>
        [SFL("Helix Angle Factor", "K<sub>&psi;</sub>", MeasurementType.NotApplicable, new UVL[] { })]
        public double FNUT
        {
            get
            {
                if (FUV.EDUT <= 1.0)
                {
                    return 1.0;
                }
                return Math.Cos(FUV.GDUT) * Math.Cos(MBO);
            }
        }

        protected override double LowerHardnessLimit => 0.2;

        protected override double UpperHardnessLimit => 0.3;

        public double XNUT => 1.11 * WPGT;

        public double ANUT => WPGT;

        public double INUT => 1.11 * ANUT;

        protected override double YGV(Materials.FailureModes P)
        {
            if (P == Materials.FailureModes.GearContactFatigue || P == Materials.FailureModes.BendingFatigue ||
                P == Materials.FailureModes.ContactStatic)
            {
                // Only contact fatigue, bending fatigue and static contact are supported. Every
                // other mode gives NaN.
                return DCU.GetAGMABendingReliabilityFactor(FUV.SNUT);
            }
            return Double.NaN;
        }

        /// <summary>
        /// Minimum tolerance diameter for the AGMA standard
        /// </summary>
        [SFL("Minimum Tolerance Diameter for the AGMA Standard.", MeasurementType.Length, new UVL[] { })]
        public double PNUT => 5e-3;

        /// <summary>
        /// Maximum tolerance diameter for the AGMA standard
        /// </summary>
        [SFL("Maximum Tolerance Diameter for the AGMA Standard.", MeasurementType.Length, new UVL[] { })]
        public double NNUT => 1e1;

        #endregion

        #region Status

        /// <summary>
        /// Update the status with range checks
        /// </summary>
        /// <param name="status">The overall status of the gear</param>
        protected override void updateStatus(HAL status)
        {
            base.updateStatus(status);
            //Normal module minimum 0.5mm and maximum 50mm
            if (UBO < 0.0005 || UBO > 0.05)
            {
                status.JT(NDD);
            }
            //Tolerance diameter
            if (IIUT < 0.005 || IIUT > 10)
            {
                status.JT(ODD);
            }
        }

        /// <summary>
        /// Enumerate all properties with potentially invalid results
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties)
                {
                    yield return property;
                }
                // When AGY is set, these bending results are reported as possibly invalid,
                // alongside the base list.
                if (AGY)
                {
                    yield return () => VJV;
                    yield return () => WIUT;
                    yield return () => ONUT;
                    yield return () => YIUT;
                    yield return () => DQV;
                    yield return () => KPUT;
                    yield return () => GJV;
                    yield return () => TJV;
                    yield return () => CNUT;
                    yield return () => FNUT;
                    yield return () => RIUT;
                    yield return () => KNUT;
                    yield return () => VWGT;
                }
                // XGUT is reported only when the bending strength advisory is not set on WOL.
                if (!WOL.CT(UVL.BendingStrenthAdvisory))
                {
                    yield return () => XGUT;
                }
            }
        }

        #endregion

        #region Bending section results

        /// <summary>
        /// Tooth thickness at the critical section
        /// </summary>
        [SFL("Tooth Thickness At Critical Section", "s<sub>F</sub>", MeasurementType.Length, new UVL[] { })]
        public override double TJV => MNUT;

        /// <summary>
        /// Height of the Lewis parabola
        /// </summary>
        [SFL("Height Of Lewis Parabola", "h<sub>F</sub>", MeasurementType.Length, new UVL[] { })]
        public override double GJV
        {
            get
            {
                // The parabola height is stored in module units, so it is scaled back up by
                // EIUT.UBO.
                double height = SPUT * EIUT.UBO;
                return height;
            }
        }

        /// <summary>
        /// Root fillet radius
        /// </summary>
        [SFL("Root Fillet Radius", "&rho;<sub>F</sub>", MeasurementType.Length, new UVL[] { })]
        public override double DJV => DNUT * UBO;

        /// <summary>
        /// Unit load for bending strength
        /// </summary>
        [SFL("Unit Load For Bending Strength", "U<sub>L</sub>", MeasurementType.Pressure, new UVL[] { })]
        public double ONUT => FUV.CDUT / FUV.UVGT / UBO;

        #endregion
    }
}
