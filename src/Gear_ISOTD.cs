/*
 * Computes tooth flank fracture exposure and surface fatigue mean stress factors for a cylindrical
 * gear. ZYG fixes one contact point on an analysed flank and derives the contact stress, curvature
 * radius, half contact width and a local tooth thickness. On first read it builds SYG watch points
 * at depths running from the half contact width to that thickness. Each SYG turns the stress at
 * its depth into a local material exposure, and ZYG reports the largest one. HBG takes its mean
 * stress factors from the flank load ratio and the gear material class, and TBG caches one value
 * behind a NaN sentinel.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Dynamic;

using System.ComponentModel;

using System.Drawing;


using CALLEMEX.MathUtility;

using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

using CALLEMEX.Materials;

using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    #region Tooth Flank Fracture Classes

    [Description("Tooth Flank Fracture Analysis Contact Point")]
    public sealed partial class ZYG : OEV
    {
        /// <summary>
        /// Flank parameter of the contact point. It is resolved once in the constructor and fixed
        /// for the object's life, and every stress and curvature lookup on the flank uses it.
        /// </summary>
        private readonly double contactParameter;

        private readonly OBG flankAnalysis;
        private readonly EVG contactPoint;


        private readonly ETM hardeningProfile;
        /// <summary>
        /// Null until RZUT is first read. After that the same list is returned on every read, so
        /// later changes to the inputs are not reflected in it.
        /// </summary>
        private List<SYG> watchPoints;

        #region Public Constructors

        /// <summary>
        /// All three arguments are stored as given; flankAnalysis and its FUV must be non-null, or
        /// the constructor throws when it resolves the contact parameter.
        /// </summary>
        public ZYG(ETM hardeningProfile, OBG flankAnalysis, EVG contactPoint)
        {
            this.hardeningProfile = hardeningProfile;
            this.flankAnalysis = flankAnalysis;
            this.contactPoint = contactPoint;

            contactParameter = this.flankAnalysis.FUV.RUUT(this.contactPoint);
        }

        #endregion

        #region Public Properties

        public ETM SBUT
        {
            get { return hardeningProfile; }
        }

        #region Residual Stress Profiles

        [SFL("Effective Case Depth", "CHD", MeasurementType.YoungsModulus2)]
        public double HZUT
        {
            get { return SBUT.HZUT; }
        }

        [LHV("ISO 6336-4:2019", "70")]
        [SFL("Maximum Residual Stress", "σ<sub>RS,max</sub>", MeasurementType.MPa)]
        public double TZUT
        {
            // Magnitude of the residual stress profile at normalised depth zero. Taking the
            // absolute value makes the result independent of the profile's sign convention, and
            // LZUT and VZUT rely on this value being non-negative.
            get { return Math.Abs(SBUT.JXXT(0)); }
        }

        #endregion

        [SFL("Hertzian Contact Stress", "ρ<sub>dyn</sub>", MeasurementType.MPa)]
        public double GZUT
        {
            get { return flankAnalysis.FUV.NMMT(contactParameter); }
        }

        [SFL("Local Normal Radius of Relative Curvature", "ρ<sub>red</sub>", MeasurementType.YoungsModulus2)]
        public double DZUT
        {
            get { return flankAnalysis.FUV.LSDT(contactParameter); }
        }

        [SFL("Half of Hertzian Contact Width", "b<sub>H</sub>", MeasurementType.YoungsModulus2)]
        [LHV("ISO 6336-4:2019", "3")]
        public double UZUT
        {
            // Example: DZUT 0.01, GZUT 1.5e9 and ZDUT 2.3e11 give 4·0.01·1.5e9/2.3e11 ≈ 2.6e-4.
            // This value is also the shallowest watch point depth, and if ZDUT is zero the result
            // is infinite.
            get { return 4 * DZUT * GZUT / ZDUT; }
        }

        public double ZDUT
        {
            get { return flankAnalysis.FUV.ZDUT; }
        }


        #region Determine Chordal Tooth Thickness

        public double OCV
        {
            get { return flankAnalysis.Material.OCV; }
        }

        #region Chordal Tooth Thickness in Transverse Section at the Diameter Corresponding to the Middle Between B and D

        [Description("Chordal Tooth Thickness in Transverse Section at the Diameter Corresponding to the Middle Between B and D")]
        [SFL("Transverse Thickness at the Diameter Corresponding to the Middle Between B and D", "s<sub>t,B-D</sub>", MeasurementType.YoungsModulus2)]
        public double MZUT
        {
            get
            {
                LBG flank = flankAnalysis.FUV;
                FBG gear = flankAnalysis.IKGT;
                double ParameterOF_CSTaSuTh_1 = flank.RUUT(EVG.DT);
                double ParameterOF_CSTaSuTh_2 = flank.RUUT(EVG.MT);
                // Averages the two flank parameters rather than their diameters; the mean
                // parameter is then converted to a diameter, so the point lies midway in parameter
                // terms.
                double ParameterOF_CSTaSuTh_Mean = (ParameterOF_CSTaSuTh_1 + ParameterOF_CSTaSuTh_2) / 2d;
                double Diameter = flankAnalysis.CHMT(ParameterOF_CSTaSuTh_Mean);
                // The diameter becomes a profile measurement and is scaled by CGM.IG(gear). That
                // scaled value and gear.DQMT are then passed to CGM.XG, which gives the thickness
                // returned below.
                double ParameterOF_CSTaSuTh_3 = CGM.AD(gear, Diameter, Gears.GearDesigns.Cylindrical.CylindricalGearProfileMeasurementType.Diameter);
                double ParameterOF_CSTaSuTh_4 = CGM.IG(gear) * ParameterOF_CSTaSuTh_3;

                return CGM.XG(gear, ParameterOF_CSTaSuTh_4, gear.DQMT);
            }
        }

        #endregion

        public double EZUT
        {
            get
            {
                FBG gear = flankAnalysis.IKGT;
                double diameter = flankAnalysis.CHMT(contactParameter);
                double profileMeasurement = CGM.AD(gear, diameter, Gears.GearDesigns.Cylindrical.CylindricalGearProfileMeasurementType.Diameter);
                // The thickness from YZU.KT at the contact point's profile measurement is scaled
                // by the cosine of the angle CGM.MT returns. The result is the deepest watch point
                // depth.
                double thickness =
                    YZU.KT(gear, gear.DQMT, profileMeasurement) * Math.Cos(CGM.MT(gear));

                return thickness;
            }
        }

        #endregion

        #region Fracture Risk Analysis 

        #region Maximum Material Exposure

        [SFL("Maximum Material Exposure", "A<sub>FF</sub>", MeasurementType.Unitless)]
        public double JZUT
        {
            // Reads the exposure of every watch point, which builds the list if needed.
            // Enumerable.Max throws if the list is empty.
            get { return RZUT.Max(point => point.XZUT); }
        }


        [ExpandablePropertyAttribute("Analysis Point With Maximum Local Material Exposure")]
        public SYG QZUT
        {
            // Uses the same XZUT key as JZUT, so the returned point should match that maximum.
            get { return VUV.MT(RZUT, point => point.XZUT); }
        }

        #region Watch Points to Analyse 

        [NamedObjectListAttribute("Watch Points")]
        public IReadOnlyList<SYG> RZUT
        {
            get
            {
                if (watchPoints == null)
                {
                    // The depth range is fixed at first access, from the half contact width at the
                    // shallow end to the tooth thickness at the deep end, sampled by GriddedValues
                    // with 49 requested values.
                    watchPoints = new DoubleRange(UZUT, EZUT).GriddedValues(49, false).Select(CreateWatchPoint).ToList();
                }

                return watchPoints;
            }
        }

        /// <summary>
        /// Method group for the Select call above; every point shares this contact point for its
        /// stresses and profiles.
        /// </summary>
        private SYG CreateWatchPoint(double depth)
        {
            return new SYG(this, depth);
        }

        #endregion

        #endregion

        #endregion

        public override string ToString()
        {
            return Name;
        }

        #endregion
    }

    [Description("Tooth Flank Fracture Analysis Point")]
    public sealed class SYG : OEV
    {
        private readonly ZYG contactPoint;
        private readonly double depth;

        /// <summary>
        /// Clip bounds used by BNGT, so that thickness and core strength outside these ranges are
        /// treated as the nearest bound.
        /// </summary>
        private readonly CALLEMEX.MathUtility.DoubleRange toothThicknessRange = new CALLEMEX.MathUtility.DoubleRange(0.01, 0.04);
        private readonly CALLEMEX.MathUtility.DoubleRange coreStrengthRange = new CALLEMEX.MathUtility.DoubleRange(800e6, 900e6);

        #region Public Constructors

        public SYG(ZYG contactPoint, double depth)
        {
            // Trace.Assert is not limited to debug builds, but a failing assert does not stop
            // construction; a null value then fails on the first property read.
            System.Diagnostics.Trace.Assert(contactPoint != null);

            this.contactPoint = contactPoint;

            this.depth = depth;
        }

        #endregion

        #region Public Properties

        [SFL("Depth From Surface", "y", MeasurementType.YoungsModulus2)]
        public double CZUT
        {
            get { return depth; }
        }

        [SFL("Normalised Depth From Surface", "y*", MeasurementType.Unitless)]
        public double FZUT
        {
            // Normalised depth from the hardening profile; BZUT and TSUT evaluate their profiles
            // at this value, not at the raw depth.
            get { return contactPoint.SBUT.RXXT(CZUT); }
        }

        [LHV("ISO 6336-4:2019", "4")]
        [SFL("Local Material Exposure", "A<sub>FF,CP</sub>", MeasurementType.Unitless)]
        public double XZUT
        {
            get
            {
                // Example: IZUT 1.2e8 and ZZUT 2.4e8 give 0.5 + 0.04 = 0.54. A zero ZZUT yields
                // infinity or NaN.
                return IZUT / ZZUT + AZUT;
            }
        }

        [Description("Given for case carburized steels")]
        [SFL("Material Exposure Calibration Factor", "c<sub>1</sub>", MeasurementType.Unitless)]
        public double AZUT
        {
            get { return 40e-3; }
        }

        [LHV("ISO 6336-4:2019", "6")]
        [SFL("Local Occurring Equivalent Stress", "τ<sub>eff,CP</sub>", MeasurementType.MPa)]
        public double IZUT
        {
            // Clamped at zero, so when the residual stress terms exceed the load stress the point
            // contributes only the calibration factor to the exposure.
            get { return Math.Max(0, PZUT - NZUT - YZUT); }
        }

        [SFL("Local Equivalent Stress Without Consideration of Residual Stresses", "τ<sub>eff,L,CP</sub>", MeasurementType.MPa)]
        [LHV("ISO 6336-4:2019", "7 or A.1")]
        public double PZUT
        {
            get
            {
                double contactStress = contactPoint.GZUT;
                double halfWidth = contactPoint.UZUT;

                // Guards the two depth/half-width ratios below against division by zero. A point
                // with zero contact width reports no load stress.
                if (halfWidth == 0)
                    return 0;

                // The depth/half-width ratio drives both numerator and denominator; at zero depth
                // the numerator reduces to 0.149·contactStress and the denominator to 1.54.
                double numerator = 0.149 * contactStress + CZUT * contactStress / halfWidth * (1 - CZUT / XBP.YT(halfWidth, CZUT));
                double denominator = 0.4 * CZUT / halfWidth + 1.54;

                return numerator / denominator;
            }
        }

        [LHV("ISO 6336-4:2019", "65")]
        [SFL("Influence of the Residual Stresses on the Local Equivalent Stress", "Δτ<sub>eff,L,RS,CP</sub>", MeasurementType.MPa)]
        public double NZUT
        {
            get
            {
                // Depth is scaled by 1000 before the power. At zero depth the tanh is 0, so the
                // first term vanishes and the result is just −VZUT; at larger depths the tanh
                // approaches 1.
                return OZUT * Math.Abs(BZUT) / 100 * 32 * Math.Tanh(9 * Math.Pow(CZUT * 1000, 1.1)) - VZUT;
            }
        }

        [SFL("Correction Factor for Practice-Oriented Calculation Approach (First)", "K<sub>1</sub>", MeasurementType.Unitless)]
        [LHV("ISO 6336-4:2019", "66")]
        public double OZUT
        {
            // At zero depth the tanh is 0 and the result equals LZUT. As depth grows the tanh
            // approaches 1 and the result approaches 1.
            get { return (1 - LZUT) * Math.Tanh(WZUT * Math.Pow(CZUT * 1000, 4.58)) + LZUT; }
        }

        [LHV("ISO 6336-4:2019", "67")]
        [SFL("Correction Factor for Practice-Oriented Calculation Approach (Second)", "K<sub>2</sub>", MeasurementType.Unitless)]
        public double VZUT
        {
            get
            {
                // The first factor runs from 0 to 2 and equals 1 when DZUT·1000 is 10. The depth
                // factor makes the whole value 0 at the surface. With GZUT 1.5e9 the last bracket
                // is tanh(−4.3)+1 ≈ 0.0004.
                return (-Math.Tanh(0.1 * (contactPoint.DZUT * 1000 - 10)) + 1)
                    * (KWP.RT(contactPoint.HZUT * 1000) / 16 * (CZUT * contactPoint.TZUT / 10000 * (Math.Tanh(-2 * (contactPoint.GZUT / 1e8 + 200) / 100) + 1)));
            }
        }

        [SFL("Hertzian Pressure and Residual Stress Influence Factor", "K<sub>PH,σRS,max</sub>", MeasurementType.Unitless)]
        [LHV("ISO 6336-4:2019", "68")]
        public double LZUT
        {
            // Range is −0.98 (ratio 0) to 1.0 (large ratio). Example: GZUT 1.5e9 and TZUT 3e8 give
            // a ratio of 5, 5^2.385 ≈ 46.5, tanh(−3.25) ≈ −0.997 and a result ≈ 0.994. A zero TZUT
            // makes the ratio infinite and gives 1.0.
            get { return -1.98 * Math.Tanh(-0.07 * Math.Pow(contactPoint.GZUT / contactPoint.TZUT, 2.385)) - 0.98; }
        }

        [SFL("Case Hardening Depth Influence Factor", "K<sub>CHD</sub>", MeasurementType.Unitless)]
        [LHV("ISO 6336-4:2019", "69")]
        public double WZUT
        {
            get
            {
                double caseDepth = contactPoint.HZUT;

                // Two decaying exponentials in case depth: 11.365 at depth zero, and about 0.065 +
                // 0.018 ≈ 0.084 at depth 0.001.
                return 11.25 * Math.Exp(-5151 * caseDepth) + 0.115 * Math.Exp(-1834 * caseDepth);
            }
        }

        [LHV("ISO 6336-4:2019", "61")]
        [SFL("Quasi-Stationary Residual Stress", "τ<sub>eff,RS</sub>", MeasurementType.MPa)]
        [Description("By assumption the tensile residual stresses in the core for typical tooth profiles are small and are therefore neglected. Higher tensile stresses in the core region my increase the risk of tooth flank fracture but are hardly determinable by existing measuring methods and are therefore not included in the calculation approach.")]
        public double YZUT
        {
            // √(2/15) ≈ 0.365, applied to the magnitude so that compressive and tensile profile
            // values reduce the equivalent stress alike.
            get { return Math.Sqrt(2d / 15) * Math.Abs(BZUT); }
        }

        [LHV("ISO 6336-4:2019", "63-64 or user-defined")]
        [SFL("Tangential Component of Compressive Residual Stresses", "σ<sub>RS</sub>", MeasurementType.MPa)]
        public double BZUT
        {
            // Keeps the profile's sign; NZUT and YZUT take the absolute value themselves.
            get { return contactPoint.SBUT.JXXT(FZUT); }
        }

        [LHV("ISO 6336-4:2019", "71")]
        [SFL("Local Material Shear Strength", "τ<sub>per,CP</sub>", MeasurementType.MPa)]
        public double ZZUT
        {
            // Product of the constant 0.4, the material factor and the hardness at this depth,
            // multiplied by 1e6; this is the divisor of the exposure in XZUT.
            get { return SZUT * BNGT * TSUT * 1e6; }
        }

        [SFL("Hardness Conversion Factor", "K<sub>τ,per</sub>", MeasurementType.Unitless)]
        [LHV("ISO 6336-4:2019", "72")]
        [Description("Based on several experimental investigations and available practical experience, for this calculation method the hardness conversion factor, K<sub>τ,per</sub> for case carburized steels is set to 0.4.")]
        public double SZUT
        {
            get { return 0.4; }
        }

        [LHV("ISO 6336-4:2019", "73-74")]
        [SFL("Material Factor", "K<sub>material</sub>", MeasurementType.Unitless)]
        public double BNGT
        {
            get
            {
                double coreStrength = contactPoint.OCV;
                double thickness = contactPoint.MZUT;

                // Clipping keeps both inputs inside the bounds held in the range fields, so the
                // factors below stay between fixed limits.
                double clippedThickness = toothThicknessRange.Clip(thickness);
                double clippedStrength = coreStrengthRange.Clip(coreStrength);

                // Because HSUT equals the upper thickness bound, the factors run from 0.7 and 0.9
                // at thickness 0.04 up to 1.0 and 1.131 at thickness 0.01. Example: thickness 0.02
                // gives 0.9 and 1.054.
                double lowerFactor = 0.7 + (HSUT - clippedThickness) * 10;
                double upperFactor = 0.9 + (HSUT - clippedThickness) * 7.7;

                // XBP.ED receives the lower factor paired with 800e6, the upper factor with 900e6,
                // and the clipped core strength as the query value.
                return XBP.ED(800e6, lowerFactor, 900e6, upperFactor, clippedStrength);
            }
        }

        [SFL("Material Factor Constant", "C<sub>K<sub>Material</sub></sub>", MeasurementType.YoungsModulus2)]
        public double HSUT
        {
            get { return 40e-3; }
        }

        [SFL("Local Material Hardness", "HV", MeasurementType.Unitless)]
        [LHV("ISO 6336-4:2019", "75-79 or 80-83")]
        public double TSUT
        {
            get
            {
                VHM hardnessProfile = contactPoint.SBUT.AXXT;

                double hardness;

                // Hardness is read at the normalised depth, the same coordinate the residual
                // stress uses.
                hardness = hardnessProfile.OT(FZUT);
                return hardness;
            }
        }

        #endregion

        #region Report Support

        public string Name
        {
            // The depth as text, formatted with the current culture's number format.
            get { return CZUT.ToString(); }
        }

        #endregion

        public override string ToString()
        {
            return Name;
        }
    }

    #endregion

    #region Tooth Surface Fatigue

    [Description("ISO 6336 Mean Stress Influence Factor")]
    public sealed class HBG
    {
        /// <summary>
        /// Source of the gear, its material and NPGT; every property is read through it on each
        /// access, and nothing is cached.
        /// </summary>
        private readonly DBG rating;

        public HBG(DBG rating)
        {
            this.rating = rating;
        }

        private FBG Gear { get { return rating.IKGT; } }


        private AHD GearMaterial { get { return Gear.SDV; } }


        [SFL("Load per Unit Face Width of the Lower Loaded Flank", MeasurementType.kiloNewtons)]
        public double DT
        {
            get { return Gear.MQMT; }
        }

        [SFL("Load per Unit Face Width of the Higher Loaded Flank", MeasurementType.kiloNewtons)]
        public double UT
        {
            get { return Gear.UQMT; }
        }

        [SFL("Higher Loaded Flank")]
        public Gears.CylindricalFlanks MT
        {
            get { return Gear.EQMT; }
        }


        [SFL("Stress Ratio", "R", MeasurementType.Unitless)]
        public double ET
        {
            get
            {
                // Example: DT 100 and UT 200 give −0.6. A zero DT gives 0, and both influence
                // factors become 1. A zero UT gives infinity or NaN.
                return -1.2 * (DT / UT);
            }
        }

        [SFL("Mean Stress Ratio For Static Stress", "M<sub>(Stat)</sub>", MeasurementType.Unitless)]
        public double JT
        {
            get { return GetStaticMeanStressRatio(); }
        }

        [SFL("Mean Stress Ratio For Reference Stress", "M<sub>(Ref)</sub>", MeasurementType.Unitless)]
        public double QT
        {
            get { return GetReferenceMeanStressRatio(); }
        }

        private double GetReferenceMeanStressRatio()
        {
            // The material class selects the constant; NFMT only matters for the CarburizedSteel
            // and IM branch.
            ISOMaterialClasses materialClass = GearMaterial.HCV.XG;

            bool materialOption = GearMaterial.NFMT;

            switch (materialClass)
            {
                case ISOMaterialClasses.ME:
                case ISOMaterialClasses.MQ:
                case ISOMaterialClasses.MX:
                case ISOMaterialClasses.NH:
                case ISOMaterialClasses.SA:
                case ISOMaterialClasses.SC:
                case ISOMaterialClasses.St:
                case ISOMaterialClasses.Through_Hardened_Wrought_Steels:
                    return 0.3;
                case ISOMaterialClasses.CL:
                case ISOMaterialClasses.CM:
                case ISOMaterialClasses.GJ:
                case ISOMaterialClasses.GS:
                case ISOMaterialClasses.GTS:
                case ISOMaterialClasses.GTW:
                case ISOMaterialClasses.GZ:
                case ISOMaterialClasses.StCast:
                case ISOMaterialClasses.Cast:
                case ISOMaterialClasses.CastIron:
                case ISOMaterialClasses.Nodular:
                    return 0.4;
                case ISOMaterialClasses.CarburizedSteel:
                case ISOMaterialClasses.IM:
                    // With the flag false the ratio depends on NPGT, e.g. NPGT 2 gives 0.8 − 0.3 =
                    // 0.5; with the flag true it is the fixed 0.4.
                    if (materialOption == false)
                    {
                        return 0.8 - 0.15 * rating.NPGT;
                    }
                    return 0.4;
                case ISOMaterialClasses.InductionOrFlameHardened:
                case ISOMaterialClasses.NI:
                    return 0.4;
                case ISOMaterialClasses.Nitrided:
                case ISOMaterialClasses.NitroCarburized:
                case ISOMaterialClasses.OH:
                    return 0.3;
                default:
                    // Any class not listed is rejected with the exception JMV.EG builds rather
                    // than given a default ratio.
                    throw JMV.EG(materialClass);
            }
        }

        private double GetStaticMeanStressRatio()
        {
            ISOMaterialClasses materialClass = GearMaterial.HCV.XG;

            bool materialOption = GearMaterial.NFMT;

            switch (materialClass)
            {
                case ISOMaterialClasses.ME:
                case ISOMaterialClasses.MQ:
                case ISOMaterialClasses.MX:
                case ISOMaterialClasses.NH:
                case ISOMaterialClasses.SA:
                case ISOMaterialClasses.SC:
                case ISOMaterialClasses.St:
                case ISOMaterialClasses.Through_Hardened_Wrought_Steels:
                    return 0.5;
                case ISOMaterialClasses.CL:
                case ISOMaterialClasses.CM:
                case ISOMaterialClasses.GJ:
                case ISOMaterialClasses.GS:
                case ISOMaterialClasses.GTS:
                case ISOMaterialClasses.GTW:
                case ISOMaterialClasses.GZ:
                case ISOMaterialClasses.StCast:
                case ISOMaterialClasses.Cast:
                case ISOMaterialClasses.CastIron:
                case ISOMaterialClasses.Nodular:
                    return 0.6;
                case ISOMaterialClasses.CarburizedSteel:
                case ISOMaterialClasses.IM:
                    if (materialOption == false)
                    {
                        return 0.7;
                    }
                    return 0.6;
                case ISOMaterialClasses.InductionOrFlameHardened:
                case ISOMaterialClasses.NI:
                    return 0.6;
                case ISOMaterialClasses.Nitrided:
                case ISOMaterialClasses.NitroCarburized:
                case ISOMaterialClasses.OH:
                    return 0.3;
                default:
                    throw JMV.EG(materialClass);
            }
        }

        private double GetStressInfluenceFactor(double meanStressRatio)
        {
            // Example: R −0.6 and M 0.3 give (1−0.3)/(1+0.3) ≈ 0.538, a denominator of 1 + 0.323
            // and a factor ≈ 0.756. A non-positive R keeps the factor at or below 1.
            return 1 / (1 - ET * (1 - meanStressRatio) / (1 + meanStressRatio));
        }

        [SFL("Stress Influence Factor For Reference Stress", "Y<sub>M(Ref)</sub>", MeasurementType.Unitless)]
        public double FT
        {
            get { return GetStressInfluenceFactor(QT); }
        }

        [SFL("Stress Influence Factor", "Y<sub>M(Stat)</sub>", MeasurementType.Unitless)]
        public double XT
        {
            get { return GetStressInfluenceFactor(JT); }
        }
    }

    #endregion

    #region Gear

    #region Reinforcement Factors

    public sealed partial class TBG
    {
        private readonly OZG owner;

        private TBP cachedFactors;
        /// <summary>
        /// NaN marks "not yet computed", so a stored result of NaN counts as missing.
        /// </summary>
        private double cachedUT = double.NaN;
        private double cachedValue = double.NaN;

        #region Public Constructors

        public TBG(OZG owner)
        {
            this.owner = owner;
        }

        #endregion

        #region Public Properties

        public double UT
        {
            // Computes JT.RT(ET) on first read and returns the stored value afterwards. If the
            // call itself yields NaN, it runs again on every read.
            get { if (double.IsNaN(cachedUT)) cachedUT = JT.RT(ET); return cachedUT; }
        }

        #endregion
    }

    #endregion
    #endregion
}
