/*
 * Rates one cylindrical gear mesh on a single flank, working out contact-stress factors,
 * line-of-action distances, film thickness, flash and scuffing temperatures, and the probabilities
 * of scuffing and wear. Settings come from PKGT and its WLUT and QMUT parts. Per-gear geometry
 * comes from the two EWG flank ratings ZKGT and SKGT, which HDV builds. Nearly every value is
 * recomputed on each read by chaining other properties. The only shared state is the Cache entries
 * for bulk temperature, minimum film thickness and minimum specific film thickness. HRV bundles
 * the per-point results, updateStatus adds messages, and the two expression lists select which
 * properties are reported.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.Utility.Property;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Gears.Rating.Cylindrical;
using CALLEMEX.Materials;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    /// <summary>
    /// Extends TLG by fixing its transverse load distribution, dynamic, scuffing-temperature and
    /// film-thickness formulas. Most geometry is read from ZKGT, with SKGT used where both gears'
    /// radii or roughness matter. Base values such as CDUT, UVGT, EDUT, FYGT, ZBV and GVGT feed the
    /// chains below.
    /// </summary>
    [Description("AGMA 2101 Mesh Single Flank Rating")]
    public sealed class CWG : TLG
    {

        /// <summary>
        /// Hands the XWG straight to TLG and does no setup of its own. PKGT later reads it back
        /// through a cast to XWG.
        /// </summary>
        public CWG(XWG P)
            : base(P)
        {
        }

        /// <summary>
        /// Re-types the base ZKGT as EWG. The cast throws if the base holds an object of any other
        /// type, so HDV must keep building EWG instances.
        /// </summary>
        new public EWG ZKGT
        {
            get
            {
                return (EWG)base.ZKGT;
            }
        }

        new public EWG SKGT
        {
            get
            {
                return (EWG)base.SKGT;
            }
        }

        /// <summary>
        /// Builds each flank rating as an EWG from P cast to FWG and passes this mesh along with
        /// it. A P that is not an FWG throws at the cast.
        /// </summary>
        protected override JFG HDV(QXG P)
        {
            return new EWG((FWG)P, this);
        }

        /// <summary>
        /// Exposes the flank ratings typed as EWG through the generic DCGT call on the base.
        /// </summary>
        [NamedObjectList("AGMA Cylindrical Gear Single Flank Ratings")]
        public IReadOnlyList<EWG> GCGT
        {
            get
            {
                return base.DCGT<EWG>();
            }
        }

        new public XWG PKGT
        {
            get
            {
                return (XWG)base.PKGT;
            }
        }

        /// <summary>
        /// Picks the opposite flank. When P equals ZKGT the result is SKGT. Any other argument,
        /// including null or an unrelated EWG, gives ZKGT.
        /// </summary>
        public EWG OTGT(EWG P)
        {
            var flag = P == ZKGT;
            EWG result;
            if (flag)
            {
                result = SKGT;
            }
            else
            {
                result = ZKGT;
            }
            return result;
        }

        /// <summary>
        /// Passed by updateStatus to PXL.ET when the application is WindTurbine and KEXT is
        /// OneFailureIn10 or OneFailureIn2.
        /// </summary>
        static readonly TranslatableString0Parameters WindTurbineReliabilityWarning = "Wind turbine application requires a reliability of 99% or better.";

        /// <summary>
        /// updateStatus fills {0} with IDUT and {1} with MaximumPitchLineVelocity, both formatted
        /// through TEQG.
        /// </summary>
        [ParameterDescription("pitch line velocity", "max pitch line velocity")]
        static readonly TranslatableString2Parameters PitchLineVelocityWarning = "The pitch line velocity is {0}, "
                    + "which exceeds the maximum recommended pitch line velocity of {1}. "
                    + "The dynamic factor should be checked.";

        /// <summary>
        /// Returns the same fixed text no matter what the inputs are.
        /// </summary>
        [SFL("Rating Standard Name")]
        public override string TDV
        {
            get
            {
                return "AGMA 2101-D04";
            }
        }

        /// <summary>
        /// Read by FVUT: true gives 0.8 and false gives 1.0.
        /// </summary>
        public bool VNUT
        {
            get
            {
                return this.PKGT.WLUT.VNUT;
            }
        }

        /// <summary>
        /// Used only as the numerator of the LNUT / WNUT ratio in AVUT.
        /// </summary>
        [SFL("Pinion Offset From Bearing", MeasurementType.Length)]
        public double LNUT
        {
            get
            {
                return this.PKGT.LNUT;
            }
        }

        /// <summary>
        /// The denominator of the AVUT ratio. AVUT checks it against exactly 0.0 before dividing.
        /// </summary>
        [SFL("Bearing Span", "S", MeasurementType.NotApplicable)]
        public double WNUT
        {
            get
            {
                return this.PKGT.WNUT;
            }
        }

        /// <summary>
        /// Drives PVUT: true gives 0.8 and false gives 1.0.
        /// </summary>
        [SFL("Improved Gearing?")]
        public bool YNUT
        {
            get
            {
                return this.PKGT.WLUT.YNUT;
            }
        }

        [SFL("Profile Modification")]
        public CylindricalGearProfileModifications BNUT
        {
            get
            {
                return this.PKGT.BNUT;
            }
        }

        /// <summary>
        /// Selects the constants in NVUT, OVUT and VVUT. A value outside the four handled enum
        /// members makes each of them throw.
        /// </summary>
        [SFL("Gearing Type")]
        public GearingTypes ZNUT
        {
            get
            {
                return this.PKGT.ZNUT;
            }
        }

        /// <summary>
        /// Mapped to a numeric factor by EOUT and checked by updateStatus through the same
        /// WLUT.KEXT source.
        /// </summary>
        public SafetyRequirementsAGMA SNUT
        {
            get
            {
                return this.PKGT.WLUT.KEXT;
            }
        }

        public SpurGearLoadSharingCodes HOUT
        {
            get
            {
                return this.PKGT.WLUT.HOUT;
            }
        }

        /// <summary>
        /// Chooses the branch in KQV. An enum value other than the three it handles throws there.
        /// </summary>
        [SFL("Scuffing Temperature Method")]
        public ScuffingTemperatureMethodsAGMA TOUT
        {
            get
            {
                return this.PKGT.QMUT.HVXT;
            }
        }

        /// <summary>
        /// Appears in both the stress product of QOUT and the combined factor BVUT, so changing it
        /// scales contact stress and the scuffing load together.
        /// </summary>
        [SFL("Overload Factor", "K<sub>O</sub>", MeasurementType.NotApplicable)]
        public double YBDT
        {
            get
            {
                return this.PKGT.YBDT;
            }
        }

        [SFL("Surface Condition Factor", "Z<sub>R</sub>", MeasurementType.NotApplicable)]
        public double SWGT
        {
            get
            {
                return this.PKGT.SWGT;
            }
        }

        [SFL("Parameter For Calculating Tooth Temperature", "K<sub>sump</sub>", MeasurementType.NotApplicable)]
        public double GOUT
        {
            get
            {
                return this.PKGT.GOUT;
            }
        }

        [SFL("Filter Cutoff Wave Length", "L<sub>x</sub>", MeasurementType.Length)]
        public double DOUT
        {
            get
            {
                return this.PKGT.DOUT;
            }
        }

        /// <summary>
        /// Divides the module UBO by the cosine of MBO. For example, UBO 2 with MBO 0 gives 2, and
        /// with MBO 0.5 rad gives 2 / 0.8776 ≈ 2.279.
        /// </summary>
        [SFL("Transverse Metric Module", "m<sub>t</sub>", MeasurementType.Length)]
        public double UOUT
        {
            get
            {
                return this.ZKGT.UBO / Math.Cos(this.ZKGT.MBO);
            }
        }

        /// <summary>
        /// A constant 1.0 that enters the QOUT product, so it has no effect on stress as written.
        /// </summary>
        [SFL("Size Factor (Bending)", "K<sub>S</sub>", MeasurementType.NotApplicable)]
        public double MOUT
        {
            get
            {
                return 1.0;
            }
        }

        /// <summary>
        /// Maps the SNUT enum to a factor: 1 in 10000 gives 1.5, 1 in 1000 gives 1.25, 1 in 100
        /// gives 1.0, 1 in 10 gives 0.85 and 1 in 2 gives 0.7. Any other enum value reaches the
        /// throw.
        /// </summary>
        public double EOUT()
        {
            bool flag = this.SNUT == SafetyRequirementsAGMA.OneFailureIn10000;
            double result;
            if (flag)
            {
                result = 1.5;
            }
            else
            {
                bool flag2 = this.SNUT == SafetyRequirementsAGMA.OneFailureIn1000;
                if (flag2)
                {
                    result = 1.25;
                }
                else
                {
                    bool flag3 = this.SNUT == SafetyRequirementsAGMA.OneFailureIn100;
                    if (flag3)
                    {
                        result = 1.0;
                    }
                    else
                    {
                        bool flag4 = this.SNUT == SafetyRequirementsAGMA.OneFailureIn10;
                        if (flag4)
                        {
                            result = 0.85;
                        }
                        else
                        {
                            bool flag5 = this.SNUT == SafetyRequirementsAGMA.OneFailureIn2;
                            if (!flag5)
                            {
                                throw new InvalidOperationException("How is it ever possible to get this error?");
                            }
                            result = 0.7;
                        }
                    }
                }
            }
            return result;
        }

        [SFL("Temperature Factor", "Y<sub>&theta;</sub>", MeasurementType.NotApplicable)]
        [Description("A value of 1 will be shown when using a Custom SN Curve and the 'Apply Derating Factors to Custom SN Curve' on the gear's material is deselected.")]
        public double UBGT
        {
            get
            {
                return 1.0;
            }
        }

        /// <summary>
        /// Multiplies QOUT by the square root of CDUT. For example, CDUT 400 gives 20 × QOUT.
        /// </summary>
        internal double JOUT
        {
            get
            {
                return (Math.Sqrt(this.CDUT) * this.QOUT);
            }
        }

        /// <summary>
        /// JQV times the square root of the load-factor product YBDT·PUV·MOUT·ZUTT·SWGT over
        /// ZKGT.ZDL·UVGT·VYGT. For example, factors 1, 1.2, 1, 1.5, 1 give 1.8. With ZDL 0.1, UVGT
        /// 0.05 and VYGT 0.1 the denominator is 0.0005, the ratio is 3600, and the result is
        /// 60·JQV. A zero denominator yields infinity rather than an exception.
        /// </summary>
        internal double QOUT
        {
            get
            {
                return (this.JQV * Math.Sqrt(this.YBDT * this.PUV * this.MOUT * this.ZUTT * this.SWGT / (this.ZKGT.ZDL * this.UVGT * this.VYGT)));
            }
        }

        /// <summary>
        /// Mirrors DRV so the same value can be reported under its own label.
        /// </summary>
        [SFL("Load Distribution Factor", "K<sub>H</sub>", MeasurementType.NotApplicable)]
        public double ZUTT
        {
            get
            {
                return this.DRV;
            }
        }

        /// <summary>
        /// Returns 1.0 regardless of the gear data, so this factor never scales the load.
        /// </summary>
        [SFL("Transverse Load Distribution Factor", "K<sub>H&alpha;</sub>", MeasurementType.NotApplicable)]
        [Description("ANSI/AGMA assumes the transverse load distribution factor to be unity, since standard procedures to evaluate its influence had not been established.")]
        public override double MRV
        {
            get
            {
                return 1.0;
            }
        }

        /// <summary>
        /// Reports the base TRV text unchanged.
        /// </summary>
        [SFL("Load Distribution Factor Source")]
        public string ROUT
        {
            get
            {
                return this.TRV;
            }
        }

        /// <summary>
        /// COUT is tested first because FOUT throws when COUT is true. Otherwise the result is
        /// (FOUT / (FOUT + √(196.85·IDUT)))^-XOUT. For example, AIUT 9 gives XOUT ≈ 0.630 and FOUT
        /// ≈ 70.70. With IDUT 10 the root is ≈ 44.37, the ratio ≈ 0.6144, and the result ≈ 1.36.
        /// </summary>
        protected override double PQV()
        {
            bool flag = this.COUT;
            double result;
            if (flag)
            {
                result = 1.11;
            }
            else
            {
                result = Math.Pow(1.0 * this.FOUT / (1.0 * this.FOUT + 1.0 * Math.Sqrt(196.85 * this.IDUT)), -this.XOUT);
            }
            return result;
        }

        /// <summary>
        /// KWP.RT is applied to FOUT + 14 − AIUT and the result is divided by 196.85. It reads
        /// FOUT, so it throws wherever FOUT does. updateStatus tests COUT before reading it.
        /// </summary>
        double MaximumPitchLineVelocity
        {
            get
            {
                return KWP.RT(this.FOUT + 1.0 * (14.0 - this.AIUT)) / 196.85;
            }
        }

        /// <summary>
        /// Math.Round rounds halves to even. So AIUT 5.5 rounds to 6 and gives false, while 6.5
        /// rounds to 6 as well.
        /// </summary>
        public bool COUT
        {
            get
            {
                return Math.Round(this.AIUT, 0) < 6.0;
            }
        }

        /// <summary>
        /// Requires the rounded AIUT to be in 6..12 and throws outside that range. For example,
        /// 12.5 rounds to 12 and passes, while 12.6 rounds to 13 and throws. AIUT 6 gives XOUT 0.25
        /// and a result of 50 + 56 × 0.75 = 92.
        /// </summary>
        public double FOUT
        {
            get
            {
                bool flag = this.COUT || Math.Round(this.AIUT, 0) > 12.0;
                double result;
                if (flag)
                {
                    throw new InvalidOperationException("Unable to determine C. Transmission Accuracy Number is not suitable. ");
                }
                else
                {
                    result = 50.0 + 56.0 * (1.0 - this.XOUT);
                }
                return result;
            }
        }

        /// <summary>
        /// Math.Pow returns NaN for AIUT below 5 because the base is negative and the exponent is
        /// not an integer. FOUT only uses it once rounding has put AIUT at 6 or more. AIUT 6 gives
        /// 0.25.
        /// </summary>
        public double XOUT
        {
            get
            {
                return 0.25 * Math.Pow(this.AIUT - 5.0, 0.667);
            }
        }

        /// <summary>
        /// Takes the larger of the two gears' numbers, so one gear with a higher value sets the
        /// figure for the whole mesh.
        /// </summary>
        [SFL("Transmission Accuracy Number", "A<sub>V</sub>", MeasurementType.NotApplicable)]
        public double AIUT
        {
            get
            {
                return Math.Max(this.ZKGT.AIUT, this.SKGT.AIUT);
            }
        }

        /// <summary>
        /// Divides CDUT by ZKGT.ZDL × UVGT × LVUT. LVUT is GVGT / (GVGT + ZBV), so the result
        /// depends on ZBV's sign through that ratio.
        /// </summary>
        [SFL("Contact Load Factor", "K", MeasurementType.Stress)]
        public double AOUT
        {
            get
            {
                return this.CDUT / (this.ZKGT.ZDL * this.UVGT * this.LVUT);
            }
        }

        /// <summary>
        /// An exact comparison with 0.0. A tiny nonzero MBO counts as helical everywhere this flag
        /// or the matching MBO == 0.0 tests are used.
        /// </summary>
        public bool IOUT
        {
            get
            {
                return this.ZKGT.MBO == 0.0;
            }
        }

        /// <summary>
        /// Together with IOUT, makes MVUT return 1. A negative MBO satisfies neither flag, so MVUT
        /// then takes its square-root branch.
        /// </summary>
        public bool POUT
        {
            get
            {
                return this.EDUT > 1.0 && this.ZKGT.MBO > 0.0;
            }
        }

        /// <summary>
        /// Divides HDUT by ZKGT.UBO, so this and the later distances are expressed per unit module.
        /// For example, HDUT 100 with UBO 4 gives 25.
        /// </summary>
        [SFL("Operating Centre Distance", "C<sub>r</sub>", MeasurementType.Length)]
        public double NOUT
        {
            get
            {
                return this.HDUT / this.ZKGT.UBO;
            }
        }

        /// <summary>
        /// UVGT per unit module. It is the spur-case contact length in UVUT and the numerator of
        /// VRDT.
        /// </summary>
        public double OOUT
        {
            get
            {
                return this.UVGT / this.ZKGT.UBO;
            }
        }

        /// <summary>
        /// Scales ZKGT.ZIUT by 2π over ZKGT.SYO. ZOUT and HVUT add it to or take it from the
        /// line-of-action distances.
        /// </summary>
        public double VOUT
        {
            get
            {
                return 2.0 * Math.PI * this.ZKGT.ZIUT / this.ZKGT.SYO;
            }
        }

        /// <summary>
        /// π times the cosine of JBO. It appears only in the MVUT denominator.
        /// </summary>
        public double LOUT
        {
            get
            {
                return Math.PI * Math.Cos(this.ZKGT.JBO);
            }
        }

        /// <summary>
        /// The base distance from which YOUT, BOUT and JVUT / CVUT are measured.
        /// </summary>
        [SFL("Sixth Distance Along Line Of Action", "C<sub>6</sub>", MeasurementType.Length)]
        public double WOUT
        {
            get
            {
                return this.NOUT * Math.Sin(this.DDUT);
            }
        }

        /// <summary>
        /// Subtracts the root of KWP.RT(SKGT.SIUT) − KWP.RT(SKGT.ZIUT) from WOUT and scales by ZBV.
        /// A negative radicand yields NaN, which passes on into ZOUT, TVUT and MVUT.
        /// </summary>
        [SFL("First Distance Along Line Of Action", "C<sub>1</sub>", MeasurementType.Length)]
        public double YOUT
        {
            get
            {
                double radicand = KWP.RT(this.SKGT.SIUT) - KWP.RT(this.SKGT.ZIUT);
                return this.ZBV * (this.WOUT - Math.Sqrt(radicand));
            }
        }

        /// <summary>
        /// WOUT split by GVGT + ZBV. It is reported but is not read by any other member here.
        /// </summary>
        [SFL("Third Distance Along Line Of Action", "C<sub>3</sub>", MeasurementType.Length)]
        public double BOUT
        {
            get
            {
                return this.WOUT / (this.GVGT + this.ZBV);
            }
        }

        /// <summary>
        /// YOUT shifted by VOUT.
        /// </summary>
        [SFL("Fourth Distance Along Line Of Action", "C<sub>4</sub>", MeasurementType.Length)]
        public double ZOUT
        {
            get
            {
                return this.YOUT + this.VOUT;
            }
        }

        /// <summary>
        /// Built only from ZKGT radii. It is NaN when ZIUT exceeds SIUT.
        /// </summary>
        [SFL("Fifth Distance Along Line Of Action", "C<sub>5</sub>", MeasurementType.Length)]
        public double SOUT
        {
            get
            {
                return Math.Sqrt(this.ZKGT.SIUT * this.ZKGT.SIUT - this.ZKGT.ZIUT * this.ZKGT.ZIUT);
            }
        }

        /// <summary>
        /// SOUT shifted back by VOUT, mirroring ZOUT at the other end. KVUT falls back to it when
        /// EDUT is 1 or less.
        /// </summary>
        [SFL("Second Distance Along Line Of Action", "C<sub>2</sub>", MeasurementType.Length)]
        public double HVUT
        {
            get
            {
                return this.SOUT - this.VOUT;
            }
        }

        /// <summary>
        /// Taken from SOUT − YOUT, so it spans the two outer distances. It enters MVUT's ratio.
        /// </summary>
        [SFL("Active Length Of Line Of Contact", "Z", MeasurementType.Length)]
        public double TVUT
        {
            get
            {
                return this.SOUT - this.YOUT;
            }
        }

        /// <summary>
        /// π over the sine of MBO. An MBO of zero gives positive infinity. UVUT reads it only
        /// outside its spur shortcut.
        /// </summary>
        public double GVUT
        {
            get
            {
                return Math.PI / Math.Sin(this.ZKGT.MBO);
            }
        }

        /// <summary>
        /// Converts the per-module UVUT back to a length. HLUT divides the normal load by it, so a
        /// zero here makes HLUT infinite.
        /// </summary>
        [SFL("Minimum Contact Length", "L<sub>min</sub>", MeasurementType.Length)]
        public double DVUT
        {
            get
            {
                return this.UVUT * this.ZKGT.UBO;
            }
        }

        /// <summary>
        /// A spur mesh with FYGT below 2 uses OOUT directly. Otherwise the fractional parts of EDUT
        /// and FYGT are taken by truncating casts. If the EDUT part exceeds 1 minus the FYGT part,
        /// both are replaced by their complements. For example, EDUT 1.3 and FYGT 1.8 give 0.3 and
        /// 0.8; since 0.3 &gt; 0.2 they become 0.7 and 0.2. The result is (1.8·OOUT − 0.14·GVUT) /
        /// cos(ZKGT.XSGT).
        /// </summary>
        [SFL("Minimum Length Of Contact Lines Per Unit Module", "L<sub>min</sub>", MeasurementType.Length)]
        public double UVUT
        {
            get
            {
                bool flag = this.ZKGT.MBO == 0.0 && this.FYGT < 2.0;
                double result;
                if (flag)
                {
                    result = this.OOUT;
                }
                else
                {
                    double num = this.EDUT - (int)this.EDUT;
                    double num2 = this.FYGT - (int)this.FYGT;
                    bool flag2 = num > 1.0 - num2;
                    if (flag2)
                    {
                        num = 1.0 - num;
                        num2 = 1.0 - num2;
                    }
                    double num3 = this.FYGT * this.OOUT - num * num2 * this.GVUT;
                    num3 /= Math.Cos(this.ZKGT.XSGT);
                    result = num3;
                }
                return result;
            }
        }

        /// <summary>
        /// Equals 1 for a spur mesh with FYGT below 2 and for any EDUT of 1 or less. Otherwise it
        /// is OOUT / UVUT, which is above 1 whenever UVUT is shorter than OOUT.
        /// </summary>
        [SFL("Load Sharing Ratio", "m<sub>N</sub>", MeasurementType.NotApplicable)]
        public double VRDT
        {
            get
            {
                bool flag = this.ZKGT.MBO == 0.0 && this.FYGT < 2.0;
                double result;
                if (flag)
                {
                    result = 1.0;
                }
                else
                {
                    bool flag2 = this.EDUT <= 1.0;
                    if (flag2)
                    {
                        result = 1.0;
                    }
                    else
                    {
                        result = this.OOUT / this.UVUT;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Returns 1 when IOUT or POUT holds. Otherwise it takes the square root of 1 − EDUT·(1 −
        /// EVUT·JVUT·TVUT / (KVUT·CVUT·LOUT)). If that value is negative the result is NaN, which
        /// then squares into VYGT.
        /// </summary>
        [SFL("Helical Overlap Factor", "C<sub>&psi;</sub>", MeasurementType.NotApplicable)]
        public double MVUT
        {
            get
            {
                bool flag = this.IOUT || this.POUT;
                double result;
                if (flag)
                {
                    result = 1.0;
                }
                else
                {
                    double num = 1.0 - this.EDUT * (1.0 - this.EVUT * this.JVUT * this.TVUT / (this.KVUT * this.CVUT * this.LOUT));
                    num = Math.Sqrt(num);
                    result = num;
                }
                return result;
            }
        }

        /// <summary>
        /// Uses RVUT as the outer radius against ZKGT.ZIUT. It is NaN if RVUT is the smaller of the
        /// two.
        /// </summary>
        public double EVUT
        {
            get
            {
                return Math.Sqrt(this.RVUT * this.RVUT - this.ZKGT.ZIUT * this.ZKGT.ZIUT);
            }
        }

        /// <summary>
        /// Offsets WOUT by EVUT scaled by ZBV. It is one of the factors in MVUT's numerator.
        /// </summary>
        public double JVUT
        {
            get
            {
                return this.WOUT - this.ZBV * this.EVUT;
            }
        }

        /// <summary>
        /// cos(DDUT)·MVUT² over (1/KVUT + ZBV/CVUT)·QVUT·VRDT. For example, cos 0.9, MVUT 1, KVUT
        /// 4, ZBV 1, CVUT 4, QVUT 3 and VRDT 1 give 0.9 / 1.5 = 0.6. It sits in QOUT's denominator,
        /// so a smaller value raises stress.
        /// </summary>
        [SFL("Geometry Factor I", "I", MeasurementType.NotApplicable)]
        public double VYGT
        {
            get
            {
                double num = Math.Cos(this.DDUT) * this.MVUT * this.MVUT;
                double num2 = (1.0 / this.KVUT + this.ZBV / this.CVUT) * this.QVUT * this.VRDT;
                return num / num2;
            }
        }

        /// <summary>
        /// Twice NOUT split by GVGT + ZBV. It scales VYGT's denominator.
        /// </summary>
        public double QVUT
        {
            get
            {
                return 2.0 * this.NOUT / (this.GVGT + this.ZBV);
            }
        }

        /// <summary>
        /// Half of ZKGT.SIUT plus ZBV × (NOUT − ZBV × SKGT.SIUT). With ZBV 1 this is 0.5 × (pinion
        /// SIUT + NOUT − other SIUT).
        /// </summary>
        public double RVUT
        {
            get
            {
                return 0.5 * (this.ZKGT.SIUT + this.ZBV * (this.NOUT - this.ZBV * this.SKGT.SIUT));
            }
        }

        /// <summary>
        /// When EDUT exceeds 1 it uses RVUT with ZKGT.ZIUT through KWP.RT and a square root.
        /// Otherwise it falls back to HVUT.
        /// </summary>
        public double KVUT
        {
            get
            {
                bool flag = this.EDUT > 1.0;
                double result;
                if (flag)
                {
                    result = Math.Sqrt(KWP.RT(this.RVUT) - KWP.RT(this.ZKGT.ZIUT));
                }
                else
                {
                    result = this.HVUT;
                }
                return result;
            }
        }

        /// <summary>
        /// Offsets WOUT by KVUT scaled by ZBV. It pairs with KVUT in both VYGT and MVUT.
        /// </summary>
        public double CVUT
        {
            get
            {
                return this.WOUT - this.ZBV * this.KVUT;
            }
        }

        /// <summary>
        /// Passes base.JQV through so the value carries this class's report label.
        /// </summary>
        [SFL("Elastic Coefficient", "Z<sub>E</sub>", MeasurementType.SquareRootPressureL)]
        public override double JQV
        {
            get
            {
                return base.JQV;
            }
        }

        /// <summary>
        /// Passes base.DRV through for labelling. ZUTT reports the same value.
        /// </summary>
        [SFL("Face Load Distribution Factor", "K<sub>H&beta;</sub>", MeasurementType.NotApplicable)]
        public override double DRV
        {
            get
            {
                return base.DRV;
            }
        }

        /// <summary>
        /// Computes 1 + FVUT·(XVUT·AVUT + IVUT·PVUT). For example, 1, 0.05, 1, 0.15 and 1 give 1.2.
        /// It throws whenever XVUT or the ZNUT-based constants throw.
        /// </summary>
        protected override double URV()
        {
            return 1 + this.FVUT * (this.XVUT * this.AVUT + this.IVUT * this.PVUT);
        }

        [SFL("Lead Correction Factor", "K<sub>Hmc</sub>", MeasurementType.NotApplicable)]
        public double FVUT
        {
            get
            {
                bool flag = !this.VNUT;
                double result;
                if (flag)
                {
                    result = 1.0;
                }
                else
                {
                    result = 0.8;
                }
                return result;
            }
        }

        /// <summary>
        /// Here bp is UVGT and val is the larger of 0.05 and 0.1·bp/ZDL. The band is chosen by bp:
        /// up to 0.025, up to 0.432, up to 1020; anything above, or NaN, throws. For example, bp
        /// 0.1 with ZDL 0.05 gives val 0.2 and a result of 0.2 − 0.0375 + 0.0492 = 0.2117.
        /// </summary>
        [SFL("Pinion Proportion Factor", "K<sub>Hpf</sub>", MeasurementType.NotApplicable)]
        public double XVUT
        {
            get
            {
                double bp = this.UVGT;
                double val = Math.Max(0.05, 0.1 * bp / this.ZKGT.ZDL);
                bool flag = bp <= 0.025;
                double result;
                if (flag)
                {
                    result = val - 0.025;
                }
                else
                {
                    bool flag2 = bp > 0.025 && bp <= 0.432;
                    if (flag2)
                    {
                        result = val - 0.0375 + 0.000492 * bp * 1000.0;
                    }
                    else
                    {
                        bool flag3 = bp > 0.432 && bp <= 1020.0;
                        if (flag3)
                        {
                            result = val - 0.1109 + 0.000815 * bp * 1000.0 - 0.000000353 * bp * bp * 1000000.0;
                        }
                        else
                        {
                            throw new InvalidOperationException("Cannot determine Pinion Proportion Factor. ");
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// An exact zero WNUT returns 1 before dividing. Otherwise a ratio below 0.175 gives 1 and
        /// anything else gives 1.1. For example, 30/200 = 0.15 gives 1.0 and 40/200 = 0.2 gives
        /// 1.1.
        /// </summary>
        [SFL("Pinion Proportion Modifier", "K<sub>Hpm</sub>", MeasurementType.NotApplicable)]
        public double AVUT
        {
            get
            {
                bool flag = this.WNUT == 0.0;
                double result;
                if (flag)
                {
                    result = 1.0;
                }
                else
                {
                    double num = this.LNUT / this.WNUT;
                    bool flag2 = num < 0.175;
                    if (flag2)
                    {
                        result = 1.0;
                    }
                    else
                    {
                        result = 1.1;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Adds the three ZNUT constants as a quadratic in UVGT scaled by 1000. For example,
        /// Commercial with UVGT 0.1 gives 0.127 + 0.0622 − 0.00169 = 0.18751.
        /// </summary>
        [SFL("Mesh Alignment Factor", "K<sub>Hma</sub>", MeasurementType.NotApplicable)]
        [Description("This accounts for the misalignment of the axes of rotation from all causes other than elastic deformations.")]
        public double IVUT
        {
            get
            {
                return this.NVUT + this.OVUT * this.UVGT * 1000.0 + this.VVUT * this.UVGT * this.UVGT * 1000000.0;
            }
        }

        /// <summary>
        /// Applied to IVUT inside URV, so setting YNUT lowers the mesh-alignment term by a fifth.
        /// </summary>
        [SFL("Mesh Alignment Correction Factor", "K<sub>He</sub>", MeasurementType.NotApplicable)]
        [Description("This factor is used to modify the mesh alignment factor when the manufacturing or assembly techniques improve the effective mesh alignment.")]
        public double PVUT
        {
            get
            {
                bool flag = !this.YNUT;
                double result;
                if (flag)
                {
                    result = 1.0;
                }
                else
                {
                    result = 0.8;
                }
                return result;
            }
        }

        /// <summary>
        /// Constant term of the IVUT quadratic for each of the four GearingTypes values.
        /// </summary>
        public double NVUT
        {
            get
            {
                GearingTypes gearingType = this.ZNUT;
                double result;
                if (gearingType != GearingTypes.OpenCommercial)
                {
                    if (gearingType != GearingTypes.Commercial)
                    {
                        if (gearingType != GearingTypes.PrecisionEnclosed)
                        {
                            if (gearingType != GearingTypes.ExtraPrecision)
                            {
                                throw new InvalidOperationException("For some reason the factor cannot be determined. ");
                            }
                            result = 0.038;
                        }
                        else
                        {
                            result = 0.0675;
                        }
                    }
                    else
                    {
                        result = 0.127;
                    }
                }
                else
                {
                    result = 0.247;
                }
                return result;
            }
        }

        /// <summary>
        /// Linear coefficient of the IVUT quadratic for each GearingTypes value.
        /// </summary>
        public double OVUT
        {
            get
            {
                GearingTypes gearingType = this.ZNUT;
                double result;
                if (gearingType != GearingTypes.OpenCommercial)
                {
                    if (gearingType != GearingTypes.Commercial)
                    {
                        if (gearingType != GearingTypes.PrecisionEnclosed)
                        {
                            if (gearingType != GearingTypes.ExtraPrecision)
                            {
                                throw new InvalidOperationException("For some reason the factor cannot be determined. ");
                            }
                            result = 0.000402;
                        }
                        else
                        {
                            result = 0.000504;
                        }
                    }
                    else
                    {
                        result = 0.000622;
                    }
                }
                else
                {
                    result = 0.000657;
                }
                return result;
            }
        }

        /// <summary>
        /// Quadratic coefficient of IVUT. It is negative for every handled GearingTypes value, so
        /// the curve bends down as UVGT grows.
        /// </summary>
        public double VVUT
        {
            get
            {
                GearingTypes gearingType = this.ZNUT;
                double result;
                if (gearingType != GearingTypes.OpenCommercial)
                {
                    if (gearingType != GearingTypes.Commercial)
                    {
                        if (gearingType != GearingTypes.PrecisionEnclosed)
                        {
                            if (gearingType != GearingTypes.ExtraPrecision)
                            {
                                throw new InvalidOperationException("For some reason the factor cannot be determined. ");
                            }
                            result = -0.0000001270;
                        }
                        else
                        {
                            result = -0.000000144;
                        }
                    }
                    else
                    {
                        result = -0.000000169;
                    }
                }
                else
                {
                    result = -0.0000001186;
                }
                return result;
            }
        }

        /// <summary>
        /// Used only by AOUT. If GVGT + ZBV is zero the division produces infinity or NaN.
        /// </summary>
        public double LVUT
        {
            get
            {
                return this.GVGT / (this.GVGT + this.ZBV);
            }
        }

        /// <summary>
        /// GVUT converted to a length by ZKGT.UBO. It is infinite for a spur mesh.
        /// </summary>
        public double NGUT
        {
            get
            {
                return this.GVUT * this.ZKGT.UBO;
            }
        }

        [SFL("Average Roughness (Ra)", "R<sub>avg x</sub>", MeasurementType.Microinch)]
        [Description("This is the average of the pinion and wheel average surface roughnesses as defined for scuffing rating by AGMA 925-A03, equation 87 page 18.")]
        public override double GRV
        {
            get
            {
                return base.GRV;
            }
        }

        /// <summary>
        /// Returns 3 at or above the roughness threshold 0.00000113. Below it the ratio threshold /
        /// (threshold − GRV) is clamped to 1..3. For example, GRV 0.0000005 gives 1.13 / 0.63 ≈
        /// 1.794. Zero or negative GRV gives 1, and the clamp reaches 3 as GRV nears the threshold,
        /// so the two branches meet there.
        /// </summary>
        [SFL("Surface Roughness Constant", "C<sub>R avg x</sub>", MeasurementType.NotApplicable)]
        public double WVUT
        {
            get
            {
                if (this.GRV >= 0.00000113)
                {
                    return 3.0;
                }
                double val = 0.00000113 / (0.00000113 - this.GRV);
                return Math.Max(1.0, Math.Min(3.0, val));
            }
        }

        /// <summary>
        /// Scales WVUT by 0.06, so the result stays between 0.06 and 0.18.
        /// </summary>
        [SFL("Mean Coefficient Of Friction Calculated Constant - Flash Temperature Method", "&mu;<sub>m flmax</sub>", MeasurementType.NotApplicable)]
        public override double NQV
        {
            get
            {
                return 0.06 * this.WVUT;
            }
        }

        /// <summary>
        /// Root-sum-square of the two gears' WPGT. For example, 0.3 and 0.4 give 0.5. MSDT and KLUT
        /// divide by it, so zero roughness on both gears makes them infinite or NaN.
        /// </summary>
        [SFL("Composite Surface Roughness At FC", "&sigma;<sub>x</sub>", MeasurementType.Microinch)]
        public double YVUT
        {
            get
            {
                return Math.Sqrt(this.ZKGT.WPGT * this.ZKGT.WPGT + this.SKGT.WPGT * this.SKGT.WPGT);
            }
        }

        /// <summary>
        /// The product of the overload, load distribution and PUV factors. ZVUT applies it to CDUT.
        /// </summary>
        [SFL("Combined Derating Factor", "K<sub>D</sub>", MeasurementType.NotApplicable)]
        public double BVUT
        {
            get
            {
                return this.YBDT * this.ZUTT * this.PUV;
            }
        }

        [SFL("Actual Tangential Load", "F<sub>t</sub>", MeasurementType.Force)]
        public double ZVUT
        {
            get
            {
                return this.CDUT * this.BVUT;
            }
        }

        /// <summary>
        /// Raises the tangential load by the cosines of UDUT and GDUT to give the normal load.
        /// </summary>
        [SFL("Normal Operating Load", "F<sub>wn</sub>", MeasurementType.Force)]
        public double SVUT
        {
            get
            {
                return this.ZVUT / (Math.Cos(this.UDUT) * Math.Cos(this.GDUT));
            }
        }

        /// <summary>
        /// Normal load spread over DVUT. IQV weights it per point in GSDT, TLUT, QQV and OQV.
        /// </summary>
        [SFL("Normal Unit Load", "w<sub>n</sub>", MeasurementType.ForcePerLength)]
        public double HLUT
        {
            get
            {
                return this.SVUT / this.DVUT;
            }
        }

        /// <summary>
        /// This and the next five overrides evaluate BZDT for sliding and PDUT for entraining
        /// velocity at the three fixed positions DUUT, TUUT and JUUT.
        /// </summary>
        [SFL("Sliding Velocity at Start of Active Profile", "&nu;<sub>s</sub>", MeasurementType.Velocity)]
        [Description("Equal to the difference between gear rolling velocities at the SAP, AGMA 925-A03, Equation 38")]
        public override double LQV
        {
            get
            {
                return this.BZDT(this.DUUT);
            }
        }

        [Description("Equal to the difference between gear rolling velocities at the EAP, AGMA 925-A03, Equation 38")]
        [SFL("Sliding Velocity at End of Active Profile", "&nu;<sub>s</sub>", MeasurementType.Velocity)]
        public override double WQV
        {
            get
            {
                return this.BZDT(this.TUUT);
            }
        }

        [Description("Equal to the difference between gear rolling velocities at the pitch, AGMA 925-A03, Equation 38")]
        [SFL("Sliding Velocity at Pitch Point", "&nu;<sub>s</sub>", MeasurementType.Velocity)]
        public override double YQV
        {
            get
            {
                return this.BZDT(this.JUUT);
            }
        }

        [Description("Equal to the sum of gear rolling velocities at the SAP, AGMA 925-A03, Equation 39")]
        [SFL("Entraining Velocity at Start of Active Profile", "&nu;<sub>e</sub>", MeasurementType.Velocity)]
        public override double BQV
        {
            get
            {
                return this.PDUT(this.DUUT);
            }
        }

        [Description("Equal to the sum of gear rolling velocities at the EAP, AGMA 925-A03, Equation 39")]
        [SFL("Entraining Velocity at End of Active Profile", "&nu;<sub>e</sub>", MeasurementType.Velocity)]
        public override double ZQV
        {
            get
            {
                return this.PDUT(this.TUUT);
            }
        }

        [SFL("Entraining Velocity at Pitch Point", "&nu;<sub>e</sub>", MeasurementType.Velocity)]
        [Description("Equal to the sum of gear rolling velocities at the pitch, AGMA 925-A03, Equation 39")]
        public override double SQV
        {
            get
            {
                return this.PDUT(this.JUUT);
            }
        }

        /// <summary>
        /// Maps four fixed positions and P through ZKGT.UTUT into breakpoints num..num4 and the
        /// query num5. It returns a load-share weight that is 1 between num2 and num3 and 0 outside
        /// num..num4. The ramps at each end depend on BNUT. An empty interval, such as num equal to
        /// num2, fails its range test, so its ramp never divides by zero.
        /// </summary>
        public override double IQV(double P)
        {
            double num = this.ZKGT.UTUT(this.DUUT);
            double num2 = this.ZKGT.UTUT(this.EUUT);
            double num3 = this.ZKGT.UTUT(this.MUUT);
            double num4 = this.ZKGT.UTUT(this.TUUT);
            double num5 = this.ZKGT.UTUT(P);
            double result;
            if (this.BNUT == CylindricalGearProfileModifications.None)
            {
                // With no modification the weight rises from 1/3 at num to just under 2/3 before
                // num2, and falls from just over 2/3 after num3 to 1/3 at num4. For example, num
                // 0, num2 2 and num5 1 give 1/3 + 0.5/3 = 0.5.
                if (num <= num5 && num5 < num2)
                {
                    result = 0.3333333333333333 + (num5 - num) / (num2 - num) / 3.0;
                }
                else
                {
                    bool flag = num2 <= num5 && num5 <= num3;
                    if (flag)
                    {
                        result = 1.0;
                    }
                    else
                    {
                        result = (num3 < num5 && num5 <= num4) ? (0.3333333333333333 + (num4 - num5) / (num4 - num3) / 3.0) : 0;
                    }
                }
            }
            else if (this.BNUT == CylindricalGearProfileModifications.HighLoad)
            {
                // When ZKGT.ZIGT holds, the start ramp runs from 0 to 6/7 and the end ramp from 1
                // down to 1/7. When it does not, the ramps are reversed: 1/7 to 1 at the start and
                // 6/7 to 0 at the end.
                if (this.ZKGT.ZIGT)
                {
                    if (num <= num5 && num5 < num2)
                    {
                        result = 6.0 * (num5 - num) / (num2 - num) / 7.0;
                    }
                    else
                    {
                        bool flag2 = num2 <= num5 && num5 <= num3;
                        if (flag2)
                        {
                            result = 1.0;
                        }
                        else
                        {
                            result = (num3 < num5 && num5 <= num4) ? (0.14285714285714285 + 6.0 * (num4 - num5) / (num4 - num3) / 7.0) : 0;
                        }
                    }
                }
                else if (num <= num5 && num5 < num2)
                {
                    result = 0.14285714285714285 + 6.0 * (num5 - num) / (num2 - num) / 7.0;
                }
                else
                {
                    bool flag3 = num2 <= num5 && num5 <= num3;
                    if (flag3)
                    {
                        result = 1.0;
                    }
                    else
                    {
                        result = (num3 < num5 && num5 <= num4) ? (6.0 * (num4 - num5) / (num4 - num3) / 7.0) : 0;
                    }
                }
            }
            else if (num <= num5 && num5 < num2)
            {
                // Any other BNUT value uses plain linear ramps, 0 to 1 at the start and 1 to 0 at
                // the end.
                result = (num5 - num) / (num2 - num);
            }
            else
            {
                bool flag4 = num2 <= num5 && num5 <= num3;
                if (flag4)
                {
                    result = 1.0;
                }
                else
                {
                    result = (num3 < num5 && num5 <= num4) ? ((num4 - num5) / (num4 - num3)) : 0.0;
                }
            }
            return result;
        }

        /// <summary>
        /// Math.Abs keeps the square root real when the product is negative. The result is 0
        /// wherever IQV is 0, which QQV and MSDT check before dividing by it.
        /// </summary>
        public double TLUT(double P)
        {
            return Math.Sqrt(Math.Abs(8.0 * this.IQV(P) * this.HLUT * this.LSDT(P) / (Math.PI * this.ZDUT)));
        }

        public double GLUT
        {
            get
            {
                return 0.8;
            }
        }

        /// <summary>
        /// Returns 0 when XBP.NG holds for GSDT(P) with tolerance 1E-07. Otherwise GSDT is raised
        /// to a power and divided into the result. The coefficient set is 3.06 / 0.56 / 0.69 / 0.1
        /// when PLG.LYY.HJUT is AGMA925A03, and 2.65 / 0.54 / 0.7 / 0.13 for any other method.
        /// </summary>
        public double DSDT(double P)
        {
            bool flag = XBP.NG(this.GSDT(P), 1E-07);
            double result;
            if (flag)
            {
                result = 0;
            }
            else
            {
                bool flag2 = PLG.LYY.HJUT == ScuffingMethods.AGMA925A03;
                if (flag2)
                {
                    result = 3.06 * Math.Pow(this.DLUT, 0.56) * Math.Pow(this.TSDT(P), 0.69) / Math.Pow(this.GSDT(P), 0.1);
                }
                else
                {
                    result = 2.65 * Math.Pow(this.DLUT, 0.54) * Math.Pow(this.TSDT(P), 0.7) / Math.Pow(this.GSDT(P), 0.13);
                }
            }
            return result;
        }

        /// <summary>
        /// WJZ times ZDUT. DSDT raises it to a power.
        /// </summary>
        [SFL("Materials Parameter", "G", MeasurementType.NotApplicable)]
        public double DLUT
        {
            get
            {
                return this.WJZ * this.ZDUT;
            }
        }

        /// <summary>
        /// Entraining velocity at P scaled by WDUT over ZDUT·LSDT(P). DSDT raises it to roughly the
        /// 0.7 power, so film thickness grows with speed.
        /// </summary>
        public double TSDT(double P)
        {
            double num = 0.5 * this.WDUT * this.PDUT(P) / (this.ZDUT * this.LSDT(P));
            return num;
        }

        /// <summary>
        /// The load weight IQV(P)·HLUT over ZDUT·LSDT(P). DSDT divides by a small power of it.
        /// </summary>
        public double GSDT(double P)
        {
            double num = this.IQV(P) * this.HLUT / (this.ZDUT * this.LSDT(P));
            return num;
        }

        /// <summary>
        /// Evaluated at the tooth temperature FQV, so it changes with the scuffing temperature
        /// results.
        /// </summary>
        [SFL("Pressure Viscosity Coefficient", "&alpha;", MeasurementType.PressureInverse)]
        public double WJZ
        {
            get
            {
                return this.YUB.FMMT(this.FQV);
            }
        }

        /// <summary>
        /// Zero whenever DSDT returns 0. TAB and MLUT use that zero to skip a point.
        /// </summary>
        public double USDT(double P)
        {
            return this.DSDT(P) * this.LSDT(P);
        }

        /// <summary>
        /// Returns 0 when XBP.NG holds for VQV(P) or TLUT(P) at 1E-10. The VQV check runs even when
        /// GT is supplied. TT replaces HLUT·IQV(P) and GT replaces VQV(P). For example, ULUT 0.8,
        /// GT 0.1, TT 100 and TLUT 4 give 4. BTUT 10 and 6 with YTUT 1 then give 4 / (3.162 +
        /// 2.449) ≈ 0.713, for about 2.85.
        /// </summary>
        public override double QQV(double P, double? TT = null, double? GT = null)
        {
            bool flag = XBP.NG(this.VQV(P), 1E-10) || XBP.NG(this.TLUT(P), 1E-10);
            double result;
            if (flag)
            {
                result = 0;
            }
            else
            {
                double num = TT ?? this.HLUT * this.IQV(P);
                double num2 = GT ?? this.VQV(P);
                double num3 = this.ULUT * num2 * num / Math.Sqrt(this.TLUT(P));
                double num4 = Math.Abs(this.ZKGT.BTUT(P) - this.SKGT.BTUT(P)) / (this.ZKGT.YTUT * Math.Sqrt(this.ZKGT.BTUT(P)) + this.SKGT.YTUT * Math.Sqrt(this.SKGT.BTUT(P)));
                result = num3 * num4;
            }
            return result;
        }

        /// <summary>
        /// The constant 0.8 multiplied into the first factor of QQV.
        /// </summary>
        public double ULUT
        {
            get
            {
                return 0.8;
            }
        }

        /// <summary>
        /// Returns 0 when XBP.NG holds for BZDT(P) or IQV(P) at 1E-10. Otherwise it is 0.0127·WVUT
        /// times log10 of the load-over-velocity ratio. For example, WVUT 1 with a log argument of
        /// 1000 gives 0.0381. A non-positive argument makes Math.Log10 return NaN or negative
        /// infinity.
        /// </summary>
        protected override double OQV(double P)
        {
            bool flag = XBP.NG(this.BZDT(P), 1E-10) || XBP.NG(this.IQV(P), 1E-10);
            double result;
            if (flag)
            {
                result = 0;
            }
            else
            {
                result = 0.0127 * this.WVUT * Math.Log10(29700.0 * this.IQV(P) * Math.Abs(this.HLUT) / (this.WDUT * this.BZDT(P) * this.PDUT(P) * this.PDUT(P)));
            }
            return result;
        }

        /// <summary>
        /// Passes the base value through, here and in the next two overrides, only to attach the
        /// report labels.
        /// </summary>
        [SFL("Maximum Contact Temperature", "&theta;<sub>B max</sub>", MeasurementType.Temperature)]
        public override double XQV
        {
            get
            {
                return base.XQV;
            }
        }

        [SFL("Maximum Flash Temperature", "&theta;<sub>fl max</sub>", MeasurementType.Temperature)]
        public override double CQV
        {
            get
            {
                return base.CQV;
            }
        }

        [SFL("Tooth Temperature", "&theta;<sub>M</sub>", MeasurementType.Temperature)]
        public override double FQV
        {
            get
            {
                return base.FQV;
            }
        }

        /// <summary>
        /// GOUT times the sump temperature EQV plus 0.56 of the flash temperature CQV. For example,
        /// 0.8·60 + 0.56·50 = 76. The result is written to Cache under its key when Cache.FT
        /// returns false. Otherwise the value FT writes out is returned unchanged.
        /// </summary>
        public override double RQV
        {
            get
            {
                bool flag = this.Cache.FT("EstimatedBulkTemperature", out double value);
                if (!flag)
                {
                    this.Cache["EstimatedBulkTemperature"] = value = this.GOUT * this.EQV + 0.56 * this.CQV;
                }
                return value;
            }
        }

        [SFL("Scuffing Temperature", "&theta;<sub>S</sub>", MeasurementType.Temperature)]
        [Description("Mean Scuffing Temperature - The Contact Temperature at which there is a 50% probability that Scuffing will occur")]
        public override double AQV
        {
            get
            {
                return base.AQV;
            }
        }

        /// <summary>
        /// FromTestGears scales XGUT by QMUT's GVXT and adds DVXT. FromLubricantViscosity uses
        /// 33·ln(YUB.CCDG) on a base of 118 when YUB.SFDG is set and 63 otherwise; for example,
        /// CCDG 100 gives about 214.97 or 159.97. UserInput returns LDUT, and any other method
        /// throws.
        /// </summary>
        public override double KQV
        {
            get
            {
                bool flag = this.TOUT == ScuffingTemperatureMethodsAGMA.FromTestGears;
                double result;
                if (flag)
                {
                    result = this.XGUT * this.PKGT.QMUT.GVXT + this.PKGT.QMUT.DVXT;
                }
                else
                {
                    bool flag2 = this.TOUT == ScuffingTemperatureMethodsAGMA.FromLubricantViscosity;
                    if (flag2)
                    {
                        bool isSynthetic = this.YUB.SFDG;
                        if (isSynthetic)
                        {
                            result = 118.0 + 33.0 * Math.Log(this.YUB.CCDG);
                        }
                        else
                        {
                            result = 63.0 + 33.0 * Math.Log(this.YUB.CCDG);
                        }
                    }
                    else
                    {
                        bool flag3 = this.TOUT == ScuffingTemperatureMethodsAGMA.UserInput;
                        if (!flag3)
                        {
                            throw new InvalidOperationException("");
                        }
                        result = this.LDUT;
                    }
                }
                return result;
            }
        }

        [SFL("Sump Temperature", "&theta;<sub>oil</sub>", MeasurementType.Temperature)]
        public override double EQV
        {
            get
            {
                return base.EQV;
            }
        }

        /// <summary>
        /// Returns 0 when TLUT(P) is exactly 0, which avoids dividing by it. Otherwise USDT over
        /// YVUT is scaled by the root of half PKGT.DOUT over TLUT(P). The value is the same as
        /// DOUT.
        /// </summary>
        public double MSDT(double P)
        {
            bool flag = this.TLUT(P) == 0.0;
            double result;
            if (flag)
            {
                result = 0;
            }
            else
            {
                double num = this.USDT(P) / this.YVUT * Math.Sqrt(0.5 * this.PKGT.DOUT / this.TLUT(P));
                result = num;
            }
            return result;
        }

        /// <summary>
        /// A cached result is returned first. Otherwise minimum starts at 0, and 0 means not set.
        /// Each call of the delegate given to VUV.QD maps its EVG point through RUUT and folds USDT
        /// into minimum. A zero USDT is skipped once minimum is set, and a zero minimum is
        /// overwritten by the next value. For example, 0, 3, 2 gives 2 and 3, 0, 2 also gives 2.
        /// Only all-zero input leaves 0, which is then stored in Cache.
        /// </summary>
        [SFL("Minimum Film Thickness", "h<sub>min</sub>", MeasurementType.Microinch)]
        public double TAB
        {
            get
            {
                double minimum = 0.0;
                bool flag = this.Cache.FT("MinimumFilmThickness", out minimum);
                if (flag)
                {
                    return minimum;
                }
                minimum = 0.0;
                VUV.QD(EVG.RT().Concat(EVG.XT(PLG.LYY.NEUT)), delegate (EVG point)
                {
                    double val = this.RUUT(point);
                    bool flag2 = minimum == 0.0;
                    if (flag2)
                    {
                        minimum = this.USDT(val);
                    }
                    else
                    {
                        bool flag3 = this.USDT(val) != 0.0;
                        if (flag3)
                        {
                            minimum = Math.Min(minimum, this.USDT(val));
                        }
                    }
                });
                this.Cache["MinimumFilmThickness"] = minimum;
                return minimum;
            }
        }

        /// <summary>
        /// The same min-fold and cache pattern as TAB, but over MSDT. The skip test reads USDT
        /// rather than MSDT, so a point is dropped when its film thickness is zero.
        /// </summary>
        [SFL("Minimum Specific Film Thickness", "&lambda;<sub>min</sub>", MeasurementType.NotApplicable)]
        public double MLUT
        {
            get
            {
                double minimum = 0.0;
                bool flag = this.Cache.FT("MinimumSpecificFilmThickness", out minimum);
                if (flag)
                {
                    return minimum;
                }
                minimum = 0.0;
                VUV.QD(EVG.RT().Concat(EVG.XT(PLG.LYY.NEUT)), delegate (EVG point)
                {
                    double val = this.RUUT(point);
                    bool flag2 = minimum == 0.0;
                    if (flag2)
                    {
                        minimum = this.MSDT(val);
                    }
                    else
                    {
                        bool flag3 = this.USDT(val) != 0.0;
                        if (flag3)
                        {
                            minimum = Math.Min(minimum, this.MSDT(val));
                        }
                    }
                });
                this.Cache["MinimumSpecificFilmThickness"] = minimum;
                return minimum;
            }
        }

        /// <summary>
        /// Evaluates JLUT at position ODUT with no load or velocity overrides.
        /// </summary>
        [SFL("Probability Of Scuffing", "P<sub>scuff</sub>", MeasurementType.Percent)]
        public double ELUT
        {
            get
            {
                return this.JLUT(this.ODUT, null, null);
            }
        }

        /// <summary>
        /// Builds an HBP from the VDUT value at P, AQV, and 15% of AQV, then returns its JT. For
        /// example, AQV 200 gives a third argument of 30. TT and GT are handed on to VDUT
        /// unchanged.
        /// </summary>
        public double JLUT(double P, double? TT = null, double? GT = null)
        {
            double value = this.VDUT(P, TT, GT);
            HBP distribution = new HBP(value, this.AQV, 0.15 * this.AQV);
            return distribution.JT;
        }

        /// <summary>
        /// The mean of the two gears' INUT. RLUT divides TAB by it, so a zero mean gives infinity
        /// or NaN.
        /// </summary>
        public double QLUT
        {
            get
            {
                return 0.5 * (this.ZKGT.INUT + this.SKGT.INUT);
            }
        }

        /// <summary>
        /// Reads TAB, so it fills the MinimumFilmThickness cache entry as a side effect.
        /// </summary>
        public double RLUT
        {
            get
            {
                return this.TAB / this.QLUT;
            }
        }

        /// <summary>
        /// The int P is widened to double for USDT, so only whole-number positions can be passed
        /// here.
        /// </summary>
        public double KLUT(int P)
        {
            return this.USDT(P) / this.YVUT;
        }

        public double CLUT
        {
            get
            {
                return 1.033 * this.RLUT;
            }
        }

        /// <summary>
        /// Uses two coefficient sets split at IDUT 5. For example, IDUT 5 gives 1 / (1.086778 +
        /// 0.71012) ≈ 0.5565, and IDUT 10 gives 1 / (0.547432 + 0.70153) ≈ 0.8007.
        /// </summary>
        public double FLUT
        {
            get
            {
                bool flag = this.IDUT <= 5.0;
                double result;
                if (flag)
                {
                    result = 1.0 / (5.43389 / this.IDUT + 0.71012);
                }
                else
                {
                    result = 1.0 / (5.47432 / this.IDUT + 0.70153);
                }
                return result;
            }
        }

        /// <summary>
        /// Uses the same IDUT split as FLUT with a quadratic in 1/IDUT. For example, IDUT 5 gives 1
        /// / (0.00061 + 1.887884 + 2.06085) ≈ 0.2532. IDUT 0 divides by zero and gives 0.
        /// </summary>
        public double XLUT
        {
            get
            {
                double num = this.IDUT;
                double num2 = num * num;
                bool flag = this.IDUT <= 5.0;
                double result;
                if (flag)
                {
                    result = 1.0 / (0.01525 / num2 + 9.43942 / num + 2.06085);
                }
                else
                {
                    result = 1.0 / (9.7849 / num2 + 6.19681 / num + 2.34174);
                }
                return result;
            }
        }

        /// <summary>
        /// Builds an HBP from MLUT, FLUT and XLUT, and returns 1 minus its JT. Reading it fills the
        /// MinimumSpecificFilmThickness cache entry through MLUT.
        /// </summary>
        [SFL("Probability Of Wear", "P<sub>wear</sub>", MeasurementType.Percent)]
        public double ALUT
        {
            get
            {
                HBP distribution = new HBP(this.MLUT, this.FLUT, this.XLUT);
                return 1.0 - distribution.JT;
            }
        }

        /// <summary>
        /// Converts P to a position once through RUUT and evaluates every field of the RVG at that
        /// same position. GAGT gets an XVG whose TT comes from STM.EGO on ZKGT.IKGT and CGM.DD at
        /// that position. IQV, LSDT and TLUT are recomputed inside several of the calls, so the
        /// cost grows with their chains.
        /// </summary>
        public override FVG HRV(EVG P)
        {
            double position = this.RUUT(P);
            XVG gearPoint = new XVG
            {
                TT = STM.EGO(this.ZKGT.IKGT, CGM.DD((EYM)this.ZKGT.IKGT, position))
            };
            RVG result = new RVG
            {
                QSDT = P,
                GAGT = gearPoint,
                RHUT = this.PUUT(position),
                KHUT = this.NUUT(position),
                XSDT = this.IQV(position),
                LSDT = this.LSDT(position),
                VQV = this.VQV(position),
                BZDT = this.BZDT(position),
                ZZDT = this.ZKGT.BTUT(position),
                SZDT = this.SKGT.BTUT(position),
                SEV = this.QQV(position, null, null),
                HJV = this.VDUT(position, null, null),
                CHUT = this.FUUT(position),
                HSDT = this.TLUT(position),
                TSDT = this.TSDT(position),
                GSDT = this.GSDT(position),
                USDT = this.USDT(position),
                DSDT = this.DSDT(position),
                MSDT = this.MSDT(position)
            };
            return result;
        }

        /// <summary>
        /// base.updateStatus runs first, then the two checks here. The wind turbine check reads
        /// WLUT.KEXT directly rather than SNUT. The velocity check is ordered so that a false ZKUT
        /// or a true COUT stops evaluation before MaximumPitchLineVelocity is read. That matters
        /// because the FOUT it uses throws when COUT is true.
        /// </summary>
        protected override void updateStatus(HAL status)
        {
            base.updateStatus(status);
            bool flag = this.PKGT.TCUT == TransmissionApplications.WindTurbine;
            if (flag)
            {
                bool flag2 = this.PKGT.WLUT.KEXT == SafetyRequirementsAGMA.OneFailureIn10 || this.PKGT.WLUT.KEXT == SafetyRequirementsAGMA.OneFailureIn2;
                if (flag2)
                {
                    PXL.ET((FXL)status, WindTurbineReliabilityWarning);
                }
            }
            bool flag3 = !this.PKGT.ZKUT && !this.COUT && this.IDUT > this.MaximumPitchLineVelocity;
            if (flag3)
            {
                PXL.JT((FXL)status, PitchLineVelocityWarning, ((GFV)SCV.YU).TEQG(this.IDUT, true), ((GFV)SCV.YU).TEQG(this.MaximumPitchLineVelocity, true));
            }
        }

        /// <summary>
        /// Returns an empty sequence, so this class marks no property as read-only.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> readOnlyProperties
        {
            get
            {
                return Enumerable.Empty<Expression<GXL>>();
            }
        }

        /// <summary>
        /// Yields the base entries first. UMUT and the scuffing list are added unless OFGT and ERV
        /// are both true. XGUT is added when QMUT.HVXT is not FromTestGears, the only method in
        /// which KQV reads it. The five face-load components are added when PKGT.WKUT is set. Each
        /// entry looks up a getter by name, and Expression.Property throws ArgumentNullException if
        /// a renamed property makes GetMethod return null.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (Expression<GXL> item in base.invalidReportableProperties)
                {
                    yield return item;
                }
                Expression<GXL> property;
                if (!(this.OFGT && this.ERV))
                {
                    foreach (Expression<GXL> item2 in this.UMUT)
                    {
                        yield return item2;
                    }
                    foreach (Expression<GXL> item3 in this.ScuffingReportableProperties)
                    {
                        yield return item3;
                    }
                }
                if (this.QMUT.HVXT != ScuffingTemperatureMethodsAGMA.FromTestGears)
                {
                    property = Expression.Lambda<GXL>(Expression.Convert(Expression.Property(Expression.Constant(this), typeof(TLG).GetMethod("get_XGUT")), typeof(object)), Array.Empty<ParameterExpression>());
                    yield return property;
                }
                if (this.PKGT.WKUT)
                {
                    property = Expression.Lambda<GXL>(Expression.Convert(Expression.Property(Expression.Constant(this), typeof(CWG).GetMethod("get_FVUT")), typeof(object)), Array.Empty<ParameterExpression>());
                    yield return property;
                    property = Expression.Lambda<GXL>(Expression.Convert(Expression.Property(Expression.Constant(this), typeof(CWG).GetMethod("get_XVUT")), typeof(object)), Array.Empty<ParameterExpression>());
                    yield return property;
                    property = Expression.Lambda<GXL>(Expression.Convert(Expression.Property(Expression.Constant(this), typeof(CWG).GetMethod("get_AVUT")), typeof(object)), Array.Empty<ParameterExpression>());
                    yield return property;
                    property = Expression.Lambda<GXL>(Expression.Convert(Expression.Property(Expression.Constant(this), typeof(CWG).GetMethod("get_IVUT")), typeof(object)), Array.Empty<ParameterExpression>());
                    yield return property;
                    property = Expression.Lambda<GXL>(Expression.Convert(Expression.Property(Expression.Constant(this), typeof(CWG).GetMethod("get_PVUT")), typeof(object)), Array.Empty<ParameterExpression>());
                    yield return property;
                }
                yield break;
            }
        }

        /// <summary>
        /// Yields ten getters in a fixed order. Those declared on TLG are looked up on typeof(TLG),
        /// so renaming them there breaks the lookup the same way.
        /// </summary>
        internal IEnumerable<Expression<GXL>> ScuffingReportableProperties
        {
            get
            {
                Expression<GXL> property;
                property = Expression.Lambda<GXL>(Expression.Convert(Expression.Property(Expression.Constant(this), typeof(CWG).GetMethod("get_TOUT")), typeof(object)), Array.Empty<ParameterExpression>());
                yield return property;
                property = Expression.Lambda<GXL>(Expression.Convert(Expression.Property(Expression.Constant(this), typeof(CWG).GetMethod("get_GOUT")), typeof(object)), Array.Empty<ParameterExpression>());
                yield return property;
                property = Expression.Lambda<GXL>(Expression.Convert(Expression.Property(Expression.Constant(this), typeof(TLG).GetMethod("get_XQV")), typeof(object)), Array.Empty<ParameterExpression>());
                yield return property;
                property = Expression.Lambda<GXL>(Expression.Convert(Expression.Property(Expression.Constant(this), typeof(TLG).GetMethod("get_CQV")), typeof(object)), Array.Empty<ParameterExpression>());
                yield return property;
                property = Expression.Lambda<GXL>(Expression.Convert(Expression.Property(Expression.Constant(this), typeof(TLG).GetMethod("get_FQV")), typeof(object)), Array.Empty<ParameterExpression>());
                yield return property;
                property = Expression.Lambda<GXL>(Expression.Convert(Expression.Property(Expression.Constant(this), typeof(TLG).GetMethod("get_AQV")), typeof(object)), Array.Empty<ParameterExpression>());
                yield return property;
                property = Expression.Lambda<GXL>(Expression.Convert(Expression.Property(Expression.Constant(this), typeof(CWG).GetMethod("get_TAB")), typeof(object)), Array.Empty<ParameterExpression>());
                yield return property;
                property = Expression.Lambda<GXL>(Expression.Convert(Expression.Property(Expression.Constant(this), typeof(CWG).GetMethod("get_MLUT")), typeof(object)), Array.Empty<ParameterExpression>());
                yield return property;
                property = Expression.Lambda<GXL>(Expression.Convert(Expression.Property(Expression.Constant(this), typeof(CWG).GetMethod("get_ELUT")), typeof(object)), Array.Empty<ParameterExpression>());
                yield return property;
                property = Expression.Lambda<GXL>(Expression.Convert(Expression.Property(Expression.Constant(this), typeof(CWG).GetMethod("get_ALUT")), typeof(object)), Array.Empty<ParameterExpression>());
                yield return property;
                yield break;
            }
        }

        /// <summary>
        /// Creates a new three-item list on every read, so callers can change their copy without
        /// affecting others.
        /// </summary>
        public static List<ScuffingCoefficientOfFrictionMethods> AJUT
        {
            get
            {
                return new List<ScuffingCoefficientOfFrictionMethods> { ScuffingCoefficientOfFrictionMethods.UserDefinedConstant, ScuffingCoefficientOfFrictionMethods.CalculatedConstant, ScuffingCoefficientOfFrictionMethods.Variable };
            }
        }

        /// <summary>
        /// Returns the result of WOL.CT for the UVL value 16. Together with OFGT, it decides
        /// whether invalidReportableProperties adds UMUT and the scuffing list.
        /// </summary>
        public override bool ERV
        {
            get
            {
                return WOL.CT((UVL)16);
            }
        }
    }
}
