/*
 * Rates the single flank of one gear mesh by combining two gear ratings, ZKGT and SKGT, with
 * mesh-level settings read from PKGT and PLG.LYY. Stiffness from WHMT and CBG feeds the dynamic
 * factor, computed by Method B through resonance ranges or by Method C through quality-grade
 * coefficients. That factor then feeds the transverse and face load factors, the unit load LRV and
 * the load sharing IQV along the path of contact. These drive the flash and integral scuffing
 * temperatures, their status checks and safety factors, and the micropitting film thickness, which
 * is compared against a rating of fixed test gears. Costly results are kept in Cache under string
 * keys, and test gear ratings are shared per lubricant in a static dictionary that is emptied
 * whenever any stored lubricant raises Changed.
 */
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Gears.Rating.Cylindrical;
using CALLEMEX.Gears.Rating.Cylindrical.ISO6336;
using CALLEMEX.Materials;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;
using CALLEMEX.Utility.UnitsAndMeasurements;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Media.Media3D;

namespace CALLEMEX
{
    [Description("ISO 6336 Abstract Metal Mesh Single Flank Rating")]
    public abstract partial class KBG
        : ZBG
    {
        /// <summary>
        /// Supplied by subclasses and used only by the Method B branch of CalculateDynamicFactor.
        /// There it is weighted by the CV3 coefficient in the subcritical range and by CV4 in the
        /// main and intermediate ranges, and it has no weight in the supercritical range.
        /// </summary>
        [SFL("Micro-Geometry Factor for the Dynamic Load", "B<sub>k</sub>")]
        [Description(RED)]
        public abstract double FKV { get; }
        /// <summary>
        /// Subclasses return the initial equivalent misalignment here. MGMT exposes it, and DTMT
        /// subtracts the running-in allowance UTMT from it.
        /// </summary>
        protected abstract double WKV();

        protected const string RED = "Non-dimensional parameter taking into account the effect of tip and root reliefs on the dynamic load.";
        protected const string KED = "Micro-Geometry Factor for the Dynamic Load";

        protected KBG(XBG P)
            : base(P)
        {
        }



        /// <summary>
        /// Messages that updateStatus, VGMT and LGMT add to a HAL status. These zero-parameter
        /// strings are added as they are, while WED and BED below each take one formatted value.
        /// </summary>
        static readonly TranslatableString0Parameters BasePitchDeviationWarning =
            "It may be necessary to limit the base pitch deviation tolerance of these gears to reduce the transverse load factors.";
        static readonly TranslatableString0Parameters VariableFrictionNotSupported =
            "ISO/TR 13989:2000 does not include an equation to calculate a variable friction coefficient";
        static readonly TranslatableString0Parameters FlashBulkTemperatureBelowSump =
            "Bulk Tooth Temperature is lower than the Sump Temperature. Cannot perform scuffing analysis (Flash Method).";

        static readonly TranslatableString0Parameters FlashScuffingTemperatureBelowSump =
            "Allowable Scuffing Temperature is lower than the Sump Temperature. Cannot perform scuffing analysis (Flash Method).";

        static readonly TranslatableString0Parameters FlashContactTemperatureBelowSump =
            "Expected Maximum Contact Temperature is lower than the Sump Temperature. Cannot perform scuffing analysis (Flash Method).";

        static readonly TranslatableString0Parameters IntegralBulkTemperatureBelowSump =
            "Bulk Tooth Temperature is lower than the Sump Temperature. Cannot perform scuffing analysis (Integral Method).";

        static readonly TranslatableString0Parameters IntegralScuffingTemperatureBelowSump =
            "Allowable Integral Scuffing Temperature is lower than the Sump Temperature. Cannot perform scuffing analysis (Integral Method).";

        static readonly TranslatableString0Parameters IntegralContactTemperatureBelowSump =
            "Expected Integral Contact Temperature is lower than the Sump Temperature. Cannot perform scuffing analysis (Integral Method).";

        static readonly TranslatableString0Parameters DynamicFactorOutOfRange =
            "Dynamic factor parameter out of range. - Critical running speed, Dynamic Factor Method B should be used.";

        static readonly TranslatableString0Parameters MainResonanceWarning = "Operating in the Main Resonance Range. This should generally be avoided.";
        /// <summary>
        /// updateStatus formats this with PUV when the unclipped dynamic factor from
        /// CalculateDynamicFactor exceeds PUV and PKGT.DHGT is set.
        /// </summary>
        [ParameterDescription("The limiting value of dynamic factor.")]
        public static readonly TranslatableString1Parameter WED = "The Dynamic Factor has been limited to {0}.";

        static readonly TranslatableString0Parameters MicropittingMethodBWarning =
            "Transverse Contact Ratio is greater than 2. Method B of ISO/TR 15144-1:2014 has been used for the calculation of the local Hertzian contact stress in the calculation of micropitting load capacity. This method is only suitable for total contact ratios less than 2, as specified in Section 8.2 of ISO/TR 15144-1:2014.";

        /// <summary>
        /// TRV appends this, filled with the text from PKGT.GCUT.ZT(), when the contact face load
        /// factor source has been clipped.
        /// </summary>
        [ParameterDescription("Application Specific Rating Standard Name")]
        public static readonly TranslatableString1Parameter BED = " (Clipped by {0})";

        [NamedObjectList("ISO/DIN Cylindrical Gear Single Flank Ratings")]
        public IReadOnlyList<DBG> GCGT
        {
            get { return DCGT<DBG>(); }
        }


        /// <summary>
        /// Narrows the base property to DBG. The getter casts, so a base value of any other type
        /// throws InvalidCastException on read. Local variables in this class call this gear the
        /// pinion.
        /// </summary>
        public new DBG ZKGT
        {
            get
            {
                return (DBG)base.ZKGT;
            }
            set
            {
                base.ZKGT = value;
            }
        }


        /// <summary>
        /// Narrows the base property to DBG in the same way as ZKGT. Local variables in this class
        /// call this gear the wheel.
        /// </summary>
        public new DBG SKGT
        {
            get
            {
                return (DBG)base.SKGT;
            }
            set
            {
                base.SKGT = value;
            }
        }


        /// <summary>
        /// Narrows the base property to XBG. Most mesh-level inputs and override flags in this
        /// class are read from this object.
        /// </summary>
        public new XBG PKGT
        {
            get
            {
                return (XBG)base.PKGT;
            }
            set
            {
                base.PKGT = value;
            }
        }





        /// <summary>
        /// Narrows the result of the base SGUT to DBG with a cast that throws if the base returns
        /// another type.
        /// </summary>
        public new DBG SGUT(FBG P)
        {
            return  (DBG) base.SGUT(P);
        }

        /// <summary>
        /// Returns the partner of P within this mesh. Only a P equal to ZKGT yields SKGT, so SKGT,
        /// null or any unrelated rating yields ZKGT.
        /// </summary>
        public DBG OTGT(DBG P)
        {
            return P == ZKGT ? SKGT : ZKGT;
        }




        [Description("Equivalent Misalignment calculated in System Deflection. This value will not be used in the rating if a user-specified value has been entered.")]
        [SFL("Equivalent Misalignment Due To System Deflection", UVL.L)]
        public double VHMT
        {
            get
            {
                return PKGT.VHMT;
            }
        }
        [SFL("Tip Relief", "C<sub>a</sub>", UVL.L)]
        public double HTUT
        {
            get
            {
                return XBP.EM(ZKGT.HTUT, SKGT.HTUT);
            }
        }
        /// <summary>
        /// Picks one gear's tip relief, capped at the effective relief XDMT, so YRV's ratio LHMT /
        /// XDMT never exceeds 1. The choice depends on ZKGT.ZIGT and on how the two XHMT values
        /// compare. For example, with ZIGT false and XHMT values of 0.5 and 0.7, 1.5 × 0.5 = 0.75 ≥
        /// 0.7, so ZKGT.HTUT is used.
        /// </summary>
        [SFL("Drive Gear Tip Relief", "C<sub>a</sub>", UVL.L)]
        public double LHMT
        {
            get
            {
                // When ZKGT.ZIGT is set, ZKGT's relief is used only if its XHMT exceeds 1.5 times
                // SKGT's, and otherwise SKGT's relief is used.
                if (ZKGT.ZIGT)
                {
                    if (ZKGT.XHMT > 1.5 * SKGT.XHMT)
                    {
                        return Math.Min(ZKGT.HTUT, XDMT);
                    }
                    return Math.Min(SKGT.HTUT, XDMT);
                }

                // When ZKGT.ZIGT is not set, the test turns around, and ZKGT's relief is kept
                // whenever 1.5 times its XHMT is at least SKGT's.
                if (1.5 * ZKGT.XHMT >= SKGT.XHMT)
                {
                    return Math.Min(ZKGT.HTUT, XDMT);
                }
                return Math.Min(SKGT.HTUT, XDMT);
            }
        }

        public CylindricalFlanks XVV
        {
            get
            {
                return PKGT.XVV;
            }
        }


        /// <summary>
        /// Builds a new SBG on every read, with nothing cached. HTMT, MTMT, ETMT, QTMT and each
        /// call to YHMT therefore construct it again from the current gear data.
        /// </summary>
        public SBG WHMT
        {
            get
            {
                // The material value is VAP.RG.NG when either gear's FYUT.WQMT is set, and
                // NAP.RG.NG only when both are clear.
                var materialValue = ZKGT.FYUT.WQMT || SKGT.FYUT.WQMT ? VAP.RG.NG : NAP.RG.NG;
                // The virtual numbers of teeth of the single stiffness (ISO 6336-1): zn = z / cos³β.
                double cube = Math.Pow(Math.Cos(ZKGT.MBO), 3);
                // Both tooth counts are divided by the same cube, taken from ZKGT.MBO. With MBO =
                // 0 the cube is 1 and the counts pass unchanged. With MBO = 30° the cube is about
                // 0.6495, so 20 teeth become about 30.8.
                var stiffness = new SBG(AGY,
                    ZKGT.QHTT / cube, SKGT.QHTT / cube, ZKGT.WHUT, SKGT.WHUT, ZKGT.MBO,
                ZKGT.JBO, SKGT.JBO, ZKGT.CSUT, SKGT.CSUT, ZKGT.Material.ELO, SKGT.Material.ELO, materialValue);

                return stiffness;
            }
        }

        /// <summary>
        /// Scales WHMT.XT() by a blank factor. Passing P = true skips the blank factor and leaves
        /// it at 1.
        /// </summary>
        public double YHMT(bool P, bool TT)
        {
            var blankFactor = 1d;
            if (!P)
            {
                // With the Average option the two KSUT values are averaged, and otherwise the
                // smaller one is taken. For KSUT values of 0.8 and 1.0 this gives 0.9 or 0.8.
                blankFactor = PLG.LYY.YEUT == CylindricalLoadDistributionAndStressCalculationMethods.Average ? 0.5 * (ZKGT.KSUT + SKGT.KSUT) : Math.Min(ZKGT.KSUT, SKGT.KSUT);
            }
            var result = blankFactor * WHMT.XT();
            return result;
        }

        /// <summary>
        /// Builds the CBG from SHMT(P) and evaluates its QT at KDUT. HUDT caches the result of
        /// calling this with false, false, GTMT scales it into mesh stiffness, and XDMT calls it
        /// directly for GDUT == 0.
        /// </summary>
        public double BHMT(bool P, bool TT)
        {
            var stiffness = SHMT(P);
            var result = stiffness.QT(KDUT);
            return result;
        }

        /// <summary>
        /// Divides BHMT by KWP.RT of the cosine of ZKGT.XSGT, evaluated fresh on each call.
        /// </summary>
        public double ZHMT(bool P, bool TT)
        {
            var result = BHMT(P, TT) / KWP.RT(Math.Cos(ZKGT.XSGT));
            return result;
        }


        /// <summary>
        /// P is passed to YHMT for both of its arguments, so the blank factor choice made here
        /// carries into the CBG. CBG receives the theoretical stiffness, ZKGT.XSGT, both gears'
        /// YDL, VXTT, UVGT, NRV and FYGT.
        /// </summary>
        public CBG SHMT(bool P)
        {
            var theoreticalStiffness = YHMT(P, P);

            var stiffness = new CBG(theoreticalStiffness, ZKGT.XSGT, ZKGT.YDL, SKGT.YDL, VXTT, UVGT, NRV, FYGT);

            return stiffness;
        }
        /// <summary>
        /// The value is computed once with the blank factor applied (false, false) and stored under
        /// "SingleStiffness". It then serves WTMT, YTMT and the Method B dynamic factor until Cache
        /// is cleared.
        /// </summary>
        [SFL("Single Stiffness", "c'", UVL.B)]
        [Description("Maximum tooth stiffness per unit face width (single stiffness) of a tooth pair in the transverse plane.")]
        public double HUDT
        {
            get
            {
                if (!Cache.FT("SingleStiffness", out double singleStiffness))
                {
                    Cache["SingleStiffness"] = singleStiffness = BHMT(false, false);
                }
                return singleStiffness;
            }
        }

        /// <summary>
        /// Passed to each CBG that SHMT builds. Subclasses can override it to change that input
        /// without touching SHMT.
        /// </summary>
        protected virtual double NRV
        {
            get { return 0.25; }
        }
        [SFL("Stiffness Material Factor", "E/E<sub>st</sub>")]
        public double HTMT
        {
            get { return WHMT.VT; }
        }
        /// <summary>
        /// Cached under "MeshStiffness" as GTMT(false, false). ZTMT, DGMT, FDMT and XDMT read it,
        /// so all of them see the same stiffness.
        /// </summary>
        [Description("Mean value of mesh stiffness per unit face width in the transverse plane.")]
        [SFL("Mesh Stiffness", "c<sub>&gamma;</sub>", UVL.B)]

        public double TTMT
        {
            get
            {
                if (!Cache.FT("MeshStiffness", out double meshStiffness))
                {
                    Cache["MeshStiffness"] = meshStiffness = GTMT(false, false);
                }
                return meshStiffness;
            }
        }

        /// <summary>
        /// Scales the single stiffness by 0.75·FYGT + 0.25. With FYGT = 1 it is unchanged, and with
        /// FYGT = 1.6 it is multiplied by 1.45.
        /// </summary>
        public double GTMT(bool P, bool TT)
        {
            var result = BHMT(P, TT) * (0.75 * FYGT + 0.25);
            return result;
        }

        /// <summary>
        /// The running-in allowance is subtracted without any lower bound, so an allowance larger
        /// than MGMT gives a negative result.
        /// </summary>
        [SFL("Effective Equivalent Misalignment", "F<sub>&beta;y</sub>", UVL.L)]
        public double DTMT
        {
            get
            {
                return MGMT - UTMT;
            }
        }

        /// <summary>
        /// When both gears share the same Material, only SKGT's allowance is used. With different
        /// materials the two allowances are averaged, so allowances of 10 and 14 give 12.
        /// </summary>
        [SFL("Running-In Allowance (Equivalent Misalignment)", "y<sub>&beta;</sub>", UVL.L)]
        public double UTMT
        {
            get
            {
                var wheelAllowance = SKGT.TNGT;
                if (ZKGT.Material == SKGT.Material)
                {
                    return wheelAllowance;
                }
                var pinionAllowance = ZKGT.TNGT;
                return 0.5 * (pinionAllowance + wheelAllowance);
            }
        }
        [SFL("Theoretical Single Stiffness", "c'<sub>th</sub>", UVL.B)]
        public double MTMT
        {
            get { return WHMT.AT; }
        }
        [SFL("Tooth Stiffness Correction Factor", "C<sub>M</sub>")]
        public double ETMT
        {
            get { return WHMT.OT; }
        }
        /// <summary>
        /// Reports the smaller gear blank value, regardless of the averaging option that YHMT
        /// applies.
        /// </summary>
        [SFL("Gear Blank Factor", "C<sub>R</sub>")]
        public double JTMT
        {
            get { return Math.Min(ZKGT.KSUT, SKGT.KSUT); }
        }
        [SFL("Basic Rack Factor", "C<sub>B</sub>")]
        public double QTMT
        {
            get { return WHMT.PT; }
        }
        /// <summary>
        /// The coefficient is looked up from the smaller of the two gears' JXL quality numbers.
        /// CalculateDynamicFactor divides it by the specific load and adds HelicalConstantMethodC
        /// to the result.
        /// </summary>
        double HelicalCoefficientMethodC
        {
            get
            {
                var qualityGrade = Math.Min(ZKGT.IKGT.SJMT.JXL, SKGT.IKGT.SJMT.JXL);

                switch (qualityGrade)
                {
                    case 3:
                        return 1.9;
                    case 4:
                        return 3.5;
                    case 5:
                        return 6.7;
                    case 6:
                        return 13.3;
                    case 7:
                        return 23.9;
                    case 8:
                        return 34.8;
                    case 9:
                        return 47;
                    case 10:
                        return 68.2;
                    case 11:
                        return 91.4;
                    case 12:
                        return 130.3;
                    default:
                        if (qualityGrade < 3)
                        {
                            return 1900;
                        }
                        else
                        {
                            return 130300;
                        }
                }
            }
        }

        double HelicalConstantMethodC
        {
            get { return 0.0087; }
        }

        /// <summary>
        /// Grades 3 to 12 map to fixed values, and any other grade throws
        /// InvalidOperationException. CalculateDynamicFactor reads this only when EDUT ≤ 0.9, so a
        /// helical mesh above that overlap never reaches the throw.
        /// </summary>
        double SpurCoefficientMethodC
        {
            get
            {
                var qualityGrade = Math.Min(ZKGT.IKGT.SJMT.JXL, SKGT.IKGT.SJMT.JXL);
                switch (qualityGrade)
                {
                    case 3:
                        return 2.1;
                    case 4:
                        return 3.9;
                    case 5:
                        return 7.5;
                    case 6:
                        return 14.9;
                    case 7:
                        return 26.8;
                    case 8:
                        return 39.1;
                    case 9:
                        return 52.8;
                    case 10:
                        return 76.6;
                    case 11:
                        return 102.6;
                    case 12:
                        return 146.3;
                    default:
                        throw new InvalidOperationException("Invalid ISO quality grade");
                }
            }
        }

        double SpurConstantMethodC
        {
            get { return 0.0193; }
        }

        /// <summary>
        /// A multiplier on both Method C factors, 1 by default. Subclasses can override it to scale
        /// the speed term.
        /// </summary>
        protected virtual double VKV
        {
            get { return 1; }
        }
        /// <summary>
        /// XTMT is the integer part of JDDT. ATMT rounds up whenever any fractional part is
        /// present, so JDDT = 2.3 gives 2 and 3, while JDDT = 2.0 gives 2 and 2.
        /// </summary>
        public int XTMT
        {
            get { return (int)Math.Floor(JDDT); }
        }
        public int ATMT
        {
            get
            {
                if ((JDDT - XTMT) > 0)
                {
                    return XTMT + 1;
                }
                return XTMT;
            }
        }
        /// <summary>
        /// With SHDT = 1.5 this gives 0.25 + 0.5 = 0.75.
        /// </summary>
        public double ITMT
        {
            get { return 0.25 + 0.75 / SHDT; }
        }
        /// <summary>
        /// Reports "User-Specified" when PKGT.ZKUT is set. Otherwise it reports the name of the
        /// method that PTMT resolves to, so Auto appears as Method B or Method C.
        /// </summary>
        [SFL("Dynamic Factor Source", "", UVL.V)]
        public override string LKV
        {
            get
            {
                return PKGT.ZKUT ? "User-Specified" : PTMT.ZT();
            }
        }

        /// <summary>
        /// MethodAuto is resolved from NTMT: below 3 it selects Method C, and at 3 or above it
        /// selects Method B. Any other setting is returned unchanged.
        /// </summary>
        protected DynamicFactorMethods PTMT
        {
            get
            {
                if (PLG.LYY.LEUT == DynamicFactorMethods.MethodAuto)
                {
                    if (NTMT < 3)
                    {
                        return DynamicFactorMethods.MethodC;
                    }
                    return DynamicFactorMethods.MethodB;
                }
                return PLG.LYY.LEUT;
            }
        }

        /// <summary>
        /// IJMT(SKGT) gives u, and the result is ADUT × ZKGT.QHTT / 100 × √(u² / (1 + u²)). For
        /// example, ADUT 10, QHTT 20 and u = 2 give 2 × 0.894 ≈ 1.79, which Auto resolves to Method
        /// C.
        /// </summary>
        protected double NTMT
        {
            get
            {
                return ADUT * ZKGT.QHTT / 100.0 * Math.Sqrt(IJMT(SKGT) * IJMT(SKGT) / (1.0 + IJMT(SKGT) * IJMT(SKGT)));
            }
        }

        /// <summary>
        /// Returns the raw dynamic factor for the resolved method. PQV applies the limits
        /// afterwards, and updateStatus calls this directly to compare the unclipped value with
        /// PUV. Any method other than B or C yields NaN.
        /// </summary>
        double CalculateDynamicFactor()
        {
            if (PTMT == DynamicFactorMethods.MethodB)
            {
                // In Method B the resonance ratio is read once and used both as a multiplier in
                // the subcritical range and as the interpolation variable in the intermediate
                // range.
                var resonanceRatio = BTMT;

                switch (ResonanceRangeOfMesh)
                {
                    case ResonanceRange.Subcritical:
                        {
                            // Subcritical: the weighted deviations Bp (WTMT), Bf (YTMT) and Bk
                            // (FKV) are scaled by the resonance ratio, then 1 is added. A ratio
                            // near zero therefore gives a factor near 1.
                            var deviationTerm = DynamicFactorCoefficient(CV.CV1, JDDT) * WTMT + DynamicFactorCoefficient(CV.CV2, JDDT) * YTMT + DynamicFactorCoefficient(CV.CV3, JDDT) * FKV;
                            return resonanceRatio * deviationTerm + 1;
                        }
                    case ResonanceRange.Main:
                        // Main range: the same deviations are used without the ratio multiplier,
                        // and FKV is weighted by CV4 instead of CV3.
                        return DynamicFactorCoefficient(CV.CV1, JDDT) * WTMT + DynamicFactorCoefficient(CV.CV2, JDDT) * YTMT + DynamicFactorCoefficient(CV.CV4, JDDT) * FKV + 1;
                    case ResonanceRange.Intermediate:
                        {
                            var mainRangeFactor = DynamicFactorCoefficient(CV.CV1, JDDT) * WTMT + DynamicFactorCoefficient(CV.CV2, JDDT) * YTMT + DynamicFactorCoefficient(CV.CV4, JDDT) * FKV + 1;
                            var supercriticalFactor = DynamicFactorCoefficient(CV.CV5, JDDT) * WTMT + DynamicFactorCoefficient(CV.CV6, JDDT) * YTMT + DynamicFactorCoefficient(CV.CV7, JDDT);
                            // Linear blend between the main-range value at a ratio of 1.15 and the
                            // supercritical value at 1.5. At N = 1.15, (1.5 − 1.15) / 0.35 = 1
                            // gives the main value, and at N = 1.5 the weight is 0.
                            return supercriticalFactor + (mainRangeFactor - supercriticalFactor) / 0.35 * (1.5 - resonanceRatio);
                        }
                    case ResonanceRange.Supercritical:
                        return DynamicFactorCoefficient(CV.CV5, JDDT) * WTMT + DynamicFactorCoefficient(CV.CV6, JDDT) * YTMT + DynamicFactorCoefficient(CV.CV7, JDDT);
                    default:
                        // The range enum has four handled cases, so this throw is reached only for
                        // a value outside them.
                        throw JMV.EG(ResonanceRangeOfMesh);
                }
            }

            if (PTMT == DynamicFactorMethods.MethodC)
            {
                // The per-width load is floored at 100. For example, KDUT 1, VXTT 50000 and UVGT
                // 0.05 give 50000 / 50 = 1000.
                var specificLoad = Math.Max(100, KDUT * VXTT / (UVGT * 1000));
                var spurFactor = double.NaN;
                // The spur factor is computed only for EDUT ≤ 0.9. It stays NaN above that, but it
                // is not read there.
                if (EDUT <= 0.9)
                {
                    spurFactor = 1 + (SpurCoefficientMethodC / specificLoad + SpurConstantMethodC) * NTMT * VKV;
                    // EDUT ≤ 0 is treated as pure spur, and the helical coefficient is never read.
                    if (EDUT <= 0)
                    {
                        return spurFactor;
                    }
                }
                var helicalFactor = 1 + (HelicalCoefficientMethodC / specificLoad + HelicalConstantMethodC) * NTMT * VKV;
                if (EDUT <= 0.9)
                {
                    // For 0 < EDUT ≤ 0.9 the factor moves from the spur value toward the helical
                    // value in proportion to EDUT. EDUT = 0.45 gives spur − 0.45 × (spur −
                    // helical), and EDUT = 0.9 is not yet fully helical.
                    return spurFactor - EDUT * (spurFactor - helicalFactor);
                }
                return helicalFactor;
            }
            return double.NaN;
        }

        /// <summary>
        /// Returns 1 for zero KDUT before anything else. This keeps WTMT and YTMT, which divide by
        /// XKV = VXTT·KDUT/UVGT, from ever being evaluated with a zero divisor.
        /// </summary>
        protected override double PQV()
        {
            if (KDUT == 0)
            {
                return 1;
            }
            var dynamicFactor = CalculateDynamicFactor();
            // Wind transmissions get a floor of 1.05, applied before any upper limit.
            if (PKGT.TCUT == TransmissionApplications.Wind)
            {
                dynamicFactor = Math.Max(1.05, dynamicFactor);
            }
            var limitDynamicFactor = PKGT.DHGT;
            // The cap of 2 applies only when PKGT.DHGT is set and the mesh is outside the main
            // resonance range. Main-range values pass uncapped.
            if (limitDynamicFactor && ResonanceRangeOfMesh != ResonanceRange.Main)
            {
                dynamicFactor = Math.Min(2, dynamicFactor);
            }
            // The floor of 1 for the ISO6336_2019 method is applied last, so it also lifts any
            // value left below 1 by the earlier steps.
            if (PLG.LYY.MJUT == CylindricalGearRatingMethods.ISO6336_2019)
            {
                dynamicFactor = Math.Max(1, dynamicFactor);
            }
            return dynamicFactor;
        }
        /// <summary>
        /// The boundaries are: N ≤ IRV subcritical, IRV &lt; N ≤ 1.15 main, 1.15 &lt; N &lt; 1.5
        /// intermediate, and N ≥ 1.5 supercritical. With IRV = 0.85 and N = 1.0 the mesh is in the
        /// main range, which also triggers MainResonanceWarning in updateStatus.
        /// </summary>
        ResonanceRange ResonanceRangeOfMesh
        {
            get
            {
                var mainRangeLimit = IRV;
                var resonanceRatio = BTMT;

                if (resonanceRatio <= mainRangeLimit)
                {
                    return ResonanceRange.Subcritical;
                }
                if (resonanceRatio <= 1.15)
                {
                    return ResonanceRange.Main;
                }
                if (resonanceRatio < 1.5)
                {
                    return ResonanceRange.Intermediate;
                }
                return ResonanceRange.Supercritical;
            }
        }

        /// <summary>
        /// Coefficient lookup by contact ratio. Every case returns NaN for a ratio of 1 or less, so
        /// that NaN then runs through the Method B result.
        /// </summary>
        double DynamicFactorCoefficient(CV coefficient, double contactRatio)
        {
            switch (coefficient)
            {
                case CV.CV1:
                    if (1.0 < contactRatio && contactRatio <= 2.0)
                    {
                        return 0.32;
                    }
                    else if (contactRatio > 2.0)
                    {
                        return 0.32;
                    }
                    break;
                case CV.CV2:
                    if (1.0 < contactRatio && contactRatio <= 2.0)
                    {
                        return 0.34;
                    }
                    else if (contactRatio > 2.0)
                    {
                        // Above a ratio of 2 the value falls with the ratio: at 2.5, CV2 = 0.57 /
                        // 2.2 ≈ 0.259.
                        return 0.57 / (contactRatio - 0.3);
                    }
                    break;
                case CV.CV3:
                    if (1.0 < contactRatio && contactRatio <= 2.0)
                    {
                        return 0.23;
                    }
                    else if (contactRatio > 2.0)
                    {
                        return 0.096 / (contactRatio - 1.56);
                    }
                    break;
                case CV.CV4:
                    if (1.0 < contactRatio && contactRatio <= 2.0)
                    {
                        return 0.90;
                    }
                    else if (contactRatio > 2.0)
                    {
                        return (0.57 - 0.05 * contactRatio) / (contactRatio - 1.44);
                    }
                    break;
                case CV.CV5:
                    if (1.0 < contactRatio && contactRatio <= 2.0)
                    {
                        return 0.47;
                    }
                    else if (contactRatio > 2.0)
                    {
                        return 0.47;
                    }
                    break;
                case CV.CV6:
                    if (1.0 < contactRatio && contactRatio <= 2.0)
                    {
                        return 0.47;
                    }
                    else if (contactRatio > 2.0)
                    {
                        return 0.12 / (contactRatio - 1.74);
                    }
                    break;
                case CV.CV7:
                    if (1.0 < contactRatio && contactRatio <= 1.5)
                    {
                        return 0.75;
                    }
                    else if (1.5 < contactRatio && contactRatio <= 2.5)
                    {
                        // Between 1.5 and 2.5 a sine curve joins the two constant pieces. At a
                        // ratio of 2.0 the sine term is 0, giving 0.875, and at 2.5 the sine is 1,
                        // giving 1.0, which matches the constant above 2.5.
                        return 0.125 * Math.Sin(Math.PI * (contactRatio - 2.0)) + 0.875;
                    }
                    else if (contactRatio > 2.5)
                    {
                        return 1;
                    }
                    break;
            }
            return double.NaN;
        }
        /// <summary>
        /// Bp: the single stiffness times the effective base pitch deviation STMT, divided by XKV.
        /// </summary>
        [SFL("Transverse Base Pitch Deviation Factor for the Dynamic Load", "B<sub>p</sub>")]
        [Description("Non-dimensional parameter taking into account the effect of transverse base pitch deviation on the dynamic load")]
        public double WTMT
        {
            get
            {
                return HUDT * STMT / XKV;
            }
        }
        /// <summary>
        /// Bf: the same form as WTMT, with the effective profile form deviation HGMT in place of
        /// STMT.
        /// </summary>
        [Description("Non-dimensional parameter taking into account the effect of profile form deviations on the dynamic load")]
        [SFL("Profile Form Deviation Factor for the Dynamic Load", "B<sub>f</sub>")]
        public double YTMT
        {
            get
            {
                return HUDT * HGMT / XKV;
            }
        }

        /// <summary>
        /// Load per unit face width. Subclasses may override it, and both WTMT and YTMT divide by
        /// it.
        /// </summary>
        protected virtual double XKV
        {
            get { return VXTT * KDUT / UVGT; }
        }
        /// <summary>
        /// The ratio of ZKGT.TTO to the resonance speed ZTMT. It picks the range in
        /// ResonanceRangeOfMesh and scales the subcritical Method B term.
        /// </summary>
        [SFL("Resonance Ratio", "N")]
        public double BTMT
        {
            get
            {
                return ZKGT.TTO / ZTMT;
            }
        }
        /// <summary>
        /// √(TTMT / ODDT) divided by ZKGT.QHTT. For example, TTMT 2e10, ODDT 5 and QHTT 20 give
        /// √4e9 / 20 ≈ 3162.
        /// </summary>
        [SFL("Resonance Speed", "N<sub>E1</sub>", UVL.N)]
        public double ZTMT
        {
            get
            {
                var resonanceSpeed = 1.0 / ZKGT.QHTT * Math.Sqrt(TTMT / ODDT);
                return resonanceSpeed;
            }
        }

        /// <summary>
        /// The deviation left after running-in. TGMT is the larger gear value, while ESUT is the
        /// mean of both gears' allowances.
        /// </summary>
        public double STMT
        {
            get
            {
                var runningIn = ESUT;
                return TGMT - runningIn;
            }
        }

        /// <summary>
        /// Same pattern as STMT, using GGMT and the mean RSUT.
        /// </summary>
        public double HGMT
        {
            get
            {
                var runningIn = RSUT;
                return GGMT - runningIn;
            }
        }
        /// <summary>
        /// When either gear has zero TTO, only the other gear's OCDT is used. Otherwise the masses
        /// are combined as m1·m2/(m1+m2), so 4 and 12 give 3.
        /// </summary>
        [SFL("Relative Mass per Unit Face Width", "m<sub>red</sub>", UVL.G)]
        public double ODDT
        {
            get
            {
                if (SKGT.TTO == 0)
                {
                    return ZKGT.OCDT;
                }
                if (ZKGT.TTO == 0)
                {
                    return SKGT.OCDT;
                }
                var pinionMass = ZKGT.OCDT;
                var wheelMass = SKGT.OCDT;
                var relativeMass = pinionMass * wheelMass / (pinionMass + wheelMass);
                return relativeMass;
            }
        }
        /// <summary>
        /// Sets the upper bound of the subcritical range. This load VXTT·KDUT/UVGT omits the /1000
        /// used in Method C. Below 100000 it gives 0.5 + 0.35·√(load / 100000), so 25000 gives
        /// 0.675, and at or above 100000 it gives 0.85. The two pieces meet at 0.85.
        /// </summary>
        [SFL("Resonance Ratio In The Main Resonance Range", "N<sub>S</sub>")]
        public virtual double IRV
        {
            get
            {
                double specificLoad = KDUT * VXTT / UVGT;
                if (specificLoad < 100000)
                {
                    return 0.5 + 0.35 * Math.Sqrt(specificLoad / 100000);
                }
                return 0.85;
            }
        }
        /// <summary>
        /// The running-in values for the mesh are plain means of the two gears' values.
        /// </summary>
        [SFL("Running in", "Y<sub>&alpha;</sub>", UVL.L)]
        public double JSUT
        {
            get { return 0.5 * (ZKGT.JSUT + SKGT.JSUT); }
        }

        public double ESUT
        {
            get { return 0.5 * (ZKGT.ESUT + SKGT.ESUT); }
        }
        [SFL("Running in (Profile Form Deviation)", "Y<sub>f</sub>", UVL.L)]
        public double RSUT
        {
            get { return 0.5 * (ZKGT.RSUT + SKGT.RSUT); }
        }
        /// <summary>
        /// The base source text comes from PKGT.TRV.P(PKGT). The "(Clipped by …)" suffix is added
        /// only when PKGT.YKUT is set and PKGT.BKUT is below the face load factor DRV.
        /// </summary>
        [SFL("Face Load Factor Contact Source")]
        public override string TRV
        {
            get
            {
                var source = PKGT.TRV.P(PKGT);
                if (PKGT.YKUT && (PKGT.BKUT < DRV))
                {
                    source += BED.Format(PKGT.GCUT.ZT());
                }
                return source;
            }
        }
        /// <summary>
        /// With PKGT.JQMT set, PKGT.QQMT is returned straight away and never cached, so the flag is
        /// checked again on every read. Otherwise DRV is raised to an exponent that depends on the
        /// width-to-height ratio.
        /// </summary>
        [SFL("Face Load Factor (Bending)", "K<sub>F&beta;</sub>")]
        public override double GKV
        {
            get
            {
                if (!Cache.FT("Face Load Factor (Bending)", out double faceLoadFactor))
                {
                    if (PKGT.JQMT)

                    {
                        return PKGT.QQMT;
                    }
                    // The smaller gear's JRV / TUL ratio is used, floored at 3. The exponent
                    // therefore never drops below 1 / (1 + 1/3 + 1/9) ≈ 0.692.
                    var widthToHeight = Math.Max(3d, Math.Min(ZKGT.JRV / ZKGT.TUL, SKGT.JRV / SKGT.TUL));
                    var exponent = 1 / (1 + 1.0 / widthToHeight + 1.0 / (widthToHeight * widthToHeight));
                    var contactFactor = DRV;
                    // At a ratio of 3 and DRV = 1.5 the result is 1.5^0.692 ≈ 1.324. Larger ratios
                    // push the exponent toward 1, and the result toward DRV.
                    Cache["Face Load Factor (Bending)"] = faceLoadFactor = Math.Pow(contactFactor, exponent);
                }
                return faceLoadFactor;
            }
        }
        [SFL("Maximum Base Pitch Deviation", "f<sub>pb</sub>", UVL.L)]
        public double TGMT
        {
            get
            {
                return Math.Max(ZKGT.GSUT, SKGT.GSUT);
            }
        }

        public double GGMT
        {
            get
            {
                return Math.Max(ZKGT.AHMT, SKGT.AHMT);
            }
        }
        /// <summary>
        /// With PKGT.RQMT set, PKGT.KQMT is returned without caching. Otherwise DGMT is clamped and
        /// stored under "Transverse Load Factor (Contact)".
        /// </summary>
        [SFL("Transverse Load Factor (Contact)", "K<sub>H&alpha;</sub>")]
        public override double MRV
        {
            get
            {
                if (!Cache.FT("Transverse Load Factor (Contact)", out double transverseLoadFactor))
                {
                    if (PKGT.RQMT)
                    {
                        return PKGT.KQMT;
                    }
                    var factor = DGMT;
                    // The upper limit JDDT / (FYGT·OQDT²) is applied first and the floor of 1
                    // second, so the floor wins when the limit falls below 1. For example, JDDT
                    // 1.6, FYGT 1.6 and OQDT 0.95 give a limit of about 1.108.
                    factor = Math.Max(1, Math.Min(factor, JDDT / (FYGT * OQDT * OQDT)));
                    Cache["Transverse Load Factor (Contact)"] = transverseLoadFactor = factor;
                }
                return transverseLoadFactor;
            }
        }
        /// <summary>
        /// deviationTerm is the mesh stiffness times the net pitch deviation (PRV − JSUT), divided
        /// by the load per unit face width. The load includes PUV and DRV, but not the dynamic
        /// factor.
        /// </summary>
        protected double DGMT
        {
            get
            {
                var factor = 0.0;
                var load = KDUT * VXTT * PUV * DRV;
                var pitchDeviation = PRV;
                var deviationTerm = TTMT * (pitchDeviation - JSUT) / (load / UVGT);
                // The two branches meet at JDDT = 2, where √(2·1/2) = 1. Below 2 the term is
                // scaled by JDDT/2, so JDDT 1.6 and a term of 0.5 give 0.8 × 1.1 = 0.88, which MRV
                // then raises to 1.
                if (JDDT <= 2)
                {
                    factor = JDDT / 2 * (0.9 + 0.4 * deviationTerm);
                }

                else
                {
                    factor = 0.9 + 0.4 * (Math.Sqrt(2 * (JDDT - 1) / JDDT)) * deviationTerm;
                }
                return factor;
            }
        }
        /// <summary>
        /// Virtual. The larger of TGMT and the larger gear HQMT.PG is stored under
        /// "MeshPitchDeviation", and halved when PKGT.IQMT is set. An override replaces this
        /// caching as well.
        /// </summary>
        public virtual double PRV
        {
            get
            {
                if (!Cache.FT("MeshPitchDeviation", out double pitchDeviation))
                {
                    var basePitchDeviation = TGMT;
                    var profileDeviation = Math.Max(ZKGT.IKGT.HQMT.PG, SKGT.IKGT.HQMT.PG);
                    pitchDeviation = Math.Max(basePitchDeviation, profileDeviation);
                    var scale = PKGT.IQMT ? 0.5 : 1;
                    pitchDeviation *= scale;
                    Cache["MeshPitchDeviation"] = pitchDeviation;
                }
                return pitchDeviation;
            }
        }

        /// <summary>
        /// Takes the larger of half EGMT and the load-based term 5E-12·NJMT/UVGT.
        /// </summary>
        public double UGMT
        {
            get
            {
                return Math.Max(0.5 * EGMT, 5E-12 * NJMT / UVGT);
            }
        }
        [SFL("Initial Equivalent Misalignment", "F<sub>&beta;x</sub>", UVL.L)]
        public double MGMT
        {
            get
            {
                return WKV();
            }
        }

        public double EGMT
        {
            get
            {
                var pinionDeviation = ZKGT.IKGT.HQMT.OT;
                var wheelDeviation = SKGT.IKGT.HQMT.OT;
                return Math.Max(pinionDeviation, wheelDeviation);
            }
        }
        [SFL("Allowable Stress Number (Contact)", "&sigma;<sub>H lim</sub>", UVL.P)]
        public double JGMT
        {
            get { return Math.Min(ZKGT.Material.OJV, SKGT.Material.OJV); }
        }

        /// <summary>
        /// Each gear's radius is 0.5·UYO·tan(DDUT), and the two combine as r1·r2/(r1+r2). Equal
        /// radii r give r/2.
        /// </summary>
        public double QGMT
        {
            get
            {
                var pinionRadius = 0.5 * ZKGT.UYO * Math.Tan(DDUT);
                var wheelRadius = 0.5 * SKGT.UYO * Math.Tan(DDUT);
                return pinionRadius * wheelRadius / (pinionRadius + wheelRadius);
            }
        }

        public double RGMT
        {
            get { return 0.5 * (ZKGT.IPGT + SKGT.IPGT); }
        }

        /// <summary>
        /// Piecewise in the smaller allowable stress JGMT. The linear part meets the ends exactly:
        /// 8.5E+08 gives 0.83 and 1.2E+09 gives 0.91.
        /// </summary>
        public double KGMT
        {
            get
            {
                if (JGMT < 8.5E+08)
                {
                    return 0.83;
                }
                if (JGMT > 1.2E+09)
                {
                    return 0.91;
                }
                return (JGMT / 4.375E+09 + 0.6357);
            }
        }

        /// <summary>
        /// Same breakpoints as KGMT. The linear part gives 0.15 at 8.5E+08 and 0.08 at 1.2E+09, so
        /// the result is continuous.
        /// </summary>
        public double CGMT
        {
            get
            {
                if (JGMT < 8.5E+08)
                {
                    return 0.15;
                }
                if (JGMT > 1.2E+09)
                {
                    return 0.08;
                }
                return (0.32 - 2E-10 * JGMT);
            }
        }
        /// <summary>
        /// Virtual. It scales the mean IPGT by the cube root of 0.01 / QGMT, so QGMT = 0.00125
        /// doubles RGMT.
        /// </summary>
        public virtual double ORV
        {
            get
            {
                return RGMT * Math.Pow(0.01 / QGMT, 1.0 / 3.0);
            }
        }

        public double FGMT
        {
            get
            {
                return Math.Min(ZKGT.Material.RADG, SKGT.Material.RADG);
            }
        }

        /// <summary>
        /// Returns ZKGT only when its RADG is strictly lower, so a tie returns SKGT. The gear
        /// chosen matches FGMT.
        /// </summary>
        public YBG XGMT
        {
            get
            {
                if (ZKGT.Material.RADG < SKGT.Material.RADG)
                {
                    return ZKGT;
                }
                return SKGT;
            }
        }

        /// <summary>
        /// AGMT and IGMT differ only in which gear's XSUT they use. Both take YDL from ZKGT and the
        /// ratio from IJMT(SKGT).
        /// </summary>
        public double AGMT
        {
            get
            {
                return ZKGT.XSUT * MNGT * OQDT * DKV * Math.Sqrt((IJMT(SKGT) + 1) / (ZKGT.YDL * UVGT * IJMT(SKGT)));
            }
        }

        public double IGMT
        {
            get
            {
                return SKGT.XSUT * MNGT * OQDT * DKV * Math.Sqrt((IJMT(SKGT) + 1) / (ZKGT.YDL * UVGT * IJMT(SKGT)));
            }
        }





        /// <summary>
        /// The base checks run first, and this method adds nothing once status.EHGT is set. The
        /// dynamic factor warnings are skipped when PKGT.ZKUT marks the factor as user-specified.
        /// </summary>
        protected override void updateStatus(HAL status)
        {
            base.updateStatus(status);

            if (status.EHGT) return;

            // The warning is raised when either load factor, MRV or TKV, exceeds FYGT.
            if (MRV > FYGT || TKV > FYGT)
            {
                status.JT(BasePitchDeviationWarning);
            }

            if (!PKGT.ZKUT)
            {
                if (PTMT == DynamicFactorMethods.MethodC && NTMT > 10)
                {
                    status.JT(DynamicFactorOutOfRange);
                }

                if (ResonanceRangeOfMesh == ResonanceRange.Main)
                {
                    status.JT(MainResonanceWarning);
                }
                else if (PKGT.DHGT && CalculateDynamicFactor() > PUV)
                {
                    status.JT(WED, SCV.LU.CXY(PUV, true));
                }
            }

            // The flash and integral scuffing statuses are merged from OGMT after the dynamic
            // checks.
            status.FZRG(OGMT);

            // The micropitting warning applies only when FYGT exceeds 2, the data source is the
            // standard calculation, and WOL.CT(UVL.RB) holds.
            if (FYGT > 2 && PKGT.OCUT == Gears.LTCA.CylindricalDataSource.CalculatedByStandard && WOL.CT(UVL.RB))
            {
                status.JT(MicropittingMethodBWarning);
            }
        }

        [SFL("Scuffing Status - Flash Method")]
        [VYV]
        public LRE PGMT
        {
            get
            {
                return VGMT.QRB("", 1);
            }
        }
        [SFL("Scuffing Status - Integral Method")]
        [VYV]
        public LRE NGMT
        {
            get
            {
                return LGMT.QRB("", 1);
            }
        }

        /// <summary>
        /// Builds a new HAL on each read, merging the two cached statuses. Adding to it does not
        /// change VGMT or LGMT.
        /// </summary>
        public HAL OGMT
        {
            get
            {
                var status = new HAL();
                status.FZRG(VGMT);
                status.FZRG(LGMT);
                return status;
            }
        }

        /// <summary>
        /// Builds the flash status once and stores it under "ScuffingStatusFlash". DOGT returns NaN
        /// when that status reports ZBRT.
        /// </summary>
        public HAL VGMT
        {
            get
            {
                if (!Cache.FT<HAL>("ScuffingStatusFlash", out var cachedStatus))
                {
                    var status = new HAL();
                    // Friction methods outside AJUT, the two constant methods, stop here with one
                    // message and no temperature checks, because OQV throws for a variable
                    // friction coefficient. This early exit stores the status in Cache as well.
                    if (!AJUT.Contains(RDUT))
                    {
                        status.JT(VariableFrictionNotSupported);
                        Cache["ScuffingStatusFlash"] = status;
                        return status;
                    }
                    if (!PKGT.QMUT.IVXT)
                    {
                        // When PKGT.QMUT.IVXT is clear, the bulk temperature is checked first with
                        // a strict comparison. A bulk temperature below the sump reports only that
                        // message and skips the other two checks.
                        if (FQV < EQV)
                        {
                            status.JT(FlashBulkTemperatureBelowSump);
                        }
                        else
                        {
                            if (AQV <= EQV)
                            {
                                status.JT(FlashScuffingTemperatureBelowSump);
                            }
                            if (!PKGT.QMUT.IVXT && XQV <= EQV)
                            {
                                status.JT(FlashContactTemperatureBelowSump);
                            }
                        }
                    }
                    else
                    {
                        // With IVXT set, the bulk check is skipped, and only the scuffing
                        // temperature AQV is compared with the sump temperature EQV.
                        if (AQV <= EQV)
                        {
                            status.JT(FlashScuffingTemperatureBelowSump);
                        }
                        if (!PKGT.QMUT.IVXT && XQV <= EQV)
                        {
                            status.JT(FlashContactTemperatureBelowSump);
                        }
                    }
                    Cache["ScuffingStatusFlash"] = cachedStatus = status;
                }
                return cachedStatus;
            }
        }

        /// <summary>
        /// Builds the integral status once and stores it under "ScuffingStatusIntegral". The bulk
        /// check is strict, while the scuffing and contact checks use ≤, so equality with EQV is
        /// reported.
        /// </summary>
        public HAL LGMT
        {
            get
            {
                if (!Cache.FT<HAL>("ScuffingStatusIntegral", out var cachedStatus))
                {
                    var status = new HAL();
                    if (KUMT < EQV)
                    {
                        status.JT(IntegralBulkTemperatureBelowSump);
                    }
                    else
                    {
                        if (ZRV <= EQV)
                        {
                            status.JT(IntegralScuffingTemperatureBelowSump);
                        }
                        if (AUMT <= EQV)
                        {
                            status.JT(IntegralContactTemperatureBelowSump);
                        }
                    }
                    // The ALG.SSG message is added whenever GUUT is false, independent of the
                    // temperature checks above.
                    if (!GUUT)
                    {
                        status.JT(ALG.SSG);
                    }
                    Cache["ScuffingStatusIntegral"] = cachedStatus = status;
                }

                return cachedStatus;
            }
        }


        /// <summary>
        /// Same rule as UTMT: with the same Material on both gears, ZKGT's value alone is used, and
        /// otherwise the two are averaged.
        /// </summary>
        [SFL("Tip Relief (Calculated)", "C<sub>ay</sub>", UVL.L)]
        public double FHMT
        {
            get
            {
                var pinionRelief = ZKGT.FHMT;
                if (ZKGT.Material == SKGT.Material)
                {
                    return pinionRelief;
                }
                var wheelRelief = SKGT.FHMT;
                return 0.5 * (pinionRelief + wheelRelief);
            }
        }
        [Description("The contribution to the Initial Equivalent Misalignment due to linear lead relief when the 'Micro Geometry in System Deflection' option includes any linear relief.")]
        [SFL("Misalignment due to Micro Geometry Lead Relief", UVL.L)]
        public double ECUT
        {
            get { var misalignment = PKGT.ECUT; return misalignment; }
        }

        /// <summary>
        /// Adds the lead relief contribution ECUT to LGB.
        /// </summary>
        public double WGMT
        {
            get
            {
                return LGB + ECUT;
            }
        }
        /// <summary>
        /// The root sum of squares of both gears' HQMT.OT, so deviations of 6 and 8 give 10.
        /// </summary>
        [Description("The contribution to misalignment due to manufacturing quality. Maximum separation between tooth flanks of the meshing teeth of mating gears when the teeth are held in contact without significant load. " +
            "For analyses which use a defined micro geometry such as in Micro Geometry Mode, this is set to 0. In such analyses manufacturing errors may be input as micro geometry to study their effects.")]
        [SFL("Mesh Misalignment due to Manufacturing Deviations", "f<sub>ma</sub>", UVL.L)]
        public Overridable<double> YGMT
        {
            get
            {
                var pinionDeviation = ZKGT.IKGT.HQMT.OT;
                var wheelDeviation = SKGT.IKGT.HQMT.OT;
                var misalignment = Math.Sqrt(pinionDeviation * pinionDeviation + wheelDeviation * wheelDeviation);
                // Reading this property writes the computed value into PKGT.JCUT and returns that
                // shared object, so an override set on PKGT.JCUT is what callers get back.
                PKGT.JCUT.SetCalculatedValue(misalignment);
                return PKGT.JCUT;
            }
        }

        /// <summary>
        /// Overridden only to attach report attributes, and the value comes from the base. CQV, FQV
        /// and AQV below follow the same pattern.
        /// </summary>
        [SFL("Maximum Contact Temperature", "&Theta;<sub>Bmax</sub>", UVL.F)]
        public override double XQV
        {
            get
            {
                return base.XQV;
            }
        }
        /// <summary>
        /// Returns positive infinity when PKGT.GQB is clear, NaN when the flash status reports
        /// ZBRT, and otherwise BGMT at ODUT.
        /// </summary>
        [SFL("Scuffing Safety Factor - Flash Temperature Method", "S<sub>B</sub>", UVL.X)]
        [Description("ISO/TR 13989-1:2000, Equation 100 (page 26)")]
        public double DOGT
        {
            get
            {
                if (!PKGT.GQB)
                {
                    return Double.PositiveInfinity;
                }
                if (VGMT.ZBRT)
                {
                    return Double.NaN;
                }
                var safetyFactor = BGMT(ODUT);
                return safetyFactor;
            }
        }

        /// <summary>
        /// The margin of the scuffing temperature over the sump temperature, divided by the margin
        /// of the contact temperature from VDUT. For example, AQV 300, EQV 80 and VDUT 190 give 220
        /// / 110 = 2. TT and GT are passed to VDUT.
        /// </summary>
        public double BGMT(double P, double? TT = null, double? GT = null)
        {
            return (AQV - EQV) / (VDUT(P, TT, GT) - EQV);
        }

        #region Flash

        [SFL("Maximum Flash Temperature", "&Theta;<sub>flmax</sub>", UVL.F)]
        public override double CQV
        {
            get
            {
                return base.CQV;
            }
        }

        [SFL("Bulk Tooth Temperature - Flash Temperature Method", "&Theta;<sub>M</sub>", UVL.F, Shorthand = "Bulk Tooth Temperature")]
        public override double FQV
        {
            get
            {
                return base.FQV;
            }
        }

        /// <summary>
        /// Cached under "EstimatedBulkTemperature" as EQV + 0.47·ZGMT·VNGT·PKGT.GQMT. For example,
        /// EQV 70, ZGMT 50, spray lubrication (VNGT 1.2) and GQMT 1 give 98.2.
        /// </summary>
        public override double RQV
        {
            get
            {
                if (!Cache.FT("EstimatedBulkTemperature", out double bulkTemperature))
                {
                    var averageFlashTemperature = ZGMT;
                    Cache["EstimatedBulkTemperature"] = bulkTemperature = EQV + 0.47 * averageFlashTemperature * VNGT * PKGT.GQMT;
                }
                return bulkTemperature;
            }
        }
        /// <summary>
        /// QQV is evaluated at each point from EVG.XT(PLG.LYY.NEUT), and the value KJN.P returns
        /// for the (position, temperature) pairs is divided by the path length QUUT. The result is
        /// cached, and RQV uses it.
        /// </summary>
        [SFL("Average Flash Temperature", "&Theta;<sub>flm</sub>", UVL.F)]
        public double ZGMT
        {
            get
            {
                if (!Cache.FT("AverageFlashTemperatureAlongPathOfContact", out double averageTemperature))
                {
                    var points = EVG.XT(PLG.LYY.NEUT).Select(point => FlashTemperatureAt(point)).ToList();
                    var integral = KJN.P(points);
                    averageTemperature = integral / QUUT;
                    Cache["AverageFlashTemperatureAlongPathOfContact"] = averageTemperature;
                }
                return averageTemperature;
            }
        }



        /// <summary>
        /// When TT is given, it is converted with cos(UDUT)·cos(GDUT), the inverse of HLUT's
        /// division; otherwise the load is IQV(P)·LRV. GT replaces the friction from VQV(P). The
        /// load enters as power 3/4, so 1e5 contributes about 5623.
        /// </summary>
        public override double QQV(double P, double? TT = null, double? GT = null)
        {
            var transverseLoad = TT.HasValue ? TT.Value * Math.Cos(UDUT) * Math.Cos(GDUT) : IQV(P) * LRV;
            var friction = GT.HasValue ? GT.Value : VQV(P);
            var flashTemperature = friction * JSDT(P) * PDMT(P) * VUV(P) * Math.Pow(transverseLoad, 3.0 / 4.0) * Math.Sqrt(IDUT) / Math.Pow(HDUT, 1.0 / 4.0);
            return flashTemperature;
        }




        /// <summary>
        /// Selects the switch branch in both KQV and ZRV, and decides which time-based properties
        /// are hidden in invalidReportableProperties.
        /// </summary>
        [SFL("Scuffing Temperature Method")]
        public ScuffingTemperatureMethodsISO TOUT
        {
            get
            {
                return PKGT.QMUT.TVXT;
            }
        }

        [SFL("User Input Scuffing Temperature For Long Contact Times", "&Theta;<sub>Sc</sub>", UVL.F)]
        public double SGMT
        {
            get
            {
                return PKGT.QMUT.SGMT;
            }
        }

        [SFL("User Input Scuffing Integral Temperature For Long Contact Times", "&thetasym;<sub>SC</sub>", UVL.F)]
        public double HDMT
        {
            get
            {
                return PKGT.QMUT.HDMT;
            }
        }

        /// <summary>
        /// Nonzero only when YUB.SFDG is set. A zero gradient removes the contact time term from
        /// KQV's UserInputSC branch.
        /// </summary>
        [SFL("Scuffing Temperature Gradient", "X<sub>&Theta;</sub>", UVL.H)]
        public double TDMT
        {
            get
            {
                if (YUB.SFDG)
                {
                    return 1.8E+07;
                }
                return 0;
            }
        }

        /// <summary>
        /// When PKGT.QMUT.UVXT is set, it follows TDMT. Otherwise it is the slope between (RDMT,
        /// JDMT) and (KDMT, QDMT), counted positive when the temperature rises as contact time
        /// falls. For example, 300 at 1e-4 and 350 at 5e-5 give 1e6.
        /// </summary>
        [SFL("Scuffing Temperature Gradient Integral", "C<sub>S</sub>", UVL.H)]
        public double GDMT
        {
            get
            {
                if (PKGT.QMUT.UVXT)
                {
                    if (YUB.SFDG)
                    {
                        return 1.8E+07;
                    }
                    return 0;
                }
                return (QDMT - JDMT) / (RDMT - KDMT);
            }
        }

        /// <summary>
        /// Like TDMT, nonzero only when YUB.SFDG is set. KQV subtracts MDMT from it.
        /// </summary>
        [SFL("Contact Exposure Time - Flash Temperature Method", "t<sub>c</sub>", UVL.I, Shorthand = "Contact Exposure Time")]
        [Description("Scuffing - Flash Temperature Method")]
        public double DDMT
        {
            get
            {
                if (YUB.SFDG)
                {
                    return 1.8E-05;
                }
                return 0;
            }
        }

        [SFL("Contact Exposure Time - Integral Temperature Method", "t<sub>k</sub>", UVL.I, Shorthand = "Contact Exposure Time")]
        [Description("Scuffing - Integral Temperature Method")]
        public double UDMT
        {
            get
            {
                if (PKGT.QMUT.UVXT)
                {
                    if (YUB.SFDG)
                    {
                        return 1.8E-05;
                    }
                    return 0;
                }
                // Solves the line through (RDMT, JDMT) and (KDMT, QDMT) for the time at which the
                // temperature equals PUMT. With 300 at 1e-4, 350 at 5e-5 and PUMT 320, t = 1e-4 −
                // 20/1e6 = 8e-5, which lies 40 % of the way toward KDMT.
                return (JDMT - PUMT) * (RDMT - KDMT) / (QDMT - JDMT) + RDMT;
            }
        }

        /// <summary>
        /// At each point it divides twice the CDMT width by each gear's BTUT at that position and
        /// keeps the largest time. It starts at 0, so an empty point set gives 0. For example, a
        /// width of 4e-4 over 10 gives 4e-5.
        /// </summary>
        [SFL("Longest Contact Exposure Time", "t<sub>max</sub>", UVL.I)]
        public double MDMT
        {
            get
            {
                var longestTime = 0d;
                EVG.XT(PLG.LYY.NEUT).QD(point =>
                {
                    var position = RUUT(point);
                    var contactWidth = 2.0 * CDMT(position);
                    var pinionTime = contactWidth / ZKGT.BTUT(position);
                    var wheelTime = contactWidth / SKGT.BTUT(position);
                    if (pinionTime > longestTime) longestTime = pinionTime;
                    if (wheelTime > longestTime) longestTime = wheelTime;
                });

                return longestTime;
            }
        }

        [SFL("Longest Contact Exposure Time Integral", "t<sub>c</sub>", UVL.I)]
        public double EDMT
        {
            get
            {
                return MDMT;
            }
        }

        [SFL("Scuffing Temperature At Medium Velocity", "&thetasym;<sub>Bm</sub>", UVL.F)]
        public double JDMT
        {
            get
            {
                return PKGT.QMUT.JVXT;
            }
        }

        [SFL("Scuffing Temperature At High Velocity", "&thetasym;<sub>Bf</sub>", UVL.F)]
        public double QDMT
        {
            get { return PKGT.QMUT.QVXT; }
        }

        [SFL("Contact Time At Medium Velocity", "t<sub>Cm</sub>", UVL.I)]
        public double RDMT
        {
            get { return PKGT.QMUT.MVXT; }
        }

        [SFL("Contact Time At High Velocity", "t<sub>Cf</sub>", UVL.I)]
        public double KDMT
        {
            get { return PKGT.QMUT.EVXT; }
        }

        [SFL("Scuffing Temperature", "&Theta;<sub>S</sub>", UVL.F)]
        [Description("Limiting Scuffing Temperature - The Contact Temperature at which Scuffing is likely to occur")]
        public override double AQV
        {
            get
            {
                return base.AQV;
            }
        }

        /// <summary>
        /// Submerged gives 0.2, spray 1.2, and dip, additional spray and any other method 1.0. The
        /// factor scales the bulk temperature estimates in RQV, BRV and BMMT.
        /// </summary>
        [SFL("Lubrication System Factor", "X<sub>S</sub>")]
        [Description("Used for ISO/TR 13989:2000 and DIN 3990:1987 scuffing calculations and ISO/TR 15144-1:2014 micropitting calculation.")]
        public double VNGT
        {
            get
            {
                switch (PKGT.HCUT)
                {
                    case LubricationMethods.SprayLubrication:
                        {
                            return 1.2;
                        }
                    case LubricationMethods.DipLubrication:
                        {
                            return 1.0;
                        }
                    case LubricationMethods.Submerged:
                        {
                            return 0.2;
                        }
                    case LubricationMethods.AdditionalSprayLubrication:
                        {
                            return 1.0;
                        }
                    default:
                        {
                            return 1.0;
                        }
                }
            }
        }

        /// <summary>
        /// Scuffing temperature for the flash method, chosen by TOUT. An unmatched method leaves 0,
        /// which VGMT then compares against EQV.
        /// </summary>
        public override double KQV
        {
            get
            {
                var scuffingTemperature = 0.0;

                switch (TOUT)
                {
                    case ScuffingTemperatureMethodsISO.FromTestGears:
                        scuffingTemperature = PKGT.QMUT.DVXT + XGUT * PKGT.QMUT.GVXT;
                        break;
                    case ScuffingTemperatureMethodsISO.UserInput:
                        scuffingTemperature = LDUT;
                        break;
                    case ScuffingTemperatureMethodsISO.UserInputSC:
                        // The 1e6 factors cancel, so this adds TDMT·XGUT·max(0, DDMT − MDMT). With
                        // TDMT 1.8E+07, XGUT 1, DDMT 1.8e-5 and MDMT 1e-5 it adds 18 × 8 = 144,
                        // and it adds nothing once MDMT reaches DDMT.
                        scuffingTemperature = SGMT + TDMT / (1000000.0) * XGUT * Math.Max(0, (DDMT - MDMT) * 1000000.0);
                        break;
                    case ScuffingTemperatureMethodsISO.UserInputLoadStage:

                        scuffingTemperature = 80.0 + (0.85 + 1.4 * XGUT) * GUMT * KWP.RT(YUB.JCDG);
                        break;
                    default:
                        break;
                }
                return scuffingTemperature;
            }
        }

        /// <summary>
        /// Builds a BJN from both materials' ELO and DWHT on each call, and evaluates DG with HLUT,
        /// 1 and both PUUT and NUUT at P. MDMT doubles the result.
        /// </summary>
        public double CDMT(double P)
        {
            return new BJN(ZKGT.Material.ELO, ZKGT.Material.DWHT, SKGT.Material.ELO, SKGT.Material.DWHT).DG(HLUT, 1, PUUT(P), NUUT(P));
        }

        /// <summary>
        /// The reference relief that IQV's relief ratios divide by. PDMT and the zero-load limits
        /// compare the gear reliefs ADMT and IDMT against it.
        /// </summary>
        [SFL("Optimal Tip Relief - Part 1", "C<sub>eff</sub>", UVL.L)]
        [Description("The optimal tip relief for pinion and wheel as approximated by Annex B equation (B.1) of ISO/TR 13989-1:2000, page 35.")]
        public double FDMT
        {
            get
            {
                var optimalRelief = VXTT * VDMT * KDUT / (UVGT * Math.Cos(ZKGT.DVGT) * TTMT);
                return optimalRelief;
            }
        }

        [SFL("Effective Tip Relief", "C<sub>eff</sub>", UVL.L)]
        [Description("The effective tip relief for scuffing rating as defined in ISO/TR 13989-2:2000, page 16 equations 37 and 38.Also the effective tip relief as defined for micropitting rating in ISO/TR 15144-1:2014, page 30 equations 90 and 91.")]
        public double XDMT
        {
            get
            {
                // Spur meshes (GDUT == 0) use the uncached single stiffness from BHMT, and others
                // use the cached mesh stiffness TTMT.
                var stiffness = GDUT == 0 ? BHMT(false, false) : TTMT;
                var effectiveRelief = VXTT * KDUT / (UVGT * stiffness);
                return effectiveRelief;
            }
        }

        [SFL("Equivalent Tip Relief of Pinion", "C<sub>eq1</sub>", UVL.L)]
        public double ADMT
        {
            get { return ZKGT.HTUT; }
        }

        [SFL("Equivalent Tip Relief of Wheel", "C<sub>eq2</sub>", UVL.L)]
        public double IDMT
        {
            get { return SKGT.HTUT; }
        }

        /// <summary>
        /// Stays at 1 unless exactly one gear has ZIGT set and P lies on that gear's side of zero
        /// (FUUT &lt; 0 for ZKGT, &gt; 0 for SKGT). The added term is floored at 0, so a relief at
        /// or above FDMT leaves 1.
        /// </summary>
        public double PDMT(double P)
        {
            var approachFactor = 1.0;
            if (ZKGT.ZIGT && !SKGT.ZIGT && FUUT(P) < 0)
            {
                approachFactor += Math.Max(0, 1e6 * (FDMT - IDMT) / 50 * KWP.KT(-FUUT(P) / (FUUT(TUUT) - FUUT(DUUT))));
            }
            else if (!ZKGT.ZIGT && SKGT.ZIGT && FUUT(P) > 0)
            {
                approachFactor += Math.Max(0, 1e6 * (FDMT - ADMT) / 50 * KWP.KT(FUUT(P) / (FUUT(TUUT) - FUUT(DUUT))));
            }
            return approachFactor;
        }

        [SFL("Approach Factor of Maximum Flash Temperature", "X<sub>J flmax</sub>")]
        public double NDMT
        {
            get { return PDMT(ODUT); }
        }

        /// <summary>
        /// The result goes through XBP.KE with 5. When both gears share a YTUT value B, the
        /// square-root weights cancel and the factor reduces to ZDUT^0.25 / B.
        /// </summary>
        public double JSDT(double P)
        {
            var position = FUUT(P);
            var gearRatio = BDUT;
            var thermoElasticFactor = Math.Pow(ZDUT, 0.25) * (Math.Sqrt(1 + position) + Math.Sqrt(1 - position / gearRatio))
                / (Math.Sqrt(1 + position) * ZKGT.YTUT + Math.Sqrt(1 - position / gearRatio) * SKGT.YTUT);
            return XBP.KE(thermoElasticFactor, 5);
        }

        [SFL("Thermo-Elastic Factor of Maximum Flash Temperature", "X<sub>M flmax</sub>", UVL.TEF)]
        public double ODMT
        {
            get { return JSDT(ODUT); }
        }

        /// <summary>
        /// Depends only on DDUT, ZKGT.JBO, ZKGT.MBO and ZKGT.DVGT, so it is the same at every point
        /// on the path.
        /// </summary>
        [SFL("Angle Factor", "X<sub>&alpha;&beta;</sub>")]
        public double AOGT
        {
            get
            {
                var angleFactor = 1.22 * Math.Pow(Math.Sin(DDUT), 0.25) * Math.Pow(Math.Cos(ZKGT.JBO), 0.25) * Math.Pow(Math.Cos(ZKGT.MBO), 0.25)
                    * Math.Pow(Math.Cos(DDUT), -0.5) * Math.Pow(Math.Cos(ZKGT.DVGT), -0.5);
                return angleFactor;
            }
        }

        /// <summary>
        /// At FUUT(P) = 0 the two square roots are both 1 and the difference vanishes, so VUV, and
        /// with it QQV, is zero there. Math.Abs keeps the factor non-negative on either side.
        /// </summary>
        public double VUV(double P)
        {
            var gearRatio = GVGT;
            var position = FUUT(P);
            var geometryFactor = 0.51 * AOGT * Math.Sqrt(gearRatio + ZBV) * Math.Abs(Math.Sqrt(1 + position) - Math.Sqrt(1 - ZBV * (position / gearRatio)))
                / (Math.Pow(1 + position, 0.25) * Math.Pow(gearRatio - ZBV * position, 0.25));
            return geometryFactor;
        }

        [SFL("Multiple Path Factor", "K<sub>mp</sub>")]
        public double VDMT
        {
            get
            {
                var multiplePathFactor = 1.0;
                return multiplePathFactor;
            }
        }

        /// <summary>
        /// Virtual. The transverse unit load includes PUV, DRV, MRV and the multiple path factor,
        /// but not the dynamic factor. HLUT and QQV start from it.
        /// </summary>
        [SFL("Transverse Unit Load", "w<sub>Bt</sub>", UVL.FL)]
        public virtual double LRV
        {
            get
            {
                var faceLoadFactor = DRV;
                var transverseLoadFactor = MRV;
                var unitLoad = VXTT * PUV * faceLoadFactor * transverseLoadFactor * VDMT * KDUT / UVGT;
                return unitLoad;
            }
        }

        [SFL("Normal Unit Load", "w<sub>Bn</sub>", UVL.FL)]
        public double HLUT
        {
            get { return LRV / (Math.Cos(UDUT) * Math.Cos(GDUT)); }
        }

        /// <summary>
        /// Load share at path position P. The reliefs used for the ratios depend on the
        /// TipReliefScuffingOptions setting: MicroGeometryLimited caps each at FDMT. Meshes with
        /// JDDT &gt; 2 and nonzero ZKGT.MBO use the first model; all others use the quality-grade
        /// model below. Negative results are floored at 0.
        /// </summary>
        public override double IQV(double P)
        {
            double pinionRelief;
            double wheelRelief;
            if (PLG.LYY.VEUT == TipReliefScuffingOptions.MicroGeometryLimited)
            {
                pinionRelief = Math.Min(FDMT, ADMT);
                wheelRelief = Math.Min(FDMT, IDMT);
            }
            else
            {
                pinionRelief = ADMT;
                wheelRelief = IDMT;
            }
            var pinionReliefRatio = pinionRelief / FDMT;
            var wheelReliefRatio = wheelRelief / FDMT;
            var position = FUUT(P);
            var loadSharing = 1.0;
            if (JDDT > 2 && ZKGT.MBO != 0)
            {
                // With no relief on either gear, the share in the high contact ratio model is the
                // LDMT end factor spread over FYGT pairs.
                if (pinionRelief == 0 && wheelRelief == 0)
                {
                    loadSharing = 1.0 / FYGT * LDMT(P);
                }
                else if (position < BDMT)
                {
                    // ZeroLoadLimitAtStart is NaN unless IDMT ≥ FDMT. When it is set, positions
                    // before it carry no load.
                    if (!double.IsNaN(ZeroLoadLimitAtStart) && position < ZeroLoadLimitAtStart)
                    {
                        loadSharing = 0;
                    }
                    else
                    {
                        loadSharing = (FDMT - wheelRelief) / (FYGT * FDMT)
                            + ((FYGT - 1) * pinionRelief + (3 * FYGT + 1) * wheelRelief) / (2 * FYGT * (FYGT + 1) * FDMT)
                            * ((position - FUUT(DUUT)) / (BDMT - FUUT(DUUT)));
                    }
                }
                else if (position <= ZDMT)
                {
                    // In the middle section the share is 1/FYGT plus a relief bonus. FYGT 2.5 with
                    // reliefs summing to FDMT gives 0.4 + 1.5 / 17.5 ≈ 0.486.
                    loadSharing = 1.0 / FYGT + (FYGT - 1) / (2 * FYGT * (FYGT + 1)) * (pinionRelief + wheelRelief) / FDMT;
                }
                else if (position > ZDMT)
                {
                    if (!double.IsNaN(ZeroLoadLimitAtEnd) && position > ZeroLoadLimitAtEnd)
                    {
                        loadSharing = 0;
                    }
                    else
                    {
                        loadSharing = (FDMT - pinionRelief) / (FYGT * FDMT)
                            + ((FYGT - 1) * wheelRelief + (3 * FYGT + 1) * pinionRelief) / (2 * FYGT * (FYGT + 1) * FDMT)
                            * ((FUUT(TUUT) - position) / (FUUT(TUUT) - ZDMT));
                    }
                }
                return Math.Max(loadSharing, 0);
            }
            // The quality number is floored at 7. Without relief the share starts at (q − 2)/15,
            // so 1/3 for q = 7, and rises by 1/3 up to FUUT(EUUT).
            var qualityGrade = Math.Max(7, ZKGT.IKGT.SJMT.EXL);
            if (pinionRelief == 0 && wheelRelief == 0)
            {
                if (position < FUUT(EUUT))
                {
                    loadSharing = (qualityGrade - 2.0) / 15.0 + (1.0 / 3.0) * (position - FUUT(DUUT)) / (FUUT(EUUT) - FUUT(DUUT));
                }
                else if (position <= FUUT(MUUT))
                {
                    loadSharing = 1;
                }
                else
                {
                    loadSharing = (qualityGrade - 2.0) / 15.0 + (1.0 / 3.0) * (FUUT(TUUT) - position) / (FUUT(TUUT) - FUUT(MUUT));
                }
            }
            else if (position < BDMT)
            {
                // Up to BDMT the ramp uses the SKGT relief ratio and is floored at 0. A ratio of 1
                // starts the ramp at 0 load.
                loadSharing = (1 - wheelReliefRatio) * (1.0 / 3.0) + (1.0 / 3.0 + (2.0 / 3.0) * wheelReliefRatio) * (position - FUUT(DUUT)) / (FUUT(EUUT) - FUUT(DUUT));
                loadSharing = Math.Max(0, loadSharing);
            }
            else if (position < FUUT(EUUT))
            {
                // From BDMT to FUUT(EUUT) the ZKGT ratio is used instead, capped at 1. The end of
                // the path mirrors this with the ratios swapped.
                loadSharing = (1 - pinionReliefRatio) * (1.0 / 3.0) + (1.0 / 3.0 + (2.0 / 3.0) * pinionReliefRatio) * (position - FUUT(DUUT)) / (FUUT(EUUT) - FUUT(DUUT));
                loadSharing = Math.Min(1, loadSharing);
            }
            else if (position <= FUUT(MUUT))
            {
                loadSharing = 1;
            }
            else if (position < ZDMT)
            {
                loadSharing = (1 - wheelReliefRatio) * (1.0 / 3.0) + (1.0 / 3.0 + (2.0 / 3.0) * wheelReliefRatio) * (FUUT(TUUT) - position) / (FUUT(TUUT) - FUUT(MUUT));
                loadSharing = Math.Min(1, loadSharing);
            }
            else
            {
                loadSharing = (1 - pinionReliefRatio) * (1.0 / 3.0) + (1.0 / 3.0 + (2.0 / 3.0) * pinionReliefRatio) * (FUUT(TUUT) - position) / (FUUT(TUUT) - FUUT(MUUT));
                loadSharing = Math.Max(0, loadSharing);
            }
            // For a nonzero ZKGT.MBO the share is multiplied by the LDMT end factor.
            if (ZKGT.MBO != 0)
            {
                loadSharing = LDMT(P) * loadSharing;
            }
            return Math.Max(loadSharing, 0);
        }

        /// <summary>
        /// The end factor is 1 + 0.3·min(1, AJMT) at both ends of the path and falls linearly to 1
        /// at WDMT and YDMT. With AJMT 0.5 it is 1.15 at the start and 1.075 halfway to WDMT.
        /// </summary>
        public double LDMT(double P)
        {
            var factor = 1.0;
            var startFactor = 1 + 0.3 * Math.Min(1, AJMT);
            var endFactor = startFactor;
            var position = FUUT(P);
            if (position >= FUUT(DUUT) && position < WDMT)
            {
                factor = startFactor - (position - FUUT(DUUT)) / (WDMT - FUUT(DUUT)) * (startFactor - 1);
            }
            else if (position > YDMT && position <= FUUT(TUUT))
            {
                factor = endFactor - (FUUT(TUUT) - position) / (FUUT(TUUT) - YDMT) * (endFactor - 1);
            }
            return factor;
        }

        /// <summary>
        /// The ramp lengths for LDMT: each is 0.2·sin(ZKGT.XSGT) in from its end of the path.
        /// </summary>
        public double WDMT
        {
            get
            {
                var limit = 0.2 * Math.Sin(ZKGT.XSGT) + FUUT(DUUT);
                return limit;
            }
        }

        public double YDMT
        {
            get
            {
                var limit = -0.2 * Math.Sin(ZKGT.XSGT) + FUUT(TUUT);
                return limit;
            }
        }

        /// <summary>
        /// BDMT and ZDMT are the midpoints of the two outer path sections. IQV switches formulas at
        /// them.
        /// </summary>
        public double BDMT
        {
            get
            {
                var midpoint = (FUUT(DUUT) + FUUT(EUUT)) / 2;
                return midpoint;
            }
        }

        public double ZDMT
        {
            get
            {
                var midpoint = (FUUT(MUUT) + FUUT(TUUT)) / 2;
                return midpoint;
            }
        }

        /// <summary>
        /// Only when SKGT's relief IDMT reaches FDMT. Otherwise NaN, which IQV tests with IsNaN.
        /// IDMT equal to FDMT gives FUUT(DUUT) itself, so nothing is zeroed.
        /// </summary>
        double ZeroLoadLimitAtStart
        {
            get
            {
                if (IDMT >= FDMT)
                {
                    var limit = FUUT(DUUT) + (FUUT(TUUT) - FUUT(DUUT)) * ((FYGT + 1) * (FYGT - 1) * (IDMT - FDMT)) / ((FYGT - 1) * ADMT + (3 * FYGT + 1) * IDMT);
                    return limit;
                }
                return double.NaN;
            }
        }

        double ZeroLoadLimitAtEnd
        {
            get
            {
                if (ADMT >= FDMT)
                {
                    var limit = FUUT(TUUT) - (FUUT(TUUT) - FUUT(DUUT)) * ((FYGT + 1) * (FYGT - 1) * (ADMT - FDMT)) / ((FYGT - 1) * IDMT + (3 * FYGT + 1) * ADMT);
                    return limit;
                }
                return double.NaN;
            }
        }

        /// <summary>
        /// Sliding speed is capped at 50 before doubling, and the result is scaled by GUMT and the
        /// roughness term OKV.
        /// </summary>
        [SFL("Mean Coefficient Of Friction Calculated Constant - Flash Temperature Method", "&mu;<sub>m flmax</sub>")]
        public override double NQV
        {
            get
            {
                var sumVelocity = 2.0 * Math.Min(50, IDUT) * Math.Sin(IUUT(JUUT));
                var friction = 0.06 * Math.Pow(LRV * 0.001 / (sumVelocity * VUUT * 1000), 0.2) * GUMT * OKV;
                return friction;
            }
        }

        protected override double OQV(double P)
        {
            throw new NotImplementedException("ISO/TR 13989:2000 does not include an equation to calculate a variable friction coefficient");
        }

        /// <summary>
        /// TUMT passes YUB.TUMT through. GUMT multiplies it by (1000 × viscosity at EQV)^−0.05, so
        /// 100 there gives about 0.794.
        /// </summary>
        [Description("The lubricant factor given on page 9 of ISO/TR 13989-2:2000 and page 28 of ISO/TR 15144-1:2014.")]
        [SFL("Lubricant Factor (Integral)", "X<sub>L</sub>")]
        public double TUMT
        {
            get
            {
                var lubricantFactor = YUB.TUMT;
                return lubricantFactor;
            }
        }

        [SFL("Lubricant Factor (Flash)", "X<sub>L</sub>")]
        [Description("The lubricant factor given on page 14 of ISO/TR 13989-1:2000.")]
        public double GUMT
        {
            get
            {
                var lubricantFactor = TUMT * Math.Pow(YUB.UFDG(EQV) * 1000, -0.05);
                return lubricantFactor;
            }
        }

        [SFL("Lubricant Density At Bulk Tooth Temperature", "ρ<sub>bulk</sub>", UVL.D)]
        public double DUMT
        {
            get
            {
                var density = YUB.SCDG(FQV);
                return density;
            }
        }

        [SFL("Lubricant Density At Micropitting Bulk Tooth Temperature", "ρ<sub>bulk</sub>", UVL.D)]
        public double UUMT
        {
            get
            {
                var density = YUB.SCDG(BMMT);
                return density;
            }
        }

        [SFL("Lubricant Density At 15.6 Degrees Celsius", "ρ<sub>15.6</sub>", UVL.D)]
        public double MUMT
        {
            get
            {
                var density = YUB.SCDG(15.6);
                return density;
            }
        }

        /// <summary>
        /// A roughness term: GRV 1e-6 gives 1 and 16e-6 gives 2.
        /// </summary>
        public double OKV
        {
            get { return Math.Pow(GRV * 1e6, 0.25); }
        }

        /// <summary>
        /// Virtual. The speed is capped at 50 and the unit load floored at 150000 before the
        /// friction formula. Viscosity is taken at the sump temperature EQV.
        /// </summary>
        [SFL("Mean Coefficient Of Friction - Integral Temperature Method", "&mu;<sub>mC</sub>")]
        public virtual double WRV
        {
            get
            {
                var pitchLineVelocity = Math.Min(ADUT, 50);
                var sumVelocity = 2 * pitchLineVelocity * Math.Tan(DDUT) * Math.Cos(ZKGT.DVGT);
                var unitLoad = Math.Max(150000, LRV);
                var radiusOfCurvature = EUMT;
                var roughnessFactor = GEMT;
                var lubricantFactor = TUMT;
                var viscosity = YUB.UFDG(EQV);
                var helicalLoadFactor = JUMT;
                var friction = 0.045 * Math.Pow(unitLoad / 1000 * helicalLoadFactor / (sumVelocity * 1000 * radiusOfCurvature), 0.2)
                    * Math.Pow(1000 * viscosity, -0.05) * roughnessFactor * lubricantFactor;
                return friction;
            }
        }

        [SFL("Normal Relative Radius Of Curvature At Pitch Point - Integral Temperature Method", "&rho;<sub>redC</sub>", UVL.LS, Shorthand = "Relative Radius Of Curvature At Pitch Point")]
        public double EUMT
        {
            get
            {
                var radius = LSDT(JUUT);
                return radius;
            }
        }

        /// <summary>
        /// 1 up to a contact ratio of 2, 1.3 from 3.5, and 1 + 0.2·√((ε−2)(5−ε)) in between. That
        /// curve gives 1 at 2, 1.3 at 3.5, and about 1.283 at 3.
        /// </summary>
        [SFL("Helical Load Factor", "K<sub>B&gamma;</sub>")]
        public double JUMT
        {
            get
            {
                var totalContactRatio = JDDT;
                if (totalContactRatio <= 2)
                {
                    return 1;
                }
                if (totalContactRatio >= 3.5)
                {
                    return 1.3;
                }
                return 1 + 0.2 * Math.Sqrt((totalContactRatio - 2) * (5 - totalContactRatio));
            }
        }

        [SFL("Run-In Grade", "&Phi;<sub>E</sub>")]
        public int QUMT
        {
            get
            {
                // 1 when PKGT.AQMT is set, else 0. RUMT uses it to switch its roughness term off.
                var runInGrade = PKGT.AQMT ? 1 : 0;
                return runInGrade;
            }
        }

        [SFL("Run-In Factor", "X<sub>E</sub>")]
        public double RUMT
        {
            get
            {
                // Run-in meshes get exactly 1. Otherwise the factor is 1 + 30·GRV/EUMT, so GRV
                // 1e-6 and EUMT 0.01 give 1.003.
                var runInFactor = 1.0 + (1 - QUMT) * 30 * GRV / EUMT;
                return runInFactor;
            }
        }

        /// <summary>
        /// With PKGT.QMUT.IVXT set, the estimate BRV is used. Otherwise the gears' NTB values are
        /// used, taken directly when equal and through XBP.EM when they differ.
        /// </summary>
        [SFL("Bulk Tooth Temperature - Integral Temperature Method", "&thetasym;<sub>M</sub>", UVL.F, Shorthand = "Bulk Tooth Temperature")]
        public double KUMT
        {
            get
            {
                if (PKGT.QMUT.IVXT)
                {
                    return BRV;
                }
                if (ZKGT.IKGT.NTB == SKGT.IKGT.NTB)
                {
                    return ZKGT.IKGT.NTB;
                }
                return XBP.EM(ZKGT.IKGT.NTB, SKGT.IKGT.NTB);
            }
        }

        /// <summary>
        /// Virtual and cached under its own key. It follows RQV's form with a weighting of 0.7 on
        /// the mean flash temperature CUMT instead of 0.47.
        /// </summary>
        public virtual double BRV
        {
            get
            {
                if (!Cache.FT("EstimatedBulkTemperatureIntegral", out double bulkTemperature))
                {
                    var flashWeighting = 0.7;
                    Cache["EstimatedBulkTemperatureIntegral"] = bulkTemperature = EQV + flashWeighting * CUMT * VNGT * PKGT.GQMT;
                }
                return bulkTemperature;
            }
        }

        [SFL("Mean Flash Temperature", "&thetasym;<sub>flaint</sub>", UVL.F)]
        public double CUMT
        {
            get
            {
                var meanFlashTemperature = VRV * FUMT;
                return meanFlashTemperature;
            }
        }

        /// <summary>
        /// The base value 1/(2·εα·ε1), with ε1 from ZKGT.XHMT, is scaled by a polynomial whose form
        /// depends on whether εα is below 1, below 2, or 2 and above. Within the middle band the
        /// choice also depends on which partial ratio reaches 1, and above 2 on which is larger.
        /// </summary>
        [SFL("Contact Ratio Factor", "X<sub>&epsilon;</sub>")]
        public double FUMT
        {
            get
            {
                var pinionRatio = ZKGT.XHMT;
                var wheelRatio = SKGT.XHMT;
                var totalRatio = pinionRatio + wheelRatio;
                var factor = 1.0 / (2 * totalRatio * pinionRatio);
                if (totalRatio < 1)
                {
                    factor *= KWP.RT(pinionRatio) + KWP.RT(wheelRatio);
                }
                else if (totalRatio < 2)
                {
                    if (pinionRatio < 1 && wheelRatio < 1)
                    {
                        factor *= 0.7 * (KWP.RT(pinionRatio) + KWP.RT(wheelRatio)) - 0.22 * totalRatio + 0.52 - 0.6 * pinionRatio * wheelRatio;
                    }
                    else if (pinionRatio >= 1 && wheelRatio < 1)
                    {
                        factor *= 0.18 * KWP.RT(pinionRatio) + 0.7 * KWP.RT(wheelRatio) + 0.82 * pinionRatio - 0.52 * wheelRatio - 0.3 * pinionRatio * wheelRatio;
                    }
                    else
                    {
                        factor *= 0.7 * KWP.RT(pinionRatio) + 0.18 * KWP.RT(wheelRatio) - 0.52 * pinionRatio + 0.82 * wheelRatio - 0.3 * pinionRatio * wheelRatio;
                    }
                }
                else if (pinionRatio >= wheelRatio)
                {
                    factor *= 0.44 * KWP.RT(pinionRatio) + 0.59 * KWP.RT(wheelRatio) + 0.3 * pinionRatio - 0.3 * wheelRatio - 0.15 * pinionRatio * wheelRatio;
                }
                else
                {
                    factor *= 0.59 * KWP.RT(pinionRatio) + 0.44 * KWP.RT(wheelRatio) - 0.3 * pinionRatio + 0.3 * wheelRatio - 0.15 * pinionRatio * wheelRatio;
                }
                return factor;
            }
        }

        /// <summary>
        /// Virtual. JSDT and VUV are evaluated at TUUT rather than along the path. The product is
        /// multiplied by the run-in factor RUMT and divided by the approach factor XUMT and the tip
        /// relief factor YRV.
        /// </summary>
        [SFL("Basic Mean Flash Temperature", "&thetasym;<sub>flaE</sub>", UVL.F)]
        public virtual double VRV
        {
            get
            {
                var friction = WRV;
                var thermoElasticFactor = JSDT(TUUT);
                var geometryFactor = VUV(TUUT);
                var helicalLoadFactor = JUMT;
                var unitLoad = LRV;
                var velocity = ADUT;
                var radius = HDUT;
                var tipReliefFactor = YRV;
                var approachFactor = XUMT;
                var runInFactor = RUMT;
                var flashTemperature = friction * thermoElasticFactor * geometryFactor * Math.Pow(helicalLoadFactor * unitLoad, 0.75) * Math.Sqrt(velocity)
                    / Math.Pow(radius, 0.25) * runInFactor / (approachFactor * tipReliefFactor);
                return flashTemperature;
            }
        }

        [SFL("Approach Factor Integral", "X<sub>Q</sub>")]
        public double XUMT
        {
            get
            {
                double approachRatio;
                double recessRatio;
                // When only ZKGT has ZIGT set, the roles swap and SKGT's ratio counts as the
                // approach.
                if (ZKGT.ZIGT && !SKGT.ZIGT)
                {
                    approachRatio = SKGT.XHMT;
                    recessRatio = ZKGT.XHMT;
                }
                else
                {
                    approachRatio = ZKGT.XHMT;
                    recessRatio = SKGT.XHMT;
                }
                // 0.6 from an approach ratio of 3, 1 up to 1.5, linear in between. The pieces
                // meet: r = 1.5 gives 1.0, r = 3 gives 0.6, and r = 2.25 gives 0.8.
                if (approachRatio / recessRatio >= 3)
                {
                    return 0.6;
                }
                if (approachRatio / recessRatio <= 1.5)
                {
                    return 1;
                }
                var approachFactor = 1.4 - 4.0 / 15.0 * (approachRatio / recessRatio);
                return approachFactor;
            }
        }

        /// <summary>
        /// Virtual. Returns 1 when either gear's DSUT exceeds 6. Since LHMT is capped at XDMT, the
        /// ratio LHMT/XDMT stays at or below 1 for non-negative reliefs.
        /// </summary>
        [SFL("Tip Relief Factor (Integral)", "X<sub>Ca</sub>", Shorthand = "Tip Relief Factor")]
        public virtual double YRV
        {
            get
            {
                if (ZKGT.DSUT > 6 || SKGT.DSUT > 6)
                {
                    return 1;
                }
                var maximumContactRatio = Math.Max(ZKGT.XHMT, SKGT.XHMT);
                var tipReliefFactor = 1 + (0.06 + 0.18 * (LHMT / XDMT)) * maximumContactRatio + (0.02 + 0.69 * (LHMT / XDMT)) * KWP.RT(maximumContactRatio);
                return tipReliefFactor;
            }
        }
        #endregion
        #region Scuffing Integral

        /// <summary>
        /// Bulk temperature plus 1.5 times the mean flash temperature, so 90 and 40 give 150.
        /// </summary>
        [SFL("Integral Contact Temperature", "&thetasym;<sub>int</sub>", UVL.F)]
        public double AUMT
        {
            get
            {
                var integralTemperature = KUMT + 1.5 * CUMT;
                return integralTemperature;
            }
        }


        /// <summary>
        /// Virtual. The integral counterpart of KQV, switched on TOUT. An unmatched method leaves
        /// 0, which LGMT compares with EQV.
        /// </summary>
        [Description("Permissible Integral Scuffing Temperature")]
        [SFL("Integral Scuffing Temperature", "&thetasym;<sub>intS</sub>", UVL.F)]
        public virtual double ZRV
        {
            get
            {
                var scuffingTemperature = 0.0;

                switch (TOUT)
                {
                    case ScuffingTemperatureMethodsISO.FromTestGears:
                        scuffingTemperature = PKGT.QMUT.RVXT + XGUT * PKGT.QMUT.KVXT;
                        break;
                    case ScuffingTemperatureMethodsISO.UserInput:
                        scuffingTemperature = PUMT;
                        break;
                    case ScuffingTemperatureMethodsISO.UserInputSC:
                        // The 1e6 factors cancel, adding GDMT·XGUT·max(0, UDMT − EDMT). EDMT is
                        // the longest contact time MDMT.
                        scuffingTemperature = HDMT + GDMT / (1000000.0) * XGUT * Math.Max(0, (UDMT - EDMT) * 1000000.0);
                        break;
                    case ScuffingTemperatureMethodsISO.UserInputLoadStage:
                        var torque = 3.726 * KWP.RT(YUB.JCDG);
                        var weighting = 1.5;
                        var bulkTemperature = 80.0 + 0.23 * torque * TUMT;
                        var flashTemperature = 0.2 * torque * Math.Pow(100.0 / YUB.CCDG, 0.02) * TUMT;
                        // The bulk part and the weighted flash part both scale with the same
                        // torque term built from YUB.JCDG.
                        scuffingTemperature = bulkTemperature + IUMT * weighting * flashTemperature;
                        break;
                    default:
                        break;
                }
                return scuffingTemperature;
            }
        }
        [SFL("Relative Welding Factor", "X<sub>WrelT</sub>")]
        public double IUMT
        {
            get
            {
                return XGUT;
            }
        }
        [SFL("User Input Scuffing Temperature", "&thetasym;<sub>intS</sub>", UVL.F)]
        public double PUMT
        {
            get
            {
                return PKGT.QMUT.PUMT;
            }
        }

        /// <summary>
        /// NaN when the integral status reports ZBRT. For example, ZRV 300 over AUMT 150 gives 2.
        /// </summary>
        [SFL("Scuffing Safety Factor - Integral Temperature Method", "S<sub>intS</sub>", UVL.X)]
        [Description("The ratio of the scuffing integral temperature number to the integral temperature number. ISO/TR 13989-2:2000, Equation 14 (page 12).")]
        public double UQUT
        {
            get
            {
                if (LGMT.ZBRT)
                {
                    return Double.NaN;
                }
                var safetyFactor = ZRV / AUMT;
                return safetyFactor;
            }
        }

        /// <summary>
        /// Positive infinity when PKGT.GQB is clear and NaN on ZBRT. Otherwise both temperatures
        /// are measured from the sump, so ZRV 300, AUMT 150 and EQV 60 give 240/90 ≈ 2.67.
        /// </summary>
        [SFL("Scuffing Load Safety Factor - Integral Temperature Method", "S<sub>SI</sub>", UVL.X)]
        [Description("ISO/TR 13989-2:2000, Equation 15 (page 12).")]
        public double EQUT
        {
            get
            {
                if (!PKGT.GQB)
                {
                    return Double.PositiveInfinity;
                }
                if (LGMT.ZBRT)
                {
                    return Double.NaN;
                }
                var safetyFactor = (ZRV - EQV) / (AUMT - EQV);
                return safetyFactor;
            }
        }

        [SFL("Flash Temperature Method")]
        public string NUMT
        {
            get
            {
                return "Flash Temperature Method";
            }
        }

        [SFL("Integral Temperature Method")]
        public string OUMT
        {
            get
            {
                return "Integral Temperature Method";
            }
        }
        #endregion
        #region MicroPittings

        /// <summary>
        /// Packs the flash scuffing values for one point into a KVG. Every field is evaluated at
        /// the same RUUT(P) position, while QSDT keeps the original point.
        /// </summary>
        public override FVG HRV(EVG P)
        {
            var position = RUUT(P);
            var gearPoint = new XVG
            {
                TT = STM.EGO(ZKGT.IKGT, CGM.DD(ZKGT.IKGT, position))
            };
            var result = new KVG
            {
                QSDT = P,
                GAGT = gearPoint,
                RHUT = PUUT(position),
                KHUT = NUUT(position),
                XSDT = IQV(position),
                LSDT = LSDT(position),
                SEV = QQV(position),
                HJV = VDUT(position),
                CHUT = FUUT(position),
                ESDT = PDMT(position),
                JSDT = JSDT(position),
                VUV = VUV(position)
            };
            return result;
        }

        /// <summary>
        /// Packs the micropitting values for one point into a CVG. The position comes from UEMT,
        /// and CSDT stores it as an offset from DUUT. LMMT(position) is evaluated again for each
        /// field that needs it.
        /// </summary>
        public CVG VUMT(EVG P)
        {
            var position = UEMT(P);
            var result = new CVG
            {
                QSDT = P,
                RSDT = Name,
                CSDT = position - DUUT,
                XSDT = VMMT(position),
                LSDT = LSDT(position),
                OSDT = ZKGT.CHMT(position),
                PSDT = position,
                EEW = CGM.DD(ZKGT.IKGT, position),
                OXV = CGM.CD(ZKGT.IKGT, position),
                NSDT = CGM.RD(ZKGT.IKGT, position),
                FSDT = OUUT(position),
                VSDT = SKGT.CHMT(position),
                WSDT = YHE.TI(position, SKGT.DGTT),
                YSDT = YHE.TI(position, ZKGT.DGTT),
                ASDT = NMMT(position),
                ISDT = ZJMT(position),
                BSDT = BJMT(position),
                ZSDT = XMMT(position),
                THUT = PMMT(NMMT(position)),
                EHUT = YMMT(position),
                JHUT = QMMT(position),
                SSDT = LMMT(position),
                HHUT = ZMMT(position),
                GHUT = YUB.OCDG(LMMT(position)),
                DHUT = YUB.SCDG(LMMT(position)),
                MHUT = YUB.UFDG(LMMT(position)),
                UHUT = FMMT(position)
            };
            return result;
        }

        /// <summary>
        /// LUMT and WUMT are each held in Cache under their own key. The sorted set's creator reads
        /// LUMT, so requesting WUMT also builds the unsorted set.
        /// </summary>
        public GLG LUMT
        {
            get
            {
                var results = Cache.LT("MicroPittingResults", CreateMicroPittingResults);
                return results;
            }
        }
        [Browsable(false)]
        [ExpandableProperty("Sorted MicroPitting Results", UVL.RB)]
        public GLG WUMT
        {
            get
            {
                var results = Cache.LT("MicroPittingResultsSorted", CreateSortedMicroPittingResults);
                return results;
            }
        }

        [SFL("Micropitting Safety Factor", "S<sub>λ</sub>", UVL.X, UVL.RB)]
        [Description("The ratio of the minimum lubricant film thickness in the contact area (λ<sub>GF,min</sub>) to the permissible specific film thickness (λ<sub>GFP</sub>). Calculated according to ISO/TR 15144-1:2014page 5.")]
        public double YUMT
        {
            // EMMT divided by the permissible value that TGUG takes from NCUT. BUMT does the same
            // at a single point through ZUMT.
            get
            {
                var safetyFactor = EMMT / OverridableBase<double>.TGUG(NCUT);
                return safetyFactor;
            }
        }

        public double BUMT(double P, double? TT = null, double? GT = null)
        {
            return ZUMT(P, TT, GT) / OverridableBase<double>.TGUG(NCUT);
        }

        public double ZUMT(double P, double? TT = null, double? GT = null)
        {
            return SpecificFilmThickness(QMMT(P, TT, GT));
        }

        /// <summary>
        /// Film thickness over the roughness GRV, so 0.5e-6 over 0.5e-6 gives 1.
        /// </summary>
        double SpecificFilmThickness(double filmThickness)
        {
            var roughness = GRV;
            var specificThickness = filmThickness / roughness;
            return specificThickness;
        }

        [SFL("Permissible Specific Lubricant Film Thickness From Figure A1 ISO/TR 15144-1:2014", "&lambda;<sub>GFP</sub>", UVL.RB)]
        [Description("The permissible specific film thickness calculated according to Figure A.1 in ISO/TR 15144-1:2014. " +
            "This calculation is only valid with a lubricant type of mineral oil.")]
        public double HMMT
        {
            get
            {
                // A 5 × 6 grid of QZP points. The first coordinate runs 5 to 10 across each row,
                // and the second coordinate is fixed per row at 0, 32, 100, 220 or 460.
                var table = new QZP[,]
                {{new QZP(5, 0, 000),new QZP(6, 0, 000),new QZP(7, 0, 000),new QZP(8, 0, 000),new QZP(9, 0, 000),new QZP(10, 0, 000 )},
                {new QZP(5, 32, 0.13),new QZP(6, 32, 0.11),new QZP(7, 32, 0.10),new QZP(8, 32, 0.08),new QZP(9, 32, 0.07),new QZP(10, 32, 0.06 )},
                {new QZP(5, 100, 0.26),new QZP(6, 100, 0.21),new QZP(7, 100, 0.18),new QZP(8, 100, 0.15),new QZP(9, 100, 0.125),new QZP(10, 100, 0.10 )},
                {new QZP(5, 220, 0.40),new QZP(6, 220, 0.33),new QZP(7, 220, 0.27),new QZP(8, 220, 0.225),new QZP(9, 220, 0.18),new QZP(10, 220, 0.15 )},
                {new QZP(5, 460, 0.58),new QZP(6, 460, 0.46),new QZP(7, 460, 0.38),new QZP(8, 460, 0.30),new QZP(9, 460, 0.25),new QZP(10, 460, 0.20 )},};

                var interpolator = new CDE(table, NurbsInterpolatorParameterMethod.Uniform);
                var surface = interpolator.SBTT;
                // The inputs are clipped to the grid's ranges before the surface is evaluated, so
                // values outside the grid read the edge values, not an extrapolation.
                var loadStage = new DoubleRange(5, 10).Clip(YUB.QCDG);
                var viscosity = new DoubleRange(0, 460).Clip(YUB.CCDG);
                var point = new QZP(loadStage, viscosity, 0);
                var evaluation = surface.QNIT(ref point);
                var permissibleThickness = BNGT * evaluation.UM.IOA;
                return permissibleThickness;
            }
        }

        /// <summary>
        /// Each read builds a fresh Overridable holding PKGT.NCUT's override value and flag. Its
        /// calculated value is 1.4·BNGT·UMMT, which depends on the test gear rating.
        /// </summary>
        [SFL("Permissible Specific Lubricant Film Thickness", "λ<sub>GFP</sub>", UVL.RB)]
        [Description("The permissible specific lubricant film thickness derived from the micropitting load failure stage property of the lubricant." +
            " Calculated according to ISO/TR 15144-1:2014. See Figure A.1 on page 33 for an example; however, this calculation is valid for a greater range of " +
            "lubricant types than Figure A.1.")]
        public Overridable<double> NCUT
        {
            get
            {
                var permissibleThickness = new Overridable<double>()
                {
                    OverrideValue = PKGT.NCUT.OverrideValue, Overridden = PKGT.NCUT.Overridden
                };
                permissibleThickness.SetCalculatedValue(1.4 * BNGT * UMMT);
                return permissibleThickness;
            }
        }
        /// <summary>
        /// Cached per instance under its own key, but built by the static JEMT. Every mesh with the
        /// same lubricant YUB therefore gets the same test rating object.
        /// </summary>
        [ExpandableProperty("Single Flank Rating of Test Gears for Micropitting", UVL.RB)]
        public LBG TMMT
        {
            get
            {
                if (!Cache.FT<LBG>("SingleFlankRatingOfTestGearsForMicropitting", out var testRating))
                {
                    Cache["SingleFlankRatingOfTestGearsForMicropitting"] = testRating = JEMT(YUB);
                }
                return testRating;
            }
        }


        /// <summary>
        /// GMMT and DMMT are write-only from outside. NMMT returns DMMT instead of computing a
        /// stress while GMMT is set and XBP.WG matches P to UEMT(EVG.TT) with 1e-6.
        /// </summary>
        bool useFixedContactStress;

        public bool GMMT
        {
            private get
            {
                return useFixedContactStress;
            }
            set
            {
                useFixedContactStress = value;
            }
        }

        double fixedContactStress;

        public double DMMT
        {
            private get
            {
                return fixedContactStress;
            }
            set
            {
                fixedContactStress = value;
            }
        }
        /// <summary>
        /// The test rating is evaluated at EVG.TT with the stress from TestGearContactStress, and
        /// the result is stored under its own key.
        /// </summary>
        [SFL("Limiting Specific Lubricant Film Thickness of the Test Gears", "&lambda;<sub>GFT</sub>", UVL.RB)]
        public double UMMT
        {
            get
            {
                if (!Cache.FT("LimitingSpecificLubricantFilmThicknessOfTheTestGears", out double limitingThickness))
                {
                    var testRating = TMMT;
                    var position = testRating.UEMT(EVG.TT);
                    var contactStress = TestGearContactStress(testRating);
                    Cache["LimitingSpecificLubricantFilmThicknessOfTheTestGears"] = limitingThickness = testRating.ZUMT(position, contactStress);
                }

                return limitingThickness;
            }
        }

        double TestGearContactStress(LBG testRating)
        {
            var stressFactors = new double[] { 764E6, 906E6, 1048E6, 1191E6, 1333E6, 1476E6 };
            // The cast truncates a fractional clipped stage, so 7.6 becomes 7, reading index 2,
            // which is 1048E6.
            var loadStage = (int)new DoubleRange(5, 10).Clip(YUB.QCDG);
            // Index 0 corresponds to load stage 5. The test runs stages 5 to 10 only, so, as in
            // HMMT, other stages read the edge values. Stress scales with the square root of
            // tangential load times SKUT.
            var contactStress = stressFactors[loadStage - 5] * Math.Sqrt(testRating.PKGT.VXTT * testRating.PKGT.SKUT);
            return contactStress;
        }

        [SFL("Minimum Specific Lubricant Film Thickness in the Contact Area", "λ<sub>GF,min</sub>", UVL.RB)]
        [Description("The ratio of the minimum lubricant film thickness to the mean surface roughness. Calculated according to ISO/TR 15144-1:2014, page 6.")]
        public double EMMT
        {
            get
            {
                return SpecificFilmThickness(JMMT);
            }
        }

        /// <summary>
        /// Cached under "MinimumLubricantFilmThickness". EMMT turns it into the specific film
        /// thickness behind YUMT.
        /// </summary>
        [SFL("Minimum Lubricant Film Thickness", "h<sub>min</sub>", UVL.L)]
        [Description("The minimum lubricant film thickness of the seven points calculated according to ISO/TR 15144-1:2014, page 6.")]
        public double JMMT
        {
            get
            {
                return Cache.LT("MinimumLubricantFilmThickness", CalculateMinimumLubricantFilmThickness);
            }
        }

        [SFL("Material Factor", "W<sub>W</sub>")]
        public double BNGT
        {
            get { return Math.Max(ZKGT.BNGT, SKGT.BNGT); }
        }

        /// <summary>
        /// TT defaults to NMMT(P), and an explicit TT also flows into YMMT, which UMMT uses to
        /// impose the test gear stress. The result is scaled by 1e-3 at the end.
        /// </summary>
        public double QMMT(double P, double? TT = null, double? GT = null)
        {
            TT = TT ?? NMMT(P);
            var speedParameter = PMMT(TT.Value);
            var radius = LSDT(P);
            var materialParameter = RMMT;
            var velocityParameter = XMMT(P);
            var sliding = YMMT(P, TT, GT);
            var filmThickness = 1600 * radius * Math.Pow(materialParameter, 0.6) * Math.Pow(velocityParameter, 0.7) * Math.Pow(speedParameter, -0.13) * Math.Pow(sliding, 0.22);
            return filmThickness * (1e-3);
        }

        [SFL("Material Parameter", "G<sub>M</sub>")]
        [Description("The Material Parameter as defined in ISO/TR 15144-1:2014")]
        public double RMMT
        {
            get
            {
                var modulus = ZDUT;
                var pressureViscosity = KMMT;
                return modulus * pressureViscosity;
            }
        }
        [SFL("Pressure-Viscosity Coefficient at Bulk Temperature", "α<sub>θM</sub>", UVL.PVC)]
        [Description("The Pressure-Viscosity Coefficient at Bulk Temperature as defined in ISO/TR 15144-1:2014")]
        public double KMMT
        {
            get
            {
                return YUB.FMMT(BMMT);
            }
        }
        [SFL("Pressure-Viscosity Coefficient at 38C", "α<sub>38</sub>", UVL.PVC)]
        [Description("The Pressure-Viscosity Coefficient at 38C as defined in ISO/TR 15144-1:2014")]
        public double CMMT
        {
            get
            {
                return YUB.FMMT(38);
            }
        }

        /// <summary>
        /// The pressure-viscosity coefficient at the local contact temperature. TT defaults to
        /// LMMT(P).
        /// </summary>
        public double FMMT(double P, double? TT = null)
        {
            TT = TT ?? LMMT(P);
            return YUB.FMMT(TT.Value);
        }

        /// <summary>
        /// The unit factors 1e-6 and 1000 are applied to the modulus and the radius inside the
        /// divisor.
        /// </summary>
        public double XMMT(double P)
        {
            var viscosity = AMMT;
            var velocity = BJMT(P);
            var modulus = ZDUT;
            var radius = LSDT(P);
            var velocityParameter = viscosity * velocity / (2000 * (modulus * 0.000001) * (radius * 1000.0));
            return velocityParameter;
        }
        [SFL("Lubricant Dynamic Viscosity at Tooth Temperature (Micropitting)", "&eta;<sub>&theta;M</sub>", UVL.KCV)]
        public double AMMT
        {
            get
            {
                var viscosity = YUB.UFDG(BMMT);
                return viscosity;
            }
        }

        [SFL("Length of Path of Contact", "g<sub>&alpha;</sub>", UVL.LS)]
        public double IMMT
        {
            get { return QUUT; }
        }

        public double PMMT(double P)
        {
            return (2 * Math.PI * KWP.RT(P) / KWP.RT(ZDUT));
        }

        /// <summary>
        /// The nominal stress from OMMT is scaled by √(VXTT·PUV·DRV·MRV). This is the path YMMT,
        /// QMMT and ZMMT take when no stress is given.
        /// </summary>
        public double NMMT(double P)
        {
            if (GMMT && XBP.WG(P, UEMT(EVG.TT), 1e-6))
            {
                return DMMT;
            }
            var nominalStress = OMMT(P);
            var contactStress = nominalStress * Math.Sqrt(VXTT * PUV * DRV * MRV);
            return contactStress;
        }

        /// <summary>
        /// Zero load sharing from IQV gives zero stress at that point.
        /// </summary>
        public double OMMT(double P)
        {
            var loadSharing = VMMT(P);
            var radius = LSDT(P);
            var tangentialLoad = KDUT;
            var faceWidth = UVGT;
            var helixAngle = ZKGT.DVGT;
            var pressureAngle = ZKGT.XSGT;
            var elasticityFactor = JQV;
            var nominalStress = elasticityFactor * Math.Sqrt((tangentialLoad * loadSharing) / (faceWidth * radius * Math.Cos(helixAngle) * Math.Cos(pressureAngle)));
            return nominalStress;
        }

        public double VMMT(double P)
        {
            var loadSharing = IQV(P);
            return loadSharing;
        }

        /// <summary>
        /// Bulk temperature plus the local flash temperature. TT and GT are passed down to ZMMT.
        /// </summary>
        public double LMMT(double P, double? TT = null, double? GT = null)
        {
            var flashTemperature = ZMMT(P, TT, GT);
            var contactTemperature = BMMT + flashTemperature;
            return contactTemperature;
        }
        /// <summary>
        /// Cached under "HighestLocalContactTemperature" through
        /// CalculateHighestLocalContactTemperature.
        /// </summary>
        [SFL("Highest Local Contact Temperature", "θ<sub>B,max</sub>", UVL.F, UVL.RB)]
        public double WMMT
        {
            get
            {
                return Cache.LT("HighestLocalContactTemperature", CalculateHighestLocalContactTemperature);
            }
        }

        /// <summary>
        /// The local pressure-viscosity times viscosity, over the same product at BMMT. A zero
        /// flash temperature makes the contact temperature equal BMMT, and the ratio is exactly 1.
        /// </summary>
        public double YMMT(double P, double? TT = null, double? GT = null)
        {
            var contactTemperature = LMMT(P, TT, GT);
            var localPressureViscosity = FMMT(P, contactTemperature);
            var localViscosity = YUB.UFDG(contactTemperature);
            var bulkViscosity = YUB.UFDG(BMMT);
            var bulkPressureViscosity = KMMT;
            var slidingParameter = localPressureViscosity * localViscosity / (bulkPressureViscosity * bulkViscosity);
            return slidingParameter;
        }

        [Description("If 'Estimate Bulk Temperature?' is selected on the gear set design this is the bulk temperature calculated using equation 84 of ISO/TR 15144-1:2014")]
        [SFL("Bulk Temperature for Micropitting", "θ<sub>M</sub>", UVL.F)]
        public double BMMT
        {
            get
            {
                // With PKGT.PKUT set, the bulk temperature is estimated from SMMT, TEMT, HDUT and
                // UVGT. Spray lubrication (VNGT 1.2) makes the /1.2 factor 1. Otherwise the gears'
                // NTB values are used, as in KUMT.
                if (PKGT.PKUT)
                {
                    var bulkTemperature = EQV + 7400 * Math.Pow((BKGT / 1000) * SMMT * TEMT / (HDUT * 1000) / (UVGT * 1000), 0.72) * VNGT / 1.2 / HEMT;
                    return bulkTemperature;
                }
                if (ZKGT.IKGT.NTB == SKGT.IKGT.NTB)
                {
                    return ZKGT.IKGT.NTB;
                }
                return XBP.EM(ZKGT.IKGT.NTB, SKGT.IKGT.NTB);
            }
        }

        /// <summary>
        /// Math.Abs on ZJMT keeps the flash temperature non-negative whatever its sign. TT and GT
        /// replace the stress and the friction SMMT.
        /// </summary>
        public double ZMMT(double P, double? TT = null, double? GT = null)
        {
            var contactStress = TT ?? NMMT(P);
            var friction = GT ?? SMMT;
            var wheelVelocity = SKGT.BTUT(P);
            var pinionVelocity = ZKGT.BTUT(P);
            var pinionThermalContact = ZKGT.YTUT;
            var wheelThermalContact = SKGT.YTUT;
            var radius = LSDT(P);
            var modulus = ZDUT;
            var flashTemperature = Math.Sqrt(Math.PI) / 2 * friction * contactStress * Math.Abs(ZJMT(P))
                / (pinionThermalContact * Math.Sqrt(pinionVelocity) + wheelThermalContact * Math.Sqrt(wheelVelocity))
                * Math.Sqrt((8 * radius * contactStress) / modulus);
            return flashTemperature;
        }

        /// <summary>
        /// Cached under its own key. Unlike the other load terms here, it includes the dynamic
        /// factor FDUT and the helical factor JUMT, taking the speed and radius at JUUT.
        /// </summary>
        public double SMMT
        {
            get
            {
                if (!Cache.FT("MeanCoefficientOfFrictionMicroPitting", out double meanFriction))
                {
                    var tangentialLoad = VXTT;
                    var applicationFactor = PUV;
                    var faceLoadFactor = DRV;
                    var transverseLoadFactor = MRV;
                    var dynamicFactor = FDUT;
                    var helicalLoadFactor = JUMT;
                    var faceWidth = UVGT;
                    var sumVelocity = BJMT(JUUT);
                    var radius = LSDT(JUUT);
                    var viscosity = YUB.UFDG(EQV);
                    var roughnessFactor = GEMT;
                    var lubricantFactor = TUMT;
                    var friction = 0.045 * Math.Pow((tangentialLoad * applicationFactor * faceLoadFactor * transverseLoadFactor * dynamicFactor * helicalLoadFactor / (faceWidth * sumVelocity * (radius * 1000000))), 0.2) * Math.Pow((1000 * viscosity), (-0.05)) * roughnessFactor * lubricantFactor;
                    Cache["MeanCoefficientOfFrictionMicroPitting"] = meanFriction = friction;
                }
                return meanFriction;
            }
        }

        [SFL("Tip Relief Factor for Micropitting", "X<sub>Ca</sub>")]
        public double HEMT
        {
            get
            {
                if (ZKGT.DSUT > 6 || SKGT.DSUT > 6)
                {
                    return 1;
                }
                var pinionRatio = ZKGT.XHMT;
                var wheelRatio = SKGT.XHMT;
                var pinionRelief = ADMT;
                var wheelRelief = IDMT;
                var effectiveRelief = XDMT;
                // With ZKGT.ZIGT set, ZKGT's relief counts when its ratio exceeds 1.5 times
                // SKGT's, and otherwise SKGT's relief counts. Without it the threshold is 2/3. The
                // factor rises above 1 only when the counted relief reaches XDMT.
                if ((ZKGT.ZIGT && ((pinionRatio > 1.5 * wheelRatio && pinionRelief >= effectiveRelief) || (pinionRatio <= 1.5 * wheelRatio && wheelRelief >= effectiveRelief))) || (!ZKGT.ZIGT && ((pinionRatio > (2d / 3d) * wheelRatio && pinionRelief >= effectiveRelief) || (pinionRatio <= (2d / 3d) * wheelRatio && wheelRelief >= effectiveRelief))))
                {
                    var maximumRatio = Math.Max(pinionRatio, wheelRatio);
                    return 1 + 0.24 * maximumRatio + 0.71 * KWP.RT(maximumRatio);
                }
                return 1.0;
            }
        }

        [Description("The load losses factor is used in micropitting rating by ISO/TR 15144-1:2014 to estimate the bulk temperature.")]
        [SFL("Load Losses Factor", "H<sub>v</sub>")]
        public double TEMT
        {
            get
            {
                // Meshes with FYGT below 2 use the partial ratios and QHTT. Other meshes use
                // 0.5·FYGT and both gears' SYO.
                if (PKGT.FYGT < 2)
                {
                    return (KWP.RT(ZKGT.XHMT) + KWP.RT(SKGT.XHMT) + 1 - PKGT.FYGT) * (1.0 / ZKGT.QHTT + 1.0 / SKGT.QHTT) * Math.PI
                        / Math.Cos(ZKGT.XSGT);
                }
                return 0.5 * PKGT.FYGT * (1.0 / ZKGT.SYO + 1.0 / SKGT.SYO) * Math.PI / Math.Cos(ZKGT.XSGT);
            }
        }

        /// <summary>
        /// GRV 1e-6 with a radius of 0.01 gives 2.2 × 0.1^0.25 ≈ 1.24.
        /// </summary>
        [Description("Roughness factor from ISO/TR 15144-1:2014, p27, equation 82.")]
        [SFL("Roughness Factor (Micropitting)", "X<sub>R</sub>", Shorthand = "Roughness Factor")]
        public double GEMT
        {
            get
            {
                var radius = LSDT(JUUT);
                var roughnessFactor = 2.2 * Math.Pow((1000 * GRV / radius), 0.25);
                return roughnessFactor;
            }
        }
        /// <summary>
        /// Method A is reported with the name of PKGT.OCUT whenever the data source is not the
        /// standard calculation.
        /// </summary>
        [SFL("Local Hertzian Contact Stress Calculation Method")]
        public string DEMT
        {
            get
            {
                if (PKGT.OCUT != Gears.LTCA.CylindricalDataSource.CalculatedByStandard)
                {
                    return "ISO/TR 15144-1:2014 Method A - " + PKGT.OCUT.P(PKGT);
                }
                return "ISO/TR 15144-1:2014 Method B";
            }
        }

        public double UEMT(EVG P)
        {
            return KUUT(P, PLG.LYY.OEUT);
        }
        #endregion
        #region Invalid Properties list

        /// <summary>
        /// An iterator, so each condition is checked when the sequence is enumerated and reads the
        /// current settings and cached statuses at that time. Nothing after the base entries is
        /// yielded when AXGT is false.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties)
                    yield return property;
                if (!AXGT)
                    yield break;

                if (!PKGT.XQMT)
                    yield return () => VHMT;

                if (PLG.LYY.QJUT == RatingMethod.MethodC)
                    yield return () => LJMT;

                // The full scuffing list is hidden unless both ERV and OFGT hold. Otherwise only
                // the time-based inputs not used by UserInputSC, and the statuses that report no
                // ZBRT, are hidden.
                if (!(ERV && OFGT))
                {
                    foreach (var property in UMUT)
                        yield return property;

                    foreach (var property in ScuffingReportProperties)
                        yield return property;
                }
                else
                {
                    if (TOUT != ScuffingTemperatureMethodsISO.UserInputSC)
                    {
                        yield return () => TDMT;
                        yield return () => GDMT;
                        yield return () => DDMT;
                        yield return () => UDMT;
                        yield return () => MDMT;
                        yield return () => EDMT;
                    }

                    if (!VGMT.ZBRT)
                        yield return () => PGMT;

                    if (!LGMT.ZBRT)
                        yield return () => NGMT;
                }

                if (!GUUT)
                {
                    yield return () => UQUT;
                    yield return () => CUMT;
                    yield return () => AUMT;
                    yield return () => FUMT;
                    yield return () => VRV;
                }

                if (YUB.LXDG != ISOLubricantType.CustomSet)
                    yield return () => HMMT;

                // XGUT is hidden unless the method reads it through its own term (test gears or
                // load stage). The test gear method additionally hides GUMT and TUMT.
                if (QMUT.TVXT != ScuffingTemperatureMethodsISO.FromTestGears && QMUT.TVXT != ScuffingTemperatureMethodsISO.UserInputLoadStage)
                {
                    yield return () => XGUT;
                }
                else if (QMUT.TVXT == ScuffingTemperatureMethodsISO.FromTestGears)
                {
                    yield return () => GUMT;
                    yield return () => TUMT;
                }

                if (PKGT.OCUT != Gears.LTCA.CylindricalDataSource.CalculatedByStandard)
                    yield return () => WUMT;

                if (PKGT.TRV != 0)
                {
                    yield return () => ECUT;
                    yield return () => YGMT;
                    yield return () => MGMT;
                    yield return () => PJMT;
                }

                if (PKGT.WAGT.VHUT || PKGT.YAGT.VHUT)
                {
                    yield return () => NCUT;
                    yield return () => DEMT;
                    yield return () => WMMT;
                    yield return () => EMMT;
                    yield return () => YUMT;
                }

                if (PLG.LYY.MJUT == CylindricalGearRatingMethods.ISO6336_2019)
                    yield return () => HTUT;
            }
        }

        internal IEnumerable<Expression<GXL>> ScuffingReportProperties
        {
            get
            {
                yield return () => PGMT;
                yield return () => NGMT;
                yield return () => XQV;
                yield return () => DOGT;
                yield return () => CQV;
                yield return () => FQV;
                yield return () => TOUT;
                yield return () => SGMT;
                yield return () => HDMT;
                yield return () => TDMT;
                yield return () => GDMT;
                yield return () => DDMT;
                yield return () => UDMT;
                yield return () => MDMT;
                yield return () => EDMT;
                yield return () => JDMT;
                yield return () => QDMT;
                yield return () => RDMT;
                yield return () => KDMT;
                yield return () => AQV;
                yield return () => FDMT;
                yield return () => XDMT;
                yield return () => AOGT;
                yield return () => VDMT;
                yield return () => LRV;
                yield return () => HLUT;
                yield return () => TUMT;
                yield return () => GUMT;
                yield return () => WRV;
                yield return () => EUMT;
                yield return () => JUMT;
                yield return () => QUMT;
                yield return () => RUMT;
                yield return () => KUMT;
                yield return () => CUMT;
                yield return () => FUMT;
                yield return () => VRV;
                yield return () => XUMT;
                yield return () => YRV;
                yield return () => AUMT;
                yield return () => ZRV;
                yield return () => PUMT;
                yield return () => UQUT;
                yield return () => EQUT;
                yield return () => NUMT;
                yield return () => OUMT;
            }
        }
        #endregion
        #region Static CVM
        /// <summary>
        /// Builds a new list on each read. VGMT checks RDUT against it to decide whether flash
        /// scuffing can be evaluated.
        /// </summary>
        public static List<ScuffingCoefficientOfFrictionMethods> AJUT
        {
            get
            {
                var methods = new List<ScuffingCoefficientOfFrictionMethods>();

                methods.Add(ScuffingCoefficientOfFrictionMethods.UserDefinedConstant);

                methods.Add(ScuffingCoefficientOfFrictionMethods.CalculatedConstant);
                return methods;
            }
        }
        /// <summary>
        /// Shared by all instances and keyed by lubricant. Each access goes through
        /// testGearRatingsLock.
        /// </summary>
        static readonly Dictionary<BAP, LBG> testGearRatings = new Dictionary<BAP, LBG>();
        static readonly XYO testGearRatingsLock = new XYO();

        /// <summary>
        /// A Changed handler for every stored lubricant. A change to any one of them unsubscribes
        /// from all keys and empties the dictionary, so the next JEMT call rebuilds its rating.
        /// Each key is cast to WGW.
        /// </summary>
        public static void EEMT(object P, EventArgs TT)
        {
            lock (testGearRatingsLock)
            {
                foreach (var lubricant in testGearRatings.Keys)
                {
                    ((WGW)lubricant).Changed -= EEMT;
                }
                testGearRatings.Clear();
            }
        }

        /// <summary>
        /// Builds a test gear rating for lubricant P once, under the lock, and returns the stored
        /// one after that. Only P.QCDG, which picks the torque, and P.RCDG, the sump temperature,
        /// vary. QCDG must lie in 1–12 to index TestTorques.
        /// </summary>
        public static LBG JEMT(BAP P)
        {
            lock (testGearRatingsLock)
            {
                if (!testGearRatings.ContainsKey(P))
                {
                    using (var gearSet = new PWU())
                    {
                        var pinion = gearSet.CreateGear(16, new LDM());
                        pinion.JRV = 0.014;
                        pinion.BYRT = 0.05;
                        var wheel = gearSet.CreateGear(24, new LDM());
                        wheel.JRV = 0.014;
                        wheel.BYRT = 0.09;
                        var meshDesign = new QYU(pinion, wheel, 0.0915, -1, -1);
                        meshDesign.HCUT = LubricationMethods.SprayLubrication;
                        var loadCase = (HUU)(gearSet.GHL());
                        var meshLoadCase = (SDU)(loadCase.PCW(meshDesign));
                        // Stage 1 reads index 0, so stage 12 is the last entry TestTorques holds.
                        var stageIndex = P.QCDG - 1;
                        var testTorque = TestTorques[stageIndex];
                        var sumpTemperature = P.RCDG;
                        meshLoadCase.ATRT(UnitConversions.RPMToRadiansPerSecond(2250), 0, 10000);
                        meshLoadCase.JDRT = 1;
                        meshLoadCase.EDRT = true;
                        meshLoadCase.ZKUT = true;
                        meshLoadCase.SKUT = 1.05;
                        meshLoadCase.WKUT = true;
                        meshLoadCase.BKUT = 1.1;
                        meshLoadCase.JQMT = true;
                        meshLoadCase.QQMT = 1.1;
                        gearSet.YEFT.PKUT = true;
                        pinion.YTUT = new Overridable<double>();
                        wheel.YTUT = new Overridable<double>();

                        using (var ratingSettings = new JRG())
                        {
                            gearSet.CDGT = ratingSettings;
                            gearSet.CDGT.YUB = P;
                            gearSet.UBO = 0.0045;
                            gearSet.MBO = 0;
                            pinion.KWHT = new Overridable<double>(0.08245, true, null, null);
                            wheel.KWHT = new Overridable<double>(0.11835, true, null, null);
                            wheel.JSFT.WNJT.JOXT = new Overridable<double>(0.1716, true, null, null);
                            gearSet.JBO = UnitConversions.ToRadians(20);
                            wheel.VNFT.WPGT = 0.0000005;
                            pinion.VNFT.WPGT = 0.0000005;
                            ratingSettings.AHGT = VHD.Instance["Micropitting FVA Test Case Material"];
                            pinion.SJMT.EXL = 6;
                            wheel.SJMT.EXL = 6;
                            ((YDU)(loadCase.NTGT[0])).EQV = sumpTemperature;
                            ((YDU)(loadCase.NTGT[1])).EQV = sumpTemperature;
                            using (var setRating = new YLG(gearSet, loadCase))
                            {
                                var meshRating = (VLG)(setRating.PCW(meshDesign));
                                var testRating = meshRating.YQUT;
                                // The test torque is set on ZKGT alone, with SKGT's TZO at 0. The
                                // subscription follows the Add, so EEMT only detaches lubricants
                                // that are stored.
                                testRating.ZKGT.IKGT.TZO = testTorque;
                                testRating.SKGT.IKGT.TZO = 0;
                                testGearRatings.Add(P, testRating);
                                ((WGW)P).Changed += EEMT;
                            }
                        }
                    }
                }
                return testGearRatings[P];
            }
        }

        /// <summary>
        /// A new 12-entry array on each read, indexed by load stage minus 1 in both JEMT and REMT.
        /// </summary>
        static double[] TestTorques
        {
            get
            {
                var torques = new double[] { 3.3, 13.7, 28.8, 46.6, 70, 98.9, 132.5, 171.6, 215.6, 265.1, 319.3, 378.3 };
                return torques;
            }
        }

        [SFL("Test Torque", "T<sub>1Ref</sub>", UVL.M)]
        [Description("The torque used to calculate the permissible lubricant film thickness for micropitting calculation according to ISO/TR 15144-1:2014")]
        public double REMT
        {
            get
            {
                var stageIndex = YUB.QCDG - 1;
                return TestTorques[stageIndex];
            }
        }

        UZP FlashTemperatureAt(EVG point)
        {
            var position = RUUT(point);
            var flashTemperature = QQV(position);
            return new UZP(position, flashTemperature);
        }

        /// <summary>
        /// Visits the EVG.QT() points first, then those from EVG.XT(PLG.LYY.OEUT), adding one VUMT
        /// record per point in that order.
        /// </summary>
        GLG CreateMicroPittingResults()
        {
            var results = new GLG();
            EVG.QT().Concat(EVG.XT(PLG.LYY.OEUT)).QD((point) =>
            {
                results.MT(VUMT(point));
            });
            return results;
        }

        /// <summary>
        /// Copies each entry of LUMT.TT into a new GLG and calls ET on the copy.
        /// </summary>
        GLG CreateSortedMicroPittingResults()
        {
            var results = new GLG();

            foreach (var result in LUMT.TT)
            {
                results.MT(result);
            }
            results.ET();
            return results;
        }

        double CalculateMinimumLubricantFilmThickness()
        {
            // When results come from another data source, PKGT.VCUT is returned and no points are
            // evaluated.
            if (PKGT.OCUT != Gears.LTCA.CylindricalDataSource.CalculatedByStandard)
            {
                return PKGT.VCUT;
            }
            var points = EVG.QT().ToList();

            var filmThicknesses = new double[points.Count];

            // Each callback writes only its own index, so the array lines up with the point list.
            // Min throws InvalidOperationException if EVG.QT() yields no points.
            OHV.GT.ET(points, (point, state, index) =>
            {
                var position = UEMT(point);
                filmThicknesses[index] = QMMT(position);
            });
            return filmThicknesses.Min();
        }
        /// <summary>
        /// Mirrors the film thickness search: PKGT.LCUT is used for other data sources; otherwise
        /// LMMT is taken at each point, and an empty point set makes Max throw.
        /// </summary>
        double CalculateHighestLocalContactTemperature()
        {
            if (PKGT.OCUT != Gears.LTCA.CylindricalDataSource.CalculatedByStandard)
            {
                return PKGT.LCUT;
            }
            var points = EVG.QT().ToList();

            var contactTemperatures = new double[points.Count];

            OHV.GT.ET(points, (point, state, index) =>
            {
                var position = UEMT(point);

                contactTemperatures[index] = LMMT(position);
            });
            return contactTemperatures.Max();
        }
        #endregion
    }
}
