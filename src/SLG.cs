/*
 * Rates the tooth root of an internal gear in one mesh to VDI 2737, using the ISO rating object
 * passed to the constructor. It gives safety factors against fatigue fracture, permanent
 * deformation and crack initiation, each in a stiff-rim form and a rim-influenced form. Every
 * result is a property that recomputes on each read, walking a chain of derived stresses and
 * factors back to WCUT, IKGT, PKGT and FUV. Nine NaN-defaulted override fields replace particular
 * inputs once they hold a real number. The only stored result is the status log, which is built on
 * the first read of OCL and kept in the property cache under "@Status".
 */
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Materials;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;
using CALLEMEX.Utility.UnitsAndMeasurements;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace CALLEMEX
{
    [Description("VDI 2737 Internal Gear Single Flank Rating")]
    public sealed class SLG : DynamicReportableProperty, OEV
    {
        /// <summary>
        /// Every pass-through property and every geometry, force and material input comes from this
        /// rating.
        /// </summary>
        readonly DBG isoRating;
        /// <summary>
        /// The flag is stored through NFGT, which later decides whether the four fatigue and
        /// crack-initiation results are listed as invalid.
        /// </summary>
        public SLG(DBG isoRating, bool invalidateFatigueResults)
        {
            this.isoRating = isoRating;
            this.NFGT = invalidateFatigueResults;
            this.name = isoRating.IKGT.Name + " in mesh " + isoRating.PKGT.YIY;
        }

        readonly HGV propertyCache = new HGV();
        readonly string name;
        bool fatigueResultsInvalid;
        /// <summary>
        /// Added to the status by LNV when DXUT (stiff rim) or AAUT (with rim) is zero or negative.
        /// </summary>
        static readonly TranslatableString0Parameters fatigueStrengthOutOfRange = "Fatigue strength out of range because the stress due to the centrifugal force of rateable gear is too high.";
        static readonly TranslatableString0Parameters localFatigueStrengthOutOfRange = "Local fatigue strength out of range because the stress due to the centrifugal force of rateable gear is too high.";
        static readonly TranslatableString0Parameters planetCountOutOfScope = "The number of planets is outside the scope of VDI 2737";
        [ExpandableProperty("ISO Gear Rating")]
        public DBG WCUT
        {
            get
            {
                return this.isoRating;
            }
        }
        [DisplayedProperty("Rating Name")]
        public string DUC
        {
            get
            {
                return "VDI 2737 2005";
            }
        }
        public FBG IKGT
        {
            get
            {
                return this.WCUT.IKGT;
            }
        }
        public XBG PKGT
        {
            get
            {
                return this.WCUT.PKGT;
            }
        }
        public KBG FUV
        {
            get
            {
                return this.WCUT.FUV;
            }
        }
        public HGV YCUT
        {
            get
            {
                return this.propertyCache;
            }
        }
        [DisplayedProperty("Fatigue Fracture Safety Factor", "S<sub>F</sub>", MeasurementType.SafetyFactor)]
        public double BCUT
        {
            get
            {
                // A negative DKUT is shown as 0. This happens, for example, when DXUT has gone
                // negative, which LNV also reports.
                return Math.Max(0d, this.DKUT);
            }
        }
        [DisplayedProperty("Fatigue Fracture Safety Factor (with Influence of Rim)", "S<sub>F</sub>", MeasurementType.SafetyFactor)]
        public double ZCUT
        {
            get
            {
                return Math.Max(0d, this.UKUT);
            }
        }
        public double DKUT
        {
            get
            {
                // Multiplies fatigue strength DXUT by the notch sensitivity, relative surface,
                // size and life factors, then divides by the stiff-rim amplitude PFUT. The value
                // is not clamped. A zero PFUT gives an infinite or NaN result.
                return this.DXUT * this.KFUT * this.RelativeSurfaceFactor * this.RFUT * this.LifeFactor / this.PFUT;
            }
        }
        public double UKUT
        {
            get
            {
                // Does the same as DKUT, but takes the rim-influenced strength BXUT at load factor
                // HXUT and divides by the compression amplitude KXUT instead of PFUT.
                return this.BXUT(this.HXUT) * this.KFUT * this.RelativeSurfaceFactor / this.KXUT * this.RFUT * this.LifeFactor;
            }
        }
        [DisplayedProperty("Safety Factor Against Permanent Deformation", "S<sub>FSt</sub>", MeasurementType.SafetyFactor)]
        public double SCUT
        {
            get
            {
                return this.TFUT;
            }
        }
        [DisplayedProperty("Safety Factor Against Permanent Deformation (with Influence of Rim)", "S<sub>FSt</sub>", MeasurementType.SafetyFactor)]
        public double HFUT
        {
            get
            {
                return this.GFUT;
            }
        }
        public double TFUT
        {
            get
            {
                // Divides the static allowance MFUT × NCV by the magnitude of JXUT. JXUT carries
                // no centrifugal term.
                return this.MFUT(this.HXUT) * this.NCV / Math.Abs(this.JXUT(this.HXUT));
            }
        }
        public double GFUT
        {
            get
            {
                double mult = this.MFUT(this.HXUT);
                // HAUT returns one of its arguments through Math.Max, so exact equality holds only
                // when TAUT's magnitude is the governing maximum. In that case the multiplier is
                // fixed at 1.1 and any XAUT override is ignored.
                if (Math.Abs(this.TAUT(this.HXUT)) == this.HAUT(this.HXUT, this.XXUT))
                    mult = 1.1;
                return mult * this.NCV / Math.Abs(this.HAUT(this.HXUT, this.XXUT));
            }
        }

        [DisplayedProperty("Safety Against Crack Initiation", "S<sub>FSt</sub>", MeasurementType.Other)]
        public double DFUT
        {
            get
            {
                // Capped at 10. A stress near zero would otherwise give a huge or infinite ratio.
                // Math.Min passes a NaN through unchanged.
                return Math.Min(10d, this.TKUT(this.HXUT));
            }
        }
        [DisplayedProperty("Safety Against Crack Initiation (with Influence of Rim)", "S<sub>FSt</sub>", MeasurementType.Other)]
        public double UFUT
        {
            get
            {
                return Math.Min(10d, this.GKUT(this.HXUT));
            }
        }
        public double TKUT(double loadFactor)
        {
            // Crack initiation strength (WCUT.PJV) divided by the magnitude of the stiff-rim local
            // stress NFUT at the given load factor.
            return this.CrackInitiationStrength / Math.Abs(this.StiffRimLocalStress(loadFactor));
        }
        public double GKUT(double loadFactor)
        {
            // Uses the rim stress CXUT in place of NFUT. Through LXUT it can throw when π/SYO
            // falls outside ±π/VTL.
            return this.CrackInitiationStrength / Math.Abs(this.RimLocalStress(loadFactor));
        }
        public double MFUT(double loadFactor)
        {
            // The XAUT override wins if it is set. Otherwise a compressive (negative) JXUT selects
            // IKGT.TQMT, and any other value selects 1. For example, a JXUT of -50 returns TQMT.
            if (!(double.IsNaN(this.XAUT)))
                return this.XAUT;
            if (this.JXUT(loadFactor) < 0d)
                return this.IKGT.TQMT;
            return 1d;
        }
        public double IBDT
        {
            get
            {
                // Shared force term (shown as EFUT) that scales every load-dependent stress below.
                // It is recomputed on each read.
                return 2d * this.WCUT.TZO * Math.Cos(this.WCUT.MBO) / (this.WCUT.UBO * this.WCUT.SYO);
            }
        }
        [DisplayedProperty("Tangential Force in Transverse Action", "F<sub>tB</sub>", MeasurementType.Force)]
        public double EFUT
        {
            get
            {
                return this.IBDT;
            }
        }
        [DisplayedProperty("Radial Force in Transverse Action", "F<sub>rB</sub>", MeasurementType.Force)]
        public double JFUT
        {
            get
            {
                // Radial component of EFUT, found with the tangent of WCUT.DVGT. It feeds the LXUT
                // terms.
                return this.EFUT * Math.Tan(this.WCUT.DVGT);
            }
        }
        public double QFUT
        {
            get
            {
                return this.IKGT.SDV.VJV;
            }
        }
        [DisplayedProperty("Size Factor", "Y<sub>X</sub>", MeasurementType.Other)]
        public double RFUT
        {
            get
            {
                // A linear function of UBO with no bound applied. For example, a UBO of 0.005
                // gives 1.03 − 0.03 = 1.0.
                return 1.03 - 6d * this.UBO;
            }
        }
        [DisplayedProperty("Notch Sensitivity Factor for Fatigue Strength", "Y<sub>&delta;relT</sub>", MeasurementType.Other)]
        public double KFUT
        {
            get
            {
                // Uses the FAUT override when it is not NaN, and falls back to the ISO rating's
                // value otherwise.
                if (!(double.IsNaN(this.FAUT)))
                    return this.FAUT;
                return this.WCUT.OSUT;
            }
        }
        [DisplayedProperty("Helix Factor", "Y<sub>&beta;</sub>", MeasurementType.Other)]
        public double CFUT
        {
            get
            {
                // The overlap ratio is capped at 1 and the helix angle at 30°, so the factor lies
                // between 1 and 0.75. For example, EDUT 0.5 and MBO 20° give 1 − 0.5·20/120 ≈
                // 0.917.
                double overlapRatio = this.PKGT.EDUT < 1d ? this.PKGT.EDUT : 1d;
                double helixAngle = this.WCUT.MBO < UnitConversions.ToRadians(30d) ? this.WCUT.MBO : UnitConversions.ToRadians(30d);
                return 1d - overlapRatio * helixAngle / UnitConversions.ToRadians(120d);
            }
        }
        [DisplayedProperty("Overlap Factor", "Y<sub>&epsilon;</sub>", MeasurementType.Other)]
        public double FFUT
        {
            get
            {
                // For example, a PKGT.FYGT of 1.6 gives 0.25 + 0.46875 = 0.71875. A FYGT of zero
                // gives infinity.
                return 0.25d + 0.75d / this.PKGT.FYGT;
            }
        }
        public double NCV
        {
            get
            {
                return this.IKGT.SDV.NCV;
            }
        }
        double CrackInitiationStrength
        {
            get
            {
                return this.WCUT.PJV;
            }
        }
        double RelativeSurfaceFactor
        {
            get
            {
                // NaN means "no override". Setting MAUT back to NaN restores the ISO rating's SJV
                // value.
                if (!(double.IsNaN(this.MAUT)))
                    return this.MAUT;
                return this.WCUT.SJV;
            }
        }
        double LifeFactor
        {
            get
            {
                // NaN-gated in the same way as RelativeSurfaceFactor, through EAUT.
                if (!(double.IsNaN(this.EAUT)))
                    return this.EAUT;
                return this.WCUT.XPGT;
            }
        }
        [DisplayedProperty("Peak-to-Peak Amplitude of Local Stress (Stiff Rim)", "&sigma;<sub>F</sub>", MeasurementType.Stress)]
        public double PFUT
        {
            get
            {
                // NFUT adds WFUT, so subtracting it leaves only the load-dependent bending stress
                // at load factor HXUT.
                return this.NFUT(this.HXUT) - this.WFUT;
            }
        }
        public double NFUT(double loadFactor)
        {
            // The nominal bending stress IBDT·loadFactor/(JRV·UBO), scaled by YFUT, FFUT and CFUT,
            // with the centrifugal local stress WFUT added.
            return this.IBDT * loadFactor / (this.WCUT.JRV * this.WCUT.UBO) * this.YFUT * this.FFUT * this.CFUT + this.WFUT;
        }
        [DisplayedProperty("Nominal Stress Due to Action of Centrifugal Force", "&sigma;<sub>m1</sub>", MeasurementType.Stress)]
        public double OFUT
        {
            get
            {
                // Scales KWP.RT of the rim value VFUT by the material's GWHT and by the ratio
                // (DTUT + 0.5·XHTT)/DTUT. A DTUT of zero gives infinity.
                return KWP.RT(this.VFUT) * this.WCUT.Material.GWHT * (this.WCUT.DTUT + 0.5d * this.XHTT) / this.WCUT.DTUT;
            }
        }
        public double XHTT
        {
            get
            {
                return this.WCUT.TUL;
            }
        }
        public double VFUT
        {
            get
            {
                return this.IKGT.AMUT * this.LFUT;
            }
        }
        public double LFUT
        {
            get
            {
                // Mean of |WCUT.TWO| and IKGT.DTUT. It also serves as the lever length in LXUT and
                // WXUT, where it is passed through Math.Abs.
                return (Math.Abs(this.WCUT.TWO) + this.IKGT.DTUT) / 2d;
            }
        }
        [DisplayedProperty("Local Stress Due to Action of Centrifugal Force", "&sigma;<sub>Fm1</sub>", MeasurementType.Stress)]
        public double WFUT
        {
            get
            {
                // Centrifugal nominal stress OFUT multiplied by concentration factor TXUT. It
                // enters NFUT, DXUT, BXUT and ZXUT.
                return this.OFUT * this.TXUT;
            }
        }
        [DisplayedProperty("Tip Factor", "Y<sub>FS</sub>", MeasurementType.Other)]
        public double YFUT
        {
            get
            {
                // SFUT is negative whenever sin(IMUT) is positive, so the compression term lowers
                // the sum before BFUT scales it.
                return (this.ZFUT + this.SFUT) * this.BFUT;
            }
        }
        [DisplayedProperty("Stress Concentration Factor", "Y<sub>Sab</sub>", MeasurementType.Other)]
        public double BFUT
        {
            get
            {
                // For example, 2·DJV/TJV = 0.25 gives 1.418 × 0.25^-0.3388 ≈ 1.418 × 1.600 ≈ 2.27.
                return 1.418d * Math.Pow(2 * this.WCUT.DJV / this.WCUT.TJV, -0.3388);
            }
        }
        [DisplayedProperty("Form Factor (Bending)", "Y<sub>Fa</sub>", MeasurementType.Other)]
        public double ZFUT
        {
            get
            {
                double rootChord = this.WCUT.TJV;
                // QXUT honours the CAUT bending-arm override, so that override changes ZFUT and,
                // through it, YFUT, JXUT, CXUT and every rating built on them.
                double numerator = 6 * this.QXUT / this.WCUT.UBO * Math.Cos(this.IKGT.IMUT);
                double denominator = KWP.RT(rootChord / this.WCUT.UBO) * Math.Cos(this.WCUT.JBO);
                return numerator / denominator;
            }
        }
        [DisplayedProperty("Form Factor for Compression", "Y<sub>Fad</sub>", MeasurementType.Other)]
        public double SFUT
        {
            get
            {
                // Has the opposite sign to sin(IMUT), and unlike ZFUT it is not divided by KWP.RT.
                return -Math.Sin(this.IKGT.IMUT) * this.WCUT.UBO / (Math.Cos(this.WCUT.JBO) * this.WCUT.TJV);
            }
        }
        [DisplayedProperty("Factor of Loading (Zone of Tooth Contact / Fatigue Fracture)", "K<sub>F</sub>", MeasurementType.Other)]
        public double HXUT
        {
            get
            {
                // Uses the JAUT override when set. Otherwise it is PKGT.VXTT times four FUV
                // factors. The rim factor XXUT drops TKV and GKV from this product.
                if (!(double.IsNaN(this.JAUT)))
                    return this.JAUT;
                return this.PKGT.VXTT * this.FUV.PUV * this.FUV.TKV * this.FUV.GKV * this.FUV.YJMT;
            }
        }
        [DisplayedProperty("Stress Concentration Factor Due to Tensile Stress in Gear Rim", "Y<sub>SZ</sub>", MeasurementType.Other)]
        public double TXUT
        {
            get
            {
                // For example, DTUT/TJV = 1 and 2·DJV/TJV = 1 give (−0.37 + 1.98) × 1 = 1.61.
                return (-0.37d * Math.Pow(this.WCUT.DTUT / this.WCUT.TJV, -0.62) + 1.98) * Math.Pow(2 * this.WCUT.DJV / this.WCUT.TJV, -0.22);
            }
        }
        [DisplayedProperty("Tensile Yield Strength Exceeded?")]
        public bool GXUT
        {
            get
            {
                // UXUT is always PFUT/2, so the bracket equals 1 for any finite non-zero PFUT. The
                // test then reduces to WFUT + DXUT > NCV.
                return this.WFUT + this.DXUT * (this.UXUT / this.PFUT + 0.5d) > this.NCV;
            }
        }
        [DisplayedProperty("Fatigue Strength", "&sigma;<sub>FEm</sub>", MeasurementType.Stress)]
        public double DXUT
        {
            get
            {
                // Since UXUT/PFUT = 0.5 and MXUT = 0.7·QFUT, the denominator becomes 0.7 and 2M/Q
                // − 1 becomes 0.4. For example, QFUT 1000 and WFUT 50 give (700 − 20)/0.7 ≈ 971.4.
                // The result goes negative once WFUT exceeds 1.75·QFUT.
                double numerator = this.MXUT - this.WFUT * (2 * this.MXUT / this.QFUT - 1);
                double denominator = this.UXUT / this.PFUT * (2 * this.MXUT / this.QFUT - 1) + 0.5;
                return numerator / denominator;
            }
        }
        [DisplayedProperty("Mean Stress Component 2", "&sigma;<sub>Fm2</sub>", MeasurementType.Stress)]
        public double UXUT
        {
            get
            {
                return this.PFUT / 2d;
            }
        }
        [DisplayedProperty("Reversed Fatigue Strength of Tooth Root", "&sigma;<sub>FEW</sub>", MeasurementType.Stress)]
        public double MXUT
        {
            get
            {
                // Fixed at 70% of IKGT.SDV.VJV. That ratio sets both the DXUT constants and the
                // UAUT cap.
                return 0.7d * this.QFUT;
            }
        }
        double StiffRimLocalStress(double loadFactor)
        {
            return this.NFUT(loadFactor);
        }
        public double JXUT(double loadFactor)
        {
            // Same scaling as NFUT, but it uses the raw form-factor sum without BFUT and has no
            // centrifugal term. Its sign decides MFUT's fallback.
            return this.IBDT * loadFactor / (this.WCUT.JRV * this.WCUT.UBO) * (this.ZFUT + this.SFUT) * this.FFUT * this.CFUT;
        }
        public double QXUT
        {
            get
            {
                // Only ZFUT sees the CAUT override. NominalBendingMomentArm, and therefore YXUT,
                // always use WCUT.GJV.
                if (!(double.IsNaN(this.CAUT)))
                    return this.CAUT;
                return this.WCUT.GJV;
            }
        }
        double NominalBendingMomentArm
        {
            get
            {
                return this.WCUT.GJV;
            }
        }
        public double SYO
        {
            get
            {
                return this.WCUT.SYO;
            }
        }
        public double UBO
        {
            get
            {
                return this.WCUT.UBO;
            }
        }
        public double JRV
        {
            get
            {
                return this.WCUT.JRV;
            }
        }
        public double DTUT
        {
            get
            {
                return this.WCUT.DTUT;
            }
        }
        public double DJV
        {
            get
            {
                return this.WCUT.DJV;
            }
        }
        public double TJV
        {
            get
            {
                return this.WCUT.TJV;
            }
        }
        [DisplayedProperty("Peak-to-Peak Amplitude of Local Stress (Compression)", "&sigma;<sup>c</sup><sub>F</sub>", MeasurementType.Stress)]
        public double KXUT
        {
            get
            {
                // Absolute difference between the rim stress inside the contact zone (CXUT) and
                // outside it (FXUT). BXUT, UKUT and ZXUT all divide by it, so equal stresses make
                // them infinite or NaN.
                return Math.Abs(this.CXUT(this.HXUT) - this.FXUT);
            }
        }
        public double CXUT(double loadFactor)
        {
            // LXUT throws unless π/SYO lies within ±π/VTL. With both values positive, this
            // requires SYO ≥ VTL.
            double angle = Math.PI / this.SYO;
            // Sums four terms. The first is the tangential-force stress with OXUT, negated. The
            // second is the compression stress with SFUT and AXUT. The third is the rim bending
            // moment from LXUT at π/SYO with VXUT. The fourth is the centrifugal local stress
            // OFUT·TXUT, which equals WFUT.
            return -this.IBDT * loadFactor * this.ZFUT * this.FFUT * this.CFUT * this.OXUT / (this.JRV * this.UBO) + this.IBDT * loadFactor * this.SFUT * this.FFUT * this.CFUT * this.AXUT / (this.JRV * this.UBO) + 6d * this.LXUT(this.JFUT, angle) * loadFactor * this.VXUT / (this.JRV * KWP.RT(this.DTUT)) + this.OFUT * this.TXUT;
        }
        [DisplayedProperty("Local Stress Due to the Rim Bending Moment Outside of the Zone of Tooth Contact", "&sigma;<sub>K</sub>", MeasurementType.Stress)]
        public double FXUT
        {
            get
            {
                // π/(2·VTL) is half the limit that LXUT and WXUT accept, so for a positive planet
                // count this angle never throws.
                double angle = Math.PI / (2 * this.VTL);
                // Scaled by the rim load factor XXUT rather than HXUT, and includes the
                // tangential-force moment from WXUT.
                return 6d * (this.LXUT(this.JFUT, angle) + this.WXUT(this.IBDT, angle)) * this.XXUT / this.JRV / KWP.RT(this.DTUT) * this.VXUT + this.OFUT * this.TXUT;
            }
        }
        [DisplayedProperty("Peak-to-Peak Amplitude of Local Stress", "K<sub>FK</sub>", MeasurementType.Stress)]
        public double XXUT
        {
            get
            {
                // Uses the RAUT override when set. Otherwise it is the HXUT product without
                // FUV.TKV and FUV.GKV.
                if (!(double.IsNaN(this.RAUT)))
                    return this.RAUT;
                return this.PKGT.VXTT * this.FUV.PUV * this.FUV.YJMT;
            }
        }
        [DisplayedProperty("Stress Concentration Factor Due to Compression by Radial Force", "Y<sub>Sad</sub>", MeasurementType.Other)]
        public double AXUT
        {
            get
            {
                // When IXUT equals π/3, the cosine is 1 and AXUT equals BFUT. Smaller positions
                // reduce it.
                return this.BFUT * Math.Cos(1.3d * (Math.PI / 3d - this.IXUT));
            }
        }
        [DisplayedProperty("Position of Maximum Local Stress", "&theta;<sub>&sigma;max</sub>", MeasurementType.Angle)]
        public double IXUT
        {
            get
            {
                // Floored at 35°. For example, a computed 0.4 rad is replaced by about 0.611 rad.
                double position = -7.662d * (2 * this.DJV / this.TJV) + 4.59 * Math.Pow(this.DJV / this.UBO, 0.54);
                double limit = UnitConversions.ToRadians(35d);
                if (position < limit)
                    return limit;
                return position;
            }
        }
        [DisplayedProperty("Position of Maximum Local Stress Due to Tangential Force", "&theta;<sub>&sigma;max</sub>(F<sub>t</sub>)", MeasurementType.Angle)]
        public double PXUT
        {
            get
            {
                // Adds a DTUT/TJV-dependent term to IXUT's exponent coefficient and has the same
                // 35° floor.
                double position = -7.662 * (2 * this.DJV / this.TJV) + (4.59 + 0.562 / Math.Pow(this.DTUT / this.TJV, 1.6)) * Math.Pow(this.DJV / this.UBO, 0.54);
                double limit = 35d * Math.PI / 180d;
                if (position < limit)
                    return limit;
                return position;
            }
        }
        [DisplayedProperty("Position of Maximum Local Stress Due to Bending Moment", "&theta;<sub>&sigma;max</sub>(M<sub>bK</sub>)", MeasurementType.Angle)]
        public double NXUT
        {
            get
            {
                // A linear fit in DJV/TJV and DJV/UBO, floored at 35°.
                double position = -4.014 * (2 * this.DJV / this.TJV) + 3.351 * (this.DJV / this.UBO) + 1.239;
                double limit = 35d * Math.PI / 180d;
                if (position < limit)
                    return limit;
                return position;
            }
        }
        [DisplayedProperty("Stress Concentration Factor Due to Tangential Force", "Y<sub>SFt</sub>", MeasurementType.Other)]
        public double OXUT
        {
            get
            {
                // Evaluated at angle PXUT. The DTUT/TJV ratio enters both the amplitude and the
                // cosine's scale.
                return (0.324 * Math.Pow(this.DTUT / this.TJV, -2.561) + 1.418) * Math.Pow(2 * this.DJV / this.TJV, -0.3388) * Math.Cos(1.2d * Math.Pow(this.DTUT / this.TJV, 0.055d) * (Math.PI / 3d - this.PXUT));
            }
        }
        [DisplayedProperty("Stress Concentration Factor Due To Bending Moment", "Y<sub>SMb</sub>", MeasurementType.Other)]
        public double VXUT
        {
            get
            {
                // Evaluated at angle NXUT. It multiplies the rim bending terms in CXUT and FXUT.
                return (-0.201d * Math.Pow(this.DTUT / this.TJV, -1.102) + 1.595) * Math.Pow(2d * this.DJV / this.TJV, -0.3045) * Math.Cos(1.4d * (Math.PI / 3d - this.NXUT));
            }
        }
        public double LXUT(double radialForce, double angle)
        {
            // Defined only for |angle| ≤ π/VTL. For example, with VTL 3 and angle π/6 the factor
            // is 3/(2π) − 0.5 ≈ −0.0225, so the result is about +0.0225·radialForce·|LFUT|.
            double halfPitchAngle = Math.PI / this.VTL;
            if (-halfPitchAngle <= angle && angle <= halfPitchAngle)
            {
                double factor = this.VTL / (2 * Math.PI) - Math.Cos(halfPitchAngle - Math.Abs(angle)) * 0.5d / Math.Sin(halfPitchAngle);
                return -radialForce * Math.Abs(this.LFUT) * factor;
            }
            // CXUT, FXUT, TAUT and GAUT all call this, so an out-of-range angle aborts every
            // result that depends on them.
            throw new InvalidOperationException("Angle outside recommended range");
        }
        public double WXUT(double tangentialForce, double angle)
        {
            if (-Math.PI / this.VTL <= angle && angle <= Math.PI / this.VTL)
            {
                double halfPitchAngle = Math.PI / this.VTL;
                // Uses the lever YXUT. At angle 0, Math.Sign makes the result 0, and the result
                // flips sign when the angle changes sign.
                double factor = Math.Abs(this.LFUT) * Math.Sin(halfPitchAngle - Math.Abs(angle)) * 0.5d / Math.Sin(halfPitchAngle) - this.VTL * (Math.Abs(this.LFUT) - this.YXUT) / (2d * Math.PI) * (halfPitchAngle - Math.Abs(angle));
                return tangentialForce * factor * Math.Sign(angle);
            }
            throw new InvalidOperationException("Angle outside recommended range");
        }
        [DisplayedProperty("Level of Force Application", "h<sub>K</sub>", MeasurementType.Other)]
        public double YXUT
        {
            get
            {
                // Always based on WCUT.GJV. The CAUT override does not reach it.
                return this.NominalBendingMomentArm + this.DTUT / 2d;
            }
        }
        public double BXUT(double loadFactor)
        {
            // Has the same shape as DXUT, but uses the rim mean/amplitude ratio ZXUT/KXUT instead
            // of the fixed 0.5.
            double strength = this.QFUT * (this.MXUT / this.QFUT - this.WFUT / this.QFUT * (2 * this.MXUT / this.QFUT - 1)) / (this.ZXUT / this.KXUT * (2 * this.MXUT / this.QFUT - 1) + 0.5);
            double stress = strength * (0.5 + Math.Abs(this.ZXUT) / this.KXUT) - this.WFUT;
            // If the peak stress at that strength stays below the static limit MFUT·NCV, the
            // strength stands. Otherwise it is solved so that the peak equals the limit, then
            // capped at UAUT.
            if (stress < this.MFUT(loadFactor) * this.NCV)
                return strength;
            strength = (this.MFUT(loadFactor) * this.NCV + this.WFUT) / (0.5 + Math.Abs(this.ZXUT) / this.KXUT);
            if (strength <= this.UAUT)
                return strength;
            return this.UAUT;
        }
        [DisplayedProperty("Mean Stress Component (Compression)", "&sigma;<sup>c</sup><sub>Fm2</sub>", MeasurementType.Stress)]
        public double ZXUT
        {
            get
            {
                // Mean of the in-zone and out-of-zone rim stresses, with WFUT removed. CXUT and
                // FXUT each contain the centrifugal term.
                return (this.CXUT(this.HXUT) + this.FXUT) / 2d - this.WFUT;
            }
        }
        double RimLocalStress(double loadFactor)
        {
            return this.CXUT(loadFactor);
        }
        public double HAUT(double loadFactor, double rimLoadFactor)
        {
            // JXUT enters with its sign, but TAUT enters as a magnitude, so a negative JXUT cannot
            // win over a positive TAUT or GAUT.
            return Math.Max(this.JXUT(loadFactor), Math.Max(Math.Abs(this.TAUT(loadFactor)), this.GAUT(rimLoadFactor)));
        }
        public double TAUT(double loadFactor)
        {
            // Evaluated on the negative side of the mesh, where WXUT is negative. It adds the
            // plain OFUT, not OFUT·TXUT.
            double angle = -Math.PI / Math.Abs(this.SYO);
            return 6.0 * (this.LXUT(this.JFUT, angle) + this.WXUT(this.IBDT, angle)) * loadFactor / (this.JRV * KWP.RT(this.DTUT)) + this.OFUT;
        }
        public double GAUT(double loadFactor)
        {
            // Same moment as FXUT at π/(2·VTL), but without VXUT or TXUT, and at the caller's load
            // factor.
            double angle = Math.PI / (2 * this.VTL);
            return 6.0 * (this.LXUT(this.JFUT, angle) + this.WXUT(this.IBDT, angle)) * loadFactor / (this.JRV * KWP.RT(this.DTUT)) + this.OFUT;
        }
        public bool DAUT(double loadFactor)
        {
            // True when BXUT lies strictly below the UAUT cap, meaning the cap did not set the
            // strength.
            return this.BXUT(loadFactor) < this.UAUT;
        }
        /// <summary>
        /// The maximum fatigue strength achievable
        /// </summary>
        [DisplayedProperty("Maximum Fatigue Strength", "&sigma;<sub>FEm,max</sub>", MeasurementType.Stress)]
        public double UAUT
        {
            get
            {
                // Since MXUT is 0.7·QFUT, this equals 1.6·QFUT. For example, a QFUT of 1000 gives
                // 1600.
                return this.QFUT * (3d * this.MXUT / this.QFUT - 0.5);
            }
        }

        /// <summary>
        /// Override setters take effect on the next read of any dependent property, because nothing
        /// but the status log is cached.
        /// </summary>
        public double MAUT
        {
            get
            {
                return this.relativeSurfaceFactorOverride;
            }
            set
            {
                this.relativeSurfaceFactorOverride = value;
            }
        }
        public double EAUT
        {
            get
            {
                return this.lifeFactorOverride;
            }
            set
            {
                this.lifeFactorOverride = value;
            }
        }
        public double JAUT
        {
            get
            {
                return this.loadFactorOverride;
            }
            set
            {
                this.loadFactorOverride = value;
            }
        }
        public double QAUT
        {
            get
            {
                return this.firstSpareOverride;
            }
            set
            {
                this.firstSpareOverride = value;
            }
        }
        public double RAUT
        {
            get
            {
                return this.rimLoadFactorOverride;
            }
            set
            {
                this.rimLoadFactorOverride = value;
            }
        }

        public double KAUT
        {
            get
            {
                return this.secondSpareOverride;
            }
            set
            {
                this.secondSpareOverride = value;
            }
        }
        public double CAUT
        {
            get
            {
                return this.bendingMomentArmOverride;
            }
            set
            {
                this.bendingMomentArmOverride = value;
            }
        }

        public double FAUT
        {
            get
            {
                return this.notchSensitivityOverride;
            }
            set
            {
                this.notchSensitivityOverride = value;
            }
        }

        public double XAUT
        {
            get
            {
                return this.staticFactorOverride;
            }
            set
            {
                this.staticFactorOverride = value;
            }
        }


        [DisplayedProperty("Number of Planets")]
        public int VTL
        {
            get
            {
                // Read through the FUV chain each time. Every angle limit in LXUT and WXUT depends
                // on it.
                return this.FUV.ZKGT.IKGT.VTL;
            }
        }
        [DisplayedProperty("Fatigue Strength (with Influence of Rim)", "&sigma;<sub>FEm</sub>", MeasurementType.Stress)]
        public double AAUT
        {
            get
            {
                // Rim-influenced strength at load factor HXUT. LNV reports a value of zero or
                // less.
                return this.BXUT(this.HXUT);
            }
        }


        /// <summary>
        /// NaN marks each override as unset, and the matching property then falls back to its
        /// computed value.
        /// </summary>
        private double relativeSurfaceFactorOverride = double.NaN;
        private double lifeFactorOverride = double.NaN;
        private double loadFactorOverride = double.NaN;
        private double firstSpareOverride = double.NaN;
        private double rimLoadFactorOverride = double.NaN;
        private double secondSpareOverride = double.NaN;
        private double bendingMomentArmOverride = double.NaN;
        private double notchSensitivityOverride = double.NaN;
        private double staticFactorOverride = double.NaN;

        [DisplayedProperty("Name")]
        public string Name
        {
            get
            {
                return this.name;
            }
        }
        public override string ToString()
        {
            return this.Name;
        }
        public HAL OCL
        {
            get
            {
                HAL logEntry;
                // On a cache miss it builds a new log, runs LNV, names the log and stores it.
                // Later reads return that same instance while the entry stays cached, so override
                // changes made afterwards are not rechecked.
                if (!((MGV<string, object>)this.YCUT).FT("@Status", out logEntry))
                {
                    logEntry = new HAL();
                    this.LNV(logEntry);
                    logEntry.ETQ = this.Name;
                    ((MGV<string, object>)this.YCUT)["@Status"] = logEntry;
                }
                return logEntry;
            }
        }


        protected void LNV(HAL status)
        {
            // All checks are skipped when FUV.FYGT is below 1.
            if (this.FUV.FYGT < 1d)
                return;
            ISV<SLG, int> planetCount = status.TT(this, (Expression<Func<SLG, int>>)(x => x.VTL));
            // planetCountOutOfScope is attached only when NT returns true for the planet-count
            // entry.
            if (planetCount.NT(2d, 0d))
                planetCount.QT.WBRG = planetCountOutOfScope;
            // The rim value DTUT is checked against IAUT, which is 1.5 × UBO.
            status.TT(this, (Expression<Func<SLG, double>>)(x => x.WCUT.DTUT)).NT((Expression<Func<SLG, double>>)(x => x.IAUT), 0d);
            status.TT(this, (Expression<Func<SLG, double>>)(x => x.WCUT.DJV)).VT(0, 0d);
            status.TT(this, (Expression<Func<SLG, double>>)(x => x.YFUT)).VT(0, 0d);
            status.TT(this, (Expression<Func<SLG, double>>)(x => x.WCUT.MBO)).AT(UnitConversions.ToRadians(30d), 0d);
            // Reading DXUT and AAUT here evaluates the whole stress chain. AAUT goes through CXUT,
            // so it can throw from LXUT.
            if (this.DXUT <= 0d)
                status.JT(fatigueStrengthOutOfRange);
            if (this.AAUT <= 0d)
                status.JT(localFatigueStrengthOutOfRange);
        }

        [DisplayedProperty("1.5 times the Normal Module", MeasurementType.Length)]
        [DynamicObjectProperty("OneAndAHalfTimesNormalModule")]
        public double IAUT
        {
            get
            {
                // Serves as the reference value that LNV checks DTUT against.
                return 1.5d * this.UBO;
            }
        }
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // Base entries come first. The four fatigue and crack-initiation results are added
                // only when NFGT is set.
                foreach (Expression<GXL> property in base.invalidReportableProperties)
                    yield return property;

                if (this.NFGT)
                {
                    yield return (() => BCUT);
                    yield return (() => ZCUT);
                    yield return (() => DFUT);
                    yield return (() => UFUT);
                }
            }
        }
        public bool NFGT
        {
            get
            {
                return this.fatigueResultsInvalid;
            }
            set
            {
                this.fatigueResultsInvalid = value;
            }
        }

        public double WGV(FailureModes failureMode, bool includeRim = true)
        {
            // Maps each supported failure mode to its rim-influenced result. Any other mode throws
            // NotSupportedException, with the mode's ZT() text in the message.
            switch (failureMode)
            {
                case FailureModes.CrackInitiationDamage:
                    return this.UFUT;
                case FailureModes.FatigueFractureDamage:
                    return this.ZCUT;
                case FailureModes.StaticOverloadDamage:
                    return this.HFUT;
                default:
                    throw new NotSupportedException("VDI 2737 does not support " + failureMode.ZT());
            }
        }
    }
}
