/*
 * Models one gear's finish tooth thickness: a nominal value, a maximum metal thickness below it
 * and a minimum metal thickness below that. These are exposed as a coordinate vector (QSO, sized
 * by RSO) and as tolerance values (IFL) in any ThicknessType. The nominal thickness OFL is derived
 * from the profile-shift coefficient NFL, which is cached per gear and computed by walking the
 * gear set's meshes. When LJXT is on, maximum and minimum come from the gear's standard allowance
 * and tolerance instead of the stored fields. BCL and the NFL setter clear the per-gear caches
 * across the whole set, so the next reads recompute.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    /// <summary>
    /// A fine-finish ThicknessDesignSpecification.
    /// </summary>
    [Description("Finish Tooth Thickness Design Specification")]
    public sealed class CHM : DTM
    {
        #region Fields
        /// <summary>
        /// Stored maximum metal thickness, used only while LJXT is off. When null,
        /// MaximumMetalThickness falls back to OFL, which means zero reduction.
        /// </summary>
        [UEV]
        private double? maximumMetalThickness;
        /// <summary>
        /// Stored minimum metal thickness. When null, MinimumMetalThickness falls back to the
        /// maximum, which gives zero tolerance.
        /// </summary>
        [UEV]
        private double? minimumMetalThickness;
        /// <summary>
        /// Cached result of the NFL getter. BCL and the NFL setter clear it on every gear in the
        /// set.
        /// </summary>
        [UEV]
        private double? nominalProfileShiftCoefficient;

        /// <summary>
        /// Backing value for LJXT. When null, the LJXT getter works it out from the upper-allowance
        /// specification and then keeps it.
        /// </summary>
        private bool? standardAllowances;

        /// <summary>
        /// The gear passed at construction. All gear-set lookups and standard allowance values are
        /// reached through it.
        /// </summary>
        private readonly DZU gear;

        #endregion

        #region Construction
        /// <summary>
        /// Replaces the base JQXT with a CQG built from the gear's HYTT. The Specifications
        /// property depends on this, because it casts JQXT back to CQG.
        /// </summary>
        private CHM(DZU P)
            : base(P, P.QTGT.ZQFT)
        {
            gear = P;
            JQXT = new CQG(P.HYTT, JQG.NMG);
        }

        /// <summary>
        /// Load from XmlElement.
        /// </summary>
        public static CHM UHB(XmlElement P, DZU TT)
        {
            // The specification is created first and then filled from the element by SKXT, so
            // loading goes through the same construction as EGO.
            var specification = EGO(TT);
            specification.SKXT(P);
            return specification;
        }

        public static CHM EGO(DZU P)
        {
            return new CHM(P);
        }
        #endregion

        /// <summary>
        /// Resets cached state across the gear set. It clears the allowance flag, calls DMFT on the
        /// set, and nulls every gear's cached coefficient so that each next NFL read walks the
        /// meshes again.
        /// </summary>
        internal override void BCL()
        {
            standardAllowances = null;
            gear.QTGT.DMFT();
            foreach (var setGear in gear.QTGT.NTGT)
            {
                setGear.JSFT.nominalProfileShiftCoefficient = null;
            }
        }

        #region Dof
        /// <summary>
        /// The layout is [OFL] when the nominal is a free coordinate, followed by [maximum,
        /// minimum] when LJXT is off. For example, with both conditions true the vector is (OFL,
        /// max, min) and RSO is 3. The length must stay in step with RSO.
        /// </summary>
        public override VectorND QSO
        {
            get
            {
                if (!LJXT)
                {
                    VectorND coordinates;
                    var toothThickness = MaximumMetalThickness;
                    var measuredTooth = MinimumMetalThickness;
                    if (HasNominalCoordinate)
                    {
                        coordinates = new VectorND(OFL, toothThickness, measuredTooth);
                    }
                    else
                    {
                        coordinates = new VectorND(toothThickness, measuredTooth);
                    }
                    return coordinates;
                }
                else
                {
                    if (HasNominalCoordinate)
                    {
                        return new VectorND(OFL);
                    }
                    else
                    {
                        return new VectorND(0);
                    }
                }
            }
            // v is the offset of the thickness pair. With no nominal coordinate, value[0] is the
            // maximum and value[1] the minimum. With one, they shift to value[1] and value[2]. OFL
            // is written first, because it goes through NFL to the gear set. Under LJXT only the
            // nominal entry is read.
            set
            {
                int v = 1;
                if (HasNominalCoordinate)
                {
                    OFL = value[0];
                }
                else
                {
                    v = 0;
                }
                if (!LJXT)
                {
                    MaximumMetalThickness = value[v];
                    MinimumMetalThickness = value[v + 1];
                }
            }
        }
        #endregion

        #region distances
        /// <summary>
        /// Under LJXT this is the maximum minus the gear's SWFT tolerance, and the backing field is
        /// ignored. Otherwise it is the stored value, or the maximum when none is stored.
        /// </summary>
        private double MinimumMetalThickness
        {
            get
            {
                if (LJXT)
                {
                    return MaximumMetalThickness - gear.SWFT;
                }
                if (minimumMetalThickness != null)
                {
                    return minimumMetalThickness.Value;
                }
                return MaximumMetalThickness;
            }
            // The setter always writes the backing field, even under LJXT, where the getter does
            // not read it.
            set
            {
                minimumMetalThickness = value;
            }
        }
        /// <summary>
        /// Under LJXT this is OFL minus the gear's standard reduction from ZWFT.YSXT. Otherwise it
        /// is the stored value, or OFL itself. For example, OFL 3.0 with nothing stored gives 3.0.
        /// </summary>
        private double MaximumMetalThickness
        {
            get
            {
                if (LJXT)
                {
                    return OFL - gear.ZWFT.YSXT(gear);
                }
                if (maximumMetalThickness != null)
                {
                    return maximumMetalThickness.Value;
                }
                return OFL;
            }
            set
            {
                maximumMetalThickness = value;
            }
        }

        /// <summary>
        /// Counts the entries QSO returns: 2 for the thickness pair when LJXT is off, plus 1 for a
        /// free nominal. The result ranges from 0 to 3.
        /// </summary>
        public override int RSO
        {
            get
            {
                int CoordinatesNumber = 0;
                if (!LJXT)
                {
                    CoordinatesNumber += 2;
                }
                if (HasNominalCoordinate)
                {
                    CoordinatesNumber += 1;
                }
                return CoordinatesNumber;
            }
        }

        /// <summary>
        /// The nominal is a coordinate only when this gear owns it and it is not fixed externally.
        /// Otherwise QSO neither reports it nor writes it.
        /// </summary>
        private bool HasNominalCoordinate
        {
            get
            {
                return !IsNominalSpecifiedElsewhere && !MQXT;
            }
        }
        #endregion

        #region Orthogonals
        /// <summary>
        /// Reduction from the nominal to the maximum metal thickness, in the given measurement.
        /// </summary>
        private double ThicknessReduction(ThicknessType type)
        {
            // Each case converts both OFL and the maximum into the requested measurement and
            // subtracts them, so the reduction is expressed in that measurement's own units. The
            // profile-shift-coefficient case uses NFL directly for the nominal side. Unknown types
            // throw.
            var maximumMetal = MaximumMetalThickness;
            switch (type)
            {
                case ThicknessType.NormalThickness:
                    return OFL - maximumMetal;
                case ThicknessType.ChordalSpan:
                    return GFXT(OFL) - GFXT(maximumMetal);
                case ThicknessType.OverBalls:
                    return WCXT(OFL) - WCXT(maximumMetal);
                case ThicknessType.TransverseThickness:
                    return CGM.RU(TCXT, OFL) - CGM.RU(TCXT, maximumMetal);
                case ThicknessType.ProfileShiftCoefficient:
                    return NFL - CGM.VT(TCXT, maximumMetal);
                case ThicknessType.ProfileShift:
                    return CGM.LT(TCXT, OFL) - CGM.LT(TCXT, maximumMetal);
                case ThicknessType.NormalThicknessAtDiameter:
                    return DFXT(OFL) - DFXT(maximumMetal);
                case ThicknessType.TransverseThicknessAtDiameter:
                    return UFXT(OFL) - UFXT(maximumMetal);
                default:
                    throw JMV.EG(type);
            }
        }
        #endregion
        #region Calculated properties
        /// <summary>
        /// Rebuilds HCXT from the current thicknesses. Each measurement in EMM.ADE gets a value
        /// from IFL in its configured type if EMM.QSXT accepts that type, or null otherwise. The
        /// result then passes through HCL before it is stored.
        /// </summary>
        internal void MJXT()
        {
            var toleranceValue = new EMM();
            foreach (var toleranceMeasurement in EMM.ADE)
            {
                ThicknessType toleranceType = base.CCXT[toleranceMeasurement];
                if (EMM.QSXT(toleranceType))
                {
                    toleranceValue[toleranceMeasurement] = IFL(toleranceType, toleranceMeasurement);
                }
                else
                {
                    toleranceValue[toleranceMeasurement] = null;
                }
            }
            HCXT = HCL(toleranceValue);
        }

        /// <summary>
        /// Toggles thickness input mode.
        /// </summary>
        public bool LJXT
        {
            // Works this out lazily: the allowances count as standard when the upper allowance is
            // configured as SpecifiedExternally. The value then stays until BCL or the setter
            // changes it.
            get
            {
                if (standardAllowances == null)
                {
                    standardAllowances = CCXT[ToleranceMeasurement.UpperAllowance] == ThicknessType.SpecifiedExternally;
                }
                return standardAllowances.Value;
            }
            // Turning this on keeps at most one thickness entry: the first specified one in the
            // order Nominal, MaximumMetal, MeanMetal, MinimumMetal. Its value survives only if
            // EMM.QSXT accepts its type. A nominal whose type is not accepted keeps its type but
            // loses its value. q being 0 means none was found. Turning it off writes the standard
            // allowance and tolerance back as explicit normal-thickness values. Both paths finish
            // with MSW.
            set
            {
                standardAllowances = value;
                if (value)
                {
                    var q = (new[]
                        {
                            ToleranceMeasurement.Nominal,
                ToleranceMeasurement.MaximumMetal,
                            ToleranceMeasurement.MeanMetal,
                            ToleranceMeasurement.MinimumMetal
                    }).FirstOrDefault(IsSpecified);
                    var thicknessType = q == 0 ? default(ThicknessType) : CCXT[q];

                    Specifications.JWS();

                    Specifications[ToleranceMeasurement.Tolerance] = ThicknessType.SpecifiedExternally;
                    Specifications[ToleranceMeasurement.UpperAllowance] = ThicknessType.SpecifiedExternally;
                    var tempHCL = new EMM();
                    if (q != 0 && EMM.QSXT(thicknessType))
                    {
                        Specifications[q] = thicknessType;
                        tempHCL[q] = HCXT[q];
                    }
                    else if (q == ToleranceMeasurement.Nominal)
                    {
                        Specifications[q] = thicknessType;
                    }

                    HCXT = tempHCL;
                }
                else
                {
                    Specifications[ToleranceMeasurement.Tolerance] = ThicknessType.Unspecified;
                    Specifications[ToleranceMeasurement.Tolerance] = ThicknessType.NormalThickness;


                    Specifications[ToleranceMeasurement.MinimumThicknessReduction] = ThicknessType.Unspecified;
                    Specifications[ToleranceMeasurement.UpperAllowance] = ThicknessType.Unspecified;
                    Specifications[ToleranceMeasurement.UpperAllowance] = ThicknessType.NormalThickness;

                    // The upper allowance is negative because it lies below the nominal. For
                    // example, a standard reduction of 0.1 becomes -0.1.
                    var tempHCL = VGXT();
                    tempHCL[ToleranceMeasurement.UpperAllowance] = -gear.ZWFT.YSXT(gear);
                    tempHCL[ToleranceMeasurement.Tolerance] = gear.ZWFT.BSXT(gear);
                    HCXT = tempHCL;
                }
                MSW();
            }
        }
        /// <summary>
        /// Whether the allowances follow the standard, as last chosen or worked out; null while
        /// neither has happened since the flag was last cleared.
        /// </summary>
        public bool? DCUT => standardAllowances;

        /// <summary>
        /// Whether an advanced specification is set for the gear: a specified tip or root
        /// diameter in place of the calculated one.
        /// </summary>
        public bool LJFT => gear.DVFT || gear.UVFT;

        /// <summary>
        /// True when any nominal specification type is set, which includes external. Otherwise the
        /// answer comes from Specifications.JWTT for the nominal.
        /// </summary>
        public bool WJXT()
        {
            if (CCXT[ToleranceMeasurement.Nominal] == ThicknessType.SpecifiedExternally)
            {
                return true;
            }
            if (CCXT[ToleranceMeasurement.Nominal] != 0)
            {
                return true;
            }
            return Specifications.JWTT(ToleranceMeasurement.Nominal);
        }
        #endregion
        #region Essential implementations
        /// <summary>
        /// Works on h, built from P, and applies YCXT so that the nominal is held as a
        /// profile-shift coefficient and the minimum reduction as a normal thickness.
        /// </summary>
        public override EMM HCL(EMM P)
        {
            var h = new EMM(P);
            YCXT(h, ToleranceMeasurement.Nominal, ThicknessType.ProfileShiftCoefficient);
            YCXT(h, ToleranceMeasurement.MinimumThicknessReduction, ThicknessType.NormalThickness);
            return h;
        }

        /// <summary>
        /// Every measurement comes from three values in type P: nominal, reduction and tolerance.
        /// For example, nominal 5.0, reduction 0.1 and tolerance 0.05 give maximum 4.9, minimum
        /// 4.85, upper allowance -0.1 and lower allowance -0.15. For linear types they also give
        /// mean 4.875 and average allowance -0.125.
        /// </summary>
        public override double IFL(ThicknessType P, ToleranceMeasurement TT)
        {
            var nominal = CFXT(P);
            var reduction = ThicknessReduction(P);
            var tolerance = ToleranceIn(P);
            switch (TT)
            {
                case ToleranceMeasurement.Nominal:
                    return nominal;
                case ToleranceMeasurement.MinimumThicknessReduction:
                    return reduction;
                case ToleranceMeasurement.Tolerance:
                    return tolerance;
                case ToleranceMeasurement.MaximumMetal:
                    return nominal - reduction;
                case ToleranceMeasurement.MeanMetal:
                    return MeanMetal(P, nominal - reduction);
                case ToleranceMeasurement.MinimumMetal:
                    return nominal - reduction - tolerance;
                case ToleranceMeasurement.UpperAllowance:
                    return reduction * -1;
                case ToleranceMeasurement.AverageAllowance:
                    return MeanMetal(P, nominal - reduction) - nominal;
                case ToleranceMeasurement.LowerAllowance:
                    return -reduction - tolerance;
                default:
                    throw JMV.EG(TT);
            }
        }
        protected override void PFL(EMM P)
        {
        }
        #endregion

        #region helper

        /// <summary>
        /// For most types the mean is the midpoint, the maximum minus half the tolerance. For
        /// over-balls, the maximum is first converted back to a normal thickness through CGM.DG,
        /// using TCXT and the resolved QVB. Half the normal tolerance is taken off there, and only
        /// then is the result expressed over balls.
        /// </summary>
        private double MeanMetal(ThicknessType type, double maximumMetal)
        {
            switch (type)
            {
                case ThicknessType.NormalThickness:
                case ThicknessType.ChordalSpan:
                case ThicknessType.TransverseThickness:
                case ThicknessType.ProfileShift:
                case ThicknessType.NormalThicknessAtDiameter:
                case ThicknessType.TransverseThicknessAtDiameter:
                case ThicknessType.ProfileShiftCoefficient:
                    return maximumMetal - ToleranceIn(type) / 2;
                case ThicknessType.OverBalls:
                    var normalThickness = CGM.DG(TCXT, maximumMetal, OverridableBase<double>.TGUG(QVB));
                    var meanThickness = normalThickness - ToleranceIn(ThicknessType.NormalThickness) / 2;
                    return WCXT(meanThickness);
                default:
                    throw JMV.EG(type);
            }

        }
        #endregion

        /// <summary>
        /// Returns 0 without caching when the set's UYRT is true. Otherwise the first computed
        /// value is cached until it is cleared. With no mesh list the value is 0. When VUV.TG
        /// rejects the meshes, the gear set's stored XMFT is used.
        /// </summary>
        protected override double NFL
        {
            get
            {
                if (!nominalProfileShiftCoefficient.HasValue)
                {
                    if (gear.QTGT.UYRT)
                    {
                        return 0;
                    }
                    double coefficient;
                    List<QYU> meshes = gear.PBRT<QYU>(-1);
                    if (meshes == null)
                    {
                        coefficient = 0;
                    }
                    else if (!VUV.TG(meshes))
                    {
                        coefficient = gear.QTGT.XMFT;
                    }
                    else
                    {
                        // This walks the meshes starting from the YYTT gear (PBRT lists them from
                        // this gear towards the root, so backwards). Each mesh's MFFT sum minus
                        // the running value gives the next gear's coefficient. For example, a sum
                        // of 0.3 and a root value of 0.1 give 0.2. A NaN sum resets the value to 0.
                        coefficient = gear.QTGT.YYTT.JSFT.NFL;
                        foreach (var mesh in Enumerable.Reverse(meshes))
                        {
                            var sum = mesh.MFFT;
                            if (double.IsNaN(sum))
                            {
                                coefficient = 0;
                            }
                            else
                            {
                                coefficient = sum - coefficient;
                            }
                        }
                    }
                    nominalProfileShiftCoefficient = coefficient;
                }
                return nominalProfileShiftCoefficient.Value;
            }
            // Ignored when gear.UYRT() is true. The value is stored on the gear set, not on this
            // gear. Every gear's cache is then cleared, so each one recomputes from the new value
            // through its meshes.
            set
            {
                if (gear.UYRT())
                {
                    return;
                }
                Trace.Assert(gear.OBRT, "Unexpected attempt to set nominal profile shift on non-root gear.");
                gear.QTGT.XMFT = value;
                VUV.QD(gear.QTGT.NTGT, setGear => setGear.JSFT.nominalProfileShiftCoefficient = null);
            }
        }

        /// <summary>
        /// The nominal thickness is always computed from NFL rather than stored. Setting it is
        /// converted and written through NFL, so the same gear-set rules apply.
        /// </summary>
        protected override double OFL
        {
            get
            {
                return CGM.WT(TCXT, NFL);
            }
            set
            {
                NFL = CGM.VT(TCXT, value);
            }
        }

        /// <summary>
        /// Under LJXT this is the gear's standard SWFT value. Otherwise it is the gap between the
        /// stored thicknesses, which is zero when no minimum is stored.
        /// </summary>
        private double ThicknessTolerance
        {
            get
            {
                if (LJXT)
                {
                    return gear.SWFT;
                }
                return MaximumMetalThickness - MinimumMetalThickness;
            }
        }

        /// <summary>
        /// The order matters, because the minimum is placed below the maximum just written. For
        /// example, OFL 4.0, reduction 0.08 and tolerance 0.04 give a maximum of 3.92 and a minimum
        /// of 3.88. A NaN attribute is treated as not read: that value is left as it was, and the
        /// matching message with the gear's full name goes to TT.
        /// </summary>
        internal void ZJXT(XmlElement P, HAL TT)
        {
            var imported = P.ReadAttribute<double>("UserSpecifiedThicknessReduction");
            if (!double.IsNaN(imported))
            {
                MaximumMetalThickness = OFL - imported;
            }
            else
            {
                TT.JT(ThicknessReductionNotRead, gear.FullName).VBRG();
            }

            var importedtoo = P.ReadAttribute<double>("UserSpecifiedToothThicknessTolerance");
            if (!double.IsNaN(importedtoo))
            {
                MinimumMetalThickness = MaximumMetalThickness - importedtoo;
            }
            else
            {
                TT.JT(ToleranceNotRead, gear.FullName).VBRG();
            }
        }
        /// <summary>
        /// Acts only when the gear set uses the UserSpecified distribution rule. It sets the root
        /// factor as NFL, then stores the nominal in HCXT. The nominal is converted to the
        /// configured nominal type when EMM.QSXT accepts it, and kept as the raw factor otherwise.
        /// </summary>
        internal void SJXT(XmlElement P)
        {
            var userSpecified = gear.QTGT.ZUFT == AddendumModificationDistributionRule.UserSpecified;
            if (userSpecified)
            {
                var factor = P.ReadAttribute<double>("RootGearAddendumModificationFactor");
                NFL = factor;
                var nominal = factor;
                var t = CCXT[ToleranceMeasurement.Nominal];
                if (EMM.QSXT(t))
                {
                    nominal = IFL(t, ToleranceMeasurement.Nominal);
                }

                HCXT[ToleranceMeasurement.Nominal] = nominal;
            }
        }
        #region Predefined
        /// <summary>
        /// Clears an externally specified tolerance and upper allowance.
        /// </summary>
        public void HQXT()
        {
            // Only entries currently marked SpecifiedExternally are reset. Other types on these
            // two measurements are left as they are.
            if (CCXT[ToleranceMeasurement.Tolerance] == ThicknessType.SpecifiedExternally)
            {
                Specifications[ToleranceMeasurement.Tolerance] = ThicknessType.Unspecified;
            }
            if (CCXT[ToleranceMeasurement.UpperAllowance] == ThicknessType.SpecifiedExternally)
            {
                Specifications[ToleranceMeasurement.UpperAllowance] = ThicknessType.Unspecified;
            }
        }
        #endregion
        #region Core conversions
        /// <summary>
        /// Each case converts the maximum and the maximum minus the normal tolerance into the
        /// requested measurement and subtracts them. For normal thickness this is the tolerance
        /// itself.
        /// </summary>
        private double ToleranceIn(ThicknessType type)
        {
            var maximumMetal = MaximumMetalThickness;
            var tolerance = ThicknessTolerance;
            switch (type)
            {
                case ThicknessType.NormalThickness:
                    return tolerance;
                case ThicknessType.ChordalSpan:
                    return GFXT(maximumMetal) - GFXT(maximumMetal - tolerance);
                case ThicknessType.OverBalls:
                    return WCXT(maximumMetal) - WCXT(maximumMetal - tolerance);
                case ThicknessType.TransverseThickness:
                    return CGM.RU(TCXT, maximumMetal) - CGM.RU(TCXT, maximumMetal - tolerance);
                case ThicknessType.ProfileShiftCoefficient:
                    return CGM.VT(TCXT, maximumMetal) - CGM.VT(TCXT, maximumMetal - tolerance);
                case ThicknessType.ProfileShift:
                    return CGM.LT(TCXT, maximumMetal) - CGM.LT(TCXT, maximumMetal - tolerance);
                case ThicknessType.NormalThicknessAtDiameter:
                    return DFXT(maximumMetal) - DFXT(maximumMetal - tolerance);
                case ThicknessType.TransverseThicknessAtDiameter:
                    return UFXT(maximumMetal) - UFXT(maximumMetal - tolerance);
                default:
                    throw JMV.EG(type);

            }
        }
        #endregion Core conversions
        /// <summary>
        /// After the base step, every gear in the set re-solves through its HRET, not only this
        /// one.
        /// </summary>
        protected override void VFL()
        {
            base.VFL();
            foreach (var setGear in gear.QTGT.NTGT)
            {
                setGear.HRET.ReSolve();
            }
        }
        #region User experience
        /// <summary>
        /// While QFXT holds, the tolerance entry shown is replaced by the gear's SWFT value.
        /// </summary>
        public override EMM GCL(EMM P)
        {
            var mapping = base.GCL(P);
            if (QFXT)
            {
                mapping[ToleranceMeasurement.Tolerance] = gear.SWFT;
            }
            return mapping;
        }

        /// <summary>
        /// While QFXT holds, the tolerance has no value of its own here. Other measurements go to
        /// the base.
        /// </summary>
        protected override double? LFL(ToleranceMeasurement P, double TT)
        {
            if (P == ToleranceMeasurement.Tolerance)
            {
                if (QFXT)
                {
                    return null;
                }
            }
            return base.LFL(P, TT);
        }
        /// <summary>
        /// LJXT is checked first, so "Standard" wins over "Recommended" when both apply.
        /// </summary>
        private string ToleranceNote
        {
            get
            {
                if (LJXT)
                {
                    return "Standard";
                }
                if (QFXT)
                {
                    return "Recommended";
                }
                return null;
            }
        }

        private string AllowanceNote
        {
            get
            {
                if (LJXT)
                {
                    return "Standard";
                }
                return null;
            }
        }

        /// <summary>
        /// Underspecification is reported first. After that, the owner of the nominal is found from
        /// the HYTT of WYTT. A nominal owned by another gear names that gear. An external nominal
        /// on this gear names the distribution rule. Any other case has no note.
        /// </summary>
        private string NominalNote
        {
            get
            {
                if (JGXT(ToleranceMeasurement.Nominal))
                {
                    return "Thickness Underspecified";
                }
                var specification = Specifications.WYTT();
                if (specification != null)
                {
                    var gearIndex = specification.HYTT;
                    var owner = gear.QTGT.GWRT(gearIndex);
                    if (IsNominalSpecifiedElsewhere && !ReferenceEquals(owner, gear))
                    {
                        return DTM.EUE.Format(owner.Name);
                    }
                    if (MQXT && ReferenceEquals(owner, gear))
                    {
                        return DTM.EUE.Format(JMV.ZT(gear.QTGT.ZUFT));
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Setting the current value does nothing. Setting it true clears the nominal entry of KCXT
        /// by reading it, editing it and assigning it back, so the property setter runs, and then
        /// marks the nominal external. Setting it false marks the nominal Unspecified.
        /// </summary>
        internal bool MQXT
        {
            get
            {
                return CCXT[ToleranceMeasurement.Nominal] == ThicknessType.SpecifiedExternally;
            }
            set
            {
                if (MQXT != value)
                {
                    var thicknessType = ThicknessType.Unspecified;
                    if (value)
                    {
                        var ss = KCXT;
                        ss[ToleranceMeasurement.Nominal] = null;
                        KCXT = ss;
                        thicknessType = ThicknessType.SpecifiedExternally;
                    }
                    Specifications[ToleranceMeasurement.Nominal] = thicknessType;
                }
            }
        }

        /// <summary>
        /// Read through UYTT rather than CCXT.
        /// </summary>
        private bool IsNominalSpecifiedElsewhere
        {
            get
            {
                return UYTT(ToleranceMeasurement.Nominal) == ThicknessType.SpecifiedElsewhere;
            }
        }

        /// <summary>
        /// The minimum reduction and the upper allowance share one note, because both come from the
        /// same allowance.
        /// </summary>
        public override string TCL(ToleranceMeasurement P)
        {
            switch (P)
            {
                case ToleranceMeasurement.Nominal:
                    return NominalNote;
                case ToleranceMeasurement.Tolerance:
                    return ToleranceNote;
                case ToleranceMeasurement.MinimumThicknessReduction:
                case ToleranceMeasurement.UpperAllowance:
                    return AllowanceNote;
                default:
                    return base.TCL(P);
            }
        }

        /// <summary>
        /// Calls TGXT on every gear's JSFT in the set, not only this one.
        /// </summary>
        internal override void SKL()
        {
            foreach (var setGear in gear.QTGT.NTGT)
            {
                setGear.JSFT.TGXT();
            }
        }
        #endregion
        /// <summary>
        /// The cast holds because the constructor assigns a CQG to JQXT.
        /// </summary>
        private CQG Specifications
        {
            get
            {
                return (CQG)base.JQXT;
            }
        }
        public JQG QQXT()
        {
            return Specifications.YYTT();
        }
        /// <summary>
        /// A measurement counts as specified when its type is not the zero enum value. The LJXT
        /// setter relies on this to find the first entry to keep.
        /// </summary>
        private bool IsSpecified(ToleranceMeasurement P)
        {
            return CCXT[P] != 0;
        }
        /// <summary>
        /// {0} receives the gear's full name when ZJXT reports a value that could not be read.
        /// </summary>
        [ParameterDescription("Gear set")]
        private static readonly TranslatableString1Parameter ThicknessReductionNotRead = "The minimum thickness reduction could not be read for {0}. Please check gear thicknesses and backlash.";
        [ParameterDescription("Gear set")]
        private static readonly TranslatableString1Parameter ToleranceNotRead = "The tooth thickness tolerance could not be read for {0}. Please check gear thicknesses and backlash.";
    }
}
